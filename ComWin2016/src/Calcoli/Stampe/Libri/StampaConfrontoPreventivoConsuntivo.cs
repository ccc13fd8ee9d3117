/*
 * Prints a comparison between estimated and accounted quantities for each price-list article,
 * grouped by up to three ripartizione levels. Stampa sets the title, then
 * ElaboraQuantitaTotaliDiscordanze sums the quantity rows from PtrFileCreg into vectQtaDisc, one
 * entry per key of ripartizione codes, long class and subdivision. StampaRecordElaborati then
 * walks that list instead of its DataTable argument. Each printed article gets a row with both
 * quantities, both amounts at the full unit price, the excess or shortfall and the
 * accounted-to-estimate percentage. The last printed row also carries the closing totals and their
 * difference.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ElreDex.Arrotondamenti;

namespace ComWin2016.Calcoli.Stampe.Libri
{
    class StampaConfrontoPreventivoConsuntivo : StampaLibriVirtuale
    {
        /// <summary>
        /// Aggregated quantities, one entry per distinct key; filled only by
        /// ElaboraQuantitaTotaliDiscordanze and read by StampaRecordElaborati, so the merge has to
        /// run before printing.
        /// </summary>
        List<DatiFileQtaRipartizioni> vectQtaDisc;

        /// <summary>
        /// Costruttore
        /// </summary>
        public StampaConfrontoPreventivoConsuntivo()
            : base()
        {
            vectQtaDisc = new List<DatiFileQtaRipartizioni>();
        } 

        /// <summary>
        /// Builds VectRecordsStampa from vectQtaDisc in list order; neither recordDaStampare nor
        /// azzeraVettoreStampa is read, so Stampa can pass null.
        /// </summary>
        protected override void StampaRecordElaborati(DataTable recordDaStampare, bool azzeraVettoreStampa = true)
        {
            bool flagStampa;
            string umArticolo;
            int numRow = 0;
            decimal prezzo, prezzoNetto, prezzoMO, percMO, prezzoSic, prezzoNettoSic;
            ValoreArrotondato imp = new ValoreArrotondato();
            ValoreArrotondato impPrezzo = new ValoreArrotondato();
            ClasseArticolo articolo = new ClasseArticolo();
            int numDecimaliMisura;

            // Restarting the counters and the remembered codes makes the first printed article
            // emit every ripartizione header and no leading separator row.
            Gruppo = ContatoreProgressivo = 0;

            VectRecordsStampa.Clear();
            OldCodiceRipartizione2 = OldCodiceRipartizione3 = OldCodiceRipartizione1 = "";

            // Amounts are rounded to the decimals of the currency of the chosen price column.
            imp.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            impPrezzo.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);

            foreach (DatiFileQtaRipartizioni rowMusRip in vectQtaDisc)
            {
                flagStampa = false;                
                
                // An entry prints only when it has some estimated or accounted quantity and either
                // a SAL quantity or StampaSoloRegLibri off; StampaSoloRegSal then also drops
                // entries with no SAL quantity. Example: QtaComputo 5, QtaContabilita 0,
                // QtaContabilitaSal 0 prints only when both options are off.
                if (rowMusRip.QtaComputo != 0 || rowMusRip.QtaContabilita != 0)
                {
                    if (rowMusRip.QtaContabilitaSal != 0 || OpzioniStampa.StampaSoloRegLibri == false)
                        flagStampa = true;
                }

                if (flagStampa == true && OpzioniStampa.StampaSoloRegSal == true && rowMusRip.QtaContabilitaSal == 0)
                    flagStampa = false;

                // Skipped items still add to the totals, but with net plus safety price only,
                // not the full unit price used for printed rows.
                if (flagStampa == false)
                {
                    //  articolo non stampato: concorre solo ai totali
                    prezzoNetto = prezzoSic = prezzoMO = percMO = prezzo = 0.0M;
                    PtrCalcolaPrezzo.PtrTabellaArrotondamento = OpzioniStampa.PtrTabellaArrotondamentoPrezzi;
                    // PrezzoUnitarioConSicurezza fills the five ref outputs for the entry's class,
                    // subdivision, price column and ripartizione codes, taking the price variation
                    // percentage as input; only the net and safety parts are used here.
                    PtrCalcolaPrezzo.PrezzoUnitarioConSicurezza(rowMusRip.ClasseLunga, rowMusRip.Suddivisione1, OpzioniStampa.ColonnaPrezziStampa, rowMusRip.CodiceRipartizione1, rowMusRip.CodiceRipartizione2, rowMusRip.CodiceRipartizione3,
                        ref prezzo, ref prezzoNetto, ref prezzoSic, ref prezzoMO, ref percMO, OpzioniStampa.PercentualeVariazionePrezzi);

                    prezzoNettoSic = prezzoNetto + prezzoSic;
                    // Example: net 2.00 and safety 0.50 with estimated quantity 10 add 25.00 to
                    // the estimate total and to the net total.
                    imp.Arrotonda(prezzoNettoSic * (decimal)rowMusRip.QtaComputo);
                    ImportoComputo += imp.ValoreArrotondatoDouble;
                    ImportoTotaleNetto += imp.ValoreArrotondatoDouble;
                    // The accounted amount goes to ImportoTotale only, not to the net total.
                    imp.Arrotonda(prezzoNettoSic * (decimal)rowMusRip.QtaContabilita);
                    ImportoTotale += imp.ValoreArrotondatoDouble;
                    continue;
                }

                //  articolo    
                Gruppo++;
                // A blank row precedes every printed article.
                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                
                // First pass: a change at any active level clears all three remembered codes and
                // OldClasse, so the second pass prints the whole header chain again. Example with
                // three levels: previous A/B/C and current A/B/D clear everything, and headers A,
                // B and D are all printed.
                if (PtrLavoro.UtilizzoRipartizioni == true)
                {
                    if (String.Compare(OldCodiceRipartizione1, rowMusRip.CodiceRipartizione1) != 0)
                    {
                        OldCodiceRipartizione2 = OldCodiceRipartizione3 = OldCodiceRipartizione1 = "";
                        OldClasse = "";
                    }
                    else if (PtrLavoro.NumeroLivelliRipartizioni >= 2)
                    {
                        if (String.Compare(OldCodiceRipartizione2, rowMusRip.CodiceRipartizione2) != 0)
                        {
                            OldCodiceRipartizione2 = OldCodiceRipartizione3 = OldCodiceRipartizione1 = "";
                            OldClasse = "";
                        }
                        else if (PtrLavoro.NumeroLivelliRipartizioni == 3)
                        {
                            if (String.Compare(OldCodiceRipartizione3, rowMusRip.CodiceRipartizione3) != 0)
                            {
                                OldCodiceRipartizione2 = OldCodiceRipartizione3 = OldCodiceRipartizione1 = "";
                                OldClasse = "";
                            }
                        }
                    }

                    // Second pass: each active level whose code differs prints its header through
                    // StampaRipartizione, keeps the returned value as the remembered code and
                    // clears the deeper levels.
                    if (String.Compare(OldCodiceRipartizione1, rowMusRip.CodiceRipartizione1) != 0)
                    {
                        Gruppo++;
                        OldCodiceRipartizione1 = StampaRipartizione(1, null, rowMusRip.CodiceRipartizione1);
                        OldCodiceRipartizione3 = OldCodiceRipartizione2 = OldClasse = "";
                    }

                    if (PtrLavoro.NumeroLivelliRipartizioni >= 2)
                    {
                        if (String.Compare(OldCodiceRipartizione2, rowMusRip.CodiceRipartizione2) != 0)
                        {
                            Gruppo++;
                            OldCodiceRipartizione2 = StampaRipartizione(2, null, rowMusRip.CodiceRipartizione2);
                            OldCodiceRipartizione3 = OldClasse = "";
                        }
                    }

                    if (PtrLavoro.NumeroLivelliRipartizioni == 3)
                    {
                        if (String.Compare(OldCodiceRipartizione3, rowMusRip.CodiceRipartizione3) != 0)
                        {
                            Gruppo++;
                            OldCodiceRipartizione3 = StampaRipartizione(3, null, rowMusRip.CodiceRipartizione3);
                            OldClasse = "";
                        }
                    }
                }
                else if(ContatoreProgressivo != 0)
                    VectRecordsStampa.Add(new RigaStampaStimulSoft());

                ContatoreProgressivo++;
                articolo.Assign(rowMusRip.ClasseLunga);
                MessaggioElaborazione("Analisi dell'articolo con classe " + articolo.ClasseCorta);
                // The unit of measure returned here through umArticolo is overwritten below from
                // the Dt5 data.
                StampaArticoloEp(ContatoreProgressivo, null, out umArticolo, articolo.ClasseCorta, rowMusRip.Suddivisione1);
                // From the second article on, another row is appended; the values below always go
                // into the last row of the list.
                if (ContatoreProgressivo > 1)
                    VectRecordsStampa.Add(new RigaStampaStimulSoft());

                //  riempio i campi del riepilogo
                numRow = VectRecordsStampa.Count - 1;
                AssegnaDatiDefault(numRow);

                //  ric. um.
                List<DatiFileDt5Cla> vectArticoloDt5 = new List<DatiFileDt5Cla>();
                // DatiArticolo fills vectArticoloDt5; entry 1 gives the unit for a subdivided
                // article and entry 0 otherwise, so a non-zero Suddivisione1 needs at least two
                // entries.
                PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(rowMusRip.ClasseLunga, rowMusRip.Suddivisione1, OpzioniStampa.ColonnaPrezziStampa, vectArticoloDt5,
                    PtrLavoro.TipoCalcoloManoOperaScorporata);
                if (rowMusRip.Suddivisione1 != 0)
                    umArticolo = vectArticoloDt5[1].UnitaMisura;
                else
                    umArticolo = vectArticoloDt5[0].UnitaMisura;

                //  ric. decimali um
                numRow = VectRecordsStampa.Count - 1;
                // Measure decimals follow the unit taken from the Dt5 data.
                numDecimaliMisura = PtrLavoro.PtrMagazzino.DecimaliUnitaMisura(umArticolo);

                //  assegno i valori
                VectRecordsStampa[numRow].RigoTotale.QtaTotale = rowMusRip.QtaComputo;
                VectRecordsStampa[numRow].RigoTotale.QtaMisurata = rowMusRip.QtaContabilita;

                prezzoNetto = prezzoSic = prezzoMO = percMO = prezzo = 0.0M;
                PtrCalcolaPrezzo.PtrTabellaArrotondamento = OpzioniStampa.PtrTabellaArrotondamentoPrezzi;
                PtrCalcolaPrezzo.PrezzoUnitarioConSicurezza(rowMusRip.ClasseLunga, rowMusRip.Suddivisione1, OpzioniStampa.ColonnaPrezziStampa, rowMusRip.CodiceRipartizione1, rowMusRip.CodiceRipartizione2, rowMusRip.CodiceRipartizione3, 
                    ref prezzo, ref prezzoNetto, ref prezzoSic, ref prezzoMO, ref percMO, OpzioniStampa.PercentualeVariazionePrezzi);

                // Printed rows use the full unit price, unlike skipped entries. Example: price
                // 3.00 with quantities 10 and 12 gives ImportoParziale 30.00 and ImportoTotale
                // 36.00, both added to the running totals.
                VectRecordsStampa[numRow].RigoTotale.Prezzo = (double)prezzo;
                imp.Arrotonda(prezzo * (decimal)VectRecordsStampa[numRow].RigoTotale.QtaTotale);
                VectRecordsStampa[numRow].RigoTotale.ImportoParziale = imp.ValoreArrotondatoDouble;
                imp.Arrotonda(prezzo * (decimal)VectRecordsStampa[numRow].RigoTotale.QtaMisurata);
                VectRecordsStampa[numRow].RigoTotale.ImportoTotale = imp.ValoreArrotondatoDouble;

                ImportoComputo += VectRecordsStampa[numRow].RigoTotale.ImportoParziale;
                ImportoTotale += VectRecordsStampa[numRow].RigoTotale.ImportoTotale;

                // Lordo1 holds how much the accounted amount exceeds the estimate and Lordo2 the
                // shortfall, so at most one is non-zero; with 30.00 and 36.00 Lordo1 is 6.00 and
                // Lordo2 is 0.
                VectRecordsStampa[numRow].RigoTotale.ImportoLordoRipartizione1 = (VectRecordsStampa[numRow].RigoTotale.ImportoParziale -
                    VectRecordsStampa[numRow].RigoTotale.ImportoTotale) < 0 ?
                    VectRecordsStampa[numRow].RigoTotale.ImportoTotale - VectRecordsStampa[numRow].RigoTotale.ImportoParziale : 0;

                VectRecordsStampa[numRow].RigoTotale.ImportoLordoRipartizione2 = (VectRecordsStampa[numRow].RigoTotale.ImportoParziale -
                    VectRecordsStampa[numRow].RigoTotale.ImportoTotale) > 0 ?
                    VectRecordsStampa[numRow].RigoTotale.ImportoParziale - VectRecordsStampa[numRow].RigoTotale.ImportoTotale : 0;

                // Accounted quantity as a percentage of the estimate, 0 when the estimate is zero;
                // 12 over 10 gives 120.
                double perc = 0;
                if (VectRecordsStampa[numRow].RigoTotale.QtaTotale != 0)
                    perc = (VectRecordsStampa[numRow].RigoTotale.QtaMisurata / VectRecordsStampa[numRow].RigoTotale.QtaTotale) * 100;

                VectRecordsStampa[numRow].RigoTotale.PercentualeIncidenzaRipartizione1 = perc;

                // Price decimals come from the first Dt5 entry, currency symbol and decimals from
                // the print column, each copied to both the row and its RigoTotale.
                VectRecordsStampa[numRow].RigoTotale.DecimaliPrezzo = VectRecordsStampa[numRow].DecimaliPrezzo = vectArticoloDt5[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
                VectRecordsStampa[numRow].RigoTotale.SiglaValuta = VectRecordsStampa[numRow].SiglaValuta = 
                    VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
                VectRecordsStampa[numRow].RigoTotale.DecimaliValuta = VectRecordsStampa[numRow].DecimaliValuta = 
                    VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

                VectRecordsStampa[numRow].RigoTotale.UnitaMisura = VectRecordsStampa[numRow].UnitaMisura = umArticolo;
                VectRecordsStampa[numRow].RigoTotale.DecimaliMisura = VectRecordsStampa[numRow].DecimaliMisura = numDecimaliMisura;
            }

            // Rows exist only if some entry was printed, and skipped entries add none, so numRow
            // then points at the last article's row.
            if (VectRecordsStampa.Count == 0)
                return;

            //  messaggio differenza tra computo e LDL
            VectRecordsStampa[numRow].FlagRigaChiusura = true;
            VectRecordsStampa[numRow].RigoTotale.ImportoSicurezza = ImportoComputo;
            VectRecordsStampa[numRow].RigoTotale.ImportoSicurezzaRipartizione1 = ImportoTotale;

            // Only one of the Ripartizione2 or Ripartizione3 groups is filled: 2 when the estimate
            // exceeds the accounted total, 3 otherwise, including equal totals where the
            // difference is 0. Example: 1000.00 against 900.00 gives a Ripartizione2 difference of
            // 100.00.
            if (ImportoComputo - ImportoTotale > 0)
            {
                VectRecordsStampa[numRow].RigoTotale.ImportoSicurezzaRipartizione2 = ImportoComputo - ImportoTotale;
                VectRecordsStampa[numRow].RigoTotale.ImportoMOperaRipartizione2 = ImportoTotaleNetto;
                // Printed items' estimate difference less the total of the skipped items'
                // net and safety amounts.
                VectRecordsStampa[numRow].RigoTotale.PercentualeIncidenzaRipartizione2 = VectRecordsStampa[numRow].RigoTotale.ImportoSicurezzaRipartizione2 - ImportoTotaleNetto;
            }
            else
            {
                // Same layout as the branch above for an accounted total at least equal to the
                // estimate, again less the skipped entries' net total.
                VectRecordsStampa[numRow].RigoTotale.ImportoSicurezzaRipartizione3 = ImportoTotale - ImportoComputo;
                VectRecordsStampa[numRow].RigoTotale.ImportoMOperaRipartizione3 = ImportoTotaleNetto;
                VectRecordsStampa[numRow].RigoTotale.PercentualeIncidenzaRipartizione3 = VectRecordsStampa[numRow].RigoTotale.ImportoSicurezzaRipartizione3 - ImportoTotaleNetto;
            }
        }

        /// <summary>
        /// Reads per-row quantities into a DataTable through PtrFileCreg and sums QtaCalcolata into
        /// vectQtaDisc by ripartizione codes, ClasseLunga and Suddivisione1.
        /// </summary>
        public void ElaboraQuantitaTotaliDiscordanze()
        {
            DataTable tdbd = new DataTable();
            PtrLavoro.PtrFileCreg.ElaboraQuantitaTotaliDiscordanze(tdbd);

            int pos, i;
            foreach (DataRow rowMusRip1 in tdbd.Rows)
            {
                pos = -1;
                // Linear search for the key; entries are added only when no match exists, so at
                // most one matches and pos keeps it.
                for (i = 0; i < vectQtaDisc.Count; i++)
                {
                    if (String.Compare(vectQtaDisc[i].CodiceRipartizione1, rowMusRip1["Ripartizione1"].ToString()) == 0 &&
                        String.Compare(vectQtaDisc[i].CodiceRipartizione2, rowMusRip1["Ripartizione2"].ToString()) == 0 &&
                        String.Compare(vectQtaDisc[i].CodiceRipartizione3, rowMusRip1["Ripartizione3"].ToString()) == 0 &&
                        String.Compare(vectQtaDisc[i].ClasseLunga, rowMusRip1["ClasseLunga"].ToString()) == 0 &&
                        vectQtaDisc[i].Suddivisione1 == Convert.ToInt32(rowMusRip1["Suddivisione1"]))
                    {
                        pos = i;
                    }

                }

                // A new key gets an entry holding the row's codes before its quantity is added.
                if (pos == -1)
                {
                    vectQtaDisc.Add(new DatiFileQtaRipartizioni());
                    pos = vectQtaDisc.Count - 1;
                    vectQtaDisc[pos].CodiceRipartizione1 = rowMusRip1["Ripartizione1"].ToString();
                    vectQtaDisc[pos].CodiceRipartizione2 = rowMusRip1["Ripartizione2"].ToString();
                    vectQtaDisc[pos].CodiceRipartizione3 = rowMusRip1["Ripartizione3"].ToString();
                    vectQtaDisc[pos].ClasseLunga = rowMusRip1["ClasseLunga"].ToString();
                    vectQtaDisc[pos].Suddivisione1 = Convert.ToInt32(rowMusRip1["Suddivisione1"]);
                }

                // Rows of book type N_COMPUTO add to the estimate quantity, every other type to
                // QtaContabilita.
                if (Convert.ToInt32(rowMusRip1["TipoLibro"]) == Gestione.DefinizioneTipoLibro.N_COMPUTO)
                    vectQtaDisc[pos].QtaComputo += Convert.ToDouble(rowMusRip1["QtaCalcolata"]);
                else
                    vectQtaDisc[pos].QtaContabilita += Convert.ToDouble(rowMusRip1["QtaCalcolata"]);

                // A row also counts toward QtaContabilitaSal when its NumeroSal is neither 0 nor
                // 999, whatever its book type.
                if ((Convert.ToInt32(rowMusRip1["NumeroSal"])) != 999 && (Convert.ToInt32(rowMusRip1["NumeroSal"])) != 0)
                    vectQtaDisc[pos].QtaContabilitaSal += Convert.ToDouble(rowMusRip1["QtaCalcolata"]);

            }
            tdbd.Dispose();
            tdbd = null;
        }

        /// <summary>
        /// Sets the title, merges the quantities, fills the rows and calls DeAllocaRecordsStampa;
        /// the merge comes first because StampaRecordElaborati reads only vectQtaDisc. Returns true
        /// in every case.
        /// </summary>
        public override bool Stampa()
        {
            // With no perizie the title names estimated quantities; otherwise it names the count,
            // so 2 gives "Confronto Quantità di Perizia N. 2 /Misurate fino alla data " followed
            // by the last book date.
            int nPerAttive = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie();
            if (nPerAttive == 0)
                OpzioniStampa.TitoloStampa = "Confronto Quantità Preventivate/Misurate fino alla data ";
            else
            {
                OpzioniStampa.TitoloStampa = "Confronto Quantità di ";
                OpzioniStampa.TitoloStampa += "Perizia N. ";
                OpzioniStampa.TitoloStampa += nPerAttive.ToString();
                OpzioniStampa.TitoloStampa += " /Misurate fino alla data ";
            }

            OpzioniStampa.TitoloStampa += PtrLavoro.PtrFileCreg.UltimaDataLibro();

            ElaboraQuantitaTotaliDiscordanze();
            StampaRecordElaborati(null, true);
            DeAllocaRecordsStampa();
            return true;
        }
    }
}
