/*
 * Builds throw-away jobs through layered helpers and checks the accounting flow on them:
 * registrations written into books, carried into the register up to a date, priced into SALs with
 * auction discount, withholding and advances, reloaded, un-accounted and marked provisional, plus
 * the end-of-works date with suspensions and extensions, the delay penalty, new-price minutes and
 * final-state data. LavoroConArticolo is the base of every helper and test; LavoroConLibretto adds
 * two registrations and the withholdings, LavoroConDueSal stores both SALs on top, and
 * LavoroConSospensione adds the schedule data. Direct table accesses are bracketed by
 * VerifyOpen(0) and VerifyClose(0), and all tests but the last two run inside
 * DatiDiProva.InItaliano.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Libri;
using ComWin2016.Calcoli.Penale;
using ComWin2016.Calcoli.SospRipreLavori;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Files.ABase;
using ComWin2016.GestoreDialoghi.Libri;
using ElreDex.Date;
using Xunit;

namespace ComWin2016.Tests
{
    public class ContabilitaTests
    {
        /// <summary>
        /// A new job with the euro (2 decimals) that the copy of the base archives brings, opened as the open-job
        /// handler loads it, with article "1.1" at price 100 per unit.
        /// </summary>
        private static Lavoro LavoroConArticolo()
        {
            Lavoro lav = LavoroTests.NuovoLavoro();
            // The currency table is pointed at connection 0 of the PtrMagazzino allocator before
            // QueryDefault, table creation and the append run.
            lav.PtrMagazzino.PtrFileValute.PtrConnessioneSQLiteNet4CSharp = lav.PtrMagazzino.PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            lav.PtrMagazzino.PtrFileValute.QueryDefault();
            lav.VerifyOpen(0);
            lav.PtrMagazzino.PtrFileValute.GeneraTabella();
            lav.PtrMagazzino.PtrFileValute.ScriviRecordAppend(new DatiFileValute { Codice = "EURO", SiglaDisplay = "€", Decimali = 2 });
            lav.VerifyClose(0);
            lav.CaricaDatiGeneraliLavoro();
            ArticoloElencoPrezzi art = new ArticoloElencoPrezzi(lav.PtrMagazzino, false);
            art.Leggi("1.1");
            art.DescrizioneBreve = "Scavo";
            art.UnitaMisuraPrincipale = "mc";
            // Total and net price are both 100, so each amount in these tests is quantity × 100: 5
            // units make 500, 4 make 400, 2 make 200.
            art.PrezzoArticoloPrincipale[lav.ColonnaPrezziComputoMetrico].PrezzoTotale = 100;
            art.PrezzoArticoloPrincipale[lav.ColonnaPrezziComputoMetrico].PrezzoNetto = 100;
            art.Salva();
            return lav;
        }

        /// <summary>A registration of article "1.1" in book 1 of the given type, written as the writing dialog saves it.</summary>
        private static void Registra(Lavoro lav, string data, double qta, int tipoLibro = 1)
        {
            // Books are indexed by type; the default 1 is used for the libretto registrations, and
            // the labour test passes DefinizioneTipoLibro.N_MANOOPERA.
            LibroGenerico libro = lav.ElencoLibri[tipoLibro];
            DatiRicercaRegistrazione q = new DatiRicercaRegistrazione { TipoLibro = tipoLibro, NumeroLibro = 1 };
            q.Data.Set(data);
            q.Classe.Assign("1.1");
            List<DatiFileDt5Cla> art = new List<DatiFileDt5Cla>();
            // Fills art with the article's price rows for the accounting column; the last entry's
            // Prezzo[1] becomes the registration price, and the whole list is passed to
            // SalvaRegistrazione.
            lav.PtrMagazzino.PtrFileDt5Cla.DatiArticolo("1.1", 0, lav.ColonnaPrezziContabilita, art, lav.TipoCalcoloManoOperaScorporata, false);
            // Expected false: no registration exists yet for this date and class in the book, so
            // the registration object is then filled field by field.
            Assert.False(libro.CaricaRegistrazione(q));
            RegistrazioneGenerica reg = libro.PtrRegistrazione;
            reg.PtrDatiGenRegistrazione.TipoLibro = q.TipoLibro;
            reg.PtrDatiGenRegistrazione.NumeroLibro = q.NumeroLibro;
            reg.PtrDatiGenRegistrazione.DataMisura = q.Data;
            reg.PtrDatiGenRegistrazione.ClasseCorta = q.Classe.ClasseCorta;
            reg.PtrDatiGenRegistrazione.ClasseLunga = q.Classe.ClasseLunga;
            reg.SetPrezzoArticolo(art[art.Count - 1].Prezzo[1]);
            reg.PtrElencoMisureRegistrazione.CreaMisuraVuota();
            // The measure text uses the invariant culture so a fractional quantity keeps a dot
            // under any running culture and matches Qta.
            reg.PtrElencoMisureRegistrazione.VettoreMisure[0].CdeRTF = qta.ToString(CultureInfo.InvariantCulture);
            reg.PtrElencoMisureRegistrazione.VettoreMisure[0].Qta = qta;
            // The total is recomputed from the single measure before saving, so the stored
            // registration carries qta as its quantity.
            reg.QuantitaTotale();
            libro.SalvaRegistrazione(art);
        }

        /// <summary>
        /// No book filter, complete print and all three allocations on, so every registration of
        /// the job lands in the table; the tests read row 0 as the 10/03 registration and row 1 as
        /// the 20/03 one, through the DataRegistro, NumeroSal and SalProvvisorio columns.
        /// </summary>
        private static DataTable Registrazioni(Lavoro lav)
        {
            DataTable dt = new DataTable();
            DatiOpzioniStampa opz = new DatiOpzioniStampa { TipoLibroStampa = TipoLibro.nessunLibro, StampaCompleta = true };
            opz.RipartizioneAttiva1 = opz.RipartizioneAttiva2 = opz.RipartizioneAttiva3 = true;
            lav.PtrFileCreg.ElencoRegistrazioniDaStampare(opz, dt, null);
            return dt;
        }

        /// <summary>
        /// A job at -10% auction discount with a 0.5% withholding on every SAL (SAL 2 also a flat advance of 100) and the libretto registrations
        /// of 10/03 (5 units) and 20/03 (4 units) at price 100.
        /// </summary>
        private static Lavoro LavoroConLibretto()
        {
            Lavoro lav = LavoroConArticolo();
            // A rate of -10 turns 500 gross into a -50 discount and 450 net in the SAL tests.
            lav.PtrFileDatiGeneraliLavoro.SetPercAuRibAsta(-10);
            VettoreDatiRitenute rit = new VettoreDatiRitenute { PtrLavoro = lav };
            // The first entry holds only the 0.5%; the second's advance of 100 appears as display
            // row 21 when SAL 2 is calculated.
            rit.VettoreRitenute.Add(new DatiRitenuteSal { TrattenutaLeggex100 = 0.5 });
            rit.VettoreRitenute.Add(new DatiRitenuteSal { TrattenutaLeggex100 = 0.5, ImportoForfetarioAnticipazione = 100 });
            rit.MemorizzaRitenute(true);
            // The dates lie on either side of 15/03, the cutoff used for SAL 1, so SAL 1 sees only
            // the 5 units.
            Registra(lav, "10/03/2020", 5);
            Registra(lav, "20/03/2020", 4);
            return lav;
        }

        /// <summary>The job of LavoroConLibretto with the registrations carried on 15/03 and 31/03 and a SAL stored at each date.</summary>
        private static Lavoro LavoroConDueSal()
        {
            Lavoro lav = LavoroConLibretto();
            DatiDiProva.ContabilizzaSal(lav, 1, "15/03/2020");
            DatiDiProva.ContabilizzaSal(lav, 2, "31/03/2020");
            return lav;
        }

        private static double TotaleRegistroLibretto(Lavoro lav)
        {
            // Only the gross total is returned; the net, surcharge and labour totals that
            // GetTotaliLibriListe fills are discarded.
            double lordo = 0, netto = 0, magg = 0, mo = 0;
            lav.PtrFileDatiGeneraliLavoro.GetTotaliLibriListe(452, ref lordo, ref netto, ref magg, ref mo);
            return lordo;
        }

        [Fact]
        public void ContabilizzazioniVoci_RiportaNelRegistroLeVociFinoAllaData()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = LavoroConLibretto();
                // An empty TsCsDate as the second argument means no transfer date.
                lav.ContabilizzazioniVoci(new TsCsDate("15/03/2020"), new TsCsDate());
                DataTable dt = Registrazioni(lav);
                // Without a transfer date the registration takes its measure date; the later one stays out.
                Assert.Equal(new DateTime(2020, 3, 10), dt.Rows[0]["DataRegistro"]);
                Assert.Equal(DBNull.Value, dt.Rows[1]["DataRegistro"]);
                // 5 units × 100 = 500 carried; the 20/03 registration lies past 15/03.
                Assert.Equal(500, TotaleRegistroLibretto(lav));
                Assert.Equal("10/03/2020", lav.PtrFileCreg.DataUltimaRegistrazioneContabilita().ToStringa);

                // With a transfer date the new ones take it, the one already carried keeps its own.
                lav.ContabilizzazioniVoci(new TsCsDate("31/03/2020"), new TsCsDate("01/04/2020"));
                dt = Registrazioni(lav);
                Assert.Equal(new DateTime(2020, 3, 10), dt.Rows[0]["DataRegistro"]);
                Assert.Equal(new DateTime(2020, 4, 1), dt.Rows[1]["DataRegistro"]);
                // 500 + 400 = 900 once both registrations are in the register.
                Assert.Equal(900, TotaleRegistroLibretto(lav));
            });
        }

        [Fact]
        public void CalcolaSal_ImportiRibassoRitenuteECertificatiPrecedenti()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = LavoroConLibretto();
                lav.ContabilizzazioniVoci(new TsCsDate("15/03/2020"), new TsCsDate());
                // SAL 1: 500 gross, -50 discount, 450 net, 2.25 withheld.
                DatiDisplayCalcoloSal display = new DatiDisplayCalcoloSal(lav);
                // Certificate: 450 net less 0.5% of 450 (2.25) = 447.75.
                Assert.Equal(447.75, lav.CalcolaSal(1, false, new TsCsDate("15/03/2020"), display), 2);
                List<RigoDatiCalcoloSal> r = display.VettoreDisplayCalcoloSal;
                // Display rows read here and below: 13 gross works, 14 discount, 15 net, 19
                // previous certificates, 20 withholding, 21 advance.
                Assert.Equal(500, r[0].ImportoLordo);
                Assert.Equal(500, r[13].Importo2);
                Assert.Equal(-50, r[14].Importo2);
                Assert.Equal(450, r[15].Importo2);
                Assert.Equal(2.25, r[20].Importo2, 2);
                Assert.Equal(447.75, DatiDiProva.CalcolaEMemorizzaSal(lav, 1, "15/03/2020"), 2);
                DataTable dt = Registrazioni(lav);
                // After storing SAL 1 only the carried registration gets SAL number 1; the 20/03
                // one still shows 0.
                Assert.Equal(1, Convert.ToInt32(dt.Rows[0]["NumeroSal"]));
                Assert.Equal(0, Convert.ToInt32(dt.Rows[1]["NumeroSal"]));

                // SAL 2 is cumulative: 900 gross, 810 net, less SAL 1's certificate, 4.05 withheld and the advance.
                lav.ContabilizzazioniVoci(new TsCsDate("31/03/2020"), new TsCsDate());
                display = new DatiDisplayCalcoloSal(lav);
                // 900 gross less 90 discount gives 810; 810 − 447.75 − 4.05 − 100 = 258.2.
                Assert.Equal(258.2, lav.CalcolaSal(2, false, new TsCsDate("31/03/2020"), display), 2);
                Assert.Equal(810, display.VettoreDisplayCalcoloSal[15].Importo2);
                Assert.Equal(447.75, display.VettoreDisplayCalcoloSal[19].Importo2, 2);
                Assert.Equal(4.05, display.VettoreDisplayCalcoloSal[20].Importo2, 2);
                Assert.Equal(100, display.VettoreDisplayCalcoloSal[21].Importo2);
                DatiDiProva.CalcolaEMemorizzaSal(lav, 2, "31/03/2020");
                Assert.Equal(2, lav.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal());
                Assert.Equal("31/03/2020", lav.PtrFileDatiGeneraliLavoro.GetDataUltimoSal().ToStringa);
                dt = Registrazioni(lav);
                // Each registration now shows its own SAL, 1 and 2.
                Assert.Equal(new[] { 1, 2 }, new[] { Convert.ToInt32(dt.Rows[0]["NumeroSal"]), Convert.ToInt32(dt.Rows[1]["NumeroSal"]) });
            });
        }

        [Fact]
        public void CalcolaSal_ManoOperaInEconomiaEntraNelNettoSenzaRibasso()
        {
            DatiDiProva.InItaliano(() =>
            {
                // Labour not kept as a libretto: its amount is added to the net, free of the auction discount.
                Lavoro lav = LavoroConLibretto();
                Assert.False(lav.ManoOperaComeLibrettoMisure);
                Registra(lav, "12/03/2020", 2, DefinizioneTipoLibro.N_MANOOPERA);
                lav.ContabilizzazioniVoci(new TsCsDate("15/03/2020"), new TsCsDate());
                DatiDisplayCalcoloSal display = new DatiDisplayCalcoloSal(lav);
                lav.CalcolaSal(1, false, new TsCsDate("15/03/2020"), display);
                Assert.Equal(500, display.VettoreDisplayCalcoloSal[13].Importo2);
                Assert.Equal(-50, display.VettoreDisplayCalcoloSal[14].Importo2);
                // Gross and discount rows keep only the libretto's 500 and -50, while net is 500 −
                // 50 + 200 = 650, so the labour amount skips the -10%.
                Assert.Equal(650, display.VettoreDisplayCalcoloSal[15].Importo2);
            });
        }

        [Fact]
        public void RicalcoloSal_RileggeDataECertificatiDaFile()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = LavoroConDueSal();
                // The recalculation page takes each SAL's date from the stored SALs, as RicalcolaSal does.
                VettoreDatiSal sal = new VettoreDatiSal { PtrLavoro = lav };
                sal.CaricaSalDaFile();
                // a single value read after the load leaves the loaded SALs as they are
                Assert.Equal("31/03/2020", sal.GetDataSal(2).ToStringa);
                // Three entries: index 0 plus SALs 1 and 2; only indices 1 and 2 are read.
                Assert.Equal(3, sal.VettoreSal.Count);
                Assert.Equal("15/03/2020", sal.VettoreSal[1].DataSal.ToStringa);
                Assert.Equal(447.75, sal.VettoreSal[1].ImportoCertificato, 2);
                Assert.Equal(450, sal.VettoreSal[1].ImportoNettoSal, 2);
                Assert.Equal(500, sal.VettoreSal[1].ImportoLordoSal, 2);
                DatiDisplayCalcoloSal display = new DatiDisplayCalcoloSal(lav);
                // One display object is reused for both calls; each recalculation reproduces the
                // stored certificate, and the registrations keep SAL numbers 1 and 2.
                Assert.Equal(447.75, lav.CalcolaSal(1, false, sal.VettoreSal[1].DataSal, display), 2);
                Assert.Equal(258.2, lav.CalcolaSal(2, false, sal.VettoreSal[2].DataSal, display), 2);
                DataTable dt = Registrazioni(lav);
                Assert.Equal(1, Convert.ToInt32(dt.Rows[0]["NumeroSal"]));
                Assert.Equal(2, Convert.ToInt32(dt.Rows[1]["NumeroSal"]));
            });
        }

        [Fact]
        public void DeContabilizzazioniVoci_TogleLeVociECancellaISal()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = LavoroConDueSal();
                // From 16/03: the registration of 20/03 leaves the register and SAL 2 is deleted.
                lav.DeContabilizzazioniVoci(new TsCsDate("16/03/2020"));
                DataTable dt = Registrazioni(lav);
                // The 10/03 registration keeps its register date; the 20/03 one loses it and gets
                // SAL number 999.
                Assert.Equal(new DateTime(2020, 3, 10), dt.Rows[0]["DataRegistro"]);
                Assert.Equal(DBNull.Value, dt.Rows[1]["DataRegistro"]);
                Assert.Equal(999, Convert.ToInt32(dt.Rows[1]["NumeroSal"]));
                Assert.Equal(1, lav.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal());
                Assert.Equal("15/03/2020", lav.PtrFileDatiGeneraliLavoro.GetDataUltimoSal().ToStringa);
                // Only the 10/03 registration's 500 stays in the register.
                Assert.Equal(500, TotaleRegistroLibretto(lav));
                string s1 = "", s2 = "", s3 = "";
                // An empty first field shows SAL 2's stored data are gone.
                lav.PtrFileDatiGeneraliLavoro.GetDatiSal(2, ref s1, ref s2, ref s3);
                Assert.Equal("", s1);

                // A registration carried again after un-accounting is open (999) and goes to the next SAL.
                Assert.Equal(258.2, DatiDiProva.ContabilizzaSal(lav, 2, "31/03/2020"), 2);
                Assert.Equal(2, Convert.ToInt32(Registrazioni(lav).Rows[1]["NumeroSal"]));
            });
        }

        [Fact]
        public void SalProvvisori_EsclusiDalCalcoloEAzzeratiDallaDecontabilizzazione()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = LavoroConDueSal();
                // The provisional SAL page: SAL 1 marked provisional, as btnApplicaModifiche_Click stores it.
                VettoreDatiSal sal = new VettoreDatiSal { PtrLavoro = lav };
                sal.CaricaSalDaFile();
                // The flag is set in the SAL vector and stored, the provisional count is set to 1,
                // and AggiornaRegistrazioniSalProvvisori(1) then marks the registrations of SAL 1:
                // row 0 gets flag 1, row 1 keeps 0.
                sal.VettoreSal[1].SalProvvisorio = true;
                sal.MemorizzaDati();
                lav.PtrFileDatiGeneraliLavoro.SetNumeroSalProvvisori(1);
                lav.AggiornaRegistrazioniSalProvvisori(1);

                DataTable dt = Registrazioni(lav);
                Assert.Equal(1, Convert.ToInt32(dt.Rows[0]["SalProvvisorio"]));
                Assert.Equal(0, Convert.ToInt32(dt.Rows[1]["SalProvvisorio"]));
                VettoreDatiSal riletti = new VettoreDatiSal { PtrLavoro = lav };
                riletti.CaricaSalDaFile();
                Assert.True(riletti.VettoreSal[1].SalProvvisorio);
                Assert.False(riletti.VettoreSal[2].SalProvvisorio);
                // Provisional registrations stay out of a SAL's amounts.
                DatiDisplayCalcoloSal display = new DatiDisplayCalcoloSal(lav);
                lav.CalcolaSal(2, false, new TsCsDate("31/03/2020"), display);
                // Only the 20/03 registration (4 × 100 = 400) counts as gross; the provisional
                // 10/03 one stays out.
                Assert.Equal(400, display.VettoreDisplayCalcoloSal[13].Importo2);

                // Un-accounting everything clears the provisional flag and lowers the provisional count.
                lav.DeContabilizzazioniVoci(new TsCsDate("01/03/2020"));
                dt = Registrazioni(lav);
                Assert.Equal(0, Convert.ToInt32(dt.Rows[0]["SalProvvisorio"]));
                Assert.Equal(0, lav.PtrFileDatiGeneraliLavoro.GetNumeroSalProvvisori());
                Assert.Equal(0, lav.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal());
                Assert.Equal(0, TotaleRegistroLibretto(lav));
            });
        }

        /// <summary>
        /// A job due on 01/03/2020 with a suspension from 04/01 to 14/01 (10 days, reducing coefficient 0.5) and an extension of 5 days granted
        /// on 01/02, stored as the suspension dialog's FormToFile stores them (padded with empty rows); contract of 100000 with a penalty of
        /// 0.1% a day.
        /// </summary>
        private static Lavoro LavoroConSospensione()
        {
            Lavoro lav = LavoroConArticolo();
            lav.PtrFileDatiGeneraliLavoro.SetDataScadenzaLavori(new TsCsDate("01/03/2020"));
            lav.PtrFileDatiGeneraliLavoro.SetImportoContratto(100000);
            lav.PtrFileDatiGeneraliLavoro.SetPercentualePenale(0.1);
            VettoreDataSospensioneRipresaLavori sosp = new VettoreDataSospensioneRipresaLavori { PtrFileDatiGeneraliLavoro = lav.PtrFileDatiGeneraliLavoro };
            sosp.DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori { DataSospensioneLavori = new TsCsDate("04/01/2020"), DataRipresaLavori = new TsCsDate("14/01/2020"), NumeroGiorniSospesi = 10, CoefficienteRiduttivo = 0.5 });
            while (sosp.DatiSospRipre.Count <= DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE) sosp.DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
            sosp.MemorizzaDateSospensioneRipresaLavori();
            VettoreProroghe pro = new VettoreProroghe { PtrFileDatiGeneraliLavoro = lav.PtrFileDatiGeneraliLavoro };
            // An extension row carries only the grant date and days; its resumption date stays
            // empty, as the read-back test checks.
            pro.DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori { DataSospensioneLavori = new TsCsDate("01/02/2020"), NumeroGiorniSospesi = 5 });
            while (pro.DatiSospRipre.Count <= DefinizioniGenerali.NUMERO_MAX_PROROGHE) pro.DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
            pro.MemorizzaProroghe();
            return lav;
        }

        [Fact]
        public void SospensioniRiprese_SpostanoLaFineLavoriDeiGiorniSospesi()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = LavoroConSospensione();
                GestioneDataFineLavori gdfl = new GestioneDataFineLavori { PtrFileDatiGeneraliLavoro = lav.PtrFileDatiGeneraliLavoro };
                gdfl.CaricaDati();
                // Read back as the dialog's FileToForm reads them: the stored rows only.
                Assert.Equal(2, gdfl.VectDataSospRipre.DatiSospRipre.Count);
                Assert.Equal("14/01/2020", gdfl.VectDataSospRipre.DatiSospRipre[1].DataRipresaLavori.ToStringa);
                Assert.Equal(10, gdfl.VectDataSospRipre.DatiSospRipre[1].NumeroGiorniSospesi);
                Assert.Equal(0.5, gdfl.VectDataSospRipre.DatiSospRipre[1].CoefficienteRiduttivo);
                Assert.Equal(2, gdfl.VectProroghe.DatiSospRipre.Count);
                Assert.Equal("01/02/2020", gdfl.VectProroghe.DatiSospRipre[1].DataSospensioneLavori.ToStringa);
                Assert.True(gdfl.VectProroghe.DatiSospRipre[1].DataRipresaLavori.IsEmpty());
                Assert.Equal(5, gdfl.VectProroghe.DatiSospRipre[1].NumeroGiorniSospesi);
                // A suspension counts once resumed, an extension from the day it is granted.
                Assert.Equal("01/03/2020", gdfl.GetDataFineLavori(new TsCsDate("10/01/2020")).ToStringa);
                Assert.Equal(0, gdfl.GetNumeroGiorniInPiu(new TsCsDate("10/01/2020")));
                // On 20/01 the 10 suspended days count but the extension of 01/02 does not: 01/03
                // + 10 = 11/03.
                Assert.Equal("11/03/2020", gdfl.GetDataFineLavori(new TsCsDate("20/01/2020")).ToStringa);
                // A far date counts both: 10 + 5 = 15 days, so 01/03 + 15 = 16/03.
                Assert.Equal(15, gdfl.GetNumeroGiorniInPiu(new TsCsDate("31/12/9999")));
                Assert.Equal("16/03/2020", gdfl.GetDataFineLavori(new TsCsDate("31/12/9999")).ToStringa);
                // An empty date gives the unshifted due date, the same as the DataFineLavori
                // property.
                Assert.Equal("01/03/2020", gdfl.GetDataFineLavori(new TsCsDate()).ToStringa);
                Assert.Equal("01/03/2020", gdfl.DataFineLavori.ToStringa);
            });
        }

        [Fact]
        public void CalcoloPenale_GiorniDiRitardoOltreLaFineProrogata()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = LavoroConSospensione();
                // Calcola is run again after each setter below, and its results change with the
                // stored general data.
                CalcoloPenale pen = new CalcoloPenale { NumeroCifreDecimaliValuta = 2, PtrFileDatiGeneraliLavoro = lav.PtrFileDatiGeneraliLavoro };
                // Not finished yet: late only once the check date passes the extended end plus its days.
                lav.PtrFileDatiGeneraliLavoro.SetDataUltimazioneEffettivaLavoriConProroga(new TsCsDate("20/03/2020"));
                lav.PtrFileDatiGeneraliLavoro.SetGiorniProrogaFineEffettivaLavori(5);
                lav.PtrFileDatiGeneraliLavoro.SetDataVerificaProroga(new TsCsDate("25/03/2020"));
                pen.Calcola();
                Assert.Equal(0, pen.NumeroGiorniRitardo);
                lav.PtrFileDatiGeneraliLavoro.SetDataVerificaProroga(new TsCsDate("31/03/2020"));
                pen.Calcola();
                // 15 days, the span from 16/03 to 31/03; 0.1% of 100000 is 100 a day, so 1500.
                Assert.Equal(15, pen.NumeroGiorniRitardo);
                Assert.Equal(1500, pen.ImportoTotalePenale);

                // Finished 5 days after 16/03 (due date, suspension and extension): 0.1% of 100000 a day.
                lav.PtrFileDatiGeneraliLavoro.SetDataUltimazioneEffettivaLavori(new TsCsDate("21/03/2020"));
                pen.Calcola();
                Assert.Equal(5, pen.NumeroGiorniRitardo);
                Assert.Equal(100, pen.ImportoPenale);
                Assert.Equal(500, pen.ImportoTotalePenale);
                // Without a percentage the daily amount is used as stored; only the total is rounded.
                lav.PtrFileDatiGeneraliLavoro.SetPercentualePenale(0);
                lav.PtrFileDatiGeneraliLavoro.SetImportoPenale(33.333);
                pen.Calcola();
                Assert.Equal(33.333, pen.ImportoPenale);
                // 5 × 33.333 = 166.665, rounded to NumeroCifreDecimaliValuta = 2 decimals gives
                // 166.67.
                Assert.Equal(166.67, pen.ImportoTotalePenale);
                // On time: no delay, the amounts are not recalculated.
                lav.PtrFileDatiGeneraliLavoro.SetDataUltimazioneEffettivaLavori(new TsCsDate("16/03/2020"));
                pen.Calcola();
                Assert.Equal(0, pen.NumeroGiorniRitardo);
                // With no delay ImportoTotalePenale keeps the 166.67 of the previous run.
                Assert.Equal(166.67, pen.ImportoTotalePenale);
            });
        }

        /// <summary>The new-price minutes as the minutes dialog's FormToFile writes its grid: only dated rows, renumbered.</summary>
        private static void RegistraVerbaliNuoviPrezzi(Lavoro lav, params DatiFileDatiVerbaliNewPrezzi[] righe)
        {
            // Connection 0 of the job's own allocator, PtrAllocaDB, not the PtrMagazzino one used
            // for currencies.
            FileDatiVerbaliNewPrezzi fileTab = new FileDatiVerbaliNewPrezzi { PtrConnessioneSQLiteNet4CSharp = lav.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };
            fileTab.QueryDefault();
            lav.VerifyOpen(0);
            fileTab.Delete("");
            int n = 0;
            foreach (DatiFileDatiVerbaliNewPrezzi r in righe)
            {
                // Undated rows are skipped and take no number, so numbering has no gaps: three
                // rows with the middle one undated become 1 and 2.
                if (string.IsNullOrEmpty(r.DataVerbale)) continue;
                // NumeroOrdine is written onto the caller's objects.
                r.NumeroOrdine = ++n;
                fileTab.ScriviRecordAppend(r);
            }
            lav.VerifyClose(0);
            fileTab.DisposeDati();
        }

        [Fact]
        public void VerbaliNuoviPrezzi_SalvatiSoloDatatiERinumerati()
        {
            Lavoro lav = LavoroConArticolo();
            RegistraVerbaliNuoviPrezzi(lav,
                new DatiFileDatiVerbaliNewPrezzi { DataVerbale = "15/02/2020", NumeroRepertorio = "12", ApprovatoCon = "Delibera dell'ente", NumeroPeriziaRiferimento = 1 },
                new DatiFileDatiVerbaliNewPrezzi { NumeroRepertorio = "senza data" },
                new DatiFileDatiVerbaliNewPrezzi { DataVerbale = "20/04/2020", NumeroRepertorio = "30" });

            // Read back as the dialog's FileToForm does.
            FileDatiVerbaliNewPrezzi fileTab = new FileDatiVerbaliNewPrezzi { PtrConnessioneSQLiteNet4CSharp = lav.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };
            fileTab.QueryDefault();
            lav.VerifyOpen(0);
            fileTab.GeneraTabella();
            lav.VerifyOpen(0);
            List<DatiFileDatiVerbaliNewPrezzi> elenco = new List<DatiFileDatiVerbaliNewPrezzi>();
            fileTab.ElencoDati(elenco);
            lav.VerifyClose(0);
            // The undated row is absent and the third input became number 2; its empty
            // ApprovatoCon leaves two spaces and NumeroPeriziaRiferimento reads 0.
            Assert.Equal(new[] { "1 15/02/2020 12 Delibera dell'ente 1", "2 20/04/2020 30  0" },
                elenco.ConvertAll(v => v.NumeroOrdine + " " + v.DataVerbale + " " + v.NumeroRepertorio + " " + v.ApprovatoCon + " " + v.NumeroPeriziaRiferimento));
            DatiFileDatiVerbaliNewPrezzi verb = new DatiFileDatiVerbaliNewPrezzi();
            Assert.True(lav.PtrFileDatiVerbaliNewPrezzi.DatiVerbale(2, verb));
            Assert.Equal("30", verb.NumeroRepertorio);
            // A missing number returns false and leaves verb with an empty DataVerbale, though it
            // held 20/04/2020 from the previous lookup.
            Assert.False(lav.PtrFileDatiVerbaliNewPrezzi.DatiVerbale(3, verb));
            Assert.Equal("", verb.DataVerbale);
        }

        [Fact]
        public void DatiPerStatoFinale_DurcDanniEAccordiBonari()
        {
            // Written as the final-state dialog's FormToFile writes them, read back as its FileToForm reads them.
            Lavoro lav = LavoroConArticolo();
            lav.PtrFileDatiGeneraliLavoro.SetNumeroDoumentoDurcFinale("DURC 77");
            lav.PtrFileDatiGeneraliLavoro.SetDataDocumentoDurcFinale(new TsCsDate("30/04/2020"));
            FileDanniForzaMaggiore danni = new FileDanniForzaMaggiore { PtrConnessioneSQLiteNet4CSharp = lav.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };
            FileAccordoBonario accordi = new FileAccordoBonario { PtrConnessioneSQLiteNet4CSharp = lav.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };
            lav.VerifyOpen(0);
            danni.GeneraTabella();
            accordi.GeneraTabella();
            danni.Delete("");
            danni.ScriviRecordAppend(new DatiFileDanniForzaMaggiore { DataDenuncia = new TsCsDate("05/02/2020"), DataVerbale = new TsCsDate("10/02/2020") });
            // A damage reported and not yet ascertained: no minute date.
            danni.ScriviRecordAppend(new DatiFileDanniForzaMaggiore { DataDenuncia = new TsCsDate("01/03/2020") });
            accordi.Delete("");
            accordi.ScriviRecordAppend(new DatiFileAccordoBonario { Importo = 1500.5, NumeroVerbale = 3, DataVerbale = new TsCsDate("15/03/2020") });
            // An agreement with only an amount: it reads back with NumeroVerbale 0 and an empty
            // date.
            accordi.ScriviRecordAppend(new DatiFileAccordoBonario { Importo = 200 });
            lav.VerifyClose(0);

            Assert.Equal("DURC 77", lav.PtrFileDatiGeneraliLavoro.GetNumeroDoumentoDurcFinale());
            Assert.Equal("30/04/2020", lav.PtrFileDatiGeneraliLavoro.GetDataDocumentoDurcFinale().ToStringa);
            List<DatiFileDanniForzaMaggiore> elencoDanni = new List<DatiFileDanniForzaMaggiore>();
            lav.VerifyOpen(0);
            danni.ElencoDati(elencoDanni);
            List<DatiFileAccordoBonario> elencoAccordi = new List<DatiFileAccordoBonario>();
            accordi.ElencoDati(elencoAccordi);
            lav.VerifyClose(0);
            // The undated damage prints an empty minute date after the space.
            Assert.Equal(new[] { "05/02/2020 10/02/2020", "01/03/2020 " }, elencoDanni.ConvertAll(d => d.DataDenuncia.ToStringa + " " + d.DataVerbale.ToStringa));
            // Amounts are formatted with it-IT, hence 1500,5.
            Assert.Equal(new[] { "1500,5 3 15/03/2020", "200 0 " }, elencoAccordi.ConvertAll(a => a.Importo.ToString(new CultureInfo("it-IT")) + " " + a.NumeroVerbale + " " + a.DataVerbale.ToStringa));
        }
    }
}
