/*
 * Builds the totals block of an accounting-register print in which each item's amount is split
 * into a gross line, a safety (S) share, a net (N) share and a labour (M) share. The single
 * override reads one item row, looks up the article definition through PtrLavoro, and writes each
 * share into the last entry of the inherited VectRecordsStampa list. All four shares use the same
 * quantity scaling, chosen from the row's TipoLibro. Only the gross amount is added to the
 * inherited ImportoTotale.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ElreDex.Arrotondamenti;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.FilesElencoPrezzi;

namespace ComWin2016.Calcoli.Stampe.RC
{
    /// <summary>
    /// Inherits the whole register layout and changes only how an item's totals are produced, so
    /// all other printing behaviour comes from StampaRegistroContabilita.
    /// </summary>
    class StampaRegistroContabilitaSicurezza : StampaRegistroContabilita
    {
        public StampaRegistroContabilitaSicurezza() 
            : base()
        {
        }
        /// <summary>
        /// Fills the gross, safety, net and labour sub-lines of the current last print record from
        /// the row's price columns. flagTotale is not read here.
        /// </summary>
        protected override void StampaTotaliVoce(DataRow row, bool flagTotale)
        {
            string codiceArticolo;
            int prog;
            double prezzoTotale, prezzoSicurezza, prezzoManoOpera, percManoOpera, prezzoNetto = 0;
            int r1;

            // Every sub-line targets the last record, so the item's detail records must already be
            // in VectRecordsStampa before this runs.
            r1 = VectRecordsStampa.Count - 1;
            AssegnaDatiDefault(r1);
            var valImpTot = new ValoreArrotondato();
            var valImp = new ValoreArrotondato();
            // Both rounders take their decimal count from the currency of the chosen price column,
            // so every amount below is rounded to that currency's precision.
            valImpTot.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            valImp.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            var vectCampiF = new List<DatiFileDt5Cla>();

            // dati essenziali di record
            codiceArticolo = row["ClasseBreve"].ToString();
            // Convert.ToInt32 throws if Suddivisione1 is DBNull or not numeric.
            prog = Convert.ToInt32(row["Suddivisione1"]);

            // accesso definizione elemento
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(codiceArticolo, prog, OpzioniStampa.ColonnaPrezziStampa, vectCampiF, PtrLavoro.TipoCalcoloManoOperaScorporata, false);

            // aggiorna dati in linea totale
            VectRecordsStampa[r1].FlagStampaRigoTotale = true;
            // The quantity is kept in qtaTotale so the later safety, net and labour amounts reuse
            // the same value.
            var qtaTotale = VectRecordsStampa[r1].RigoTotale.QtaTotale = Convert.ToDouble(row["QtaCalcolata"]);
            prezzoTotale = Convert.ToDouble(row["PrezzoVoce"]);
            prezzoSicurezza = Convert.ToDouble(row["PrzSicurezza"]);
            prezzoManoOpera = Convert.ToDouble(row["PrzManoOpera"]);
            percManoOpera = Convert.ToDouble(row["PercManoOpera"]);
            // Net price depends on the labour-split mode: mode 1 removes only safety, while modes
            // 2 and 3 also remove labour. Any other mode leaves prezzoNetto at 0, which later
            // suppresses the net line. For example, in mode 2 with total 100, safety 5 and labour
            // 30, the net price is 65.
            if (PtrLavoro.TipoCalcoloManoOperaScorporata == 1)
            {
                prezzoNetto = prezzoTotale - prezzoSicurezza;
            }
            else if (PtrLavoro.TipoCalcoloManoOperaScorporata == 2)
            {
                prezzoNetto = prezzoTotale - prezzoSicurezza - prezzoManoOpera;
            }
            else if (PtrLavoro.TipoCalcoloManoOperaScorporata == 3)
            {
                prezzoNetto = prezzoTotale - prezzoSicurezza - prezzoManoOpera;
            }
            // ESEGUE CALCOLI 
            // totale
            VectRecordsStampa[r1].RigoTotale.DecimaliPrezzo = vectCampiF[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
            VectRecordsStampa[r1].RigoTotale.SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
            VectRecordsStampa[r1].RigoTotale.DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
            // The amount formula depends on TipoLibro. Materials on site count at half (qty 10,
            // price 100 gives 500). Lump-sum works take the quantity as a percentage (qty 40,
            // price 100 gives 40). All other types use a plain product. The unit label is marked
            // to match the scaling.
            if (Convert.ToInt32(row["TipoLibro"]) == DefinizioneTipoLibro.N_MATERIALIPIEOPERA)
            {
                valImpTot.Arrotonda(prezzoTotale * VectRecordsStampa[r1].RigoTotale.QtaTotale / 2);
                VectRecordsStampa[r1].RigoTotale.UnitaMisura = "1/2 * " + VectRecordsStampa[r1].RigoTotale.UnitaMisura;
            }
            else if (Convert.ToInt32(row["TipoLibro"]) == DefinizioneTipoLibro.N_OPERECORPO)
            {
                valImpTot.Arrotonda(prezzoTotale * (VectRecordsStampa[r1].RigoTotale.QtaTotale / 100));
                VectRecordsStampa[r1].RigoTotale.UnitaMisura = VectRecordsStampa[r1].RigoTotale.UnitaMisura + " / %";
            }
            else
            {
                valImpTot.Arrotonda(prezzoTotale * VectRecordsStampa[r1].RigoTotale.QtaTotale);
            }

            // totale
            VectRecordsStampa[r1].RigoTotale.Prezzo = prezzoTotale;
            VectRecordsStampa[r1].RigoTotale.ImportoParziale = valImpTot.ValoreArrotondatoDouble;
            // Only the gross amount is accumulated; the S, N and M lines are shares of it and do
            // not add to ImportoTotale.
            ImportoTotale += VectRecordsStampa[r1].RigoTotale.ImportoParziale;

            // This check uses the print option rather than the row type, so a lump-sum row printed
            // as a lump-sum book gets a percent marker from both branches.
            if (OpzioniStampa.TipoLibroStampa == TipoLibro.OPERECORPO)
            {
                VectRecordsStampa[r1].RigoTotale.UnitaMisura = VectRecordsStampa[r1].RigoTotale.UnitaMisura + "/%";
            }

            // sicurezza 
            if (prezzoSicurezza != 0)
            {
                if (Convert.ToInt32(row["TipoLibro"]) == DefinizioneTipoLibro.N_MATERIALIPIEOPERA)
                {
                    valImpTot.Arrotonda(prezzoSicurezza * qtaTotale / 2);
                }
                else if (Convert.ToInt32(row["TipoLibro"]) == DefinizioneTipoLibro.N_OPERECORPO)
                {
                    valImpTot.Arrotonda(prezzoSicurezza * (qtaTotale / 100));
                }
                else
                {
                    valImpTot.Arrotonda(prezzoSicurezza * qtaTotale);
                }
                // The last index is read again and AssegnaDatiDefault is called again before the
                // sub-line is filled, in the same way as for the gross line.
                r1 = VectRecordsStampa.Count - 1;
                AssegnaDatiDefault(r1);
                VectRecordsStampa[r1].FlagStampaRigoSicurezza = true;
                VectRecordsStampa[r1].RigoTotaleSicurezza.DecimaliPrezzo = vectCampiF[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
                VectRecordsStampa[r1].RigoTotaleSicurezza.SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
                VectRecordsStampa[r1].RigoTotaleSicurezza.DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
                VectRecordsStampa[r1].RigoTotaleSicurezza.Prezzo = prezzoSicurezza;
                VectRecordsStampa[r1].RigoTotaleSicurezza.ImportoParziale = valImpTot.ValoreArrotondatoDouble;
                VectRecordsStampa[r1].RigoTotaleSicurezza.UnitaMisura = "(S)";
            }

            // prezzo netto
            if (Convert.ToInt32(row["TipoLibro"]) == DefinizioneTipoLibro.N_MATERIALIPIEOPERA)
            {
                valImpTot.Arrotonda(prezzoNetto * qtaTotale / 2);
            }
            else if (Convert.ToInt32(row["TipoLibro"]) == DefinizioneTipoLibro.N_OPERECORPO)
            {
                valImpTot.Arrotonda(prezzoNetto * (qtaTotale / 100));
            }
            else
            {
                valImpTot.Arrotonda(prezzoNetto * qtaTotale);
            }

            // The net line is always filled, with the same scaling as above. With the mode-2
            // example and qty 40 on a lump-sum row, the amount is 65 × 0.4 = 26.
            r1 = VectRecordsStampa.Count - 1;
            AssegnaDatiDefault(r1);
            VectRecordsStampa[r1].FlagStampaRigoNetto = true;
            VectRecordsStampa[r1].RigoTotaleNetto.DecimaliPrezzo = vectCampiF[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
            VectRecordsStampa[r1].RigoTotaleNetto.SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
            VectRecordsStampa[r1].RigoTotaleNetto.DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
            VectRecordsStampa[r1].RigoTotaleNetto.UnitaMisura = "(N)";
            VectRecordsStampa[r1].RigoTotaleNetto.Prezzo = prezzoNetto;
            VectRecordsStampa[r1].RigoTotaleNetto.ImportoParziale = valImpTot.ValoreArrotondatoDouble;
            // A zero net price hides the line. This covers an unknown labour-split mode and a
            // total that is exactly offset by safety and labour.
            if (prezzoNetto == 0)
            {
                VectRecordsStampa[r1].FlagStampaRigoNetto = false;
            }
            // manodopera
            if (prezzoManoOpera != 0)
            {
                // Only nonzero labour produces an (M) line. With price 30 and qty 40 on a lump-sum
                // row, the amount is 30 × 0.4 = 12.
                if (Convert.ToInt32(row["TipoLibro"]) == DefinizioneTipoLibro.N_MATERIALIPIEOPERA)
                {
                    valImpTot.Arrotonda(prezzoManoOpera * qtaTotale / 2);
                }
                else if (Convert.ToInt32(row["TipoLibro"]) == DefinizioneTipoLibro.N_OPERECORPO)
                {
                    valImpTot.Arrotonda(prezzoManoOpera * (qtaTotale / 100));
                }
                else
                {
                    valImpTot.Arrotonda(prezzoManoOpera * qtaTotale);
                }
                r1 = VectRecordsStampa.Count - 1;
                AssegnaDatiDefault(r1);
                VectRecordsStampa[r1].FlagStampaRigoMOpera = true;
                VectRecordsStampa[r1].RigoTotaleMOpera.DecimaliPrezzo = vectCampiF[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
                VectRecordsStampa[r1].RigoTotaleMOpera.SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
                VectRecordsStampa[r1].RigoTotaleMOpera.DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
                // The percentage comes straight from the row's PercManoOpera column; it is stored
                // for display and is not used to compute the labour amount.
                VectRecordsStampa[r1].RigoTotaleMOpera.PercentualeManoOpera = percManoOpera;
                VectRecordsStampa[r1].RigoTotaleMOpera.Prezzo = prezzoManoOpera;
                VectRecordsStampa[r1].RigoTotaleMOpera.ImportoParziale = valImpTot.ValoreArrotondatoDouble;
                VectRecordsStampa[r1].RigoTotaleMOpera.UnitaMisura = "(M)";
            }
        }
    }
}
