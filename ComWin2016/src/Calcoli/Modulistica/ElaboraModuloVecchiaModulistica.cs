/*
 * Fills placeholders in old-style form templates with text about a public works job.
 * InserisciDatiDaFunzione matches a bracketed token such as [IMPO_CONTRATTO] and calls one private
 * method. That method reads data through PtrLavoro.PtrFileDatiGeneraliLavoro or helper vectors,
 * formats amounts with PtrNumToStringa.Numtrip and numbers in words with PtrTsLetnri, and writes
 * through ScriviTesto, InserisciStringa, InserisciData, InserisciNumero and NuovaRiga. Fields
 * outlive a single token: the suspension and resumption date methods move dataModulo, which
 * filters the variants listed by [IMPO_CONTRATTO], so token order in a template changes the
 * output. Several methods open a second Lavoro on variant tables named with EXT_PERIZIA plus a
 * two-digit number.
 */
using System;
using TsLibreriaGenericaCSharp.ConversioneValori;
using System.Windows;
using System.Windows.Controls;

using ComWin2016.Calcoli.Appoggio;


using ComWin2016.Files;





using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Definizioni;



namespace ComWin2016.Calcoli.Modulistica
    {
    /// <summary>
    /// Subclass of ElaboraModulo whose only override is InserisciDatiDaFunzione. One instance
    /// serves a whole template, so its private fields carry values from one placeholder to the
    /// next. A date or safety amount set while handling an earlier token is therefore still in
    /// force for later tokens of the same document.
    /// </summary>
    class ElaboraModuloVecchiaModulistica : ElaboraModulo
        {
        /// <summary>
        /// Currency symbol placed, followed by a space, before every formatted amount in the
        /// tables. The constructor sets it to the euro sign and no method in this class assigns it
        /// again.
        /// </summary>
        private String simboloValuta;

        /// <summary>
        /// Number of decimals passed to Numtrip for every money amount. Percentages use a fixed 6
        /// decimals instead, so changing this value does not affect the auction percentage columns.
        /// </summary>
        private int decimaliValuta;

        /// <summary>
        /// Reference date of the form being filled. InserisciTabellaImportoContratto lists only
        /// variants dated on or before it. The suspension and resumption date methods overwrite it
        /// with the date they print, so it must be set by an earlier token to have any effect.
        /// </summary>
        private ElreDex.Date.TsCsDate dataModulo;

        // per assegnare la sicurezza nel caso di un inserimento di un importo lordo di una perizia senza conoscere l'entità della sicurezza
        // nel caso che sia zero la sicurezza allora calcolo l'importo al rasso in caso contrario lo scorporo dall'importo
        private double sicurezza;

        /// <summary>
        /// Sets the defaults used until a placeholder method changes them: euro symbol, two
        /// currency decimals, a far-future reference date and zero safety.
        /// </summary>
        public ElaboraModuloVecchiaModulistica()
            {
            simboloValuta = "€";
            decimaliValuta = 2;
            dataModulo = new ElreDex.Date.TsCsDate();
            // With the reference date at 31/12/9999, every variant with a non-empty date passes
            // the filter in InserisciTabellaImportoContratto. This holds until a suspension or
            // resumption placeholder replaces the date.
            dataModulo.Set("31/12/9999");
            // Zero here means no safety amount is known yet.
            // InserisciSommeDisposizionePeriziaAttuale overwrites it by ref from the variant row
            // before testing it.
            sicurezza = 0;
            }

        /// <summary>
        /// Dispatches one placeholder token to its writer method. Tokens must match exactly,
        /// brackets included, and String.Compare without options is case-sensitive. The first match
        /// runs and returns at once. A token that matches none of the branches writes nothing at
        /// all and raises no error.
        /// </summary>
        protected override void InserisciDatiDaFunzione(String nomeFunc)
            {
            // The contract amounts table. Its list of variants depends on dataModulo, so a
            // suspension or resumption date token placed earlier in the same template narrows
            // which variants appear.
            if (String.Compare(nomeFunc, "[IMPO_CONTRATTO]") == 0)
                {
                InserisciTabellaImportoContratto();
                return;
                }

            // The extension tokens use NumeroProgressivoModulo to pick which extension row is
            // read.
            if (String.Compare(nomeFunc, "[DATA_PROROGA]") == 0)
                {
                InserisciDataProroga();
                return;
                }

            if (String.Compare(nomeFunc, "[GG_PROROGA]") == 0)
                {
                InserisciGiorniProroga();
                return;
                }

            // Deadline of the works. The cutoff date used for the calculation depends on which
            // kind of form the source file name indicates.
            if (String.Compare(nomeFunc, "[DATA_SCAD_LAVO]") == 0)
                {
                InserisciDataScadenzaLavori();
                return;
                }

            if (String.Compare(nomeFunc, "[CNT_PERIZIA]") == 0)
                {
                InserisciNuoviContrattiPerizia();
                return;
                }

            // The suspension and resumption date tokens print a date and also overwrite
            // dataModulo. The _PARZ forms read the partial suspension list instead of the full
            // one.
            if (String.Compare(nomeFunc, "[DATA_SOSPLAV]") == 0)
                {
                InserisciDataSospensioneLavoriInLettere();
                return;
                }
            if (String.Compare(nomeFunc, "[DATA_SOSPLAV_PARZ]") == 0)
                {
                InserisciDataSospensioneLavoriParzialeInLettere();
                return;
                }

            if (String.Compare(nomeFunc, "[DATA_SOSPLAV2]") == 0)
                {
                InserisciDataSospensioneLavori();
                return;
                }
            if (String.Compare(nomeFunc, "[DATA_SOSPLAV2_PARZ]") == 0)
                {
                InserisciDataSospensioneLavoriParziale();
                return;
                }

            if (String.Compare(nomeFunc, "[DATA_RIPRLAV]") == 0)
                {
                InserisciDataRipresaLavoriInLettere();
                return;
                }
            if (String.Compare(nomeFunc, "[DATA_RIPRLAV_PARZ]") == 0)
                {
                InserisciDataRipresaLavoriParzialeInLettere();
                return;
                }

            if (String.Compare(nomeFunc, "[DATA_RIPRLAV2]") == 0)
                {
                InserisciDataRipresaLavori();
                return;
                }

            // Day counts come from the stored NumeroGiorniSospesi of the row, not from subtracting
            // the two dates here.
            if (String.Compare(nomeFunc, "[GG_SOSP_RIPR_LAV]") == 0)
                {
                InserisciGiorniSospensioneLavori();
                return;
                }
            if (String.Compare(nomeFunc, "[GG_SOS_RIP_LV_PARZ]") == 0)
                {
                InserisciGiorniSospensioneLavoriParziali();
                return;
                }

            // Recital list of extensions, suspensions and resumptions. The cutoff date for this
            // list comes from the source file name.
            if (String.Compare(nomeFunc, "[ELE_DATE_SRP]") == 0)
                {
                InserisciElencoProrogheSospensioniRiprese();
                return;
                }

            if (String.Compare(nomeFunc, "[ELE_SOSP_RIPR_LAVO]") == 0)
                {
                InserisciElencoSospRipreLavori();
                return;
                }

            if (String.Compare(nomeFunc, "[ELE_PROROGHE]") == 0)
                {
                InserisciElencoProroghe();
                return;
                }

            if (String.Compare(nomeFunc, "[DESCR_AURIB]") == 0)
                {
                InserisciDescrizioneAumentoRibassoAsta();
                return;
                }

            if (String.Compare(nomeFunc, "[DESCR_PERIZ]") == 0)
                {
                InserisciDescrizionePerizia();
                return;
                }

            // [IMPO_PERIZ] and [TOT_SOM_IMPE] produce identical output, since both build the same
            // record-292 descriptor.
            if (String.Compare(nomeFunc, "[IMPO_PERIZ]") == 0)
                {
                InserisciImportoPerizia();
                return;
                }

            if (String.Compare(nomeFunc, "[IMPO_SOTTO]") == 0)
                {
                InserisciImportoAttoSottomissione();
                return;
                }

            if (String.Compare(nomeFunc, "[DATA_ATTO_SOTT]") == 0)
                {
                InserisciDataAttoSottomissione();
                return;
                }

            if (String.Compare(nomeFunc, "[DATA_ATTO_SOTT_LET]") == 0)
                {
                InserisciDataAttoSottomissioneInLettere();
                return;
                }

            if (String.Compare(nomeFunc, "[GG_PRORO_PERI]") == 0)
                {
                InserisciGiorniProrogaPerizia();
                return;
                }

            if (String.Compare(nomeFunc, "[ELENCO_PERIZIE]") == 0)
                {
                InserisciElencoPerizie();
                return;
                }

            // Same output as [ELENCO_PERIZIE], because the target method only forwards to
            // InserisciElencoPerizie.
            if (String.Compare(nomeFunc, "[ELE_CONTR_PERIZ]") == 0)
                {
                InserisciElencoContrattiPerizie();
                return;
                }

            if (String.Compare(nomeFunc, "[TOT_SOM_IMPE]") == 0)
                {
                InserisciImportoSommaImpegnata();
                return;
                }

            if (String.Compare(nomeFunc, "[SOMME_ORIGINE]") == 0)
                {
                InserisciSommeDisposizioneOriginali();
                return;
                }

            // A null Lavoro and a zero variant number tell the target method to use PtrLavoro and
            // the last variant number.
            if (string.Compare(nomeFunc, "[SOMME_PERIZIA]") == 0)
                {
                InserisciSommeDisposizionePeriziaAttuale(null, 0);
                return;
                }

            if (string.Compare(nomeFunc, "[TAB_MAGG_IMPO_PERI]") == 0)
                {
                InserisciTabellaMaggiorImportiPerizia();
                return;
                }
            if (string.Compare(nomeFunc, "[TAB_NEW_IMPO_STANZ]") == 0)
                {
                InserisciTabellaNuovoStanziamento();
                return;
                }

            if (string.Compare(nomeFunc, "[DES_TEMPO_UTILE_FL]") == 0)
                {
                InserisciDescrizioneTempoUtile();
                return;
                }

            if (string.Compare(nomeFunc, "[IMPO_PROGETTO]") == 0)
                {
                InserisciImportoProgettoPiuSomme();
                return;
                }

            if (string.Compare(nomeFunc, "[DATA_CONTO_FINALE]") == 0)
                {
                InserisciDataContoFinale();
                return;
                }

            // This is the only token whose method name begins with Stampa rather than Inserisci.
            if (string.Compare(nomeFunc, "[DATA_COLLAUDO]") == 0)
                {
                StampaDataMassimaCollaudo();
                return;
                }

            if (string.Compare(nomeFunc, "[TAB_CREDITO_IMPR]") == 0)
                {
                InserisciTabellaCreditoImpresa();
                return;
                }

            // Unlike [SOMME_PERIZIA], this prints one sums block for every variant that has a
            // date, each read from its own tables.
            if (string.Compare(nomeFunc, "[SOMME_PREC_PERIZ]") == 0)
                {
                InserisciSommeDisposizionePeriziaPrecedenti();
                return;
                }

            if (string.Compare(nomeFunc, "[TOT_GG_LAV_SRP]") == 0)
                {
                InserisciTotaleGiorniLavorativiProroghe();
                return;
                }

            if (string.Compare(nomeFunc, "[TAB_BILANCIO]") == 0)
                {
                InserisciTabellaBilancioEconomico();
                return;
                }

            // The count drops by one when FlagUltimoCertificato is set, and it never goes below
            // zero.
            if (string.Compare(nomeFunc, "[NUMERO_CERT_PAGAM]") == 0)
                {
                InserisciNumeroCertificatiEmessi();
                return;
                }

            if (string.Compare(nomeFunc, "[SOMMA_PREV_DG]") == 0)
                {
                InserisciSommaPreventivataDatiGenerali();
                return;
                }

            // Writes only the currency symbol held in simboloValuta.
            if (string.Compare(nomeFunc, "[VALUTA]") == 0)
                {
                InserisciSimboloValuta();
                return;
                }

            if (string.Compare(nomeFunc, "[GG_CONS_LAVORI]") == 0)
                {
                InserisciGGConsegnaLavoriEsteso();
                return;
                }

            if (string.Compare(nomeFunc, "[MESE_CONS_LAVORI]") == 0)
                {
                InserisciMeseConsegnaLavoriEsteso();
                return;
                }

            if (string.Compare(nomeFunc, "[IMPO_CONTRATTO_NT]") == 0)
                {
                InserisciImportoContrattoNetto();
                return;
                }

            if (string.Compare(nomeFunc, "[PENALE_RITARDO]") == 0)
                {
                InserisciValoreUnitarioPenaleRitardo();
                return;
                }

            if (string.Compare(nomeFunc, "[CONS_LAVORI_LETTERE]") == 0)
                {
                InserisciDataConsegnaLavoriInLettere();
                return;
                }

            if (string.Compare(nomeFunc, "[INIZIO_LAVORI_LETTERE]") == 0)
                {
                InserisciDataInizioLavoriInLettere();
                return;
                }
            }


        /// <summary>
        /// inserisce la tabella con i dati dell'importo dei lavori,
        /// dell'importo dell'aumento/ribasso, della sicurezza, ...
        /// </summary>
        private void InserisciTabellaImportoContratto()
            {
            string bufTesto;
            string bufImporto;

            // A single date object, reset with Set for each variant inside the loop below.
            ElreDex.Date.TsCsDate dataPerizia = new ElreDex.Date.TsCsDate();

            // per reperire la somma delle perzie di variante
            ComWin2016.Calcoli.Perizia.VectImportiGeneraliPerizia datiImportiPerizia = new ComWin2016.Calcoli.Perizia.VectImportiGeneraliPerizia();
            // The file pointer must be assigned before CaricaDatiDaFile, which loads the variant
            // amounts from it. DisposeDati at the end of the method releases what was loaded.
            datiImportiPerizia.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            datiImportiPerizia.CaricaDatiDaFile();

            // When this flag is true, the auction increase or discount line is left out, whatever
            // the percentage is.
            bool sicurezzaNelComputo = PtrLavoro.PtrFileDatiGeneraliLavoro.GetContabilitaPrezziUnitari();

            double importoLordoLavoriAmisura;
            double importoLordoLavoriACorpo;
            double importoLordoLavoriInEconomia;
            double importoLordoLavori;
            double percAumRibAsta;
            double importoAumRibAsta;

            double importoLordoSicurezzaaMisura;
            double importoLordoSicurezzaACorpo;
            double importoLordoSicurezzaInEconomia;
            double importoTotaleSicurezza;

            double importoLordoLavoriAggiudicati;

            double impoContrattoNetto;
            
            // Every figure in the table is read as stored in the general data file. The subtotals
            // are not recomputed from the printed lines, so they show the stored values even if
            // the lines above do not add up to them.
            importoLordoLavoriAmisura = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoLavoriAMisura();
            importoLordoLavoriACorpo = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoLavoriACorpo();
            importoLordoLavoriInEconomia = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoLavoriInEconomia();
            importoLordoLavori = PtrLavoro.PtrFileDatiGeneraliLavoro.GetTotaleLavori();
            percAumRibAsta = PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercAuRibAsta();
            importoAumRibAsta = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoAuRibAsta();
            importoLordoLavoriAggiudicati = PtrLavoro.PtrFileDatiGeneraliLavoro.GetTotaleLavoriAggiudicati();

            importoLordoSicurezzaaMisura = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoOneriSicurezzaLavoriAMisura();
            importoLordoSicurezzaACorpo = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoOneriSicurezzaLavoriACorpo();
            importoLordoSicurezzaInEconomia = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoOneriSicurezzaLavoriInEconomia();
            importoTotaleSicurezza = PtrLavoro.PtrFileDatiGeneraliLavoro.GetTotaleOneriSicurezza();
            impoContrattoNetto = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto();


            // Each row is a label padded with dots, then the currency symbol, a space and the
            // amount from Numtrip with width 23. Keeping the labels the same length is what keeps
            // the amounts lined up in one column.
            bufTesto = "Importo dei lavori a misura............................";
            bufTesto += simboloValuta;
            bufTesto += " ";

            bufImporto = PtrNumToStringa.Numtrip(importoLordoLavoriAmisura, 23, decimaliValuta, false);
            bufTesto += bufImporto;
            ScriviTesto(bufTesto);

            // The lump-sum and time-and-materials rows below appear only when they are non-zero.
            // The measured-works row above is written even when its amount is zero.
            NuovaRiga();
            if (importoLordoLavoriACorpo != 0)
                {
                bufTesto = "Importo dei lavori a corpo.............................";
                bufTesto += simboloValuta;
                bufTesto += " ";
                bufImporto = PtrNumToStringa.Numtrip(importoLordoLavoriACorpo, 23, decimaliValuta, false);
                bufTesto += bufImporto;
                ScriviTesto(bufTesto);

                NuovaRiga();
                }

            if (importoLordoLavoriInEconomia != 0)
                {
                bufTesto = "Importo dei lavori in economia.........................";
                bufTesto += simboloValuta;
                bufTesto += " ";
                bufImporto = PtrNumToStringa.Numtrip(importoLordoLavoriInEconomia, 23, decimaliValuta, false);
                bufTesto += bufImporto;
                ScriviTesto(bufTesto);

                NuovaRiga();
                }

            // The separator and the base-tender total are written only if at least one of the
            // three work categories is non-zero.
            if (importoLordoLavoriAmisura != 0 || importoLordoLavoriACorpo != 0 || importoLordoLavoriInEconomia != 0)
                {
                // Spaces followed by equals signs, placed so the rule falls under the amount
                // column.
                bufTesto = "                                                                ================";
                ScriviTesto(bufTesto);

                NuovaRiga();

                bufTesto = "IMPORTO DEI LAVORI A BASE DI GARA......................";
                bufTesto += simboloValuta;
                bufTesto += " ";

                bufImporto = PtrNumToStringa.Numtrip(importoLordoLavori, 23, decimaliValuta, false);
                bufTesto += bufImporto;
                ScriviTesto(bufTesto);

                NuovaRiga();
                }
            // A zero percentage skips the row entirely. For example, percAumRibAsta = -12.5 prints
            // "Ribasso d'asta del" with the percentage in width 11 and 6 decimals, then the stored
            // importoAumRibAsta.
            if( ! sicurezzaNelComputo && percAumRibAsta != 0)
                {
                // == aumento d'asta ==

                if (percAumRibAsta >= 0)
                    {
                    // The outer test has already excluded zero, so this branch is reached only for
                    // strictly positive percentages.
                    bufTesto = "Aumento ";
                    }
                else
                    {
                    bufTesto = "Ribasso ";
                    }

                bufTesto += "d'asta del ";

                bufImporto = PtrNumToStringa.Numtrip(percAumRibAsta, 11, 6, false);
                bufTesto += bufImporto;
                bufTesto += "%........................";

                bufTesto += simboloValuta;
                bufTesto += " ";
                bufImporto = PtrNumToStringa.Numtrip(importoAumRibAsta, 23, decimaliValuta, false);
                bufTesto += bufImporto;
                ScriviTesto(bufTesto);

                NuovaRiga();
                }


            // Unlike the earlier rule, this one is written unconditionally.
            bufTesto = "                                                                ================";
            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "Importo netto dei lavori...............................";
            bufTesto += simboloValuta;
            bufTesto += " ";

            // The net amount of works is GetTotaleLavoriAggiudicati as stored, not the base-tender
            // total plus the auction amount computed here.
            bufImporto = PtrNumToStringa.Numtrip(importoLordoLavoriAggiudicati, 23, decimaliValuta, false);
            bufTesto += bufImporto;
            ScriviTesto(bufTesto);

            NuovaRiga();

            // Each of the three safety rows tests its own amount. The safety subtotal below tests
            // only the stored total.
            if (importoLordoSicurezzaaMisura != 0)
                {
                bufTesto = "Oneri per i piani di sicurezza per lavori a misura.....";

                bufTesto += simboloValuta;
                bufTesto += " ";
                bufImporto = PtrNumToStringa.Numtrip(importoLordoSicurezzaaMisura, 23, decimaliValuta, false);
                bufTesto += bufImporto;
                ScriviTesto(bufTesto);

                NuovaRiga();
                }

            if (importoLordoSicurezzaACorpo != 0)
                {
                bufTesto = "Oneri per i piani di sicurezza per lavori a corpo......";
                bufTesto += simboloValuta;
                bufTesto += " ";
                bufImporto = PtrNumToStringa.Numtrip(importoLordoSicurezzaACorpo, 23, decimaliValuta, false);
                bufTesto += bufImporto;
                ScriviTesto(bufTesto);
                NuovaRiga();
                }

            if (importoLordoSicurezzaInEconomia != 0)
                {
                bufTesto = "Oneri per i piani di sicurezza per lavori in economia..";

                bufTesto += simboloValuta;
                bufTesto += " ";
                bufImporto = PtrNumToStringa.Numtrip(importoLordoSicurezzaInEconomia, 23, decimaliValuta, false);
                bufTesto += bufImporto;
                ScriviTesto(bufTesto);
                NuovaRiga();
                }

            if (importoTotaleSicurezza != 0)
                {
                bufTesto = "                                                                ================";
                ScriviTesto(bufTesto);
                NuovaRiga();

                bufTesto = "IMPORTO DELLA SICUREZZA NON SOGGETTA A AUM./RIB.D'ASTA.";

                bufTesto += simboloValuta;
                bufTesto += " ";
                bufImporto = PtrNumToStringa.Numtrip(importoTotaleSicurezza, 23, decimaliValuta, false);
                bufTesto += bufImporto;
                ScriviTesto(bufTesto);

                NuovaRiga();
                }

            bufTesto = "                                                                ================";
            ScriviTesto(bufTesto);

            NuovaRiga();

            // The contract amount is read from GetImportoContratto as stored. It is also the base
            // of the variant total further down.
            bufTesto = "Importo, netto di contratto............................";
            bufTesto += simboloValuta;
            bufTesto += " ";

            bufImporto = PtrNumToStringa.Numtrip(impoContrattoNetto, 23, decimaliValuta, false);
            bufTesto += bufImporto;
            ScriviTesto(bufTesto);

            NuovaRiga();

            // === INIZIO Lavori di Perizie ===
            int k;
            double impPerizie;

            // The whole variant section is skipped when the stored total of variants is zero, even
            // if single variants have non-zero amounts.
            if (datiImportiPerizia.ImportoTotalePerizie != 0)
                {
                impPerizie = 0;
                // The index starts at 1 and stops before Count, so entry 0 of DatiPerizia is never
                // listed. The vector is used as 1-based here, as in the other variant loops.
                for (k = 1; k < datiImportiPerizia.DatiPerizia.Count; k++)
                    {
                    dataPerizia.Set(datiImportiPerizia.DatiPerizia[k].GetDataPerizia());

                    // vengono elencate in sequenza solo le perzie << <= >> alla data del modulo
                    if (! dataPerizia.IsEmpty() && dataPerizia <= dataModulo)
                        {
                        // Only the variants that pass the date filter are added, so the printed
                        // total equals the sum of the printed lines. For example, deeds of 10,000
                        // and 5,000 with the second dated after dataModulo give a listed total of
                        // 10,000.
                        impPerizie += datiImportiPerizia.DatiPerizia[k].ImportoAttoSottomissione;

                        bufTesto = "Atto di Sottomissione in data ";
                        bufTesto += dataPerizia.ToStringa;
                        bufTesto += "...............";
                        bufTesto += simboloValuta;
                        bufTesto += " ";
                        bufImporto = PtrNumToStringa.Numtrip(datiImportiPerizia.DatiPerizia[k].ImportoAttoSottomissione, 23, decimaliValuta, false);
                        bufTesto += bufImporto;
                        ScriviTesto(bufTesto);

                        NuovaRiga();
                        }
                    }
                bufTesto = "                                                                ================";
                ScriviTesto(bufTesto);
                NuovaRiga();


                bufTesto = "Totale importo Atti di Sottomissione...................";
                bufTesto += simboloValuta;
                bufTesto += " ";

                bufImporto = PtrNumToStringa.Numtrip(impPerizie, 23, decimaliValuta, false);
                bufTesto += bufImporto;
                ScriviTesto(bufTesto);
                NuovaRiga();


                bufTesto = "                                                                ================";
                ScriviTesto(bufTesto);
                NuovaRiga();

                bufTesto = "Importo netto lavori di Perizia........................";
                bufTesto += simboloValuta;
                bufTesto += " ";

                // Computed here, not read: the contract amount plus the listed deeds. With a
                // contract of 80,000 and the 10,000 above, the line shows 90,000.
                bufImporto = PtrNumToStringa.Numtrip(impoContrattoNetto + impPerizie, 23, decimaliValuta, false);
                bufTesto += bufImporto;
                ScriviTesto(bufTesto);
                NuovaRiga();
                }


            // === FINE   Lavori di Perizie ===

            datiImportiPerizia.DisposeDati();
            }

        /// <summary>
        /// Prints the date of extension number NumeroProgressivoModulo. The extension row is parsed
        /// with the suspension row type, and its date is read from the DataSospensioneLavori field.
        /// </summary>
        private void InserisciDataProroga()
            {
            String bufTesto = "";
            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            // Unlike the suspension methods, this does not check for an empty row. Whatever
            // GetProroghe returns is passed to AssegnaDati as is.
            PtrLavoro.PtrFileDatiGeneraliLavoro.GetProroghe(NumeroProgressivoModulo, ref bufTesto);
            datiSospRipre.AssegnaDati(bufTesto);

            InserisciData(datiSospRipre.DataSospensioneLavori);
            }

        /// <summary>
        /// Same extension row as InserisciDataProroga, but it prints the day count stored in
        /// NumeroGiorniSospesi.
        /// </summary>
        private void InserisciGiorniProroga()
            {
            String bufTesto = "";
            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetProroghe(NumeroProgressivoModulo, ref bufTesto);
            datiSospRipre.AssegnaDati(bufTesto);

            InserisciNumero(datiSospRipre.NumeroGiorniSospesi);
            }

        /// <summary>
        /// Prints the works deadline as it stood at the event the current form is about. The event
        /// date is chosen from the source file name and passed as the cutoff to GetDataFineLavori.
        /// </summary>
        private void InserisciDataScadenzaLavori()
            {
            String bufTesto = "";

            ElreDex.Date.TsCsDate dataRif = new ElreDex.Date.TsCsDate();
            ElreDex.Date.TsCsDate dataUltMov = new ElreDex.Date.TsCsDate();

            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            ComWin2016.Calcoli.SospRipreLavori.GestioneDataFineLavori datiSospRipreLavori = new ComWin2016.Calcoli.SospRipreLavori.GestioneDataFineLavori();
            

            // necessari per assegnare un nome di vicereggenza ai vettori
            datiSospRipreLavori.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            // CaricaDati loads the suspension, extension and variant-extension vectors through the
            // pointer assigned just above. It must come after that assignment.
            datiSospRipreLavori.CaricaDati();


            // File names are upper-cased and searched for a substring. The first branch that
            // matches wins, in this order: extension, suspension, resumption, deed of submission.
            if (NomeFileSource.ToUpper().IndexOf("CONCESSIONEPROROGA") != -1)
                {
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetProroghe(NumeroProgressivoModulo, ref bufTesto);
                datiSospRipre.AssegnaDati(bufTesto);
                dataUltMov.Set(datiSospRipre.DataSospensioneLavori);
                }
            else
                if (NomeFileSource.ToUpper().IndexOf("VERBALESOSPENSIONELAVORI") != -1)
                    {
                    PtrLavoro.PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavori(NumeroProgressivoModulo, ref bufTesto);
                    datiSospRipre.AssegnaDati(bufTesto);
                    dataUltMov.Set(datiSospRipre.DataSospensioneLavori);
                    }
                else
                    if (NomeFileSource.ToUpper().IndexOf("VERBALERIPRESALAVORI") != -1)
                {
                    PtrLavoro.PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavori(NumeroProgressivoModulo, ref bufTesto);
                    datiSospRipre.AssegnaDati(bufTesto);
                    // A resumption form uses the resumption date as the cutoff, so days up to that
                    // resumption enter the deadline. A suspension form stops at the suspension
                    // date.
                    dataUltMov.Set(datiSospRipre.DataRipresaLavori);
                    }
                else
                    if (NomeFileSource.ToUpper().IndexOf("ATTOSOTTOMISSIONE") != -1)
                        {
                        // A deed of submission reads the variant-extension list. Its grant date is
                        // held in the DataSospensioneLavori field.
                        PtrLavoro.PtrFileDatiGeneraliLavoro.GetProroghePerizia(NumeroProgressivoModulo, ref bufTesto);
                        datiSospRipre.AssegnaDati(bufTesto);
                        dataUltMov.Set(datiSospRipre.DataSospensioneLavori);
                        }
                    else
                        {
                        // inserisco una data troppo in avanti per evitare che a termini di calcolo venga considerato un record di tipo sospensione/ripresa
                        dataUltMov.Set("31/12/9999");
                        }


            // For any other form the cutoff stays at 31/12/9999. The deadline then counts every
            // recorded event.
            dataRif.Set(datiSospRipreLavori.GetDataFineLavori(dataUltMov));
            InserisciData(dataRif);
            }

        /// <summary>
        /// Writes one paragraph per variant, from 1 to the total returned by
        /// GetNumeroTotalePerizie. The source file name chooses between a short registration line
        /// and a long one. The long line adds the deed amount and the auction percentage from
        /// record 258.
        /// </summary>
        private void InserisciNuoviContrattiPerizia()
            {
            String bufTesto = "";
            String bufCaratteri = "";
            double miglioria;


            int nPeriz;

            ComWin2016.Calcoli.Perizia.VectImportiGeneraliPerizia datiImportiPerizia = new ComWin2016.Calcoli.Perizia.VectImportiGeneraliPerizia();
            datiImportiPerizia.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            datiImportiPerizia.CaricaDatiDaFile();

            // === GESTIONE del BUFFER MIGLIORIA
            PtrLavoro.PtrFileDatiGeneraliLavoro.GetSingoloRecord(258, ref bufCaratteri);
            // Record 258 is read as the miglioria percentage. Dots are turned into commas and the
            // value is parsed with the comma-decimal format, so a stored "12.5" or "12,5" reads as
            // twelve and a half.
            miglioria = Convert.ToDouble(bufCaratteri.Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
            // === Fine BUFFER MIGLIORIA

            nPeriz = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie();

            NuovaRiga();

            // The index goes from 1 to nPeriz inclusive and is passed unchanged to each
            // per-variant getter and to DatiPerizia. When there are no variants, no paragraph is
            // written.
            for (int i = 1; i <= nPeriz; i++)
                {
                // The short wording is used unless the name contains either
                // CERTIFICATOREGOLAREESECUZIONE or RELAZIONEACCOMPAGNATORIA.
                if( NomeFileSource.ToUpper().IndexOf("CERTIFICATOREGOLAREESECUZIONE") == -1 && 
                    NomeFileSource.ToUpper().IndexOf("RELAZIONEACCOMPAGNATORIA") == -1 )
                    {
                    bufTesto = "Contratto suppletivo in data ";
                    bufTesto += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataOfferta(i).ToStringa;
                    bufTesto += " registrato a ";
                    bufTesto += PtrLavoro.PtrFileDatiGeneraliLavoro.GetLocRegistrContr(i).Trim();
                    bufTesto += " il ";
                    bufTesto += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataRegistrContr(i).ToStringa;

                    bufTesto += ", Modello ";
                    bufTesto += PtrLavoro.PtrFileDatiGeneraliLavoro.GetSerie(i).Trim();
                    bufTesto += " Numero ";
                    bufTesto += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumero(i).Trim();
                    bufTesto += " Volume ";
                    bufTesto += PtrLavoro.PtrFileDatiGeneraliLavoro.GetVolume(i).Trim();
                    bufTesto += ". ";

                    InserisciStringa(bufTesto);

                    NuovaRiga();
                    }
                else
                    {
                    bufTesto = "Stipulato in data ";
                    bufTesto += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataOfferta(i).ToStringa;
                    bufTesto += " registrato a ";
                    bufTesto += PtrLavoro.PtrFileDatiGeneraliLavoro.GetLocRegistrContr(i).Trim();
                    bufTesto += " il ";
                    bufTesto += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataRegistrContr(i).ToStringa;

                    bufTesto += ", Modello ";
                    bufTesto += PtrLavoro.PtrFileDatiGeneraliLavoro.GetSerie(i).Trim();
                    bufTesto += " Numero ";
                    bufTesto += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumero(i).Trim();
                    bufTesto += " Volume ";
                    bufTesto += PtrLavoro.PtrFileDatiGeneraliLavoro.GetVolume(i).Trim();
                    bufTesto += ", con il quale la Impresa appaltatrice accettava l'esecuzione dei maggiori lavori ";

                    bufTesto += "supplettivi agli stessi prezzi, patti e condizioni del contratto pricipale per il maggior importo di ";
                    bufTesto += simboloValuta;
                    bufTesto += " ";
                    // The deed amount of variant i, formatted in width 19 and trimmed, so no
                    // padding goes into the sentence.
                    bufTesto += PtrNumToStringa.Numtrip(datiImportiPerizia.DatiPerizia[i].ImportoAttoSottomissione, 19, decimaliValuta, false).Trim();
                    // The sign of the percentage picks the wording: negative gives discount,
                    // positive gives increase, zero gives the neutral "al netto d'asta".
                    if (miglioria < 0)
                        {
                        bufTesto += " al netto del ribasso d'asta ";
                        }
                    else
                        if (miglioria > 0)
                        {
                            bufTesto += " al netto dell'aumento d'asta ";
                        }
                    else
                            {
                            bufTesto += " al netto d'asta ";
                            }

                    bufTesto += " complessivo del ";

                    // Width 12 with 6 decimals and no Trim, so the percentage may carry leading
                    // spaces in the sentence.
                    bufTesto += PtrNumToStringa.Numtrip(miglioria, 12, 6, false);
                    bufTesto += "%. ";

                    InserisciStringa(bufTesto);

                    NuovaRiga();
                    }
                }

            // bufTesto stays empty only when the loop wrote nothing. In that case a single space
            // is written in place of the paragraphs.
            if (String.IsNullOrEmpty(bufTesto))
                InserisciStringa(" ");

            datiImportiPerizia.DisposeDati();
            }

        /// <summary>
        /// Writes the suspension date of row NumeroProgressivoModulo in words: the year and day are
        /// converted by PtrTsLetnri and the month comes from MeseDellAnno. The same date then
        /// becomes dataModulo.
        /// </summary>
        private void InserisciDataSospensioneLavoriInLettere()
            {
            String bufTesto;
            String bufData = "";
            String giorno, anno;
            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavori(NumeroProgressivoModulo, ref bufData);

            // An empty row writes a warning text and leaves dataModulo as it was.
            if (!String.IsNullOrEmpty(bufData))
                {
                datiSospRipre.AssegnaDati(bufData);

                anno = PtrTsLetnri.Converti(datiSospRipre.DataSospensioneLavori.Anno, false);
                giorno = PtrTsLetnri.Converti(datiSospRipre.DataSospensioneLavori.Giorno, false);

                // The order is year, month, day, for example "<year> il mese di <month> il giorno
                // <day>". The consegna and inizio methods at the end of the class use a different
                // order.
                bufTesto = anno + " il mese di " + datiSospRipre.DataSospensioneLavori.MeseDellAnno + " il giorno " + giorno;

                // dataModulo = datiSospRipre.DataSospensioneLavori, dato che non veine usata la data della ripresa
                dataModulo.Set(datiSospRipre.DataSospensioneLavori);
                }
            else
                {
                bufTesto = "Manca la data di Sospensione dei Lavori !";
                }

            InserisciStringa(bufTesto);
            }

        /// <summary>
        /// Same as InserisciDataSospensioneLavoriInLettere but reads the partial suspension list.
        /// It also sets dataModulo.
        /// </summary>
        private void InserisciDataSospensioneLavoriParzialeInLettere()
        {
            String bufTesto;
            String bufData = "";
            String giorno, anno;
            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavoriParziali(NumeroProgressivoModulo, ref bufData);

            if (!String.IsNullOrEmpty(bufData))
            {
                datiSospRipre.AssegnaDati(bufData);

                anno = PtrTsLetnri.Converti(datiSospRipre.DataSospensioneLavori.Anno, false);
                giorno = PtrTsLetnri.Converti(datiSospRipre.DataSospensioneLavori.Giorno, false);

                bufTesto = anno + " il mese di " + datiSospRipre.DataSospensioneLavori.MeseDellAnno + " il giorno " + giorno;

                // dataModulo = datiSospRipre.DataSospensioneLavori, dato che non veine usata la data della ripresa
                dataModulo.Set(datiSospRipre.DataSospensioneLavori);
            }
            else
            {
                bufTesto = "Manca la data di Sospensione dei Lavori Parziale !";
            }

            InserisciStringa(bufTesto);
        }

        /// <summary>
        /// Numeric form of the suspension date. dataModulo is set before the date is written, so a
        /// later [IMPO_CONTRATTO] filters variants by this date.
        /// </summary>
        private void InserisciDataSospensioneLavori()
            {
            string bufData = "";
            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavori(NumeroProgressivoModulo, ref bufData);

            if (!string.IsNullOrEmpty(bufData))
                {
                datiSospRipre.AssegnaDati(bufData);
                // dataModulo = datiSospRipre.DataSospensioneLavori, dato che non veine usata la data della ripresa
                dataModulo.Set(datiSospRipre.DataSospensioneLavori);
                
                InserisciData(datiSospRipre.DataSospensioneLavori);
                }
            else
                {
                InserisciStringa("Manca la data di Sospensione dei Lavori !");
                }
            }


        /// <summary>
        /// Numeric partial-suspension date. It moves dataModulo in the same way.
        /// </summary>
        private void InserisciDataSospensioneLavoriParziale()
            {
             string bufData = "";
             ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavoriParziali(NumeroProgressivoModulo, ref bufData);

            if (!string.IsNullOrEmpty(bufData))
                {
                datiSospRipre.AssegnaDati(bufData);
                // dataModulo = datiSospRipre.DataSospensioneLavori, dato che non veine usata la data della ripresa
                dataModulo.Set(datiSospRipre.DataSospensioneLavori);

                InserisciData(datiSospRipre.DataSospensioneLavori);
                }
            else
                {
                InserisciStringa("Manca la data di Sospensione dei Lavori Parziale!");
                }
            }


        /// <summary>
        /// Writes the resumption date in words and moves dataModulo to the resumption date, not the
        /// suspension. Variants dated up to the resumption then pass the later filter.
        /// </summary>
        private void InserisciDataRipresaLavoriInLettere()
            {
            String bufTesto;
            String bufData = "";
            String giorno, anno;
            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavori(NumeroProgressivoModulo, ref bufData);

            if (!String.IsNullOrEmpty(bufData))
                {
                datiSospRipre.AssegnaDati(bufData);

                anno = PtrTsLetnri.Converti(datiSospRipre.DataRipresaLavori.Anno, false);
                giorno = PtrTsLetnri.Converti(datiSospRipre.DataRipresaLavori.Giorno, false);

                bufTesto = anno + " il mese di " + datiSospRipre.DataRipresaLavori.MeseDellAnno + " il giorno " + giorno;

                dataModulo.Set(datiSospRipre.DataRipresaLavori);
                }
            else
                {
                bufTesto = "Manca la data di Ripresa dei Lavori !";
                }

            InserisciStringa(bufTesto);
            }


        /// <summary>
        /// Partial-resumption version of the method above, with the same side effect on dataModulo.
        /// </summary>
        private void InserisciDataRipresaLavoriParzialeInLettere()
        {
            String bufTesto;
            String bufData = "";
            String giorno, anno;
            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavoriParziali(NumeroProgressivoModulo, ref bufData);

            if (!String.IsNullOrEmpty(bufData))
            {
                datiSospRipre.AssegnaDati(bufData);

                anno = PtrTsLetnri.Converti(datiSospRipre.DataRipresaLavori.Anno, false);
                giorno = PtrTsLetnri.Converti(datiSospRipre.DataRipresaLavori.Giorno, false);

                bufTesto = anno + " il mese di " + datiSospRipre.DataRipresaLavori.MeseDellAnno + " il giorno " + giorno;

                dataModulo.Set(datiSospRipre.DataRipresaLavori);
            }
            else
            {
                bufTesto = "Manca la data di Ripresa dei Lavori Parziali!";
            }

            InserisciStringa(bufTesto);
        }


        /// <summary>
        /// Numeric resumption date. It also moves dataModulo.
        /// </summary>
        private void InserisciDataRipresaLavori()
            {
            String bufData = "";
            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavori(NumeroProgressivoModulo, ref bufData);

            if (!String.IsNullOrEmpty(bufData))
                {
                datiSospRipre.AssegnaDati(bufData);
                dataModulo.Set(datiSospRipre.DataRipresaLavori);
                InserisciData(datiSospRipre.DataRipresaLavori);
                }
            else
                {
                InserisciStringa("Manca la data di Ripresa dei Lavori !");
                }
            }


        /// <summary>
        /// Writes the stored day count of suspension row NumeroProgressivoModulo, or a request to
        /// enter the dates when the row is empty.
        /// </summary>
        private void InserisciGiorniSospensioneLavori()
            {
            String bufData = "";
            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavori(NumeroProgressivoModulo, ref bufData);
            if (!String.IsNullOrEmpty(bufData))
                {
                datiSospRipre.AssegnaDati(bufData);
                InserisciNumero(datiSospRipre.NumeroGiorniSospesi);
                }
            else
                {
                InserisciStringa("Inserire le date di Sosp./Ripresa Lavori !");
                }
            }


        /// <summary>
        /// Partial-list version of the day count. Its warning text names the partial dates.
        /// </summary>
        private void InserisciGiorniSospensioneLavoriParziali()
        {
            String bufData = "";
            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavoriParziali(NumeroProgressivoModulo, ref bufData);
            if (!String.IsNullOrEmpty(bufData))
            {
                datiSospRipre.AssegnaDati(bufData);
                InserisciNumero(datiSospRipre.NumeroGiorniSospesi);
            }
            else
            {
                InserisciStringa("Inserire le date di Sosp./Ripresa Lavori Parziali !");
            }
        }



        /// <summary>
        /// Writes the recitals of the forms: extensions, variant extensions, suspensions and
        /// resumptions up to a cutoff. It ends with the deadline computed at that cutoff. The
        /// cutoff depends on the form: the suspension date for a suspension form, or one day before
        /// the resumption for a resumption form.
        /// </summary>
        private void InserisciElencoProrogheSospensioniRiprese()
            {
            int i;
            String bufTesto;
            // This date is assigned only by the two branches below. If neither applies, the later
            // IsDataCorrect test decides whether the list is written or just a single space.
            ElreDex.Date.TsCsDate dataRipre = new ElreDex.Date.TsCsDate();

            //  Speciale, poichè ho bisogno di usare la data che ha innescato
            // la movimentaziona: sospensione o ripresa lavori
             
            ComWin2016.Calcoli.SospRipreLavori.GestioneDataFineLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.GestioneDataFineLavori();

            // necessari per assegnare un nome di vicereggenza ai vettori
            datiSospRipre.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            // The vectors read below are filled by this call, so it must follow the pointer
            // assignment.
            datiSospRipre.CaricaDati();

            if (NomeFileSource.ToUpper().IndexOf("VERBALESOSPENSIONELAVORI") != -1)
                {
                // Guards the 1-based index: NumeroProgressivoModulo beyond HighIndex leaves
                // dataRipre unset.
                if( datiSospRipre.VectDataSospRipre.HighIndex >= NumeroProgressivoModulo)
                    dataRipre.Set(datiSospRipre.VectDataSospRipre.DatiSospRipre[NumeroProgressivoModulo].DataSospensioneLavori);
                }
            // This is a separate if, not an else. A name containing both substrings ends with the
            // resumption cutoff.
            if (NomeFileSource.ToUpper().IndexOf("VERBALERIPRESALAVORI") != -1)
                {
                if (datiSospRipre.VectDataSospRipre.HighIndex >= NumeroProgressivoModulo)
                    {
                    dataRipre.Set(datiSospRipre.VectDataSospRipre.DatiSospRipre[NumeroProgressivoModulo].DataRipresaLavori);

                    // The cutoff moves back one day from the resumption. For a resumption on the
                    // 10th, the cutoff is the 9th, so the suspension that this resumption closes
                    // still passes the strict test below.
                    dataRipre -= 1;
                    }
                }


            ComWin2016.Calcoli.SospRipreLavori.VettoreProroghe vptrProro = datiSospRipre.VectProroghe;
            NuovaRiga();

            if (dataRipre.IsDataCorrect)
                {
                // --- INIZIO ESTRAZIONE DATI PROROGHE ---
                for (i = 1; i <= vptrProro.HighIndex; i++)
                    {
                    // Extensions with an empty date are skipped. The others are listed when
                    // granted on or before the cutoff.
                    if (!vptrProro.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && vptrProro.DatiSospRipre[i].DataSospensioneLavori <= dataRipre)
                        {
                        bufTesto = "Vista la proroga concessa in data ";
                        bufTesto += vptrProro.DatiSospRipre[i].DataSospensioneLavori.ToStringa;
                        bufTesto += " di giorni ";
                        bufTesto += vptrProro.DatiSospRipre[i].NumeroGiorniSospesi.ToString();

                        InserisciStringa(bufTesto);

                        NuovaRiga();
                        }
                    }
                // --- FINE ESTRAZIONE DATI PROROGHE ---

                
                // --- INIZIO ESTRAZIONE DATI PROROGHE PERIZIA ---
                ComWin2016.Calcoli.SospRipreLavori.VettoreProroghePerizia vptrProroPeriz = datiSospRipre.VectProroghePerizia;
                // Variant extensions follow the same rule, with their own wording.
                for (i = 1; i <= vptrProroPeriz.HighIndex; i++)
                    {
                    if (!vptrProroPeriz.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && vptrProroPeriz.DatiSospRipre[i].DataSospensioneLavori <= dataRipre)
                        {
                        bufTesto = "Vista la proroga con atto di sottomissione concessa in data ";
                        bufTesto += vptrProroPeriz.DatiSospRipre[i].DataSospensioneLavori.ToStringa;
                        bufTesto += " di giorni ";
                        bufTesto += vptrProroPeriz.DatiSospRipre[i].NumeroGiorniSospesi.ToString();

                        InserisciStringa(bufTesto);

                        NuovaRiga();
                        }
                    }
                // --- FINE ESTRAZIONE DATI PROROGHE PERIZIA ---




                // --- INIZIO ESTRAZIONE DATI DATE SOSPENSIONE RIPRESA LAVORI ---
                ComWin2016.Calcoli.SospRipreLavori.VettoreDataSospensioneRipresaLavori vptrSrl = datiSospRipre.VectDataSospRipre;
                for (i = 1; i <= vptrSrl.HighIndex; i++)
                    {
                    // Suspensions need a date strictly before the cutoff. On a suspension form the
                    // cutoff is that suspension's own date, so the form does not cite its own
                    // record.
                    if (!vptrSrl.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && vptrSrl.DatiSospRipre[i].DataSospensioneLavori < dataRipre)
                        {
                        bufTesto = "Visto il verbale di sospensione dei Lavori n.o ";
                        // The number printed is the vector index i, so the numbering follows the
                        // position in the stored list.
                        bufTesto += i.ToString();
                        bufTesto += " in data ";
                        bufTesto += vptrSrl.DatiSospRipre[i].DataSospensioneLavori.ToStringa;

                        InserisciStringa(bufTesto);

                        NuovaRiga();

                        // A resumption is printed under its suspension only if it also falls on or
                        // before the cutoff. On a resumption form the resumption now being
                        // recorded is therefore not cited.
                        if (vptrSrl.DatiSospRipre[i].DataRipresaLavori <= dataRipre)
                            {
                            bufTesto = "Visto il verbale di ripresa dei Lavori n.o ";
                            bufTesto += i.ToString();
                            bufTesto += " in data ";
                            bufTesto += vptrSrl.DatiSospRipre[i].DataRipresaLavori.ToStringa;

                            InserisciStringa(bufTesto);

                            NuovaRiga();
                            }
                        }
                    }

                bufTesto = "Per cui la scadenza dei lavori era fissata entro il ";
                // The deadline uses the same cutoff as the filters above, so it counts exactly the
                // events listed.
                bufTesto += datiSospRipre.GetDataFineLavori(dataRipre).ToStringa;
                }
            else
                {
                // With no valid cutoff, only a single space replaces the whole list.
                bufTesto = " ";
                }

            InserisciStringa(bufTesto);
            NuovaRiga();
            // --- FINE ESTRAZIONE DATI DATE SOSPENSIONE RIPRESA LAVORI ---
            }

        /// <summary>
        /// </summary>
        /// <remarks> 
        ///     Viene usata in Certificato di ultimazione
        /// </remarks>
        private void InserisciElencoSospRipreLavori()
            {
            int i, totGiorniSospPerizia;
            bool flagSos;
            String bufTesto;
            ElreDex.Date.TsCsDate dataSospRipResa = new ElreDex.Date.TsCsDate();
            ElreDex.Date.TsCsDate dataSospRipResaCorr = new ElreDex.Date.TsCsDate();

            ComWin2016.Calcoli.SospRipreLavori.GestioneDataFineLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.GestioneDataFineLavori();

            // necessari per assegnare un nome di vicereggenza ai vettori
            datiSospRipre.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            datiSospRipre.CaricaDati();

            // On a completion certificate the cutoff is the effective completion date. Any other
            // form uses 31/12/9999, so every closed suspension is listed.
            if (NomeFileSource.ToUpper().IndexOf("CERTIFICATOULTIMAZIONELAVORI") != -1)
                {
                dataSospRipResa.Set(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori());
                }
            else
                {
                // inserisco una data troppo in avanti per evitare che a termini di calcolo venga considerato un record di tipo sospensione/ripresa
                dataSospRipResa.Set("31/12/9999");
                }




            // --- INIZIO ESTRAZIONE DATI DI SOSP/RIP ---

            ComWin2016.Calcoli.SospRipreLavori.VettoreDataSospensioneRipresaLavori vptrSrl = datiSospRipre.VectDataSospRipre;

            // totGiorniSospPerizia adds up the days of the listed rows. flagSos makes sure the
            // heading is written only once.
            totGiorniSospPerizia = 0;
            flagSos = false;

            if (dataSospRipResa.IsDataCorrect)
                {
                for (i = 1; i <= vptrSrl.HighIndex; i++)
                    {
                    // A row is listed only if its suspension date is set and its resumption falls
                    // on or before the cutoff. A suspension whose resumption comes later is left
                    // out.
                    if ((vptrSrl.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() == false) && vptrSrl.DatiSospRipre[i].DataRipresaLavori <= dataSospRipResa)
                        {
                        // The heading and its blank line come before the first listed row. No
                        // heading is written when no row qualifies.
                        if (!flagSos)
                            {
                            flagSos = true;
                            NuovaRiga();

                            bufTesto = "Considerato che i lavori sono rimasti sospesi: ";
                            InserisciStringa(bufTesto);

                            NuovaRiga();
                            }

                        bufTesto = "                                     dal ";
                        bufTesto += vptrSrl.DatiSospRipre[i].DataSospensioneLavori.ToStringa;
                        bufTesto += " al ";

                        // The printed end is the day before the resumption, while the day count is
                        // the stored NumeroGiorniSospesi. A suspension from the 1st with
                        // resumption on the 11th prints "dal" the 1st "al" the 10th.
                        dataSospRipResaCorr.Set(vptrSrl.DatiSospRipre[i].DataRipresaLavori.ToStringa);
                        dataSospRipResaCorr -= 1;

                        bufTesto += dataSospRipResaCorr.ToStringa;
                        bufTesto += " per giorni ";

                        bufTesto += vptrSrl.DatiSospRipre[i].NumeroGiorniSospesi.ToString();

                        InserisciStringa(bufTesto);
                        NuovaRiga();

                        totGiorniSospPerizia += vptrSrl.DatiSospRipre[i].NumeroGiorniSospesi;
                        }
                    }
                }

            // The total line appears only when the sum is non-zero. Otherwise one space is written
            // so the placeholder does not stay empty.
            if (totGiorniSospPerizia != 0)
                {
                bufTesto = "                                                     Per un totale di giorni ";
                bufTesto += totGiorniSospPerizia.ToString();

                InserisciStringa(bufTesto);

                NuovaRiga();
                }
            else
                {
                ScriviTesto(" ");
                }
            }

        // --- FINE ESTRAZIONE DATI DI SOSP/RIP ---

        private void InserisciElencoProroghe()
            {
            // Lists ordinary extensions and then variant extensions up to a cutoff. Each group
            // ends with its own day total. The cutoff rule is the same as in
            // InserisciElencoSospRipreLavori.
            int i, totGiorni;
            String bufTesto = "";
            ElreDex.Date.TsCsDate dataSospRipResa = new ElreDex.Date.TsCsDate();

            ComWin2016.Calcoli.SospRipreLavori.GestioneDataFineLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.GestioneDataFineLavori();

            // necessari per assegnare un nome di vicereggenza ai vettori
            datiSospRipre.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            datiSospRipre.CaricaDati();

            // Completion certificates stop at the effective completion date. Other forms use the
            // far-future date and list every dated extension.
            if (NomeFileSource.ToUpper().IndexOf("CERTIFICATOULTIMAZIONELAVORI") != -1)
                {
                dataSospRipResa.Set(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori());
                }
            else
                {
                // inserisco una data troppo in avanti per evitare che a termini di calcolo venga considerato un record di tipo sospensione/ripresa
                dataSospRipResa.Set("31/12/9999");
                }

            // --- INIZIO ESTRAZIONE DATI DI PROROGHE --- //


            ComWin2016.Calcoli.SospRipreLavori.VettoreProroghe vptrProro = datiSospRipre.VectProroghe;

            totGiorni = 0;

            NuovaRiga();

            if (dataSospRipResa.IsDataCorrect)
                {
                for (i = 1; i <= vptrProro.HighIndex; i++)
                    {
                    // Extensions with an empty date are skipped. The others must be granted on or
                    // before the cutoff.
                    if (!vptrProro.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && vptrProro.DatiSospRipre[i].DataSospensioneLavori <= dataSospRipResa)
                        {
                        bufTesto = "Vista la proroga concessa in data ";
                        bufTesto += vptrProro.DatiSospRipre[i].DataSospensioneLavori.ToStringa;

                        bufTesto += "                     per giorni ";
                        bufTesto += vptrProro.DatiSospRipre[i].NumeroGiorniSospesi.ToString();

                        InserisciStringa(bufTesto);

                        NuovaRiga();

                        totGiorni += vptrProro.DatiSospRipre[i].NumeroGiorniSospesi;
                        }
                    }
                }

            if( totGiorni != 0)
                {
                bufTesto = "                                                     Per un totale di giorni ";
                bufTesto += totGiorni.ToString();

                InserisciStringa(bufTesto);
                NuovaRiga();
                }


            // --- INIZIO ESTRAZIONE DATI DI PROROGHE_PERIZIA --- //

            ComWin2016.Calcoli.SospRipreLavori.VettoreProroghePerizia vptrProroPeriz = datiSospRipre.VectProroghePerizia;

            // The counter is reset so the second total covers only variant extensions.
            totGiorni = 0;

            NuovaRiga();

            if (dataSospRipResa.IsDataCorrect)
                {
                for (i = 1; i <= vptrProroPeriz.HighIndex; i++)
                    {
                    // Variant extensions are written on two lines: the grant date first, then the
                    // days on an indented line.
                    if (!vptrProroPeriz.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && vptrProroPeriz.DatiSospRipre[i].DataSospensioneLavori <= dataSospRipResa)
                        {
                        bufTesto = "par Vista la proroga con atto di sottomissione concessa in data ";
                        bufTesto += vptrProroPeriz.DatiSospRipre[i].DataSospensioneLavori.ToStringa;
                        InserisciStringa(bufTesto);

                        NuovaRiga();

                        bufTesto = "                                                                  per giorni ";
                        bufTesto += vptrProroPeriz.DatiSospRipre[i].NumeroGiorniSospesi.ToString();

                        InserisciStringa(bufTesto);

                        NuovaRiga();

                        totGiorni += vptrProroPeriz.DatiSospRipre[i].NumeroGiorniSospesi;
                        }
                    }
                }


            if (totGiorni != 0)
                {
                bufTesto = "                                                     Per un totale di giorni ";
                bufTesto += totGiorni.ToString();

                InserisciStringa(bufTesto);
                NuovaRiga();
                }

            // --- FINE ESTRAZIONE DATI DI PROROGHE_PERIZIA --- //



            // --- FINE ESTRAZIONE DATI DI PROROGHE --- //

            if (String.IsNullOrEmpty(bufTesto))
                {
                // bufTesto is still empty only if neither loop nor total wrote anything. A single
                // space then stands in for the list.
                ScriviTesto(" ");
                }
            }

        private void InserisciDescrizioneAumentoRibassoAsta()
            {
            String buf = "";

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetSingoloRecord(258, ref buf);

            if (Convert.ToDouble(buf) < 0)
                {
                InserisciStringa("Ribasso d'asta");
                }
            else
                {
                InserisciStringa("Aumento d'asta");
                }
            }

        /// <summary>
        /// Writes the description of variant row NumeroProgressivoModulo. The four amounts from the
        /// same call are not printed, and an empty description writes nothing.
        /// </summary>
        private void InserisciDescrizionePerizia()
            {
            string descPerizia;
            double importoAtto, nuovoStanziamento, sicurezzaOriginale, sicurezzaModificata;

            descPerizia = "";
            importoAtto = 0;
            nuovoStanziamento = 0;
            sicurezzaOriginale = 0;
            sicurezzaModificata = 0;

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetRigoImportoDatiPerizie(NumeroProgressivoModulo, ref descPerizia, ref importoAtto,
                ref nuovoStanziamento, ref sicurezzaOriginale, ref sicurezzaModificata);

            if (!String.IsNullOrEmpty(descPerizia))
                {
                InserisciStringa(descPerizia);
                }
            }

        /// <summary>
        /// Builds a DatiMacroEsplosaNew descriptor: record 292, 19 integer and 3 decimal digits,
        /// data type 0 and no function name. InserisciNumero then formats that record.
        /// </summary>
        private void InserisciImportoPerizia()
            {
            DatiMacroEsplosaNew buffer = new DatiMacroEsplosaNew();
            buffer.Record = 292;
            buffer.NumeroInteri = 19;
            buffer.NumeroDecimali = 3;
            buffer.TipoDato = 0;
            buffer.NomeFunzione = "";

            InserisciNumero(buffer);
            }

        /// <summary>
        /// Prints the deed amount of variant NumeroProgressivoModulo, read from the same row as its
        /// description.
        /// </summary>
        private void InserisciImportoAttoSottomissione()
            {
            string buffer = "";
            string buffImporto;

            double importoAtto, nuovoStanziamento;
            double sicurezzaOriginale, sicurezzaModificata;
            
            importoAtto = 0;
            nuovoStanziamento = 0;
            sicurezzaOriginale = 0;
            sicurezzaModificata = 0;

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetRigoImportoDatiPerizie(NumeroProgressivoModulo, ref buffer, ref importoAtto, ref nuovoStanziamento, ref sicurezzaOriginale, ref sicurezzaModificata);

            // An empty description row means the variant does not exist, and nothing is written.
            // The amount printed is the deed amount, the first value of the row.
            if (!String.IsNullOrEmpty(buffer))
            {
                // Width 19 without Trim, so the inserted amount keeps any leading padding.
                buffImporto = PtrNumToStringa.Numtrip(importoAtto, 19, decimaliValuta, false);

                InserisciStringa(buffImporto);
            }
        }



        /// <summary>
        /// Date of the deed of submission, read from variant-extension row NumeroProgressivoModulo.
        /// When the row is empty, a run of dots is printed for hand completion.
        /// </summary>
        private void InserisciDataAttoSottomissione()
            {
            string bufProv = "";
            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetProroghePerizia(NumeroProgressivoModulo, ref bufProv);

            if (!string.IsNullOrEmpty(bufProv))
                {
                datiSospRipre.AssegnaDati(bufProv);
                InserisciData(datiSospRipre.DataSospensioneLavori);
                }
            else
                {
                InserisciStringa("..........");
                }
            }

        /// <summary>
        /// The same date written in words, in the year, month, day order of the suspension methods.
        /// The dots stand in when the row is empty.
        /// </summary>
        private void InserisciDataAttoSottomissioneInLettere()
            {
            string bufProv = "";
            string bufTesto;

            string giorno, anno;

            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetProroghePerizia(NumeroProgressivoModulo, ref bufProv);

            if (!string.IsNullOrEmpty(bufProv))
                {
                datiSospRipre.AssegnaDati(bufProv);

                anno = PtrTsLetnri.Converti(datiSospRipre.DataSospensioneLavori.Anno, false);
                giorno = PtrTsLetnri.Converti(datiSospRipre.DataSospensioneLavori.Giorno, false);

                bufTesto = anno + " il mese di " + datiSospRipre.DataSospensioneLavori.MeseDellAnno + " il giorno " + giorno;
                InserisciStringa(bufTesto);
                }
            else
                {
                InserisciStringa("..........");
                }
            }


        /// <summary>
        /// Day count of the variant extension. An empty row writes nothing at all, unlike the date
        /// methods which print dots.
        /// </summary>
        private void InserisciGiorniProrogaPerizia()
            {
            String bufData = "";
            ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.RigoDataSospensioneRipresaLavori();

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetProroghePerizia(NumeroProgressivoModulo, ref bufData);

            if (!String.IsNullOrEmpty(bufData))
                {
                datiSospRipre.AssegnaDati(bufData);
                InserisciNumero(datiSospRipre.NumeroGiorniSospesi);
                }
            }

        
        /// <summary>
        /// Writes one recital line per variant, scanning all NUMERO_MAX_PERIZIE slots rather than
        /// the stored variant count. Slots without a date are skipped.
        /// </summary>
        private void InserisciElencoPerizie()
            {
            int i;
            string bufTesto = "";
            string bufBufDescr = "";

            double miglioria = 0;

            ComWin2016.Calcoli.Perizia.VectImportiGeneraliPerizia datiImportiPerizia = new ComWin2016.Calcoli.Perizia.VectImportiGeneraliPerizia();

            // necessari per assegnare un nome di vicereggenza ai vettori
            datiImportiPerizia.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            datiImportiPerizia.CaricaDatiDaFile();



            // === GESTIONE del BUFFER MIGLIORIA
            PtrLavoro.PtrFileDatiGeneraliLavoro.GetSingoloRecord(258, ref bufBufDescr);

            // Record 258 is parsed here with the current culture, not with the comma-decimal
            // format used by the other miglioria reads.
            miglioria = Convert.ToDouble(bufBufDescr);
            // === Fine BUFFER MIGLIORIA

            NuovaRiga();

            for (i = 1; i <= DefinizioniGenerali.NUMERO_MAX_PERIZIE; i++)
                {
                // Slots whose date is empty are skipped, so gaps in the list do not produce lines.
                if (!datiImportiPerizia.DatiPerizia[i].GetDataPerizia().IsEmpty())
                    {
                    bufTesto = "- Che con ";

                    bufTesto += datiImportiPerizia.DatiPerizia[i].Descrizione.Trim();
                    bufTesto += " l'Impresa ha assunto l'onere di maggiori lavori per un importo di ";
                    bufTesto += simboloValuta;
                    bufTesto += " ";
                    // The deed amount is formatted in width 19 and not trimmed. The sentence may
                    // hold padding before the figure.
                    bufTesto += PtrNumToStringa.Numtrip(datiImportiPerizia.DatiPerizia[i].ImportoAttoSottomissione, 19, decimaliValuta, false);
                    if (miglioria < 0)
                        {
                        bufTesto += " al netto del ribasso d'asta.";
                        }
                    else
                        {
                        if (miglioria > 0)
                            {
                            bufTesto += " al netto dell'aumento d'asta.";
                            }
                        else
                            {
                            bufTesto += " al netto d'asta.";
                            }
                        }

                    ScriviTesto(bufTesto);
                    NuovaRiga();
                    }
                }

            // If no slot had a date, an empty string is inserted.
            if (String.IsNullOrEmpty(bufTesto))
                {
                InserisciStringa("");
                }

            datiImportiPerizia.DisposeDati();
            }

        /// <summary>
        /// Alias kept for the [ELE_CONTR_PERIZ] token. Its output is identical to the variant list.
        /// </summary>
        private void InserisciElencoContrattiPerizie()
            {
            InserisciElencoPerizie();
            }

        /// <summary>
        /// Same descriptor as InserisciImportoPerizia, so both tokens print record 292 the same
        /// way.
        /// </summary>
        private void InserisciImportoSommaImpegnata()
            {
            DatiMacroEsplosaNew buffer = new DatiMacroEsplosaNew();
            buffer.Record = 292;
            buffer.NumeroInteri = 19;
            buffer.NumeroDecimali = 3;
            buffer.TipoDato = 0;
            buffer.NomeFunzione = "";

            InserisciNumero(buffer);
            }

        /// <summary>
        /// Writes the original funding table: a heading with date and total, line a) for works,
        /// line b) for sums at disposal, one row per non-zero sum, then totals. When variants
        /// exist, it reads the tables saved for variant NumeroProgressivoModulo. Otherwise it reads
        /// the default tables.
        /// </summary>
        private void InserisciSommeDisposizioneOriginali()
            {
            String bufTesto;
            String buf20;
            String dataCertificato = "";
            String bufDescrizione;
            String bufDescrizioneTitolo = "";
            String bufPercIva = "";

            ElreDex.Date.TsCsDate dataPerizia = new ElreDex.Date.TsCsDate();
            bool flagTrovato;
            double importoLavori;
            double Tot2;

            // preso dal database corrente
            Lavoro tavLavoriPerizia;

            if(PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie() > 0)
                {
                // The table suffix is "_" plus EXT_PERIZIA plus the module number in two digits.
                // ToString("D2") turns 3 into "03" and 12 into "12".
                tavLavoriPerizia = new Lavoro("_" + EstensioneNomeTabella.EXT_PERIZIA + NumeroProgressivoModulo.ToString("D2"));
                }
            else
                {
                tavLavoriPerizia = new Lavoro();
                }


            // per tavLavoriPerizia si intende la tabella corrente, cioè con estensione da PerizioAssunta
            tavLavoriPerizia.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
            // AllocaLavoro and OpenDataBase must come before any read. They are paired with
            // CloseDataBase and DisposeDati at the end of the method.
            tavLavoriPerizia.AllocaLavoro(false);
            tavLavoriPerizia.OpenDataBase();


            ComWin2016.Files.ABase.FileSommeDisposizione02 fileSommeDisposizione = tavLavoriPerizia.PtrFileSommeDisposizioneComputo;

            System.Data.DataTable tableSommeDisposizione = new System.Data.DataTable();
            fileSommeDisposizione.ElencoSomme(tableSommeDisposizione);

            flagTrovato = false;
            // flagTrovato becomes true at the first row with any of the three amounts non-zero. It
            // gates both the sum and the row listing.
            foreach (System.Data.DataRow r in tableSommeDisposizione.Rows)
                {
                if (Convert.ToDouble(r["Importo1"]) != 0 || Convert.ToDouble(r["Importo2"]) != 0 || Convert.ToDouble(r["Importo3"]) != 0)
                    {
                    flagTrovato = true;
                    break;
                    }
                }

            // The works amount is total works plus total safety, both read from the opened tables,
            // not from PtrLavoro.
            importoLavori = tavLavoriPerizia.PtrFileDatiGeneraliLavoro.GetTotaleLavori() + tavLavoriPerizia.PtrFileDatiGeneraliLavoro.GetTotaleOneriSicurezza();

            // data certificato emesso
            tavLavoriPerizia.PtrFileDatiGeneraliLavoro.GetSingoloRecord(2, ref dataCertificato);
            dataPerizia.Set(dataCertificato);

            // == totale somme a disposizione ==
            Tot2 = 0;
            // Tot2 sums only the Importo3 column. A row with Importo1 = 100 and Importo3 = 0 is
            // printed below but adds nothing to the total.
            if (flagTrovato)
                {
                foreach (System.Data.DataRow r in tableSommeDisposizione.Rows)
                    {
                    if (Convert.ToDouble(r["Importo3"]) != 0)
                        {
                        Tot2 += Convert.ToDouble(r["Importo3"]);
                        }
                    }
                }

            NuovaRiga();

            // == INIZIO stampa prima riga ==
            bufTesto = "in data ";
            bufTesto += dataPerizia.ToStringa;
            bufTesto += " per l'importo complessivo di ";
            bufTesto += simboloValuta;
            bufTesto += " ";
            // The heading amount is works plus Tot2, the same figure as the project total printed
            // at the end.
            buf20 = PtrNumToStringa.Numtrip(importoLavori + Tot2, 15, decimaliValuta, false);
            bufTesto += buf20.Trim();
            ScriviTesto(bufTesto);
            // == FINE stampa prima riga ==

            NuovaRiga();


            // == INIZIO stampa seconda riga ==
            bufTesto = "a)per lavori a base d'appalto................................................";
            bufTesto += simboloValuta;
            bufTesto += " ";
            buf20 = PtrNumToStringa.Numtrip(importoLavori, 15, decimaliValuta, false);

            bufTesto += buf20;

            // The title fills line b). The VAT percentage read in the same call is not printed.
            tavLavoriPerizia.PtrFileDatiGeneraliLavoro.GetTitoloSommeDisposizione(ref bufDescrizioneTitolo, ref bufPercIva);

            ScriviTesto(bufTesto);
            // == FINE stampa seconda riga ==
            NuovaRiga();

            // == INIZIO stampa terza riga ==
            bufTesto = "b) a disposizione ";
            bufTesto += bufDescrizioneTitolo;
            ScriviTesto(bufTesto);
            // == FINE stampa terza riga ==
            NuovaRiga();

            if (flagTrovato)
            {
                // ==========================================================
                // == INIZIO        Stampa Nome origine porzione ==
                // ==========================================================

                foreach (System.Data.DataRow r in tableSommeDisposizione.Rows)
                {
                    if (Convert.ToDouble(r["Importo1"]) != 0 ||
                        Convert.ToDouble(r["Importo2"]) != 0 ||
                        Convert.ToDouble(r["Importo3"]) != 0)
                    {
                        // The description is cut to 57 characters, padded with spaces and cut
                        // again to exactly 57, so the currency symbol always starts at the same
                        // column. A 20-character description gets 37 spaces.
                        bufDescrizione = r["Descrizione"].ToString().Length > 57 ? r["Descrizione"].ToString().Substring(0, 57) : r["Descrizione"].ToString();

                        bufDescrizione += "                                                                                                      ";

                        bufTesto = bufDescrizione.Substring(0, 57);

                        bufTesto += " ";
                        bufTesto += simboloValuta;
                        bufTesto += " ";

                        // Each non-zero column is appended in width 15. Zero columns are left out
                        // entirely, so a row's amounts do not keep fixed column positions.
                        if (Convert.ToDouble(r["Importo1"]) != 0)
                        {
                            bufTesto += PtrNumToStringa.Numtrip(Convert.ToDouble(r["Importo1"]), 15, decimaliValuta, false);
                        }

                        if (Convert.ToDouble(r["Importo2"]) != 0)
                        {
                            bufTesto += PtrNumToStringa.Numtrip(Convert.ToDouble(r["Importo2"]), 15, decimaliValuta, false);
                        }

                        if (Convert.ToDouble(r["Importo3"]) != 0)
                        {
                            bufTesto += PtrNumToStringa.Numtrip(Convert.ToDouble(r["Importo3"]), 15, decimaliValuta, false);
                        }

                        ScriviTesto(bufTesto);

                        NuovaRiga();
                    }
                }
            }

            // ==========================================================
            // == FINE          Stampa Nome origine porzione ==
            // ==========================================================

            // ==========================================================
            // == INIZIO        Stampa Totale Somme a disposizione ==
            // ==========================================================
            if (Tot2 != 0)
            {
                bufTesto = "                                                                  ===============";
                ScriviTesto(bufTesto);

                NuovaRiga();

                // The sum is written twice on the same line, once in each of the two right-hand
                // amount columns.
                bufTesto = "                                 Totale somme a disposizione ";
                bufTesto += simboloValuta;
                bufTesto += " ";
                bufTesto += PtrNumToStringa.Numtrip(Tot2, 15, decimaliValuta, false);

                buf20 = PtrNumToStringa.Numtrip(Tot2, 15, decimaliValuta, false);
                bufTesto += " " + buf20;
                ScriviTesto(bufTesto);

                NuovaRiga();

                bufTesto = "                                                                                  ===============";
                ScriviTesto(bufTesto);

                NuovaRiga();

                bufTesto = "                                                  Importo totale di progetto ";
                bufTesto += simboloValuta;
                bufTesto += " ";
                // The project total again: works plus Tot2.
                bufTesto += PtrNumToStringa.Numtrip(importoLavori + Tot2, 15, decimaliValuta, false);

                ScriviTesto(bufTesto);
                NuovaRiga();
            }

            // ==========================================================
            // == FINE         Stampa Totale Somme a disposizione ==
            // ==========================================================

            // == INIZIO resetta memoria ==

            tavLavoriPerizia.CloseDataBase();
            // Releases the Lavoro opened at the start. The DataTable is disposed after it.
            tavLavoriPerizia.DisposeDati();
            tavLavoriPerizia = null;

            tableSommeDisposizione.Dispose();
            tableSommeDisposizione = null;
            // == FINE resetta memoria ==
            }

        /// <summary>
        /// Writes two tables that compare the variant before and after, and ends with the amount of
        /// the deed of submission. It returns at once when there are no variants, so it never opens
        /// a missing variant table.
        /// </summary>
        private void InserisciTabellaMaggiorImportiPerizia()
            {
            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie() <= 0)
                {
                return;
                }

            String bufTesto = "";
            string buf = "";
            String bufDescrizione = "";

            double importoLordoPrecedente, totaleLibro2, totaleLibro3;
            double totaleLibro4 = 0;
            double importoLordoPerizia, importoRigo1, importoRigo2, importoAttoSottomissione, miglioria;
            double sicurezzaPrecedente = 0;
            double sicurezzaPerizia = 0;

            ElreDex.Date.TsCsDate dataMagPeriz = new ElreDex.Date.TsCsDate();
            ElreDex.Date.TsCsDate dataPeriz = new ElreDex.Date.TsCsDate();

            importoLordoPrecedente = totaleLibro2 = totaleLibro3 = importoLordoPerizia = 0;
            importoRigo1 = importoRigo2 = 0;

            // Two rounders, one for the previous state and one for the current, so each auction
            // amount is rounded before it is shown and before it enters any total.
            ElreDex.Arrotondamenti.ValoreArrotondato valLordoContrattoArrotondato = new ElreDex.Arrotondamenti.ValoreArrotondato();

            ElreDex.Arrotondamenti.ValoreArrotondato valPeriziaArrotondato = new ElreDex.Arrotondamenti.ValoreArrotondato();

            // Record 258 again as the auction percentage, with a negative value meaning a
            // discount.
            PtrLavoro.PtrFileDatiGeneraliLavoro.GetSingoloRecord(258, ref buf);
            // The percentage is parsed with '.' turned into ',', a comma being the decimal separator.
            miglioria = Convert.ToDouble(buf.Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);

            Lavoro lavoroPrecedente;

            // lavoroPrecedente opens the tables saved for variant NumeroProgressivoModulo, which hold the
            // state before this variant. PtrLavoro holds the current state. Record 401 gives the
            // gross total in each.
            lavoroPrecedente = new Lavoro("_" + EstensioneNomeTabella.EXT_PERIZIA + NumeroProgressivoModulo.ToString("D2"));

            lavoroPrecedente.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
            lavoroPrecedente.AllocaLavoro(false);

            lavoroPrecedente.OpenDataBase();

            // settiamo il numero di decimali
            valLordoContrattoArrotondato.SetNumeroCifreDecimali(lavoroPrecedente.DecimaliValutaColonnaPrezziContabilita);
            // Both rounders take their decimals from the previous-state tables, not from
            // decimaliValuta.
            valPeriziaArrotondato.SetNumeroCifreDecimali(lavoroPrecedente.DecimaliValutaColonnaPrezziContabilita);

            // Only the first out value of each call is used. The other three are shared scratch
            // variables that the second call overwrites.
            lavoroPrecedente.PtrFileDatiGeneraliLavoro.GetTotaliLibriListe(401, ref importoLordoPrecedente, ref totaleLibro2, ref totaleLibro3, ref totaleLibro4);
            PtrLavoro.PtrFileDatiGeneraliLavoro.GetTotaliLibriListe(401, ref importoLordoPerizia, ref totaleLibro2, ref totaleLibro3, ref totaleLibro4);

            // From this row the method uses the description, for the current date, and the fourth
            // and fifth values as previous and current safety.
            PtrLavoro.PtrFileDatiGeneraliLavoro.GetRigoImportoDatiPerizie(NumeroProgressivoModulo, ref bufDescrizione, ref importoRigo1, ref importoRigo2, ref sicurezzaPrecedente, ref sicurezzaPerizia);

            // The date is taken from position 16 of the description onward, trimmed. A description
            // of 17 characters or fewer gives a zeroed date instead.
            if (bufDescrizione.Length > 17)
                {
                dataPeriz.Set(bufDescrizione.Substring(16).Trim());
                }
            else
                {
                dataPeriz.MakeZero();
                }

            // === INIZIO stampa testata 
            NuovaRiga();
            // The bold heading in Times New Roman 14 is centred. The style then goes back to
            // Courier New 10 without bold, a fixed-width font, so the space-padded columns line
            // up.
            AbilitaGrassetto();

            NuovaRiga();
            AbilitaFont("Times New Roman", 14);

            // testo al centro
            AbilitaCentratura();
            bufTesto = "CALCOLO DEL MAGGIOR IMPORTO DEI LAVORI AL NETTO";
            ScriviTesto(bufTesto);

            DisabilitaAllineamento();
            AbilitaFont("Courier New", 10);
            DisabilitaGrassetto();

            NuovaRiga();
            NuovaRiga();


            // allinemanti a sinistra fino al termine del documento, almeno fino a quando non mi cambi l'allineamento
            AbilitaAllineamentoSx();


            // The first variant is compared with the original project. Later ones are compared
            // with the previous variant, whose date is read from the row before.
            if (NumeroProgressivoModulo == 1)
                {
                bufTesto = "Importo lordo del Progetto Originario          ";
                bufTesto += PtrNumToStringa.Numtrip(importoLordoPrecedente - sicurezzaPrecedente, 15, decimaliValuta, false);
                }
            else
                {
                // The previous row supplies only the date of the earlier variant. Its amounts land
                // in scratch variables that are not used afterwards.
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetRigoImportoDatiPerizie(NumeroProgressivoModulo - 1, ref bufDescrizione, ref importoRigo1, ref importoRigo2, ref importoRigo1, ref importoRigo2);

                if (bufDescrizione.Length > 17)
                    {
                    dataMagPeriz.Set(bufDescrizione.Substring(16).Trim());
                    }
                else
                    {
                    dataMagPeriz.MakeZero();
                    }

                bufTesto = "Importo lordo della Perizia in data ";
                bufTesto += dataMagPeriz.ToStringa;
                bufTesto += " ";
                bufTesto += PtrNumToStringa.Numtrip(importoLordoPrecedente - sicurezzaPrecedente, 15, decimaliValuta, false);
                }

            ScriviTesto(bufTesto);
            NuovaRiga();


            bufTesto = "Importo lordo della Perizia in data ";
            bufTesto += dataPeriz.ToStringa;
            bufTesto += "                 ";
            bufTesto += PtrNumToStringa.Numtrip(importoLordoPerizia - sicurezzaPerizia, 15, decimaliValuta, false);
            ScriviTesto(bufTesto);

            NuovaRiga();

            // arrotondamento per avere il dato stampato con lo stesso valore memorizazto in variabile
            // è fondamento per somme non stampate che comunque influenzano dati stampati come il totale
            valLordoContrattoArrotondato.Arrotonda((importoLordoPrecedente - sicurezzaPrecedente) / 100 * miglioria);
            // The auction amount is the percentage of the safety-free gross. For example, a gross
            // of 100,000 with 5,000 safety and -10 percent gives -9,500.
            valPeriziaArrotondato.Arrotonda((importoLordoPerizia - sicurezzaPerizia) / 100 * miglioria);

            // Zero or positive percentages print the increase wording, negative ones the deduction
            // wording.
            if (miglioria < 0)
                {
                bufTesto = "Deduzione del ribasso d'asta del ";
                }
            else
                {
                bufTesto = "Somma l'aumento d'asta del ";
                }

            bufTesto += PtrNumToStringa.Numtrip(miglioria, 10, 6, false);
            bufTesto += "%   ";

            bufTesto += PtrNumToStringa.Numtrip(valLordoContrattoArrotondato.ValoreArrotondatoDouble, 15, decimaliValuta, false);
            bufTesto += " ";
            bufTesto += PtrNumToStringa.Numtrip(valPeriziaArrotondato.ValoreArrotondatoDouble, 15, decimaliValuta, false);

            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "                                                ============== ===============";

            ScriviTesto(bufTesto);

            NuovaRiga();

            if (NumeroProgressivoModulo == 1)
                {
                bufTesto = "Importo netto di contratto                     ";
                }
            else
                {
                bufTesto = "Importo netto della Perizia in data ";
                bufTesto += dataMagPeriz.ToStringa;
                bufTesto += "  ";
                }

            // The previous net is gross minus safety plus the rounded amount. With the figures
            // above: 100,000 - 5,000 - 9,500 = 85,500.
            bufTesto += PtrNumToStringa.Numtrip(importoLordoPrecedente - sicurezzaPrecedente + valLordoContrattoArrotondato.ValoreArrotondatoDouble, 15, decimaliValuta, false);
            ScriviTesto(bufTesto);
            NuovaRiga();

            bufTesto = "Importo netto della Perizia in data ";
            bufTesto += dataPeriz.ToStringa;
            bufTesto += "                 ";

            bufTesto += PtrNumToStringa.Numtrip(importoLordoPerizia - sicurezzaPerizia + valPeriziaArrotondato.ValoreArrotondatoDouble, 15, decimaliValuta, false);
            ScriviTesto(bufTesto);
            NuovaRiga();

            // The safety row appears if either state has a non-zero safety amount. Both columns
            // are then printed, zero included.
            if (sicurezzaPrecedente != 0 || sicurezzaPerizia != 0)
                {
                bufTesto = "Oneri della Sicurezza                          ";

                bufTesto += PtrNumToStringa.Numtrip(sicurezzaPrecedente, 15, decimaliValuta, false);
                bufTesto += " ";
                bufTesto += PtrNumToStringa.Numtrip(sicurezzaPerizia, 15, decimaliValuta, false);
                ScriviTesto(bufTesto);

                NuovaRiga();
                }



            // === INIZIO stampa continuazione conteggio ==
            NuovaRiga();
            AbilitaGrassetto();

            NuovaRiga();
            AbilitaFont("Times New Roman", 14);

            // allineo il testo al centro
            AbilitaCentratura();
            bufTesto = "DETERMINAZIONE DEI MAGGIORI LAVORI AL NETTO";
            ScriviTesto(bufTesto);
            NuovaRiga();
            bufTesto = "E";
            ScriviTesto(bufTesto);
            NuovaRiga();
            bufTesto = "DELL'IMPORTO DELL'ATTO DI SOTTOMISSIONE";
            ScriviTesto(bufTesto);

            DisabilitaAllineamento();

            AbilitaFont("Courier New", 10);
            DisabilitaGrassetto();

            NuovaRiga();
            NuovaRiga();

            // allinemanti a sinistra fino al termine del documento, almeno fino a quando non mi cambi l'allineamento
            AbilitaAllineamentoSx();


            // The second table adds the rounded auction amount to the gross including safety. With
            // the figures above this gives 100,000 - 9,500 = 90,500 for that state.
            bufTesto = "Importo netto della Perizia in data ";
            bufTesto += dataPeriz.ToStringa;
            bufTesto += "                  ";
            bufTesto += PtrNumToStringa.Numtrip(importoLordoPerizia + valPeriziaArrotondato.ValoreArrotondatoDouble, 15, decimaliValuta, false);
            ScriviTesto(bufTesto);

            NuovaRiga();


            if (NumeroProgressivoModulo == 1)
                {
                bufTesto = "Importo netto di contratto                                      ";
                }
            else
                {
                bufTesto = "Importo netto della Perizia in data ";
                bufTesto += dataMagPeriz.ToStringa;
                bufTesto += "                   ";
                }

            bufTesto += PtrNumToStringa.Numtrip(importoLordoPrecedente + valLordoContrattoArrotondato.ValoreArrotondatoDouble, 15, decimaliValuta, false);
            ScriviTesto(bufTesto);
            NuovaRiga();

            bufTesto = "                                                                 ==============";

            ScriviTesto(bufTesto);
            NuovaRiga();

            bufTesto = "Imp.dell'Atto di Sottomissione della Perizia in data ";
            bufTesto += dataPeriz.ToStringa;
            bufTesto += " ";

            // The deed amount is the current figure minus the previous one, both built as gross
            // plus the rounded auction amount. Current 120,000 gross with 6,000 safety gives
            // 120,000 - 11,400 = 108,600, and 108,600 - 90,500 = 18,100.
            importoAttoSottomissione = importoLordoPerizia + valPeriziaArrotondato.ValoreArrotondatoDouble - (importoLordoPrecedente + valLordoContrattoArrotondato.ValoreArrotondatoDouble);
            bufTesto += PtrNumToStringa.Numtrip(importoAttoSottomissione, 15, decimaliValuta, false);
            ScriviTesto(bufTesto);

            NuovaRiga();

            // === INIZIO resetta memoria  ==
            lavoroPrecedente.CloseDataBase();
            lavoroPrecedente.DisposeDati();
            lavoroPrecedente = null;
            // === FINE resetta memoria  ==



            // stampa conclusiva
            DisabilitaFont();
            DisabilitaAllineamento();

            }


        /// <summary>
        /// Writes the table of new funding or savings for variants 1 to NumeroProgressivoModulo.
        /// The third value of each variant row goes to one of two columns by its sign. The totals
        /// and the final balance say whether funding was added or saved against the original
        /// project.
        /// </summary>
        private void InserisciTabellaNuovoStanziamento()
            {
            int i;
            double importoPerizia, variazionePerizia;
            double importoRigo3 = 0;
            double importoRigo4 = 0;

            double totEconomie, totAumenti;

            string descrPerizia = "";
            string bufImporto;
            string bufTesto;

            importoPerizia = variazionePerizia = 0;

            NuovaRiga();
            AbilitaGrassetto();

            NuovaRiga();
            AbilitaFont("Times New Roman", 14);

            // allineo il testo al centro
            AbilitaCentratura();
            bufTesto = "CALCOLO IMPORTO NUOVO STANZIAMENTO O ECONOMIA DI SPESA";
            ScriviTesto(bufTesto);

            NuovaRiga();
            bufTesto = "RISPETTO AL FINANZIAMENTO ORIGINARIO";
            ScriviTesto(bufTesto);

            DisabilitaAllineamento();

            AbilitaFont("Courier New", 10);
            DisabilitaGrassetto();

            NuovaRiga();
            NuovaRiga();

            // allinemanti a sinistra fino al termine del documento, almeno fino a quando non mi cambi l'allineamento
            AbilitaAllineamentoSx();


            // == INIZIO INTESTAZIONE PERIZIA ==
            bufTesto = "----------------------------------------------------------------------------";
            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "DESCRIZIONE PERIZIA                NUOVO STANZIAMENTO      ECONOMIA DI SPESA";
            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "----------------------------------------------------------------------------";
            ScriviTesto(bufTesto);

            NuovaRiga();

            // per verficare la sommatoria sotto alle colonne
            totAumenti = totEconomie = 0;

            // Variants after the current module number are not included, so each form shows the
            // running situation at its own variant.
            for (i = 1; i <= NumeroProgressivoModulo; i++)
                {
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetRigoImportoDatiPerizie(i, ref descrPerizia, ref importoPerizia, ref variazionePerizia, ref importoRigo3, ref importoRigo4);

                // Descriptions are cut at 31 characters. Shorter ones are not padded, so the
                // amounts line up only when the descriptions have the same length.
                bufTesto = descrPerizia.Length >= 31 ? descrPerizia.Substring(0, 31) : descrPerizia;

                // spazi tra la descrizione e l'importo
                bufTesto += "      ";

                // Strictly positive values go to the new-funding column. Zero and negative values
                // go to the savings column as a positive figure, so a zero variation prints 0
                // there.
                if (variazionePerizia > 0)
                    {
                    bufTesto += "      ";
                    bufImporto = PtrNumToStringa.Numtrip(variazionePerizia, 15, decimaliValuta, false);
                    bufTesto += bufImporto;
                    totAumenti += variazionePerizia;
                    }
                else
                    {
                    bufImporto = PtrNumToStringa.Numtrip(variazionePerizia * (-1), 15, decimaliValuta, false);

                    bufTesto += "                             ";
                    bufTesto += bufImporto;

                    totEconomie += (variazionePerizia * (-1));
                    }

                ScriviTesto(bufTesto);

                NuovaRiga();

                }



            // == INIZIO totali ==
            bufTesto = "----------------------------------------------------------------------------";
            ScriviTesto(bufTesto);

            NuovaRiga();
            bufTesto = "TOTALI                                ";

            bufImporto = PtrNumToStringa.Numtrip(totAumenti, 15, decimaliValuta, false);
            bufTesto += bufImporto;
            bufTesto += "        ";

            bufImporto = PtrNumToStringa.Numtrip(totEconomie, 15, decimaliValuta, false);
            bufTesto += bufImporto;

            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "----------------------------------------------------------------------------";
            ScriviTesto(bufTesto);

            NuovaRiga();

            // A tie prints the funding line with a zero amount. Increases of 5,000 against savings
            // of 2,000 print 3,000 of new funding, while the reverse prints 3,000 of savings.
            if (totEconomie <= totAumenti)
                {
                bufTesto = "STANZ.RISPETTO AL PROG.ORIG.          ";
                bufImporto = PtrNumToStringa.Numtrip(totAumenti - totEconomie, 15, decimaliValuta, false);
                bufTesto += bufImporto;
                }
            else
                {
                bufTesto = "ECONOMIA DI SPESA RISP.AL PROG.ORIGINARIO                    ";
                bufImporto = PtrNumToStringa.Numtrip(totEconomie - totAumenti, 15, decimaliValuta, false);
                bufTesto += bufImporto;
                }


            ScriviTesto(bufTesto);

            // stampa conclusiva
            DisabilitaFont();
            DisabilitaAllineamento();

            
            NuovaRiga();

            }

        /// <summary>
        /// Writes whether the works ended within the contract time. The effective completion date
        /// is compared with the deadline from GetDataFineLavori at the far-future cutoff, so every
        /// recorded event extends the deadline.
        /// </summary>
        private void InserisciDescrizioneTempoUtile()
            {
            String descrizione;
            ElreDex.Date.TsCsDate dataFineLavoriContratto = new ElreDex.Date.TsCsDate();
            ElreDex.Date.TsCsDate dataUltimazioneEffettiva = new ElreDex.Date.TsCsDate();
            ElreDex.Date.TsCsDate data_rif = new ElreDex.Date.TsCsDate();
            int ritardo_ulti_fine;

            ComWin2016.Calcoli.SospRipreLavori.GestioneDataFineLavori datiSospRipre = new ComWin2016.Calcoli.SospRipreLavori.GestioneDataFineLavori();

            // necessari per assegnare un nome di vicereggenza ai vettori
            datiSospRipre.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            datiSospRipre.CaricaDati();

            dataUltimazioneEffettiva.Set(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori());

            data_rif.Set("31/12/9999");
            
            // Without a valid effective completion date, an uppercase warning is written instead
            // of the sentence.
            if (dataUltimazioneEffettiva.IsDataCorrect)
                {
                dataFineLavoriContratto.Set(datiSospRipre.GetDataFineLavori(data_rif));

                if (dataUltimazioneEffettiva <= dataFineLavoriContratto)
                    {
                    descrizione = " entro il termine contrattuale.";
                    }
                else
                    {
                    // The delay in days comes from the DateTime difference. Completion 10 days
                    // after the deadline prints 10. The sign flip keeps the figure non-negative.
                    ritardo_ulti_fine = (dataUltimazioneEffettiva.ToDateTime - dataFineLavoriContratto.ToDateTime).Days;

                    if (ritardo_ulti_fine < 0)
                        {
                        ritardo_ulti_fine *= -1;
                        }

                    descrizione = " con un ritardo di giorni ";
                    descrizione += ritardo_ulti_fine.ToString();
                    descrizione += " sul tempo contrattuale.";
                    }
                }
            else
                {
                descrizione = "MANCA LA DATA DI FINE EFFETIVA DEI LAVORI";
                }

            ScriviTesto(descrizione);
            }

        /// <summary>
        /// Prints the project amount from record 257 plus the total of the sums at disposal. Both
        /// come from the variant tables for the current module number when variants exist,
        /// otherwise from the default tables.
        /// </summary>
        private void InserisciImportoProgettoPiuSomme()
            {
            string descrizione;
            string buf = "";

            double importoProgetto;

            ComWin2016.Calcoli.Appoggio.VettoreSommeDisposizione sommeDisposizione = new ComWin2016.Calcoli.Appoggio.VettoreSommeDisposizione();

            // questa istanza serve per potersi posizionare nella tabella puntata dall'estensione con ext_perizia ed il numero corrente
            ComWin2016.Calcoli.Gestione.Lavoro lavoroPerizia;

            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie() > 0)
                {
                lavoroPerizia = new Lavoro("_" + EstensioneNomeTabella.EXT_PERIZIA + NumeroProgressivoModulo.ToString("D2"));
                }
            else
                {
                lavoroPerizia = new Lavoro();
                }

            // per lavoroPerizia si intende la tabella corrente, cioè con estensione da PerizioAssunta
            lavoroPerizia.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
            lavoroPerizia.AllocaLavoro(false);

            lavoroPerizia.OpenDataBase();


            // === GESTIONE DELLE SOMME DISPOSIZIONE
            sommeDisposizione.PtrLavoro = lavoroPerizia;
            // The sums are loaded and then recalculated before GetImportoTotaleSomme is read. The
            // total reflects Ricalcola, not only the stored file.
            sommeDisposizione.CaricaSommeDaFile();
            sommeDisposizione.Ricalcola();
            // === Fine gestione somme disposizione

            lavoroPerizia.PtrFileDatiGeneraliLavoro.GetSingoloRecord(257, ref buf);

            // Parsed with the current culture, without the dot-to-comma step used for record 258.
            importoProgetto = Convert.ToDouble(buf);

            descrizione = PtrNumToStringa.Numtrip(importoProgetto + sommeDisposizione.GetImportoTotaleSomme() , 19, decimaliValuta, false);


            ScriviTesto(descrizione);
            // The auxiliary tables are closed and released after the amount has been written.
            lavoroPerizia.CloseDataBase();
            lavoroPerizia.DisposeDati();

            lavoroPerizia = null;
            }

        /// <summary>
        /// Total works plus total safety from PtrLavoro, in width 19, not trimmed.
        /// </summary>
        private void InserisciSommaPreventivataDatiGenerali()
            {
            String descrizione;

            ComWin2016.Calcoli.FilesComWin.FileDatiGeneraliLavoro ptrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;

                descrizione = PtrNumToStringa.Numtrip(ptrFileDatiGeneraliLavoro.GetTotaleLavori() + ptrFileDatiGeneraliLavoro.GetTotaleOneriSicurezza(), 19, decimaliValuta, false);

            ScriviTesto(descrizione);
            }


        /// <summary>
        /// The final account date is the effective completion date plus GetGiorniContoFinale days.
        /// An empty or invalid completion date writes an empty string.
        /// </summary>
        private void InserisciDataContoFinale()
            {
            ElreDex.Date.TsCsDate data_rif = new ElreDex.Date.TsCsDate();
            ElreDex.Date.TsCsDate data_riferimento = new ElreDex.Date.TsCsDate();

            data_rif.Set(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori());

            if (!data_rif.IsEmpty() && data_rif.IsDataCorrect)
                {
                data_riferimento.Set(data_rif);

                data_riferimento += PtrLavoro.PtrFileDatiGeneraliLavoro.GetGiorniContoFinale();

                InserisciData(data_riferimento);
                }
            else
                {
                InserisciStringa("");
                }
            }


        /// <summary>
        /// Writes the contractor's credit table: advance, payment certificates, total paid, net
        /// works, remaining credit, and a penalty section when a penalty applies. The running total
        /// totGenerale feeds both the paid line and the credit.
        /// </summary>
        private void InserisciTabellaCreditoImpresa()
            {
            ComWin2016.Calcoli.Gestione.VettoreDatiSal vettoreDatiSal = new ComWin2016.Calcoli.Gestione.VettoreDatiSal();
            vettoreDatiSal.PtrLavoro = PtrLavoro;
            // The progress data must be loaded before the certificate getters are used in the
            // loop.
            vettoreDatiSal.CaricaSalDaFile();

            double importoAnticipazione;

            ElreDex.Date.TsCsDate dataPagAnticipazione = new ElreDex.Date.TsCsDate();

            int nProgPG;
            double impoLavSpeseNetti, impAccontiPagt, impCreditoNetto;
            string buf;
            String bufTesto;

            int i;
            int record;
            double totGenerale;
            double totLibro1, totLibro2, totLibro3, totLibro4;

            ComWin2016.Calcoli.Penale.CalcoloPenale calcoloPenale;

            impoLavSpeseNetti = 0;
            totLibro1 = totLibro2 = totLibro3 = totLibro4 = 0;

            // ammontare netto dei lavori dai libri delle opere a corpo
            record = 450;
            for (i = 1; i <= ComWin2016.Calcoli.Gestione.DefinizioneTipoLibro.N_OPERECORPO; i++)
                {
                record++;
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetTotaliLibriListe(record, ref totLibro1, ref totLibro2, ref totLibro3, ref totLibro4);
                impoLavSpeseNetti += totLibro2;
                }

            // CALCOLO ANTICIPAZIONE (INIZIO)
            // ===============================================================

            importoAnticipazione = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImpoAnticipazione();
            dataPagAnticipazione.Set(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataPagAnticipazione());

            NuovaRiga();

            totGenerale = 0;

            // The advance is printed and added to the total only when both its amount and its
            // payment date are set.
            if (importoAnticipazione != 0 && ! dataPagAnticipazione.IsEmpty())
                {
                bufTesto = "Anticipazione in data ";
                bufTesto += dataPagAnticipazione.ToStringa;
                bufTesto += " per...................................";
                bufTesto += simboloValuta;
                bufTesto += " ";
                buf = PtrNumToStringa.Numtrip(importoAnticipazione, 19, decimaliValuta, false);
                bufTesto += buf;
                ScriviTesto(bufTesto);

                NuovaRiga();

                totGenerale += importoAnticipazione;
                }
            // CALCOLO ANTICIPAZIONE (FINE)
            // ===============================================================

            nProgPG = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal();
            
            // With the last-certificate flag set, the newest certificate is left out. Five
            // certificates then list numbers 1 to 4.
            if( FlagUltimoCertificato )
                {
                nProgPG--;
                }

            for (i = 1; i <= nProgPG; i++)
                {
                bufTesto = "N. ";
                bufTesto += i.ToString();
                bufTesto += " emesso il ";
                bufTesto += vettoreDatiSal.GetDataCertificatoPagamento(i).ToStringa;
                bufTesto += " per avanzamento al ";
                bufTesto += vettoreDatiSal.GetDataSal(i).ToStringa;
                bufTesto += " per..............";
                bufTesto += simboloValuta;
                bufTesto += " ";
                buf = PtrNumToStringa.Numtrip(vettoreDatiSal.GetImportoCertificatoPagamento(i), 19, decimaliValuta, false);
                
                // Each listed certificate's amount is added to the total paid. The unlisted last
                // certificate adds nothing.
                totGenerale += vettoreDatiSal.GetImportoCertificatoPagamento(i);

                bufTesto += buf;
                ScriviTesto(bufTesto);

                NuovaRiga();
                }


            bufTesto = "                                                                                 =============";
            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "                TOTALE CERTIFICATI DI PAGAMENTO                          ";
            bufTesto += simboloValuta;
            bufTesto += " ";

            buf = PtrNumToStringa.Numtrip(totGenerale, 19, decimaliValuta, false);
            bufTesto += buf;
            ScriviTesto(bufTesto);

            NuovaRiga();


            bufTesto = "- Ammontare complessivo netto dei lavori e delle anticipazioni           ";
            bufTesto += simboloValuta;
            bufTesto += " ";

            buf = PtrNumToStringa.Numtrip(impoLavSpeseNetti, 19, decimaliValuta, false);
            bufTesto += buf;
            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "   da cui deducendo:";
            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "- l'ammontare complessivo degli acconti corrisposti                      ";
            bufTesto += simboloValuta;
            bufTesto += " ";

            buf = PtrNumToStringa.Numtrip(totGenerale, 19, decimaliValuta, false);
            bufTesto += buf;
            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "                                                                                 =============";
            ScriviTesto(bufTesto);

            NuovaRiga();


            impAccontiPagt = totGenerale;
            // The remaining credit is net works minus total paid. For example, 200,000 - 150,000 =
            // 50,000.
            impCreditoNetto = impoLavSpeseNetti - impAccontiPagt;

            bufTesto = "                RESIDUA IL CREDITO NETTO DELL'IMPRESA A SALDO            ";
            bufTesto += simboloValuta;
            bufTesto += " ";

            buf = PtrNumToStringa.Numtrip(impCreditoNetto, 19, decimaliValuta, false);
            bufTesto += buf;
            ScriviTesto(bufTesto);

            NuovaRiga();


            // ===================================================================
            // == INIZIO Penale per ritardata emissione ultimazione dei lavori ==
            calcoloPenale = new ComWin2016.Calcoli.Penale.CalcoloPenale();
            calcoloPenale.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;

            // CalcoloPenale works from the general data file assigned just above, so Calcola must
            // follow that assignment.
            calcoloPenale.Calcola();

            if (calcoloPenale.ImportoTotalePenale != 0)
                {
                bufTesto = "- I lavori sono stati terminati con ";

                bufTesto += calcoloPenale.NumeroGiorniRitardo.ToString();
                bufTesto += " giorni di ritardo";
                ScriviTesto(bufTesto);

                NuovaRiga();

                bufTesto = "  L'importo della penale è di                                            ";
                bufTesto += simboloValuta;
                bufTesto += " ";

                buf = PtrNumToStringa.Numtrip(calcoloPenale.ImportoTotalePenale, 19, decimaliValuta, false);
                bufTesto += buf;
                ScriviTesto(bufTesto);

                NuovaRiga();


                bufTesto = "                                                                                =============";
                ScriviTesto(bufTesto);

                NuovaRiga();

                // Only a strictly positive remainder is called a credit. Zero or less uses the
                // debt wording, and the figure is printed with its sign. A 50,000 credit against a
                // 60,000 penalty prints -10,000.
                if (impCreditoNetto - calcoloPenale.ImportoTotalePenale > 0)
                    {
                    bufTesto = "                NUOVO CREDITO NETTO DELL'IMPRESA A SALDO                 ";
                    }
                else
                    {
                    bufTesto = "                IL DEBITO NETTO DELL'IMPRESA E'                          ";
                    }

                    bufTesto += simboloValuta;
                    bufTesto += " ";


                buf = PtrNumToStringa.Numtrip(impCreditoNetto - calcoloPenale.ImportoTotalePenale, 19, decimaliValuta, false);
                bufTesto += buf;
                ScriviTesto(bufTesto);

                NuovaRiga();
                }



            // == FINE Penale per ritardata emissione ultimazione dei lavori ==
            }

        /// <summary>
        /// Writes the sums-at-disposal block for each dated variant in turn. A first pass finds d,
        /// the highest slot with a date after position 16 of its description. The second pass
        /// prints each dated slot up to d.
        /// </summary>
        private void InserisciSommeDisposizionePeriziaPrecedenti()
            {
            string bufLavoro = "";
            int c, d;

            double importoAtto, nuovoStanziamento;
            double sicurezzaOriginale = 0;
            double sicurezzaModificata = 0;

            importoAtto = nuovoStanziamento = 0;

            // == INDIVIDUA IL NUMERO TOTALE DELLA PERIZIE ==


            d = 0;

            // The scan covers all NUMERO_MAX_PERIZIE slots, so d is the last dated slot even if
            // earlier slots are empty.
            for (c = 1; c <= DefinizioniGenerali.NUMERO_MAX_PERIZIE; c++)
                {
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetRigoImportoDatiPerizie(c, ref bufLavoro, ref importoAtto, ref nuovoStanziamento, ref sicurezzaOriginale, ref sicurezzaModificata);

                if (bufLavoro.Length > 17 && !string.IsNullOrEmpty(bufLavoro.Substring(16).Trim()))
                    {
                    d = c;
                    }
                }

            for (c = 1; c <= d; c++)
                {
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetRigoImportoDatiPerizie(c, ref bufLavoro, ref importoAtto, ref nuovoStanziamento, ref sicurezzaOriginale, ref sicurezzaModificata);

                if (bufLavoro.Length > 17 && ! string.IsNullOrEmpty(bufLavoro.Substring(16).Trim()))
                    {
                         Lavoro lavoroPerizia;

                         // questa istanza serve per potersi posizionare nella tabella puntata dall'estensione con ext_perizia ed il numero corrente
                         if (c != d)
                             {
                             lavoroPerizia = new Lavoro("_" + EstensioneNomeTabella.EXT_PERIZIA + c.ToString("D2"));
                             }
                         else
                             {
                             lavoroPerizia = new Lavoro();
                             }

                         // per lavoroPerizia si intende la tabella corrente, cioè con estensione della Perizia Corrente
                         lavoroPerizia.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
                         lavoroPerizia.AllocaLavoro(false);

                         lavoroPerizia.OpenDataBase();

                         // The opened Lavoro and the slot number are passed in, so the called
                         // method reads that variant's data and labels it with that row's
                         // description.
                         InserisciSommeDisposizionePeriziaAttuale(lavoroPerizia, c);

                         lavoroPerizia.CloseDataBase();
                         lavoroPerizia.DisposeDati();

                         lavoroPerizia = null;
                    }
                }

            }
        
        /// <summary>
        /// Writes the contract duration in days plus any extra days that GetNumeroGiorniInPiu
        /// returns up to the effective completion date. The extra days are added only when that
        /// date is valid.
        /// </summary>
        private void InserisciTotaleGiorniLavorativiProroghe()
            {
            int totGiorni;

            ElreDex.Date.TsCsDate dataUltimoSRP = new ElreDex.Date.TsCsDate();
            
            ComWin2016.Calcoli.SospRipreLavori.GestioneDataFineLavori datiSospRipreLavori = new ComWin2016.Calcoli.SospRipreLavori.GestioneDataFineLavori();

            // necessari per assegnare un nome di vicereggenza ai vettori
            datiSospRipreLavori.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            datiSospRipreLavori.CaricaDati();

            dataUltimoSRP.Set(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori());


            totGiorni = PtrLavoro.PtrFileDatiGeneraliLavoro.GetGiorniDurataOpera();

            if( dataUltimoSRP.IsDataCorrect && dataUltimoSRP.IsDataCorrect)
                {
                totGiorni += datiSospRipreLavori.GetNumeroGiorniInPiu(dataUltimoSRP);
                }


            InserisciNumero(totGiorni);
            }


        /// <summary>
        /// Writes the economic balance: contract works, additional works from dated variants,
        /// executed works and the savings. sommatoria stays zero throughout, so the savings equal
        /// contract plus variants minus executed works.
        /// </summary>
        private void InserisciTabellaBilancioEconomico()
            {
            string descrPerizia = "";
            string bufTesto;
            string buf;

            double manoOpera;

            double totLavorieSicurezzaDelContrattoGenerale;
            double importoLavoriSicurezzaContrattoGenerale;
            double totPeriziegenerale;
            double contoFinale;
            double sommatoria;

            double totGeneraleProgetto;

            double importoPerizia, importoRigo2;
            double importoRigo3 = 0;
            double importoRigo4 = 0;

            int c;
            int record;

            double lordo, netto, magg;

            totLavorieSicurezzaDelContrattoGenerale = PtrLavoro.PtrFileDatiGeneraliLavoro.GetTotaleLavoriAggiudicati();

            sommatoria = 0;

            lordo = netto = magg = manoOpera = 0.0;

            record = 450;

            importoLavoriSicurezzaContrattoGenerale = 0;

            // As in the credit table, the loop reads records 451 to 450 plus N_MATERIALIPIEOPERA
            // and adds only the second total of each.
            for (int s = 1; s <= ComWin2016.Calcoli.Gestione.DefinizioneTipoLibro.N_MATERIALIPIEOPERA; s++)
                {
                record++;
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetTotaliLibriListe(record, ref lordo, ref netto, ref magg, ref manoOpera);

                importoLavoriSicurezzaContrattoGenerale = importoLavoriSicurezzaContrattoGenerale + netto;
                }

            totPeriziegenerale = 0;

            importoPerizia = importoRigo2 = 0;

            for (c = 1; c <= DefinizioniGenerali.NUMERO_MAX_PERIZIE; c++)
                {
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetRigoImportoDatiPerizie(c, ref descrPerizia, ref importoPerizia, ref importoRigo2, ref importoRigo3, ref importoRigo4);

                // A variant counts only if its description has a non-blank date part after
                // position 16. Its first amount is then added to the additional works.
                if (descrPerizia.Length > 17 && !string.IsNullOrEmpty(descrPerizia.Substring(16).Trim()))
                    {
                    totPeriziegenerale += importoPerizia;
                    }
                }

            // Contract 100,000, variants 20,000 and executed 110,000 give savings of 10,000.
            contoFinale = totLavorieSicurezzaDelContrattoGenerale + totPeriziegenerale - (sommatoria + importoLavoriSicurezzaContrattoGenerale);

            // With sommatoria at zero this equals executed plus savings. In the example that is
            // 120,000, the same as contract plus variants, so both columns of the last line match.
            totGeneraleProgetto = sommatoria + importoLavoriSicurezzaContrattoGenerale + contoFinale;



            // ==============================================================
            // INIZIO STAMPA Tabella dei lavori e dei totali
            // ==============================================================

            NuovaRiga();

            bufTesto = "a) per lavori principali di Contratto........ ";

            buf = PtrNumToStringa.Numtrip(totLavorieSicurezzaDelContrattoGenerale, 15, decimaliValuta, false);
            bufTesto += buf;
            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "b) per lavori suppletivi..................... ";

            buf = PtrNumToStringa.Numtrip(totPeriziegenerale, 15, decimaliValuta, false);
            bufTesto += buf;
            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "c) conto finale lavori eseguiti.............................. ";

            buf = PtrNumToStringa.Numtrip(importoLavoriSicurezzaContrattoGenerale, 15, decimaliValuta, false);
            bufTesto += buf;
            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "                                   Sommano    ";

            buf = PtrNumToStringa.Numtrip(totLavorieSicurezzaDelContrattoGenerale + totPeriziegenerale, 15, decimaliValuta, false);
            bufTesto += buf;

            buf = PtrNumToStringa.Numtrip(importoLavoriSicurezzaContrattoGenerale, 15, decimaliValuta, false);
            bufTesto += " " + buf;
            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "d) Economia di spesa......................................... ";

            buf = PtrNumToStringa.Numtrip(contoFinale, 15, decimaliValuta, false);
            bufTesto += buf;
            ScriviTesto(bufTesto);

            NuovaRiga();

            bufTesto = "                        Tornano a bilancio    ";

            buf = PtrNumToStringa.Numtrip(totLavorieSicurezzaDelContrattoGenerale + totPeriziegenerale, 15, decimaliValuta, false);
            bufTesto += buf;

            buf = PtrNumToStringa.Numtrip(totGeneraleProgetto, 15, decimaliValuta, false);
            bufTesto += " " + buf;
            ScriviTesto(bufTesto);

            NuovaRiga();
            }


        /// <summary>
        /// Number of progress certificates, less one when FlagUltimoCertificato is set, and never
        /// below zero.
        /// </summary>
        private void InserisciNumeroCertificatiEmessi()
            {
            int numCertificatiEmessi;

            numCertificatiEmessi = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal();

            if( FlagUltimoCertificato )
                numCertificatiEmessi--;

            if (numCertificatiEmessi < 0)
                numCertificatiEmessi = 0;

            InserisciNumero(numCertificatiEmessi);
            }

        private void InserisciSimboloValuta()
            {
            ScriviTesto(simboloValuta);
            }


        /// <summary>
        /// The day of the delivery date in words. The month is handled by its own token.
        /// </summary>
        private void InserisciGGConsegnaLavoriEsteso()
            {
            ScriviTesto(PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataConsegnaLavori().Giorno, false));
            }

        /// <summary>
        /// Month name of the delivery date, from MeseDellAnno.
        /// </summary>
        private void InserisciMeseConsegnaLavoriEsteso()
            {
            ScriviTesto(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataConsegnaLavori().MeseDellAnno);
            }

        /// <summary>
        /// Stored contract amount in width 15, not trimmed.
        /// </summary>
        private void InserisciImportoContrattoNetto()
            {
            String buf = PtrNumToStringa.Numtrip(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto(), 15, decimaliValuta, false);
            ScriviTesto(buf);
            }


        /// <summary>
        /// A non-zero fixed penalty prints an amount per day. Otherwise the percentage of the
        /// contract per day is printed with 6 decimals.
        /// </summary>
        private void InserisciValoreUnitarioPenaleRitardo()
            {
            String buf;

            if( PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoPenale() != 0)
                {
                buf = "in ";
                buf += simboloValuta;
                buf += " ";
                buf += PtrNumToStringa.Numtrip(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoPenale(), 15, decimaliValuta, false);
                buf += " per ogni giorno di ritardo";
                }
            else
                {
                buf = "del ";
                buf += PtrNumToStringa.Numtrip(PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercentualePenale(), 10, 6, false);
                buf += "% sull'importo del contratto per ogni giorno di ritardo";                
                }

            ScriviTesto(buf);
            }


        /// <summary>
        /// Writes the net amount of a variant and its sums at disposal. A null ptr means PtrLavoro.
        /// A zero nPeriz means the last variant number. The method also stores the variant's safety
        /// in the sicurezza field, which decides whether safety is split out before the auction
        /// percentage is applied.
        /// </summary>
        private void InserisciSommeDisposizionePeriziaAttuale(Lavoro ptr, int nPeriz)
            {
            string buf;
            string buffLav = "";
            string bufPerizia = "";

            string descrizioneBilancio;
            string bufImporto;

            double miglioria;
            double importoRigo1, importoRigo2;
            double importoRigo3 = 0;
            double importoRigo4 = 0;
            double impoPeriz;
            double totaleArrotondato;

            ComWin2016.Calcoli.Gestione.Lavoro lokDB;

            ComWin2016.Calcoli.FilesComWin.FileDatiGeneraliLavoro bufDati;

            double bufImporto_1, bufImporto_2, bufImporto_3, bufImporto_4;

            if (ptr != null)
                {
                // The Lavoro supplies both the general data and the sums table. The caller owns it
                // and closes it afterwards.
                bufDati = ptr.PtrFileDatiGeneraliLavoro;
                lokDB = ptr;
                }
            else
                {
                bufDati = PtrLavoro.PtrFileDatiGeneraliLavoro;
                lokDB = PtrLavoro;
                }

            // valore necessaria per avere uguaglianza in totale conciliato
            ElreDex.Arrotondamenti.ValoreArrotondato impLordoArr = new ElreDex.Arrotondamenti.ValoreArrotondato();

            // settiamo il numero di decimali
            impLordoArr.SetNumeroCifreDecimali(PtrLavoro.DecimaliValutaColonnaPrezziContabilita);

            // azzeriamo il contenuto di imp
            impLordoArr.Arrotonda(0.0);

            bufImporto_1 = bufImporto_2 = bufImporto_3 = bufImporto_4 = 0;

            // il contenuto del record 258 è la miglioria
            bufDati.GetSingoloRecord(258, ref buffLav);
            miglioria = Convert.ToDouble(buffLav.Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);

            // Record 401 from the chosen Lavoro. Only the first value, the gross of measured
            // works, is used.
            bufDati.GetTotaliLibriListe(401, ref bufImporto_1, ref bufImporto_2, ref bufImporto_3, ref bufImporto_4);

            // When there are no variants at all, nPeriz stays zero after this call.
            if (nPeriz == 0)
                {
                nPeriz = bufDati.GetNumeroTotalePerizie();
                }

            // Report-style forms open with the trimmed variant description. Other forms get only a
            // blank line here and show the gross and safety rows below instead.
            if (NomeFileSource.ToUpper().IndexOf("CERTIFICATOREGOLAREESECUZIONE") != -1 ||
                NomeFileSource.ToUpper().IndexOf("CERTIFICATOREGOLAREESECUZIONEUC") != -1 ||
                NomeFileSource.ToUpper().IndexOf("RELAZIONEACCOMPAGNATORIA") != -1 ||
                NomeFileSource.ToUpper().IndexOf("RELAZIONEACCOMPAGNATORIAUC") != -1)
                {
                importoRigo1 = importoRigo2 = 0;

                NuovaRiga();

                bufDati.GetRigoImportoDatiPerizie(nPeriz, ref bufPerizia, ref importoRigo1, ref importoRigo2, ref importoRigo3, ref importoRigo4);

                buf = bufPerizia.Trim();
                ScriviTesto(buf);
                NuovaRiga();
                }
            else
                {
                NuovaRiga();
                }


            // === LORDO DEI LAVORI A MISURA ===
            if (NomeFileSource.ToUpper().IndexOf("CERTIFICATOREGOLAREESECUZIONE") == -1 &&
                NomeFileSource.ToUpper().IndexOf("CERTIFICATOREGOLAREESECUZIONEUC") == -1 &&
                NomeFileSource.ToUpper().IndexOf("RELAZIONEACCOMPAGNATORIA") == -1 &&
                NomeFileSource.ToUpper().IndexOf("RELAZIONEACCOMPAGNATORIAUC") == -1)
                {
                buf = "IMPORTO LORDO LAVORI A MISURA................................................";
                buf += simboloValuta;
                buf += " ";

                bufImporto = PtrNumToStringa.Numtrip(bufImporto_1, 18, decimaliValuta, false);
                buf += bufImporto;
                ScriviTesto(buf);

                NuovaRiga();

                // This is the only place in the method that assigns the sicurezza field, and it
                // sits inside the non-report branch. Report forms keep whatever value an earlier
                // call left, or zero.
                if (nPeriz == 0)
                    bufDati.GetRigoImportoDatiPerizie(1, ref buffLav, ref importoRigo3, ref importoRigo4, ref importoRigo3, ref sicurezza);
                else
                    bufDati.GetRigoImportoDatiPerizie(nPeriz, ref buffLav, ref importoRigo3, ref importoRigo4, ref importoRigo3, ref sicurezza);

                // Safety rows appear only when a non-zero safety amount was read.
                if (sicurezza != 0)
                {
                    buf = "ONERI DELLA SICUREZZA........................................................";
                    buf += simboloValuta;
                    buf += " ";

                    bufImporto = PtrNumToStringa.Numtrip(sicurezza, 18, decimaliValuta, false);
                    buf += bufImporto;
                    ScriviTesto(buf);

                    NuovaRiga();

                    // solo se c'è aumento o ribasso d'asta vado a definire lo scorporo della sicurezza
                    if (miglioria != 0)
                        {
                        buf = "                                                                                  ===============";
                        ScriviTesto(buf);
                        NuovaRiga();

                        buf = "IMPORTO SOGGETTO AD AUMENTO/RIBASSO D'ASTA...................................";
                        buf += simboloValuta;
                        buf += " ";

                        bufImporto = PtrNumToStringa.Numtrip(bufImporto_1 - sicurezza, 18, decimaliValuta, false);
                        buf += bufImporto;
                        ScriviTesto(buf);
                        NuovaRiga();
                        }
                    }
                }

            // With safety, the percentage applies to gross minus safety. Gross 50,000, safety
            // 2,000 and -10 percent give -4,800.
            if (miglioria != 0)
                {
                if (sicurezza != 0)
                    {
                    impLordoArr.Arrotonda((bufImporto_1 - sicurezza) / 100 * miglioria);
                    }
                else
                    {
                    impLordoArr.Arrotonda(bufImporto_1 / 100 * miglioria);
                    }

                if (NomeFileSource.ToUpper().IndexOf("CERTIFICATOREGOLAREESECUZIONE") == -1 &&
                    NomeFileSource.ToUpper().IndexOf("CERTIFICATOREGOLAREESECUZIONEUC") == -1 &&
                    NomeFileSource.ToUpper().IndexOf("RELAZIONEACCOMPAGNATORIA") == -1 &&
                    NomeFileSource.ToUpper().IndexOf("RELAZIONEACCOMPAGNATORIAUC") == -1)
                    {
                    if (miglioria < 0)
                        {
                        buf = "A DEDURRE IL RIBASSO D'ASTA DEL ";
                        }
                    else
                        {
                        buf = "A SOMMARE L'AUMENTO  D'ASTA DEL ";
                        }

                    buf += PtrNumToStringa.Numtrip(miglioria, 11, 6, false);
                    buf += "%.................................";
                    buf += simboloValuta;
                    buf += " ";

                    bufImporto = PtrNumToStringa.Numtrip(impLordoArr.ValoreArrotondatoDouble, 18, decimaliValuta, false);
                    buf += bufImporto;
                    ScriviTesto(buf);

                    NuovaRiga();

                    buf = "                                                                                  ===============";
                    ScriviTesto(buf);
                    NuovaRiga();

                    if (sicurezza != 0)
                        {
                        buf = "IMPORTO NETTO LAVORI A MISURA SENZA SICUREZZA................................";
                        buf += simboloValuta;
                        buf += " ";

                        // Net without safety: 50,000 - 4,800 - 2,000 = 43,200 in the example.
                        bufImporto = PtrNumToStringa.Numtrip(bufImporto_1 + impLordoArr.ValoreArrotondatoDouble - sicurezza, 18, decimaliValuta, false);
                        buf += bufImporto;
                        ScriviTesto(buf);
                        NuovaRiga();

                        buf = "ONERI DELLA SICUREZZA........................................................";
                        buf += simboloValuta;
                        buf += " ";

                        bufImporto = PtrNumToStringa.Numtrip(sicurezza, 18, decimaliValuta, false);
                        buf += bufImporto;
                        ScriviTesto(buf);
                        NuovaRiga();

                        buf = "                                                                                  ===============";
                        ScriviTesto(buf);
                        NuovaRiga();
                        }
                    }
                }


            // == INZIO STAMPA IMPORTO NETTO ==

            buf = "IMPORTO NETTO LAVORI A MISURA................................................";
            buf += simboloValuta;
            buf += " ";

            // The net line is gross plus the rounded amount, safety included: 45,200 in the
            // example. The same figure is kept as the base of the final total.
            bufImporto = PtrNumToStringa.Numtrip(bufImporto_1 + impLordoArr.ValoreArrotondatoDouble, 18, decimaliValuta, false);
            buf += bufImporto;

            totaleArrotondato = bufImporto_1 + impLordoArr.ValoreArrotondatoDouble;

            ScriviTesto(buf);
            NuovaRiga();
            NuovaRiga();


            // == SOMME A DISPOSIZIONE ==
            ComWin2016.Files.ABase.FileSommeDisposizione02 fileSommeDisposizione = lokDB.PtrFileSommeDisposizioneComputo;

            string bufDescrizioneTitolo = "";
            string bufPercIva = "";
            // The title of the sums comes from the same Lavoro as the sums table. The VAT value is
            // read and not printed.
            lokDB.PtrFileDatiGeneraliLavoro.GetTitoloSommeDisposizione(ref bufDescrizioneTitolo, ref bufPercIva);

            System.Data.DataTable tableSommeDisposizione = new System.Data.DataTable();
            fileSommeDisposizione.ElencoSomme(tableSommeDisposizione);

            bool flagTrovato = false;
            // The heading is written once, at the first row with any non-zero amount. The loop
            // then stops, and the rows are printed by the next loop.
            foreach (System.Data.DataRow r in tableSommeDisposizione.Rows)
                {
                if (Convert.ToDouble(r["Importo1"]) != 0 || Convert.ToDouble(r["Importo2"]) != 0 || Convert.ToDouble(r["Importo3"]) != 0)
                    {
                    flagTrovato = true;

                    buf = "Somme a disposizione ";
                    buf += bufDescrizioneTitolo;
                    ScriviTesto(buf);
                    NuovaRiga();
                    break;
                    }
                }

            impoPeriz = 0;

            if (flagTrovato)
                {
                foreach (System.Data.DataRow r in tableSommeDisposizione.Rows)
                    {
                    if (Convert.ToDouble(r["Importo1"]) != 0 ||
                        Convert.ToDouble(r["Importo2"]) != 0 ||
                        Convert.ToDouble(r["Importo3"]) != 0)
                        {
                        // The same 57-character cut and pad as in
                        // InserisciSommeDisposizioneOriginali, so the currency symbol starts at a
                        // fixed column.
                        descrizioneBilancio = r["Descrizione"].ToString().Length > 57 ? r["Descrizione"].ToString().Substring(0, 57) : r["Descrizione"].ToString();

                        descrizioneBilancio += "                                                                                                      ";

                        buf = descrizioneBilancio.Substring(0, 57);

                        buf += " ";
                        buf += simboloValuta;
                        buf += " ";

                        if (Convert.ToDouble(r["Importo1"]) != 0)
                            {
                            bufImporto = PtrNumToStringa.Numtrip(Convert.ToDouble(r["Importo1"]), 15, decimaliValuta, false);
                            buf += bufImporto;
                            }

                        if (Convert.ToDouble(r["Importo2"]) != 0)
                            {
                            bufImporto = PtrNumToStringa.Numtrip(Convert.ToDouble(r["Importo2"]), 15, decimaliValuta, false);
                            buf += bufImporto;
                            }

                        if (Convert.ToDouble(r["Importo3"]) != 0)
                            {
                            bufImporto = PtrNumToStringa.Numtrip(Convert.ToDouble(r["Importo3"]), 15, decimaliValuta, false);
                            buf += bufImporto;
                            }

                        // Only Importo3 enters the total, even though the other non-zero columns
                        // are printed on the row.
                        impoPeriz += Convert.ToDouble(r["Importo3"]);

                        ScriviTesto(buf);
                        NuovaRiga();
                        }
                    }
                }

            // The totals appear only when the Importo3 sum is non-zero.
            if (impoPeriz != 0)
                {
                buf = "                                                                ===============";
                ScriviTesto(buf);
                NuovaRiga();

                buf = "                               Totale somme a disposizione ";
                buf += simboloValuta;
                buf += " ";

                bufImporto = PtrNumToStringa.Numtrip(impoPeriz, 18, decimaliValuta, false);
                buf += bufImporto;

                buf += "   ";
                bufImporto = PtrNumToStringa.Numtrip(impoPeriz, 18, decimaliValuta, false);
                buf += bufImporto;

                ScriviTesto(buf);
                NuovaRiga();

                buf = "                                                                                  ===============";
                ScriviTesto(buf);
                NuovaRiga();

                buf = "                                     Importo complessivo netto della perizia ";
                buf += simboloValuta;
                buf += " ";

                // Final figure: the rounded net of the works plus the Importo3 total. In the
                // example, 45,200 plus sums of 5,000 gives 50,200.
                buf += PtrNumToStringa.Numtrip(totaleArrotondato + impoPeriz, 18, decimaliValuta, false);
                ScriviTesto(buf);
                NuovaRiga();
                }
            }

        /// <summary>
        /// Writes the delivery date in words, in the order year, day, month. An invalid date leaves
        /// the dotted text for hand completion.
        /// </summary>
        private void InserisciDataConsegnaLavoriInLettere()
        {
            String bufTesto;
            String giorno, anno;
            ElreDex.Date.TsCsDate dataConsegnaLavori = new ElreDex.Date.TsCsDate();

            dataConsegnaLavori.Set(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataConsegnaLavori());

            bufTesto = "............ il giorno ........... del mese di ................";

            if (dataConsegnaLavori.IsDataCorrect)
                {
                // The year comes from GetAnno here, while the suspension methods use the Anno
                // property.
                anno = PtrTsLetnri.Converti(dataConsegnaLavori.GetAnno(), false);
                giorno = PtrTsLetnri.Converti(dataConsegnaLavori.Giorno, false);

                bufTesto = anno + " il giorno " + giorno + "  del mese di " + dataConsegnaLavori.MeseDellAnno;
                }

            ScriviTesto(bufTesto);
            }

        /// <summary>
        /// Same format as the delivery date, using the start date of the works. An invalid date
        /// prints the dotted text.
        /// </summary>
        private void InserisciDataInizioLavoriInLettere()
        {
            String bufTesto;
            String giorno, anno;
            ElreDex.Date.TsCsDate dataInizioEffettivaLavori = new ElreDex.Date.TsCsDate();

            dataInizioEffettivaLavori.Set(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataInizioLavori());

            bufTesto = "............ il giorno ........... del mese di ................";

            if (dataInizioEffettivaLavori.IsDataCorrect)
                {
                anno = PtrTsLetnri.Converti(dataInizioEffettivaLavori.GetAnno(), false);
                giorno = PtrTsLetnri.Converti(dataInizioEffettivaLavori.Giorno, false);

                bufTesto = anno + " il giorno " + giorno + "  del mese di " + dataInizioEffettivaLavori.MeseDellAnno;
                }

            ScriviTesto(bufTesto);
            }
    }
}
