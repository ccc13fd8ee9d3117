/*
 * Builds a summary print of final-account entries grouped by up to three levels of partition, as
 * rows in VectElencoRecordsStampa. Stampa loads the matching entries into a DataTable and walks
 * them in order. It compares each entry with the previous one to decide when to close a SAL total,
 * start a new page for a new book type, or print a new article heading. StampaRipartizioniSom
 * emits a partition heading whenever a level's code changes. It keeps the last printed codes in
 * oldRipa1..3 and clears the lower levels and the article trackers, so that headings below it
 * print again.
 */
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Files.ABase;
using System.Data;

namespace ComWin2016.Calcoli.Stampe.RC
{
    class StampaSommarioRCRipartizioni : StampaSommarioRC
    {
        /// <summary>
        /// Last partition code printed at each level; StampaRipartizioniSom and the break tests in
        /// Stampa compare every entry against them.
        /// </summary>
        private string oldRipa1;
        private string oldRipa2;
        private string oldRipa3;

        public StampaSommarioRCRipartizioni() : base()
        {
            Init();
        }

        // ------------------------------------------------------------------------
        // PROGRAMMA PRIVATI DI GESTIONE
        // ------------------------------------------------------------------------
        void Init()
        {
            // Starting from empty strings means the first non-empty code always differs and gets a
            // heading, while an empty first code matches and gets none.
            oldRipa1 = "";
            oldRipa2 = "";
            oldRipa3 = "";
        }

        /// <summary>
        /// STAMPE MEASURE A CONSUNTIVO DIVISE PER RIPARTIZIONI
        /// </summary>
        void StampaRipartizioniSom(DataRow ptrCreg)
        {
            int totalePage = 0;
            string codRip = null;

            // stampa ripartizione1
            if (PtrLavoro.NumeroLivelliRipartizioni >= 1)
            {
                codRip = ptrCreg[nameof(DefinizioneCampiRegCal.Ripartizione1)].ToString();
                // A non-zero result means the code differs from the last printed one at this
                // level, so a new heading row is appended. For example, with codes "A", "A", "B"
                // only the first and third entries produce a level-one heading.
                if (string.Compare(codRip, oldRipa1) != 0)
                {
                    VectElencoRecordsStampa.Add(new RigaStampaStimulSoft());
                    totalePage = VectElencoRecordsStampa.Count - 1;
                    oldRipa1 = codRip;
                    VectElencoRecordsStampa[totalePage].DescrizioneRipartizione1RTF = DescrizioneRipartizione(codRip, 1);
                    AssegnaDatiMancanti();
                    // Clearing the lower levels makes their headings print again under the new
                    // parent, even if their codes equal the ones seen before.
                    oldRipa2 = oldRipa3 = "";
                    // Blanking OldClasse and the subdivisions makes Stampa treat the next entry as
                    // a new article, so its description is printed under the new heading.
                    OldClasse = "";
                    OldSuddivisione1 = 0;
                    OldSuddivisione2 = 0;
                }
            }

            // stampa ripartizione2
            if (PtrLavoro.NumeroLivelliRipartizioni >= 2)
            {
                codRip = ptrCreg[nameof(DefinizioneCampiRegCal.Ripartizione2)].ToString();
                if (string.Compare(codRip, oldRipa2) != 0)
                {
                    VectElencoRecordsStampa.Add(new RigaStampaStimulSoft());
                    totalePage = VectElencoRecordsStampa.Count - 1;
                    oldRipa2 = codRip;
                    VectElencoRecordsStampa[totalePage].DescrizioneRipartizione2RTF = DescrizioneRipartizione(codRip, 2);
                    // A level-two change clears only level three and leaves level one alone.
                    AssegnaDatiMancanti(); oldRipa3 = "";
                    OldClasse = "";
                    OldSuddivisione1 = 0;
                    OldSuddivisione2 = 0;
                }
            }

            // stampa Ripartizione3
            if (PtrLavoro.NumeroLivelliRipartizioni == 3)
            {
                codRip = ptrCreg[nameof(DefinizioneCampiRegCal.Ripartizione3)].ToString();
                if (string.Compare(codRip, oldRipa3) != 0)
                {
                    VectElencoRecordsStampa.Add(new RigaStampaStimulSoft());
                    totalePage = VectElencoRecordsStampa.Count - 1;
                    oldRipa3 = codRip;
                    VectElencoRecordsStampa[totalePage].DescrizioneRipartizione3RTF = DescrizioneRipartizione(codRip, 3);
                    AssegnaDatiMancanti();
                    OldClasse = "";
                    OldSuddivisione1 = 0;
                    OldSuddivisione2 = 0;
                }
            }
        }

