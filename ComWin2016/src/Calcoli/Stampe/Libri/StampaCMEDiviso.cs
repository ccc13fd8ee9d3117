/*
 * Prints a metric estimate as three consecutive sections (measures, labour and safety) into a
 * single output row vector. Each section lists only the items whose matching unit price component
 * is non-zero. Stampa fills the record tables, then sets _faseStampa and calls
 * StampaRecordElaborati once per section without clearing the vector. _faseStampa is shared state:
 * VoceComputoCorretta reads it to filter items, and StampaTotaliVoce reads it to pick the price
 * component multiplied by the quantity. StampaRecordElaborati emits partition headers when codes
 * change and prints each item, then calls StampaTotaliVoce, which accumulates running amounts and
 * closes them when its flag is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ElreDex.Arrotondamenti;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Prezzi;

namespace ComWin2016.Calcoli.Stampe.Libri
{
    /*--------------------------------------------------------
   Rappresenta un oggetto StampaComputoMetricoEstimativo con valorizzazione dei vari campi presenti in una riga di stampa
   --------------------------------------------------------*/
    class StampaCMEDiviso : StampaComputoMetricoEstimativo
    {
        /*--------------------------------------------------------
        Campi riservati alla classe
        --------------------------------------------------------*/
        private int _faseStampa;

        /*--------------------------------------------------------
        Costruttori della classe
        --------------------------------------------------------*/
        public StampaCMEDiviso()
        {
            // The section stays 0 until Stampa starts its loop, and with 0 the filter lets every
            // item through.
            _faseStampa = 0;
        }

        /*--------------------------------------------------------
        Stampa
        --------------------------------------------------------*/
        public override bool Stampa()
        {
            // With partitions in use but not all of them selected for printing, records are merged
            // by AccorpaRegistrazioni; otherwise both tables are filled directly from the
            // registrations file.
            if (PtrLavoro.UtilizzoRipartizioni == true && !OpzioniStampa.IsTutteRipartizioniAttive(PtrLavoro) == true)
            {
                AccorpaRegistrazioni();
            }
            else
            {
                AllocaRecordStampa();
                // Both tables are passed in to be filled: RecordsStampa holds the items for the
                // three sections and RecordsStampaPrimeRegistrazioni the opening registrations.
                PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(OpzioniStampa, RecordsStampa, RecordsStampaPrimeRegistrazioni);
                if (RecordsStampaPrimeRegistrazioni.Rows.Count != 0)
                {
                    // This call uses the default azzeraVettoreStampa = true and runs while the
                    // section is still 0, so these rows are printed unfiltered; the section loop
                    // then appends to them because it passes false.
                    StampaRecordElaborati(RecordsStampaPrimeRegistrazioni);
                    FlaSommaImportoIniziale = true;
                }
            }

            // With no items there is nothing to split into sections, and false is returned without
            // deallocating the records.
            if (RecordsStampa.Rows.Count == 0)
                return false;

            // The base title is saved so each section rebuilds its title from it; otherwise the
            // suffixes would pile up, e.g. " - MISURE - MANO D'OPERA".
            var titoloStampa = OpzioniStampa.TitoloStampa;
            // Page breaks on a partition change are turned off for the whole run, and
            // ForzaSaltoPagina below inserts a break between sections instead.
            OpzioniStampa.SaltoPaginaCambioRipartizione  = TipoSaltoPagina.NESSUNO;
            for (int ii = 1; ii <= 3; ii++)
            {
                _faseStampa = ii;
                OpzioniStampa.TitoloStampa = titoloStampa;
                if (ii == 1)
                {
                    OpzioniStampa.TitoloStampa += " - MISURE";
                }
                else if (ii == 2)
                {
                    OpzioniStampa.TitoloStampa += " - MANO D'OPERA";
                }
                else if (ii == 3)
                {
                    OpzioniStampa.TitoloStampa += " - SICUREZZA";
                }
                if (ii > 1)
                {
                    // From the second section on, the last row of the previous section is marked
                    // as closing and a fresh default row starts the new section.
                    VectRecordsStampa[VectRecordsStampa.Count - 1].FlagRigaChiusura = true;
                    VectRecordsStampa.Add(new RigaStampaStimulSoft());
                    AssegnaDatiDefault(VectRecordsStampa.Count - 1);
                }

                // Passing false keeps the rows of earlier sections in VectRecordsStampa, and
                // ContatoreProgressivo also continues, so item numbering runs on across the
                // sections.
                StampaRecordElaborati(RecordsStampa,false);
                ForzaSaltoPagina = true;
            }
            DeAllocaRecordsStampa();
            return true;
        }

        /// <summary>
        /// Decides whether an item belongs to the current section. Section 1 needs a non-zero net
        /// price, section 2 a non-zero labour price and section 3 a non-zero safety price. With
        /// any other section value every item passes.
        /// </summary>
        private bool VoceComputoCorretta(DataRow row)
        {
            bool corretta;
            decimal prezzo = 0.0M;
            decimal prezzoNetto = 0.0M;
            decimal prezzoSicurezza = 0.0M;
            decimal prezzoManoDopera = 0.0M;
            decimal percManoDopera = 0.0M;

            // A new calculator is built for each row, and the same price computation is repeated
            // in StampaTotaliVoce for the rows that pass.
            var calcolaPrezzo = new CalcolaPrezzo { PtrLavoro = PtrLavoro, PtrTabellaArrotondamento = OpzioniStampa.PtrTabellaArrotondamentoPrezzi };
            calcolaPrezzo.PrezzoUnitarioConSicurezza (row["ClasseLunga"].ToString(), Convert.ToInt32(row["Suddivisione1"]),
                                                        OpzioniStampa.ColonnaPrezziStampa, row["Ripartizione1"].ToString(),
                                                        row["Ripartizione2"].ToString(), row["Ripartizione3"].ToString(),
                                                        ref prezzo, ref prezzoNetto, ref prezzoSicurezza,
                                                        ref prezzoManoDopera, ref percManoDopera,
                                                        OpzioniStampa.PercentualeVariazionePrezzi);
            corretta = true;

            if (_faseStampa == 1)
            {
                if (prezzoNetto == 0.0M)
                    corretta = false;
            }
            else if (_faseStampa == 2)
            {
                if (prezzoManoDopera == 0.0M)
                    corretta = false;
            }
            else if (_faseStampa == 3)
            {
                if (prezzoSicurezza == 0.0M)
                    corretta = false;
            }
            return corretta;
        }

        /*--------------------------------------------------------
       Stampa i record elaborati
       --------------------------------------------------------*/
        protected override void StampaRecordElaborati(DataTable recordDaStampare, bool azzeraVettoreStampa = true)
        {
            string codiceArticoloCmp;
            var flagManoOpera = false;
            // A full reset happens only when the caller asks for it; the section loop in Stampa
            // passes false to append.
            if (azzeraVettoreStampa == true)
            {
                Gruppo = ContatoreProgressivo = 0;
                VectRecordsStampa.Clear();
            }
            // A new row is always added, and it receives the first header or item of this call.
            VectRecordsStampa.Add(new RigaStampaStimulSoft());

            // Clearing the previous codes makes the first qualifying row print its partition
            // headers.
            OldCodiceRipartizione1 = OldCodiceRipartizione2 = OldCodiceRipartizione3 = "";
            if (PtrLavoro.UtilizzoRipartizioni == true)
            {
                // Only the first row that passes the section filter is used here, and the break
                // stops after it. The three returned codes become the last printed ones, so the
                // main loop compares later rows against them.
                foreach (DataRow row in recordDaStampare.Rows)
                {
                    if (VoceComputoCorretta(row) == false) continue;
                    // Gruppo is increased once for each header and once for each item printed.
                    Gruppo++;
                    OldCodiceRipartizione1 = StampaRipartizione(1, row);
// ReSharper disable once RedundantAssignment
                    Gruppo++;
                    OldCodiceRipartizione2 = StampaRipartizione(2, row);
// ReSharper disable once RedundantAssignment
                    Gruppo++;
                    OldCodiceRipartizione3 = StampaRipartizione(3, row);
                    break;
                }
            }
            var ii = -1;
            var vociStampate = 0;
            foreach (DataRow row in recordDaStampare.Rows)
            {
                ii++;
            if (VoceComputoCorretta(row) == false) continue;
                Gruppo++;
                if (PtrLavoro.UtilizzoRipartizioni == true)
                {
                    // Every item after the first printed in this call gets its own new row before
                    // its headers and content.
                    if (vociStampate > 0 && flagManoOpera == false)
                        VectRecordsStampa.Add(new RigaStampaStimulSoft());
                    // A change at level 1 clears the lower levels and OldClasse, so the level 2
                    // and 3 headers are printed again under the new level 1 header.
                    if (OpzioniStampa.RipartizioneAttiva1 == true && String.Compare(OldCodiceRipartizione1, row["Ripartizione1"].ToString()) != 0)
                    {
                        Gruppo++;
                        OldCodiceRipartizione1 = StampaRipartizione(1, row);
                        OldCodiceRipartizione3 = OldCodiceRipartizione2 = OldClasse = "";
                    }
                    // Level 2 is checked only when the job has at least two partition levels, and
                    // level 3 only when it has exactly three.
                    if (OpzioniStampa.RipartizioneAttiva2 == true && PtrLavoro.NumeroLivelliRipartizioni >= 2 && String.Compare(OldCodiceRipartizione2, row["Ripartizione2"].ToString()) != 0)
                    {
                        Gruppo++;
                        OldCodiceRipartizione2 = StampaRipartizione(2, row);
                        OldCodiceRipartizione3 = "";
                        OldClasse = "";
                    }
                    if (OpzioniStampa.RipartizioneAttiva3 == true && PtrLavoro.NumeroLivelliRipartizioni == 3 && String.Compare(OldCodiceRipartizione3, row["Ripartizione3"].ToString()) != 0)
                    {
                        Gruppo++;
                        OldCodiceRipartizione3 = StampaRipartizione(3, row);
                        OldClasse = "";
                    }
                }
                else if (vociStampate != 0)
                    VectRecordsStampa.Add(new RigaStampaStimulSoft());
                MessaggioElaborazione("Stampa registrazione con classe [ " + row["ClasseBreve"].ToString() + " ]");
                ContatoreProgressivo++;
                vociStampate++;
                flagManoOpera = false;
                // The article code produced here is passed to StampaMisureVoce, which prints the
                // measure lines for the same item.
                StampaArticoloEp(ContatoreProgressivo, row, out codiceArticoloCmp);
                StampaMisureVoce(row, codiceArticoloCmp, ContatoreProgressivo);
                // The lookahead counts all rows, as recordDaStampare is indexed over all its
                // rows, and looks at the next row that this section prints.
                var prossima = ii + 1;
                while (prossima < recordDaStampare.Rows.Count && VoceComputoCorretta(recordDaStampare.Rows[prossima]) == false)
                    prossima++;
                // The skipped index may equal the row count when no later row qualifies. The
                // result of VerificaProssimaRegistrazione becomes flagTotale, which decides
                // whether the running total is closed on this item.
                StampaTotaliVoce(row, VerificaProssimaRegistrazione(OldCodiceRipartizione1, OldCodiceRipartizione2, OldCodiceRipartizione3, prossima, recordDaStampare));
            }

            // The last row written, whether header or item, is marked as the closing row of the
            // block.
            if (VectRecordsStampa.Count > 0)
                VectRecordsStampa[VectRecordsStampa.Count - 1].FlagRigaChiusura = true;
        }

    /*--------------------------------------------------------
   Stampa i totali di una voce di capitolato
   --------------------------------------------------------*/
        protected override void StampaTotaliVoce(DataRow row, bool flagTotale)
        {
            string stringItem;
            int suppl1;
            decimal prezzoNetto, prezzoSicurezza, prezzoManoDopera, percManoDopera, prezzo;
            // Amounts are rounded to the number of decimals of the currency in the chosen price
            // column.
            var vsae = new ValoreArrotondato();
            vsae.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            var elenco = new List<DatiFileDt5Cla>();

            stringItem = row["ClasseBreve"].ToString();
            suppl1 = Convert.ToInt32(row["Suddivisione1"]);
            // DatiArticolo fills elenco, and its first entry supplies the price decimals used
            // further down.
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(stringItem, suppl1, OpzioniStampa.ColonnaPrezziStampa, elenco, PtrLavoro.TipoCalcoloManoOperaScorporata,false);

            // Totals are written onto the last row in the vector, which is the row this item was
            // printed on.
            var cntRow = VectRecordsStampa.Count - 1;
            VectRecordsStampa[cntRow].RigoTotale.QtaTotale = Convert.ToDouble(row["QtaCalcolata"]);

            prezzoSicurezza = prezzoManoDopera = prezzoNetto = prezzo = percManoDopera = 
            0.0M;
            var calcolaPrezzo = new CalcolaPrezzo { PtrLavoro = PtrLavoro, PtrTabellaArrotondamento = OpzioniStampa.PtrTabellaArrotondamentoPrezzi };
            calcolaPrezzo.PrezzoUnitarioConSicurezza (row["ClasseLunga"].ToString(), Convert.ToInt32(row["Suddivisione1"]),
                                                        OpzioniStampa.ColonnaPrezziStampa, row["Ripartizione1"].ToString(),
                                                        row["Ripartizione2"].ToString(), row["Ripartizione3"].ToString(),
                                                        ref prezzo, ref prezzoNetto, ref prezzoSicurezza,
                                                        ref prezzoManoDopera, ref percManoDopera,
                                                        OpzioniStampa.PercentualeVariazionePrezzi);

            //Correzione / se manodopera è scorporata, il prezzo del computo non deve comprendere la manodopera
            if (PtrLavoro.TipoCalcoloManoOperaScorporata == 1)
                prezzoNetto -= prezzoManoDopera;

            //Calcolo prezzo da stampare
            if (_faseStampa == 1)
            {
                prezzo = prezzoNetto;
            }
            else if (_faseStampa == 2)
            {
                prezzo = prezzoManoDopera;
            }
            else if (_faseStampa == 3)
            {
                prezzo = prezzoSicurezza;
            }
            VectRecordsStampa[cntRow].RigoTotale.DecimaliPrezzo = VectRecordsStampa[cntRow].DecimaliPrezzo = elenco[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
            VectRecordsStampa[cntRow].RigoTotale.SiglaValuta = VectRecordsStampa[cntRow].SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
            VectRecordsStampa[cntRow].RigoTotale.DecimaliValuta = VectRecordsStampa[cntRow].DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

            // The amount is price times quantity, rounded. For example, a price of 12.50 and a
            // quantity of 3.4 with 2 decimals gives 42.50.
            vsae.Arrotonda(prezzo * (decimal)VectRecordsStampa[cntRow].RigoTotale.QtaTotale);
            VectRecordsStampa[cntRow].RigoTotale.Prezzo = (double)prezzo;
            VectRecordsStampa[cntRow].RigoTotale.ImportoParziale = vsae.ValoreArrotondatoDouble;
            // Each item amount is added both to the current group total and to the overall
            // estimate total.
            ImportoTotale += VectRecordsStampa[cntRow].RigoTotale.ImportoParziale;
            ImportoComputo += VectRecordsStampa[cntRow].RigoTotale.ImportoParziale;
            // When the group closes, its total is copied onto the row and added to the
            // cross-partition progressive. The group counters are then zeroed so that the next
            // group starts from nothing.
            if (flagTotale == true)
            {
                VectRecordsStampa[cntRow].RigoTotale.ImportoTotale = ImportoTotale;
                VectRecordsStampa[cntRow].ImportoTotaleNetto = ImportoTotaleNetto;
                VectRecordsStampa[cntRow].ImportoTotaleManoOpera = ImportoTotaleManoOpera;
                VectRecordsStampa[cntRow].ImportoTotaleSicurezza = ImportoTotaleSicurezza;
                
                ImportoProgressivoRipartizioni += ImportoTotale;
                ImportoTotale = ImportoTotaleNetto = ImportoTotaleManoOpera = ImportoTotaleSicurezza = 0.0D;
            }
        }
    }
}
