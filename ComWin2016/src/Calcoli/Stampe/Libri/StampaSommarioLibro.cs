/*
 * Prints a summary of registrations article by article. Stampa fills RecordsStampa with the
 * articles to list and returns false if there are none. Otherwise StampaRecordElaborati loads each
 * article's registrations into RecordsStampaTemp and adds one row per printed registration,
 * showing its book, date, allocation codes and optionally its measurement detail. Each
 * registration is priced through StampaTotaliVoce. Consecutive registrations sharing the same
 * three allocation codes form a group whose amount and quantity build up in importoTotaleRipa and
 * quantitaTotale. Group totals roll up into per-article totals, and a final article total closes
 * the output.
 */
using System;
using System.Data;
using ComWin2016.Calcoli.Stampe.Virtuale;

namespace ComWin2016.Calcoli.Stampe.Libri
{
    internal class StampaSommarioLibro : StampaLibriVirtuale
    {
        /// <summary>
        /// Running amount and quantity of the current allocation group, reset for every article
        /// that has registrations and at every change of allocation codes.
        /// </summary>
        private double importoTotaleRipa, quantitaTotale;
        public StampaSommarioLibro() : base()
        {
            importoTotaleRipa = quantitaTotale = 0;
        } //StampaSommarioLibro

        protected override void StampaRecordElaborati(DataTable recordDaStampare, bool azzeraVettoreStampa = true)
        {
            // Only the book type is copied from the print options; the class range is set per
            // article below.
            DatiOpzioniStampa opzioni = new DatiOpzioniStampa();
            // Scratch table reused for each article's registrations, cleared before every load and
            // disposed at the end.
            RecordsStampaTemp = new DataTable();

            string siglaSupporto = "";
            string siglaSupportoPrecedente, ripartizione1, ripartizione2, ripartizione3;
            string codiceArticolo = "";
            string chiaveRipartizione = "";
            bool primaVoce, fineArticolo;
            int numeroLigaturaCorrente, posizione;
            int decMisura = 0;
            int decimaliSuPrezzi = 0;

            numeroLigaturaCorrente = 0;
            siglaSupportoPrecedente = "";
            primaVoce = false;
            double totaleArticolo, totaleArticoloUnitario;
            totaleArticolo = totaleArticoloUnitario = 0;
            opzioni.TipoLibroStampa = OpzioniStampa.TipoLibroStampa;
            foreach (DataRow row in RecordsStampa.Rows)
            {
                RecordsStampaTemp.Clear();
                // Start and end class are the same, so the registration query covers exactly this
                // article and subdivision.
                opzioni.ClasseArticoloIniziale.Assign(row["ClasseLunga"].ToString(), Convert.ToInt32(row["Suddivisione1"]), 0);
                opzioni.ClasseArticoloFinale.Assign(row["ClasseLunga"].ToString(), Convert.ToInt32(row["Suddivisione1"]), 0);

                PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(opzioni, RecordsStampaTemp, null, false);

                if (RecordsStampaTemp.Rows.Count != 0)
                {
                    //Questa query è ordinata sul numero libro !
                    siglaSupporto = row["ClasseBreve"].ToString();
                    // A nonzero subdivision is appended as two dots plus its number to form the
                    // article label.
                    if (Convert.ToInt32(row["Suddivisione1"]) != 0)
                    {
                        siglaSupporto += ".." + Convert.ToInt32(row["Suddivisione1"]);
                    }

                    // primaVoce still tells whether the previous article printed a registration.
                    // If it did and the label differs, that article's total is emitted on a new
                    // row and the article accumulators reset before this article starts.
                    if (primaVoce && string.Compare(siglaSupportoPrecedente, siglaSupporto) != 0)
                    {
                        //Stampa totale articolo
                        VectRecordsStampa.Add(new RigaStampaStimulSoft());
                        posizione = VectRecordsStampa.Count - 1;
                        AssegnaDatiDefault(posizione);
                        numeroLigaturaCorrente++;
                        VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere = "TOTALE ARTICOLO ";
                        VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere += siglaSupportoPrecedente;
                        VectRecordsStampa[posizione].RigoTotale.ImportoTotaleNetto = totaleArticolo;
                        VectRecordsStampa[posizione].RigoTotale.ImportoParziale = totaleArticolo;
                        VectRecordsStampa[posizione].RigoTotale.QtaMisurata = totaleArticoloUnitario;

                        VectRecordsStampa[posizione].RigoTotale.DecimaliMisura = decMisura;
                        VectRecordsStampa[posizione].RigoTotale.DecimaliValuta = decimaliSuPrezzi;

                        siglaSupportoPrecedente = siglaSupporto;
                        totaleArticolo = totaleArticoloUnitario = 0;
                    }

                    MessaggioElaborazione("Stampa registrazione con classe [ " + row["ClasseBreve"].ToString() + " ]");
                    // Group accumulators start from zero for every article that has registrations.
                    ImportoTotale = 0;
                    importoTotaleRipa = 0;
                    quantitaTotale = 0;
                    primaVoce = false;
                    ripartizione1 = ripartizione2 = ripartizione3 = "";
                    foreach (DataRow rowVoce in RecordsStampaTemp.Rows)
                    {
                        // With StampaSoloRegSal, registrations whose NumeroSal is 0 or 999 are
                        // skipped; otherwise every registration is printed.
                        fineArticolo = true;
                        if (OpzioniStampa.StampaSoloRegSal)
                        {
                            if (Convert.ToInt32(rowVoce["NumeroSal"]) == 0 || Convert.ToInt32(rowVoce["NumeroSal"]) == 999)
                            {
                                fineArticolo = false;
                            }
                        }

                        if (fineArticolo)
                        {
                            if (primaVoce == false)
                            {
                                // The first printed registration sets the article label used by
                                // later totals, with the subdivision formatted by
                                // StringaSuddivisione.
                                siglaSupportoPrecedente = row["ClasseBreve"].ToString();
                                if (Convert.ToInt32(row["Suddivisione1"]) != 0)
                                {
                                    siglaSupportoPrecedente += "..";
                                    siglaSupportoPrecedente += Utility.UtilityDialoghiVari.StringaSuddivisione(Convert.ToInt32(row["Suddivisione1"]), PtrLavoro.SuddivisioniNumeriche);
                                }
                            }

                            if (fineArticolo)
                            {
                                // The allocation levels of the first printed registration become
                                // the starting key of the current group.
                                if (primaVoce == false)
                                {
                                    ripartizione1 = rowVoce["Ripartizione1"].ToString();
                                }

                                if (primaVoce == false)
                                {
                                    ripartizione2 = rowVoce["Ripartizione2"].ToString();
                                }

                                if (primaVoce == false)
                                {
                                    ripartizione3 = rowVoce["Ripartizione3"].ToString();
                                }

                                // A change in any of the three codes closes the previous group
                                // without adding a row: the group total goes into RigoTotale of
                                // the last row already present, which is the previous
                                // registration's output. With codes A/1/x, A/1/x, B/2/y, when the
                                // third arrives, TOTALE RIPARTIZIONE A / 1 / x with the first two
                                // amounts is written there. That amount is added to the article
                                // totals, and the key becomes B/2/y.
                                if (string.Compare(ripartizione1, rowVoce["Ripartizione1"].ToString()) != 0 || string.Compare(ripartizione2, rowVoce["Ripartizione2"].ToString()) != 0
                                    || string.Compare(ripartizione3, rowVoce["Ripartizione3"].ToString()) != 0)
                                {
                                    //Stampa riepilogo
                                    posizione = VectRecordsStampa.Count - 1;
                                    AssegnaDatiDefault(posizione);
                                    numeroLigaturaCorrente++;
                                    VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere = "TOTALE RIPARTIZIONE ";
                                    VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere += ripartizione1;
                                    VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere += " / ";
                                    VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere += ripartizione2;
                                    VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere += " / ";
                                    VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere += ripartizione3;
                                    VectRecordsStampa[posizione].RigoTotale.ImportoTotaleNetto = importoTotaleRipa;
                                    VectRecordsStampa[posizione].RigoTotale.QtaMisurata = quantitaTotale;
                                    VectRecordsStampa[posizione].RigoTotale.DecimaliMisura = decMisura;
                                    VectRecordsStampa[posizione].RigoTotale.DecimaliValuta = decimaliSuPrezzi;
                                    totaleArticolo += importoTotaleRipa;
                                    totaleArticoloUnitario += quantitaTotale;

                                    quantitaTotale = 0;
                                    ImportoTotale = 0;
                                    importoTotaleRipa = 0;
                                    ripartizione1 = rowVoce["Ripartizione1"].ToString();
                                    ripartizione2 = rowVoce["Ripartizione2"].ToString();
                                    ripartizione3 = rowVoce["Ripartizione3"].ToString();
                                }
                            }

                            // The counter grows with each total line and twice per registration;
                            // here its only reader is StampaArticoloEp.
                            numeroLigaturaCorrente++;

                            // The article header is printed only before the article's first
                            // printed registration; later registrations get a plain new row.
                            if (primaVoce == false)
                            {
                                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                                StampaArticoloEp(numeroLigaturaCorrente, null, out codiceArticolo, row["ClasseBreve"].ToString(), Convert.ToInt32(row["Suddivisione1"]));
                            }
                            else
                            {
                                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                            }

                            posizione = VectRecordsStampa.Count - 1;
                            AssegnaDatiDefault(posizione);

                            numeroLigaturaCorrente++;

                            primaVoce = true;
                            // Book number, measure date and schema are omitted for COMPUTO books;
                            // allocation codes are always shown.
                            if (OpzioniStampa.TipoLibroStampa != ComWin2016.Calcoli.Gestione.TipoLibro.COMPUTO)  //Non lo voglio sui LD
                            {
                                VectRecordsStampa[posizione].DescrizioneRipartizione1RTF = "N.L. ";
                                VectRecordsStampa[posizione].DescrizioneRipartizione1RTF += Convert.ToInt32(rowVoce["NumeroLibro"]);
                                VectRecordsStampa[posizione].DescrizioneRipartizione1RTF += " -Data ";
                                VectRecordsStampa[posizione].DescrizioneRipartizione1RTF += Convert.ToDateTime(rowVoce["DataMisura"]).ToShortDateString();
                                VectRecordsStampa[posizione].DescrizioneRipartizione1RTF += " -";
                            }
                            VectRecordsStampa[posizione].DescrizioneRipartizione1RTF += "Cod.Rip. ";
                            VectRecordsStampa[posizione].DescrizioneRipartizione1RTF += rowVoce["Ripartizione1"].ToString();
                            VectRecordsStampa[posizione].DescrizioneRipartizione1RTF += "/";
                            VectRecordsStampa[posizione].DescrizioneRipartizione1RTF += rowVoce["Ripartizione2"].ToString();
                            VectRecordsStampa[posizione].DescrizioneRipartizione1RTF += "/";
                            VectRecordsStampa[posizione].DescrizioneRipartizione1RTF += rowVoce["Ripartizione3"].ToString();
                            if (OpzioniStampa.TipoLibroStampa != ComWin2016.Calcoli.Gestione.TipoLibro.COMPUTO)  //Non lo voglio sui LD
                            {
                                if (!string.IsNullOrEmpty(rowVoce["Schema"].ToString()))
                                {
                                    VectRecordsStampa[posizione].DescrizioneRipartizione1RTF += " -Sch. ";
                                    VectRecordsStampa[posizione].DescrizioneRipartizione1RTF += rowVoce["Schema"].ToString();
                                }
                            }

                            VectRecordsStampa[posizione].FlagStampaRigoNetto = true;

                            // Holds the codes of the latest printed registration, used to label
                            // the article's last group total.
                            chiaveRipartizione = rowVoce["Ripartizione1"].ToString();
                            chiaveRipartizione += "/";
                            chiaveRipartizione += rowVoce["Ripartizione2"].ToString();
                            chiaveRipartizione += "/";
                            chiaveRipartizione += rowVoce["Ripartizione3"].ToString();
                            
                            // With measurement detail, StampaMisureVoceDaFile adds rows, and the
                            // group quantity is taken from the last row's QtaTotale, replacing the
                            // running sum. Otherwise QtaCalcolata is added to the sum.
                            if (OpzioniStampa.StampaDettaglioMisure)
                            {
                                //  La stampa misure imposta prima TotaleEpu e poi aggiunge le misure
                                //  Per questo motivo adesso non lavoro suggestivamente sul totale ma poi devo impostare con il valore che mi ritorna
                                // la funzione stampa misure !
                                StampaMisureVoceDaFile(rowVoce, codiceArticolo, 0);
                                posizione = VectRecordsStampa.Count - 1;
                                quantitaTotale = VectRecordsStampa[posizione].RigoTotale.QtaTotale;
                            }
                            else
                            {
                                quantitaTotale += Convert.ToDouble(rowVoce["QtaCalcolata"]);
                            }

                            // After pricing, the last row's ImportoParziale is moved into the
                            // group amount and cleared on that row. The row's decimal settings are
                            // kept for the total lines that follow; they stay 0 until a
                            // registration has been priced.
                            StampaTotaliVoce(rowVoce, false);
                            posizione = VectRecordsStampa.Count - 1;
                            importoTotaleRipa += VectRecordsStampa[posizione].RigoTotale.ImportoParziale;
                            VectRecordsStampa[posizione].RigoTotale.ImportoParziale = 0;    //Azzero il campo su questa riga per non avere il contributo della
                            decMisura = VectRecordsStampa[posizione].RigoTotale.DecimaliMisura;
                            decimaliSuPrezzi = VectRecordsStampa[posizione].RigoTotale.DecimaliValuta;
                        }
                    }


                    //Stampo il totale finale, per lo schema
                    if (primaVoce)
                    {
                        // Closes the article's last group on the last existing row. An empty
                        // ripartizione1 labels it as an article total and also sets
                        // ImportoParziale; otherwise it is labelled with the latest codes and
                        // ImportoParziale is not set here.
                        posizione = VectRecordsStampa.Count - 1;
                        AssegnaDatiDefault(posizione);

                        numeroLigaturaCorrente++;
                        if (string.IsNullOrEmpty(ripartizione1))
                        {
                            VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere = "TOTALE ARTICOLO ";
                            VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere += siglaSupporto;
                            VectRecordsStampa[posizione].RigoTotale.ImportoParziale = importoTotaleRipa;
                        }
                        else
                        {
                            VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere = "TOTALE RIPARTIZIONE ";
                            VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere += chiaveRipartizione;
                        }

                        VectRecordsStampa[posizione].RigoTotale.ImportoTotaleNetto = importoTotaleRipa;
                        VectRecordsStampa[posizione].RigoTotale.QtaMisurata = quantitaTotale;
                        VectRecordsStampa[posizione].RigoTotale.DecimaliMisura = decMisura;
                        VectRecordsStampa[posizione].RigoTotale.DecimaliValuta = decimaliSuPrezzi;
                        // The closed group is always added to the article totals, whichever label
                        // it received.
                        totaleArticolo += importoTotaleRipa;
                        totaleArticoloUnitario += quantitaTotale;
                    }
                }
            }
            
            //Stampa ultimo riepilogo articolo
            VectRecordsStampa.Add(new RigaStampaStimulSoft());
            posizione = VectRecordsStampa.Count - 1;
            AssegnaDatiDefault(posizione);
            numeroLigaturaCorrente++;
            VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere = "TOTALE ARTICOLO ";
            VectRecordsStampa[posizione].RigoTotale.PrezzoInLettere += siglaSupporto;
            VectRecordsStampa[posizione].RigoTotale.ImportoTotaleNetto = totaleArticolo;
            VectRecordsStampa[posizione].RigoTotale.ImportoParziale = totaleArticolo;
            VectRecordsStampa[posizione].RigoTotale.QtaMisurata = totaleArticoloUnitario;
            VectRecordsStampa[posizione].RigoTotale.DecimaliMisura = decMisura;
            VectRecordsStampa[posizione].RigoTotale.DecimaliValuta = decimaliSuPrezzi;

            siglaSupportoPrecedente = siglaSupporto;
            totaleArticolo = totaleArticoloUnitario = 0;

            if (VectRecordsStampa.Count > 0)
            {
                VectRecordsStampa[VectRecordsStampa.Count - 1].FlagRigaChiusura = true; //Stampo nelle note la dicitura di chiusura pagina
            }

            RecordsStampaTemp.Dispose();
            RecordsStampaTemp = null;
        } //StampaRecordElaborati

        /// <summary>
        /// Rows are allocated before the article query fills them and released after
        /// StampaRecordElaborati has built the output.
        /// </summary>
        public override bool Stampa()
        {
            //Allocazione dei record di comod per la presentazione della query sulla base dati
            AllocaRecordStampa();
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.ElencoArticoliPerStampaSommario(RecordsStampa);

            if (RecordsStampa.Rows.Count == 0)
            {
                return false;
            }

            StampaRecordElaborati(RecordsStampa, true);

            DeAllocaRecordsStampa();

            return true;
        }   //Stampa
    } //StampaSommarioLibro
} //Namespace