        /// <summary>
        /// METODI PER PROCURARSI LA DESCRIZIONE RTF DELLE RIPARTIZIONI
        /// </summary>
        /// <param name="codice"></param>
        /// <param name="livello"></param>
        /// <returns></returns>
        string DescrizioneRipartizione(string codice, int livello)
        {
            string descr = "";
            // A null or empty code skips the lookup and yields an empty description.
            if (string.IsNullOrEmpty(codice) == false)
            {
                DatiFileRipartizioni Ripa = new DatiFileRipartizioni();
                // Fills Ripa with the data of the partition for this level and code; its RTF
                // description is then restyled with the article description font.
                PtrLavoro.PtrFileRipartizioni.DatiRipartizione(livello, codice, Ripa);
                descr = DescrizioneRTF(Ripa.DescrizioneRTF, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, false, true);
            }
            return descr;
        }

        // ------------------------------------------------------------------------
        // STAMPE
        // ------------------------------------------------------------------------

        public override bool Stampa()
        {
            // Fills VettoreSigleValute, which is then indexed by the price column chosen in the
            // print options.
            PtrLavoro.PtrMagazzino.SigleDisplayValute(VettoreSigleValute);

            // Entries whose SAL number is at or below this count are left out by the SAL test in
            // the loop.
            int numeroSalProvvisori = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroSalProvvisori();
            int decimaliPrezzi = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
            int numeroSal = OpzioniStampa.NumeroSal;

            RagioneSocialeDitta = PtrLavoro.PtrFileDatiGeneraliLavoro.GetRagSocStudio1();
            DescrizioneLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera1();
            DescrizioneLavoro += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera2();
            DescrizioneLavoro += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera3();
            DescrizioneLavoro += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera4();
            AuRibAstaManoOpera = PtrLavoro.PtrFileDatiGeneraliLavoro.GetAuRibSuManoOpera();
            ClassNumSudd = PtrLavoro.PtrMagazzino.ClassificazioneNumericaSuddivioni();

            //INIZIO ELABORAZIONE
            CreaVettoreSom(numeroSal);

            // Drops any table left from an earlier run before a new one is filled.
            RecordsStampa?.Dispose();
            RecordsStampa = new DataTable();

            PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampareSOMRipartizioni(OpzioniStampa, RecordsStampa);

            // With no matching entries nothing is printed and the caller gets false.
            if (RecordsStampa.Rows.Count == 0)
            {
                return false;
            }

            // The first row is processed ahead of the loop to print its partition headings and
            // seed the trackers. As a result the loop's first pass, which visits the same row
            // again, sees no break and only prints its line.
            AllocaRegistrazione(RecordsStampa.Rows[0]);
            Registrazione.CaricaRegistrazioneSoloDTG(RecordsStampa.Rows[0]);
            Registrazione.CalcolaImportoTotaleRegistrazione();

            StampaRipartizioniSom(RecordsStampa.Rows[0]);

            int tipoLibroOld = Registrazione.PtrDatiGenRegistrazione.TipoLibro;
            OldClasse = Registrazione.PtrDatiGenRegistrazione.ClasseLunga;
            OldSuddivisione1 = Registrazione.PtrDatiGenRegistrazione.Suddivisione1;
            OldSuddivisione2 = Registrazione.PtrDatiGenRegistrazione.Suddivisione2;
            int numeroSalOld = Registrazione.PtrDatiGenRegistrazione.NumeroSal;
            OldPrezzo = Registrazione.PtrDatiGenRegistrazione.PrezzoVoce;

            // Running totals start at zero; the loop resets the quantities at each new article.
            QtaTotale = 0;
            QtaTotaleSal = 0;
            ImportoTotale = 0;
            ImportoTotaleSal = 0;
            ImportoParziale = 0;

            FlagManoOpera = false;
            FlagStampa = false;
            FlagUnitaMisura = true;

            // The first article's description is printed up front, because the loop prints
            // descriptions only when the article changes.
            StampaDescrizioneArticolo(Registrazione);

            foreach(DataRow row in RecordsStampa.Rows)
            {
                AllocaRegistrazione(row);
                Registrazione.CaricaRegistrazioneSoloDTG(row);
                Registrazione.CalcolaImportoTotaleRegistrazione();

                // Only entries up to the requested SAL are considered.
                if(Registrazione.PtrDatiGenRegistrazione.NumeroSal <= numeroSal)
                {
                    MessaggioElaborazione("Analisi dell'articolo con classe " + Registrazione.PtrDatiGenRegistrazione.ClasseLunga);
                    // correggo la quantita' dei prezzari
                    if (Registrazione.PtrDatiGenRegistrazione.TipoLibro == DefinizioneTipoLibro.N_OPERECORPO)
                    {
                        Registrazione.PtrDatiGenRegistrazione.QuantitaCalcolata /= 100;
                    }
                    if (Registrazione.PtrDatiGenRegistrazione.TipoLibro == DefinizioneTipoLibro.N_OPERECORPO)
                    {
                        Registrazione.PtrDatiGenRegistrazione.QuantitaCalcolata *= 100;
                    }

                    // Estimate, invoice list, on-site material and contractor claim books are
                    // excluded, as are frozen items and entries without a register date.
                    if ((Registrazione.PtrDatiGenRegistrazione.TipoLibro != DefinizioneTipoLibro.N_COMPUTO &&
                        Registrazione.PtrDatiGenRegistrazione.TipoLibro != DefinizioneTipoLibro.N_LISTAFATTURE &&
                        Registrazione.PtrDatiGenRegistrazione.TipoLibro != DefinizioneTipoLibro.N_MATERIALIPIEOPERA &&
                        Registrazione.PtrDatiGenRegistrazione.TipoLibro != DefinizioneTipoLibro.N_RISERVEIMPRESA)
                        && !Registrazione.PtrDatiGenRegistrazione.VoceCongelata &&
                        !string.IsNullOrEmpty(Registrazione.PtrDatiGenRegistrazione.DataRegistro.ToStringa))
                    {
                        // For example, with 3 provisional SALs and numeroSal 5, SAL 2 is skipped
                        // while SAL 0 and 4 pass. SAL 999 reaches this test only if numeroSal is
                        // at least 999.
                        if ((Registrazione.PtrDatiGenRegistrazione.NumeroSal == 999) || (Registrazione.PtrDatiGenRegistrazione.NumeroSal == 0) || (Registrazione.PtrDatiGenRegistrazione.NumeroSal > numeroSalProvvisori))
                        {
                            // Any change of book type, article, SAL or partition closes the
                            // previous group with its SAL total. This must run before
                            // StampaRipartizioniSom below, since it compares against partition
                            // codes that call has not yet updated.
                            if ((tipoLibroOld != Registrazione.PtrDatiGenRegistrazione.TipoLibro) ||
                                (string.Compare(OldClasse, Registrazione.PtrDatiGenRegistrazione.ClasseLunga) != 0) ||
                                (OldSuddivisione1 != Registrazione.PtrDatiGenRegistrazione.Suddivisione1) ||
                                (OldSuddivisione2 != Registrazione.PtrDatiGenRegistrazione.Suddivisione2) ||
                                (numeroSalOld != Registrazione.PtrDatiGenRegistrazione.NumeroSal) ||
                                (string.Compare(oldRipa1, Registrazione.PtrDatiGenRegistrazione.CodiceRipartizione1) != 0) ||
                                (string.Compare(oldRipa2, Registrazione.PtrDatiGenRegistrazione.CodiceRipartizione2) != 0)||
                                (string.Compare(oldRipa3, Registrazione.PtrDatiGenRegistrazione.CodiceRipartizione3) != 0))
                            {
                                StampaTotaleSal(numeroSalOld);
                                FlagStampa = false;
                            }

                            // Because && binds tighter than ||, the line fires either when the
                            // article changed while the previous SAL differs from the requested
                            // one outside labour mode, or on any partition change regardless of
                            // the other tests.
                            if (((string.Compare(OldClasse, Registrazione.PtrDatiGenRegistrazione.ClasseLunga) != 0) ||
                                (OldSuddivisione1 != Registrazione.PtrDatiGenRegistrazione.Suddivisione1) ||
                                (OldSuddivisione2 != Registrazione.PtrDatiGenRegistrazione.Suddivisione2)) &&
                                ((numeroSalOld != numeroSal) && (!FlagManoOpera)) ||
                                (string.Compare(oldRipa1, Registrazione.PtrDatiGenRegistrazione.CodiceRipartizione1) != 0) ||
                                (string.Compare(oldRipa2, Registrazione.PtrDatiGenRegistrazione.CodiceRipartizione2) != 0) ||
                                (string.Compare(oldRipa3, Registrazione.PtrDatiGenRegistrazione.CodiceRipartizione3) != 0))
                            {
                                StampaNessunaVoceInSal(numeroSal);
                                FlagStampa = true;
                            }

                            if (Registrazione.PtrDatiGenRegistrazione.TipoLibro != DefinizioneTipoLibro.N_MANOOPERA)
                            {
                                FlagManoOpera = false;
                            }

                            if ((tipoLibroOld != Registrazione.PtrDatiGenRegistrazione.TipoLibro) && (FlagManoOpera) &&
                                (numeroSalOld != numeroSal) && (tipoLibroOld == DefinizioneTipoLibro.N_MANOOPERA))
                            {
                                FlagManoOpera = false;
                                StampaNessunaVoceInSal(numeroSal);
                            }

                            // When leaving the labour book, its surcharge is printed with
                            // FlagManoOpera raised only for that call. A row marked NuovaPagina
                            // then starts the next book on a new page.
                            if (tipoLibroOld != Registrazione.PtrDatiGenRegistrazione.TipoLibro)
                             // inizia nuovo capitolo
                            {
                                if (tipoLibroOld == DefinizioneTipoLibro.N_MANOOPERA)
                                 // finito il capitolo delle manodopere segniamo la maggiorazione
                                {
                                    FlagManoOpera = true;
                                    StampaMaggiorazioneManoOpera(tipoLibroOld, numeroSalOld);
                                    FlagManoOpera = false;
                                }


                                // fa iniziare una nuova pagina per la stampa del contenuto di ``pTipoLibro''
                                VectElencoRecordsStampa.Add(new RigaStampaStimulSoft());
                                int totalePage = VectElencoRecordsStampa.Count - 1;
                                AssegnaDatiMancanti();
                                VectElencoRecordsStampa[totalePage].NuovaPagina = 1;
                            }
                            // Called after the break tests. A partition change here also blanks
                            // OldClasse, which forces the article block below to print the
                            // description and reset the quantities.
                            StampaRipartizioniSom(row);


                            // -------------------

                            if ((string.Compare(OldClasse, Registrazione.PtrDatiGenRegistrazione.ClasseLunga) != 0) ||
                               (OldSuddivisione1 != Registrazione.PtrDatiGenRegistrazione.Suddivisione1) ||
                               (OldSuddivisione2 != Registrazione.PtrDatiGenRegistrazione.Suddivisione2))
                            {
                                FlagStampa = true;
                                FlagUnitaMisura = true;
                                StampaDescrizioneArticolo(Registrazione);

                                QtaTotale = 0;
                                QtaTotaleSal = 0;

                                FlagStampa = false;
                            }

                            // Same book, article and subdivisions add to the SAL quantity;
                            // otherwise it restarts from this entry. For example, quantities 2 and
                            // 3 of one article give 5, and a third entry of another article sets
                            // it to its own value.
                            if ((tipoLibroOld == Registrazione.PtrDatiGenRegistrazione.TipoLibro)
                              && (string.Compare(OldClasse, Registrazione.PtrDatiGenRegistrazione.ClasseLunga) == 0)
                              && (OldSuddivisione1 == Registrazione.PtrDatiGenRegistrazione.Suddivisione1)
                              && (OldSuddivisione2 == Registrazione.PtrDatiGenRegistrazione.Suddivisione2))
                            {
                                QtaTotaleSal += Registrazione.PtrDatiGenRegistrazione.QuantitaCalcolata;
                            }
                            else
                            {
                                QtaTotaleSal = Registrazione.PtrDatiGenRegistrazione.QuantitaCalcolata;
                            }

                            // Every printed entry adds its rounded gross amount to the SAL amount,
                            // while only labour entries feed ImportoParziale.
                            ImportoTotaleSal += Registrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;

                            StampaRigoSom(Registrazione);

                            if (Registrazione.PtrDatiGenRegistrazione.TipoLibro == DefinizioneTipoLibro.N_MANOOPERA)
                            {
                                ImportoParziale += Registrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
                            }

                            // The trackers are updated only for entries that passed every filter,
                            // so skipped entries never cause a break.
                            tipoLibroOld = Registrazione.PtrDatiGenRegistrazione.TipoLibro;
                            OldClasse = Registrazione.PtrDatiGenRegistrazione.ClasseLunga;
                            OldSuddivisione1 = Registrazione.PtrDatiGenRegistrazione.Suddivisione1;
                            OldSuddivisione2 = Registrazione.PtrDatiGenRegistrazione.Suddivisione2;
                            numeroSalOld = Registrazione.PtrDatiGenRegistrazione.NumeroSal;
                            OldPrezzo = Registrazione.PtrDatiGenRegistrazione.PrezzoVoce;
                        }
                    }
                }
            }

            // The last group is never closed inside the loop, so its SAL total is printed here.
            StampaTotaleSal(numeroSalOld);

            // If the last printed SAL is not the requested one, a final line is emitted for the
            // requested SAL.
            if (numeroSalOld != numeroSal)
            {
                StampaNessunaVoceInSal(numeroSal);
            }

            // The table is released and the property set to null once all rows are built.
            RecordsStampa.Dispose();
            RecordsStampa = null;

            return true;
        }
    }
}
