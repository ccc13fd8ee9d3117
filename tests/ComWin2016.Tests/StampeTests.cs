/*
 * Builds small jobs through the same calls the dialogs and managers use, runs each print class on
 * them, and checks the rows it leaves for the report. The helpers chain together: NuovoLavoro
 * creates the job and writes the currencies of its price columns, Articolo saves price-list
 * articles, and Registrazione saves measured registrations in the computo or libretto book.
 * LavoroConDati combines these into the data set most tests share, and Opzioni fills the print
 * options. Stampa<T> attaches the job and the options, runs the print, calls DisposeDati and
 * returns the print object; the tests then read its rows, which are still there after DisposeDati.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.FilesAnalisiPrezzi;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Libri;
using ComWin2016.Calcoli.Stampe.AP;
using ComWin2016.Calcoli.Stampe.Libri;
using ComWin2016.Calcoli.Stampe.RC;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Files.ABase;
using Xunit;

namespace ComWin2016.Tests
{
    /// <summary>
    /// The prints of DlgWinOpzioniStampa: the options are set as the GestioneStampe* managers set them from the
    /// dialogs, the Stampa* class runs as in the manager's worker, and its rows (what goes to the StiReport) are checked.
    /// </summary>
    public class StampeTests
    {
        #region Dati del lavoro
        /// <summary>An article of the price list (AP: of the price analyses), saved as the article dialog does.</summary>
        static void Articolo(Lavoro lav, string cls, string descr, string um, double prezzo, bool ap = false, double sicurezza = 0)
        {
            // Passing true for ap puts the article in the price-analysis archive instead of the
            // price list. Leggi loads the class before any field is set, as the article dialog
            // does before it saves.
            ArticoloElencoPrezzi art = new ArticoloElencoPrezzi(lav.PtrMagazzino, ap);
            art.Leggi(cls);
            // The chained assignment gives the short description, the RTF description and the
            // query text of the first subdivision the same text.
            art.DescrizioneBreve = art.DescrizionePrincipaleRTF = art.DatiSuddivisione[0].DescrizioneQRY = descr;
            art.UnitaMisuraPrincipale = um;
            // The first entry of PrezzoArticoloPrincipale is skipped and every other column gets
            // the same price. The net price is the total minus the safety price, so 10 with a
            // safety price of 2 gives a net of 8.
            foreach (PrezzoArticolo p in art.PrezzoArticoloPrincipale.Skip(1))
            {
                p.PrezzoTotale = prezzo;
                p.PrezzoSicurezza = sicurezza;
                p.PrezzoNetto = prezzo - sicurezza;
                p.DecimaliValuta = 2;
            }
            art.Salva();
        }

        /// <summary>A registration of the computo (libro 0) or of the libretto (libro 1) with its measures, saved through its book.</summary>
        static void Registrazione(Lavoro lav, int libro, string cls, string ripa, params double[] qta)
        {
            // Book 0 is the computo and book 1 the libretto. A new registration object is assigned
            // on each call, so measures from an earlier call do not carry over. The book keeps the
            // last registration in PtrRegistrazione, which AllegatiMisure_StampaSemplice relies
            // on.
            LibroGenerico lb = lav.ElencoLibri[libro];
            lb.PtrRegistrazione = libro == 0 ? new RegistrazioneComputoMetrico(lav) : new RegistrazioneLibrettoMisure(lav);
            DatiFileCreg d = lb.PtrRegistrazione.PtrDatiGenRegistrazione;
            ClasseArticolo c = new ClasseArticolo();
            // ClasseArticolo parses the class text into the short and long forms that the
            // registration record stores.
            c.Assign(cls);
            d.ClasseCorta = c.ClasseCorta;
            d.ClasseLunga = c.ClasseLunga;
            d.CodiceRipartizione1 = ripa;
            d.NumeroLibro = 1;
            // This measure date falls inside the date range that Opzioni sets for libretto prints,
            // and book 1 matches its book range, so the libretto prints select these
            // registrations.
            d.DataMisura.Set(new DateTime(2026, 3, 2));
            foreach (double q in qta)
            {
                // CreaMisuraVuota appends an empty measure, and Last() then fetches it so its text
                // and quantity can be filled in.
                lb.PtrRegistrazione.PtrElencoMisureRegistrazione.CreaMisuraVuota();
                DatiFileCdes m = lb.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure.Last();
                m.CdeRTF = "misura " + q;
                m.Qta = q;
            }
            // The stored quantity is computed from the measures before saving. For measures 2 and
            // 3 it is 5, the QtaTotale the computo test expects.
            d.QuantitaCalcolata = lb.PtrRegistrazione.QuantitaTotale();
            lb.SalvaRegistrazione(null);
        }

        /// <summary>
        /// A new job with its general data read back, as when it is opened, and the currencies of its price columns in
        /// the job's archive with the given decimals (the base archives page).
        /// </summary>
        static Lavoro NuovoLavoro(int decimali)
        {
            // The general data of the price list supply the currency code of each price column.
            // Empty codes are skipped, and duplicate codes are written only once.
            Lavoro lav = LavoroTests.NuovoLavoro();
            DatiFileNrd nrd = new DatiFileNrd();
            lav.PtrMagazzino.PtrFileNrd.DatiGeneraliElencoPrezzi(nrd);
            List<DatiFileValute> valute = new List<DatiFileValute>();
            lav.PtrMagazzino.PtrFileValute.ElencoValute(valute);
            foreach (string cod in nrd.CodiceValuta.Where(c => !string.IsNullOrEmpty(c)).Distinct())
            {
                DatiFileValute v = new DatiFileValute { Codice = cod, SiglaDisplay = cod, Decimali = decimali };
                // An existing currency is updated through its codval key and a new one is
                // appended, so a code is never stored twice.
                if (valute.Any(x => x.Codice == cod))
                    lav.PtrMagazzino.PtrFileValute.ScriviRecordUpDate(v, "codval='" + cod + "'");
                else
                    lav.PtrMagazzino.PtrFileValute.ScriviRecordAppend(v);
            }
            // The general data are read again after the currencies are written, so the job is
            // loaded as it would be when opened with them.
            lav.CaricaDatiGeneraliLavoro();
            return lav;
        }

        /// <summary>
        /// Two articles, a computo of A.01 (2+3) and A.02 (4), and a libretto registration of A.01 (1,5);
        /// with ripartizioni the job uses one level, the computo in 01 and one more A.01 (2) in 02.
        /// A.01 has the given safety price.
        /// </summary>
        static Lavoro LavoroConDati(bool ripartizioni = false, double sicurezzaA01 = 0)
        {
            Lavoro lav = NuovoLavoro(2);
            if (ripartizioni)
            {
                // Ripartizioni are switched on with one level and the general data reloaded before
                // the two first-level codes, 01 and 02, are written.
                lav.PtrFileDatiGeneraliLavoro.SetUtilizzoRipartizioni(true);
                lav.PtrFileDatiGeneraliLavoro.SetNumeroLivelliRipartizioni(1);
                lav.CaricaDatiGeneraliLavoro();
                foreach (string[] r in new[] { new[] { "01", "Piano terra" }, new[] { "02", "Primo piano" } })
                    lav.PtrFileRipartizioni.ScriviRecordAppend(new DatiFileRipartizioni { LivelloRipartizione = 1, Codice = r[0], DescrizioneQUERY = r[1], DescrizioneRTF = r[1] });
            }
            string ripa = ripartizioni ? "01" : "";
            Articolo(lav, "A.01", "Scavo", "m3", 10.0, false, sicurezzaA01);
            Articolo(lav, "A.02", "Muratura", "m2", 25.5);
            // Resulting amounts: A.01 is 5 x 10 = 50 and A.02 is 4 x 25.5 = 102, which makes 152.
            // With ripartizioni, the extra A.01 measure of 2 in 02 adds 20, for 172 in all. The
            // libretto holds 1.5 x 10 = 15.
            Registrazione(lav, 0, "A.01", ripa, 2, 3);
            Registrazione(lav, 0, "A.02", ripa, 4);
            if (ripartizioni)
                Registrazione(lav, 0, "A.01", "02", 2);
            Registrazione(lav, 1, "A.01", ripa, 1.5);
            return lav;
        }

        /// <summary>The options AssegnaDatiComuni reads from a dialog left as DatiDefault sets it, with "Stampa completa" checked.</summary>
        static DatiOpzioniStampa Opzioni(Lavoro lav, TipoLibro t = TipoLibro.COMPUTO)
        {
            DatiOpzioniStampa opz = new DatiOpzioniStampa();
            // MakeZero clears every option first, so only the fields set below differ from zero.
            opz.MakeZero();
            opz.TipoLibroStampa = t;
            opz.NumeroPaginaIniziale = opz.NumeroPaginaInizioStampa = 1;
            opz.NumeroRigheDescrizione = 10;
            // The printed price column is the job's computo column, and the rounding table is
            // taken for that same column.
            opz.ColonnaPrezziStampa = lav.ColonnaPrezziComputoMetrico;
            opz.PtrTabellaArrotondamentoPrezzi = lav.GetTabellaArrotondamentoPrezzi(opz.ColonnaPrezziStampa);
            opz.TitoloStampa = "Prova";
            opz.StampaCompleta = true;
            opz.NomeFileLavoro = lav.NomeLavoro;
            opz.RipartizioneAttiva1 = opz.RipartizioneAttiva2 = opz.RipartizioneAttiva3 = true;
            // The page-break rule follows the job's general data. Tests that need a single group
            // set it to 0.
            opz.SaltoPaginaCambioRipartizione = lav.PtrFileDatiGeneraliLavoro.GetCambioPagina();
            // For the other books, the book range 1..1 and a month-long date range select the
            // libretto registration that Registrazione writes.
            if (t != TipoLibro.COMPUTO)
            {
                opz.NumeroLibroIniziale = opz.NumeroLibroFinale = 1;
                opz.DataIniziale.Set(new DateTime(2026, 3, 1));
                opz.DataFinale.Set(new DateTime(2026, 3, 31));
            }
            return opz;
        }

        /// <summary>
        /// The optional instance lets a caller pass an object whose type is known only at run time,
        /// as in the loop over three print classes. The call asserts that Stampa returns true
        /// before the data are disposed.
        /// </summary>
        static T Stampa<T>(Lavoro lav, DatiOpzioniStampa opz, T st = null) where T : StampaLibriVirtuale, new()
        {
            st = st ?? new T();
            st.PtrLavoro = lav;
            st.OpzioniStampa = opz;
            Assert.True(st.Stampa());
            st.DisposeDati();
            return st;
        }
        #endregion

        #region Computo metrico, stima lavori, liste per categoria
        [Fact]
        public void ComputoMetrico_VociConMisureEQuantita()
        {
            Lavoro lav = LavoroConDati();
            StampaComputoMetrico st = Stampa<StampaComputoMetrico>(lav, Opzioni(lav));
            // Items follow class order and carry progressive numbers 1 and 2. A.01 keeps its two
            // measures, 2 and 3, which total 5.
            Assert.Equal(new[] { "A.01", "A.02" }, st.VectRecordsStampa.Select(r => r.ClasseArticolo));
            Assert.Equal(new[] { 1, 2 }, st.VectRecordsStampa.Select(r => r.NumeroProgressivo));
            Assert.Equal(new[] { 2.0, 3.0 }, st.VectRecordsStampa[0].VettoreMisure.Select(m => m.Qta));
            Assert.Contains("Scavo", st.VectRecordsStampa[0].DescrizioneArticolo);
            Assert.Equal(5, st.VectRecordsStampa[0].RigoTotale.QtaTotale);
            Assert.Equal("m2", st.VectRecordsStampa[1].RigoTotale.UnitaMisura);
            // FlagRigaChiusura marks the last printed item, the one that closes the list.
            Assert.True(st.VectRecordsStampa[1].FlagRigaChiusura);
        }

        [Fact]
        public void StimaLavoriECmeDiviso_ImportiETotale()
        {
            Lavoro lav = LavoroConDati();
            // Each print class gets a fresh set of options from Opzioni but works on the same job.
            foreach (StampaLibriVirtuale st in new StampaLibriVirtuale[] { new StampaStimaLavori(), new StampaComputoMetricoEstimativo(), new StampaCMEDiviso() })
            {
                Stampa(lav, Opzioni(lav), st);
                RigoTotaliStimulSoft[] t = st.VectRecordsStampa.Take(2).Select(r => r.RigoTotale).ToArray();
                Assert.Equal(new[] { 10, 25.5 }, t.Select(r => r.Prezzo));
                // The partial amounts are quantity times price: 5 x 10 = 50 and 4 x 25.5 = 102.
                Assert.Equal(new[] { 50.0, 102 }, t.Select(r => r.ImportoParziale));
                // the total closes the last item only (no ripartizioni: one group)
                Assert.Equal(new[] { 0.0, 152 }, t.Select(r => r.ImportoTotale));
            }

            // the safety section prints the safety price of A.01 only; each ripartizione closes its own total
            lav = LavoroConDati(true, 2);
            // A.01 has a safety price of 2, and the rows of the safety section carry the title
            // with " - SICUREZZA" appended. A.01 has 5 in ripartizione 01, giving 10, and 2 in 02,
            // giving 4.
            List<RigaStampaStimulSoft> v = Stampa(lav, Opzioni(lav), new StampaCMEDiviso()).VectRecordsStampa;
            RigoTotaliStimulSoft[] s = v.Where(r => r.TitoloStampa == "Prova - SICUREZZA" && r.ClasseArticolo == "A.01").Select(r => r.RigoTotale).ToArray();
            Assert.Equal(new[] { 2.0, 2 }, s.Select(r => r.Prezzo));
            Assert.Equal(new[] { 10.0, 4 }, s.Select(r => r.ImportoTotale));
        }

        [Fact]
        public void ListaCategorie_PrezziInLettereEUltimaPagina()
        {
            // InItaliano runs the body under the Italian setting, so prices in words are written
            // as "dieci/00".
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = LavoroConDati();
                DatiOpzioniStampa opz = Opzioni(lav);
                opz.DescrizioneTestata1aPagina = "La sottoscritta Impresa";
                // A value of 0 for SaltoPaginaCambioRipartizione means no page break, so all rows
                // stay in one group.
                opz.SaltoPaginaCambioRipartizione = 0;
                StampaListaCategorie st = Stampa<StampaListaCategorie>(lav, opz);
                Assert.Equal(new[] { "dieci/00", "venticinque/50" }, st.VectRecordsStampa.Select(r => r.RigoTotale.PrezzoInLettere));
                Assert.Equal(new[] { 50.0, 102 }, st.VectRecordsStampa.Select(r => r.RigoTotale.ImportoParziale));
                Assert.NotEmpty(st.VectRecordsStampaUltimaPagina);
                // The first-page header text set in the options is carried onto the first row.
                Assert.Equal("La sottoscritta Impresa", st.VectRecordsStampa[0].DescrizioneTestata1aPagina);
            });
        }

        [Fact]
        public void ListaCategorie_TestataEPiediDallArchivioDelLavoro()
        {
            // the job's print header and footer archive without a first-page header (01): the dialog keeps its built-in text
            Lavoro lav = LavoroTests.NuovoLavoro();
            // Codes 03 and 02 are appended in that order. LeggiDescrizioni returns the
            // descriptions by code position, with an empty slot where record 01 is missing.
            FileTestataPiedeStampe f = lav.PtrMagazzino.PtrFileTestataPiedeStampe;
            f.ScriviRecordAppend(new DatiFileTestataPiedeStampe { Codice = "03", Descrizione = "Il direttore dei lavori" });
            f.ScriviRecordAppend(new DatiFileTestataPiedeStampe { Codice = "02", Descrizione = "Opere in economia" });
            Assert.Equal(new[] { "", "Opere in economia", "Il direttore dei lavori" }, f.LeggiDescrizioni());
        }
        #endregion

        #region Note riassuntive, confronti, sommario
        [Fact]
        public void NoteRiassuntive_ImportiEIncidenzaPerRipartizione()
        {
            Lavoro lav = LavoroConDati(true);
            DatiOpzioniStampa opz = Opzioni(lav);
            opz.SaltoPaginaCambioRipartizione = 0;
            StampaNoteRiassuntive st = Stampa<StampaNoteRiassuntive>(lav, opz);
            RigaStampaStimulSoft[] r = st.VectRecordsStampa.Where(x => x.RigoTotale.ImportoLordoRipartizione1 != 0).ToArray();
            // Each ripartizione carries its own gross amount: 50 + 102 = 152 for 01 and 20 for 02.
            // Its share of 172 is 88.37% and 11.63%, rounded to two decimals.
            Assert.Equal(new[] { 152.0, 20 }, r.Select(x => x.RigoTotale.ImportoLordoRipartizione1));
            Assert.Equal(new[] { 88.37, 11.63 }, r.Select(x => x.RigoTotale.PercentualeIncidenzaRipartizione1));

            opz = Opzioni(lav);
            // Grouping on level 1 gives one row per first-level ripartizione, with its amount in
            // Prezzo, and the last row carries the total of 172.
            opz.RaggruppaSuLivello = 1;
            List<RigaStampaStimulSoft> pl = Stampa<StampaPartiLavorazioniOmogenee>(lav, opz).VectRecordsStampa;
            Assert.Equal(new[] { 152.0, 20 }, pl.Where(x => x.Prezzo != 0).Select(x => x.Prezzo));
            Assert.Equal(new[] { "Piano terra", "Primo piano" }, pl.Where(x => x.Prezzo != 0).Select(x => x.DescrizioneRipartizione2RTF));
            Assert.Equal(172, pl.Last().ImportoTotale);

            // a job without ripartizioni: one row with the whole amount
            lav = LavoroConDati();
            opz = Opzioni(lav);
            opz.SaltoPaginaCambioRipartizione = 0;
            // Without ripartizioni, Single() requires exactly one row, which holds the whole 152
            // at 100%.
            RigoTotaliStimulSoft tot = Stampa<StampaNoteRiassuntive>(lav, opz).VectRecordsStampa.Single().RigoTotale;
            Assert.Equal(new[] { 152.0, 100 }, new[] { tot.ImportoLordoRipartizione1, tot.PercentualeIncidenzaRipartizione1 });
        }

        [Fact]
        public void Confronti_PreventivoConsuntivoPrezziESommario()
        {
            Lavoro lav = LavoroConDati();
            StampaConfrontoPreventivoConsuntivo pc = Stampa<StampaConfrontoPreventivoConsuntivo>(lav, Opzioni(lav));
            RigoTotaliStimulSoft a01 = pc.VectRecordsStampa[0].RigoTotale;
            // For A.01 the comparison reports 1.5 of 5 measured and 15 of 50 planned in amount. It
            // also gives the remaining 35 and 30%, the measured share of the planned amount (15 /
            // 50).
            Assert.Equal(new[] { 5, 1.5, 50, 15, 0, 35, 30 }, new[] { a01.QtaTotale, a01.QtaMisurata, a01.ImportoParziale, a01.ImportoTotale,
                a01.ImportoLordoRipartizione1, a01.ImportoLordoRipartizione2, a01.PercentualeIncidenzaRipartizione1 });
            RigoTotaliStimulSoft tot = pc.VectRecordsStampa.Last().RigoTotale;
            // In the closing row the same fields hold the job's totals: 152 planned, 15 measured
            // and 137 still to measure.
            Assert.Equal(new[] { 152.0, 15, 137 }, new[] { tot.ImportoSicurezza, tot.ImportoSicurezzaRipartizione1, tot.ImportoSicurezzaRipartizione2 });

            DatiOpzioniStampa opz = Opzioni(lav);
            // CheckPrezzo[1] turns on the price column at index 1 for the price comparison.
            opz.CheckPrezzo[1] = true;
            StampaConfrontoPrezziComputo cp = Stampa<StampaConfrontoPrezziComputo>(lav, opz);
            Assert.Equal(new[] { "A.01", "A.02" }, cp.VectRecordsStampa.Select(r => r.ClasseArticolo));

            StampaSommarioLibro sl = Stampa<StampaSommarioLibro>(lav, Opzioni(lav));
            // Rows with a class carry the label "TOTALE ARTICOLO" followed by the class in
            // PrezzoInLettere. The rows flagged FlagStampaRigoNetto carry the item amounts 50 and
            // 102.
            Assert.Equal(new[] { "TOTALE ARTICOLO A.01", "TOTALE ARTICOLO A.02" }, sl.VectRecordsStampa.Where(r => r.ClasseArticolo != null && r.ClasseArticolo != "").Select(r => r.RigoTotale.PrezzoInLettere));
            Assert.Equal(new[] { 50.0, 102 }, sl.VectRecordsStampa.Where(r => r.FlagStampaRigoNetto).Select(r => r.RigoTotale.ImportoParziale));
        }
        #endregion

        #region Libretti e liste, registro di contabilità, sommario
        [Fact]
        public void LibrettoMisure_ProvvisorioEDefinitivo()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = LavoroConDati();
                StampaLibroProvvisorio pr = Stampa<StampaLibroProvvisorio>(lav, Opzioni(lav, TipoLibro.LIBRETTOMISURE));
                // In the provisional libretto, the class label is followed by the measure date,
                // and the single row is 1.5 x 10 = 15.
                Assert.Equal("A.01 - 02/03/2026", pr.VectRecordsStampa.Single().ClasseArticolo);
                Assert.Equal(15, pr.VectRecordsStampa[0].RigoTotale.ImportoParziale);
                StampaLibroDefinitivo de = Stampa<StampaLibroDefinitivo>(lav, Opzioni(lav, TipoLibro.LIBRETTOMISURE));
                Assert.Equal(1.5, de.VectRecordsStampa.Single().RigoTotale.QtaTotale);
                // Only the leading part of the export string is compared.
                Assert.StartsWith("ROBELE-A.01..0-02/03/2026-1-", de.VectRecordsStampa[0].StringaEsporta);
                // The title is the options' TitoloStampa followed by the book number.
                Assert.Equal("Prova n. 1", de.VectRecordsStampa[0].TitoloStampa);
            });
        }

        [Fact]
        public void RegistroContabilitaESommario_DopoIlSal()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = LavoroConDati();
                // SAL 1 is booked before the register is printed, so the libretto item reaches the
                // register and every row carries certificate 1.
                DatiDiProva.ContabilizzaSal(lav, 1, "31/03/2026");
                StampaRegistroContabilita rc = Stampa<StampaRegistroContabilita>(lav, Opzioni(lav, TipoLibro.LIBRETTOMISURE));
                Assert.Equal("LIBRETTO MISURE N.O 1", rc.VectRecordsStampa[0].TitoloLibro);
                RigaStampaStimulSoft voce = rc.VectRecordsStampa.Single(r => r.ClasseArticolo == "A.01");
                Assert.Equal(new[] { 1.5, 10, 15 }, new[] { voce.RigoTotale.QtaTotale, voce.RigoTotale.Prezzo, voce.RigoTotale.ImportoParziale });
                Assert.Equal(15, rc.VectRecordsStampa.Last().ImportoTotaleLibro);
                Assert.All(rc.VectRecordsStampa, r => Assert.Equal(1, r.NumeroCertificato));
                StampaRegistroContabilitaSicurezza rcs = Stampa<StampaRegistroContabilitaSicurezza>(lav, Opzioni(lav, TipoLibro.LIBRETTOMISURE));
                Assert.Equal(15, rcs.VectRecordsStampa.Last().ImportoTotaleLibro);

                DatiOpzioniStampa opz = Opzioni(lav, TipoLibro.LIBRETTOMISURE);
                opz.NumeroSal = 1;
                // The two summaries are built directly rather than through the helper, and their
                // rows are read from VectElencoRecordsStampa. NumeroSal 1 selects the SAL booked
                // above.
                StampaSommarioRC som = new StampaSommarioRC { PtrLavoro = lav, OpzioniStampa = opz };
                Assert.True(som.Stampa());
                opz.RipartizioneAttiva1 = true;
                StampaSommarioRCRipartizioni somr = new StampaSommarioRCRipartizioni { PtrLavoro = lav, OpzioniStampa = opz };
                Assert.True(somr.Stampa());
                foreach (List<RigaStampaStimulSoft> v in new[] { som.VectElencoRecordsStampa, somr.VectElencoRecordsStampa })
                {
                    Assert.Equal("A.01", v[0].ClasseArticolo);
                    // Row 0 holds the class heading and row 1 the amounts (1.5 x 10 = 15). The
                    // last row closes the SAL with its label and total.
                    Assert.Equal(new[] { 1.5, 10, 15 }, new[] { v[1].RigoTotale.QtaParziale, v[1].RigoTotale.Prezzo, v[1].RigoTotale.ImportoParziale });
                    Assert.Equal("Totale S.A.L. n. 1", v.Last().RigoTotale.PrezzoInLettere);
                    Assert.Equal(15, v.Last().RigoTotale.ImportoTotale);
                }
            });
        }

        /// <summary>The SAL record is written and read back at fixed widths ("P" formats of NumeroToStringa).</summary>
        [Fact]
        public void DatiSal_RecordRilettoDopoIlCalcolo()
        {
            DatiDiProva.InItaliano(() =>
            {
                // Each amount has decimals, so the fixed-width write and read must keep them
                // exactly.
                DatiSal sal = new DatiSal { NumeroSal = 1, ImportoNettoSal = 1234.5, ImportoCertificato = 1200.25, ImportoLordoSal = 1300 };
                sal.DataSal.Set(new DateTime(2026, 3, 31));
                sal.DataEmissioneSal.Set(new DateTime(2026, 4, 2));
                string s1 = "", s2 = "", s3 = "";
                // The record is written into three strings, and AssegnaDatiSal parses the same
                // three back.
                sal.CreaStringhePerFile(ref s1, ref s2, ref s3);
                DatiSal letto = new DatiSal();
                letto.AssegnaDatiSal(s1, s2, s3);
                Assert.Equal(new[] { 1234.5, 1200.25, 1300 }, new[] { letto.ImportoNettoSal, letto.ImportoCertificato, letto.ImportoLordoSal });
                Assert.Equal("02/04/2026", letto.DataEmissioneSal.ToStringa);
                // DataCertificato is never set here and stays empty after the round trip.
                Assert.True(letto.DataCertificato.IsEmpty());
            });
        }
        #endregion

        #region Elenco prezzi, analisi prezzi
        [Fact]
        public void ElencoPrezzi_ArticoliEPrezzi()
        {
            Lavoro lav = LavoroConDati();
            DatiOpzioniStampa opz = Opzioni(lav);
            opz.StampaPrezziInLettere = true;
            // Only the rows that carry a class are checked. They show the price, the currency
            // followed by the unit, and a non-empty price in words, since StampaPrezziInLettere is
            // on.
            ComWin2016.Calcoli.Stampe.ElencoPrezzi.StampaElencoPrezzi st = new ComWin2016.Calcoli.Stampe.ElencoPrezzi.StampaElencoPrezzi(false) { PtrLavoro = lav, OpzioniStampa = opz };
            st.Stampa();
            RigaStampaStimulSoft[] art = st.VectRecordsStampa.Where(r => !string.IsNullOrEmpty(r.ClasseArticolo)).ToArray();
            Assert.Equal(new[] { "A.01", "A.02" }, art.Select(r => r.ClasseArticolo));
            Assert.Equal(new[] { 10, 25.5 }, art.Select(r => r.Prezzo));
            Assert.Equal(new[] { "EURO/m3", "EURO/m2" }, art.Select(r => r.UnitaMisura));
            Assert.All(art, r => Assert.False(string.IsNullOrEmpty(r.PrezzoInLettere)));
        }

        [Fact]
        public void AnalisiPrezzi_TabelleEVociElementari()
        {
            Lavoro lav = LavoroConDati();
            // M.01 goes into the price-analysis archive as an elementary item costing 30 per hour.
            Articolo(lav, "M.01", "Operaio comune", "h", 30.0, true);
            ArticoloElencoPrezzi art = new ArticoloElencoPrezzi(lav.PtrMagazzino, false);
            art.Leggi("A.01");
            // The analysis table of A.01 gets a row using 0.5 of M.01, worth 0.5 x 30 = 15.
            DatiFileTabelleAp riga = new DatiFileTabelleAp(lav.TipoCalcoloManoOperaScorporata)
            { ClasseArticolo = art.ClasseLunga, ClasseVoceElementare = "M.01", VoceElementare = true, Quantita = 0.5 };
            art.DatiSuddivisione[0].TabellaAP.Add(riga);
            art.Salva();

            DatiOpzioniStampa opz = Opzioni(lav);
            // The class range runs from the first to the last table in the archive, so every table
            // is printed.
            opz.ClasseArticoloIniziale.Assign(lav.PtrMagazzino.PtrFileTabelleAP.PrimaTabella());
            opz.ClasseArticoloFinale.Assign(lav.PtrMagazzino.PtrFileTabelleAP.UltimaTabella());
            opz.NumeroSal = 1;
            StampaTabelleAP tab = Stampa<StampaTabelleAP>(lav, opz);
            DatiFileCdes voce = tab.VectRecordsStampa.Single().VettoreMisure.Single();
            // The single elementary row carries the class, unit and price in its temporary fields,
            // plus quantity 0.5 and amount 15.
            Assert.Equal(new object[] { "M.01", "h", 30.0, 0.5, 15.0 }, new object[] { voce.StringaTemp1, voce.StringaTemp2, voce.ValoreTemp1, voce.Qta, voce.Importo });
            Assert.Equal(15, tab.VectRecordsStampa[0].RigoTotale.ImportoTotale);

            opz.NumeroSal = 3;
            RigaStampaStimulSoft ve = Stampa<StampaVociElementariUtilizzateAP>(lav, opz).VectRecordsStampa.Single();
            Assert.Equal(new object[] { "M.01", "h", 30.0 }, new object[] { ve.ClasseArticolo, ve.RigoTotale.UnitaMisura, ve.RigoTotale.Prezzo });

            // una suddivisione con la sua tabella: l'intervallo dalla prima all'ultima tabella le prende tutte e due
            art.AddSuddivisione(0);
            art.DatiSuddivisione[1].TabellaAP.Add(new DatiFileTabelleAp(lav.TipoCalcoloManoOperaScorporata)
            { ClasseArticolo = art.ClasseLunga, Suddivisione1 = 1, ClasseVoceElementare = "M.01", VoceElementare = true, Quantita = 2 });
            art.Salva();
            opz.ClasseArticoloIniziale.Assign(lav.PtrMagazzino.PtrFileTabelleAP.PrimaTabella());
            opz.ClasseArticoloFinale.Assign(lav.PtrMagazzino.PtrFileTabelleAP.UltimaTabella());
            opz.NumeroSal = 1;
            Assert.Equal(new[] { 15.0, 60.0 }, Stampa<StampaTabelleAP>(lav, opz).VectRecordsStampa.Select(r => r.RigoTotale.ImportoTotale));
        }
        #endregion

        #region Regole
        /// <summary>Page break on a change of the first level: the groups close with their own totals, the progressive runs on.</summary>
        [Fact]
        public void SaltoPaginaCambioRipartizione_GruppiETotali()
        {
            Lavoro lav = LavoroConDati(true);
            DatiOpzioniStampa opz = Opzioni(lav);
            opz.SaltoPaginaCambioRipartizione = TipoSaltoPagina.PRIMO_LIVELLO;
            StampaStimaLavori st = Stampa<StampaStimaLavori>(lav, opz);
            List<RigaStampaStimulSoft> v = st.VectRecordsStampa;
            // Only the two first-level codes appear on the printed rows.
            Assert.Equal(new[] { "01", "02" }, v.Select(r => r.CodiceRipartizioneStampa1).Where(c => !string.IsNullOrEmpty(c)).Distinct());
            int salto = v.FindIndex(r => r.ForzaSaltoPagina);
            // The forced break follows a closing row, so the group of 01 closes with its total of
            // 152 before 02 starts, and 02 totals 20.
            Assert.True(salto > 0 && v[salto - 1].FlagRigaChiusura);
            Assert.Equal(new[] { 152.0, 20 }, v.Where(r => r.RigoTotale.ImportoTotale != 0).Select(r => r.RigoTotale.ImportoTotale));
            // Group numbers keep growing after the break, since every row from the break on has a
            // higher Gruppo than the row two places before it.
            Assert.True(v.Skip(salto).All(r => r.Gruppo > v[salto - 2].Gruppo));

            opz = Opzioni(lav);
            opz.SaltoPaginaCambioRipartizione = TipoSaltoPagina.NESSUNO;
            Assert.DoesNotContain(Stampa<StampaStimaLavori>(lav, opz).VectRecordsStampa, r => r.ForzaSaltoPagina);
        }

        /// <summary>Amounts are rounded to the decimals of the currency of the printed price column, which every row carries.</summary>
        [Fact]
        public void DecimaliValuta_ArrotondanoGliImporti()
        {
            // 10.333 x 1.5 = 15.4995. The test expects 15.5 with two currency decimals and 15 with
            // none, on the amounts and on the decimals each row carries.
            foreach (int dec in new[] { 2, 0 })
            {
                Lavoro lav = NuovoLavoro(dec);
                Articolo(lav, "A.01", "Scavo", "m3", 10.333);
                Registrazione(lav, 0, "A.01", "", 1.5);
                RigaStampaStimulSoft r = Stampa<StampaStimaLavori>(lav, Opzioni(lav)).VectRecordsStampa[0];
                Assert.Equal(dec == 2 ? 15.5 : 15, r.RigoTotale.ImportoParziale);
                Assert.Equal(dec == 2 ? 15.5 : 15, r.RigoTotale.ImportoTotale);
                Assert.Equal(dec, r.RigoTotale.DecimaliValuta);
                Assert.Equal(dec, r.DecimaliValuta);
            }
        }

        /// <summary>With safety prices each item splits into net and safety amounts that add up to its gross; the rounding residue goes to safety.</summary>
        [Fact]
        public void PrezziSicurezza_NettoPiuSicurezzaUgualeLordo()
        {
            Lavoro lav = NuovoLavoro(2);
            Articolo(lav, "A.01", "Scavo", "m3", 10, false, 0.015);
            Registrazione(lav, 0, "A.01", "", 1);
            Registrazione(lav, 0, "A.01", "", 3);
            DatiOpzioniStampa opz = Opzioni(lav);
            opz.StampaPrezziSicurezza = true;
            // Because both registrations are of A.01, printing in insertion order keeps them as
            // two rows in the order they were registered.
            opz.StampaInOrdineInserimento = true;
            List<RigaStampaStimulSoft> v = Stampa<StampaStimaLavori>(lav, opz).VectRecordsStampa;
            // 1 x (9,985 + 0,015): 9,99 + 0,02 becomes 9,99 + 0,01; 3 x: 29,96 + 0,05 becomes 29,96 + 0,04
            Assert.Equal(new[] { 10.0, 30 }, v.Select(r => r.RigoTotale.ImportoParziale));
            Assert.Equal(new[] { 9.99, 29.96 }, v.Select(r => r.RigoTotaleNetto.ImportoNetto));
            Assert.Equal(0.01, v[0].RigoTotaleSicurezza.ImportoSicurezza, 2);
            Assert.Equal(0.04, v[1].RigoTotaleSicurezza.ImportoSicurezza, 2);
            Assert.Equal(40, v[1].RigoTotale.ImportoTotale);
            // The running totals add up the same way: 9.99 + 29.96 = 39.95 net and 0.01 + 0.04 =
            // 0.05 of safety, which makes 40.
            Assert.Equal(39.95, v[1].RigoTotaleNetto.ImportoTotaleNetto, 2);
            Assert.Equal(0.05, v[1].RigoTotaleSicurezza.ImportoTotaleSicurezza, 2);
        }

        /// <summary>
        /// A partial print (from A.02): the items before the range are summed once into the opening amounts of the first
        /// printed row, and only the range is printed.
        /// </summary>
        [Fact]
        public void StampaParziale_RiportaGliImportiPrecedenti()
        {
            Lavoro lav = LavoroConDati();
            DatiOpzioniStampa opz = Opzioni(lav);
            // With StampaCompleta off, only the class range A.02..A.02 is printed, and the 50 of
            // A.01 appears as the opening partial amount of that row.
            opz.StampaCompleta = false;
            opz.ClasseArticoloIniziale.Assign("A.02");
            opz.ClasseArticoloFinale.Assign("A.02");
            StampaStimaLavori st = Stampa<StampaStimaLavori>(lav, opz);
            Assert.Equal("A.02", st.VectRecordsStampa.Single().ClasseArticolo);
            Assert.Equal(50, st.VectRecordsStampa[0].RigoTotale.ImportoInizialeParziale);
            Assert.Equal(102, st.VectRecordsStampa[0].RigoTotale.ImportoParziale);
        }

        /// <summary>Attachments of a measure in the "simple" mode: noted in the measure text of the libretto.</summary>
        [Fact]
        public void AllegatiMisure_StampaSemplice()
        {
            Lavoro lav = LavoroConDati();
            // After LavoroConDati, the libretto book still holds its last saved registration, so
            // this changes the A.01 measure of 1.5, which is then saved again.
            LibroGenerico lb = lav.ElencoLibri[1];
            DatiFileCdes mis = lb.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure[0];
            mis.ElencoAllegati.Add(new DatiAllegatoRegistrazione { NumeroProgressivoAllegato = 1, TipoAllegato = (int)TipoAllegato.PDF, Descrizione = "Verbale", NomeFileAllegato = "Allegati\\verbale.pdf" });
            lb.SalvaRegistrazione(null);

            DatiOpzioniStampa opz = Opzioni(lav, TipoLibro.LIBRETTOMISURE);
            opz.TipoStampaAllegati = TipoStampaAllegatiMisure.SEMPLICE;
            StampaLibroProvvisorio st = Stampa<StampaLibroProvvisorio>(lav, opz);
            // In the simple mode, the attachment number and description are written into the
            // measure text, and the separate attachment list stays empty.
            Assert.Contains("( Allegato n. 1 - Verbale )", st.VectRecordsStampa[0].VettoreMisure[0].CdeRTF);
            Assert.Empty(st.VectElencoAllegati);

            opz.TipoStampaAllegati = TipoStampaAllegatiMisure.NESSUNO;
            // With NESSUNO, the measure text gets no attachment note.
            Assert.DoesNotContain("Allegato", Stampa<StampaLibroProvvisorio>(lav, opz).VectRecordsStampa[0].VettoreMisure[0].CdeRTF);
        }
        #endregion
    }
}
