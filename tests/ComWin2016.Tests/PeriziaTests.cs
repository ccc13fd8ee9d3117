/*
 * Tests perizia generation and deletion, the certificato di pagamento print and the saving of the
 * contract's computo, each on a fresh euro job run inside DatiDiProva.InItaliano. Each test builds
 * its job with NuovoLavoro, adds measures through Registra the way the book window saves them,
 * then runs the Calcoli class directly through Esegui, Certificato or Salva. Results are checked
 * in three ways: raw SQL on the job's database through Righe and Tabelle, the computo amount read
 * from a copy of the job's tables through ImportoComputo, and the print's row fields. All helpers
 * share only the Lavoro passed in, so call order inside a test is the order of the job's history.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Libri;
using ComWin2016.Calcoli.Perizia;
using ComWin2016.Calcoli.Stampe.RC;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Files.ABase;
using ComWin2016.GestoreDialoghi.Libri;
using Xunit;

namespace ComWin2016.Tests
{
    /// <summary>
    /// Perizie (GestioneDialogoGestionePerizia), the certificato di pagamento print (GestioneStampaCertificatoPagamento) and
    /// the saving of the contract's computo (Lavoro.SalvataggioComputoAppalto): the Calcoli class each manager runs in its
    /// progress dialog, called as the manager calls it, with no worker.
    /// </summary>
    public class PeriziaTests
    {
        #region Dati del lavoro
        /// <summary>A new job in euro with 2 decimals and the articles A.01 at 10 and A.02 at 25,5.</summary>
        static Lavoro NuovoLavoro()
        {
            // Prices here drive every expected amount below, e.g. 5 units of A.01 give 50 and 4 of
            // A.02 give 102.
            Lavoro lav = DatiDiProva.LavoroConValuta(new DatiFileValute { Codice = "EURO", SiglaDisplay = "€", Decimali = 2 });
            DatiDiProva.Articolo(lav, "A.01", "Voce A.01", "mc", 10.0);
            DatiDiProva.Articolo(lav, "A.02", "Voce A.02", "mc", 25.5);
            return lav;
        }

        /// <summary>A registration (or more measures of one already there) as the book window saves it (libro 0: computo, without date).</summary>
        static void Registra(Lavoro lav, int tipoLibro, string data, string cls, params double[] qta)
        {
            LibroGenerico libro = lav.ElencoLibri[tipoLibro];
            // The computo is book 0 with book number 0; every other book type is written as book
            // number 1.
            DatiRicercaRegistrazione q = new DatiRicercaRegistrazione { TipoLibro = tipoLibro, NumeroLibro = tipoLibro == 0 ? 0 : 1 };
            if (data != null)
                q.Data.Set(data);
            q.Classe.Assign(cls);
            // When no registration matches date and class, the empty one is given the query's
            // book, date and class before measures are added; when one exists, the new measures
            // are appended to it.
            if (!libro.CaricaRegistrazione(q))
            {
                DatiFileCreg d = libro.PtrRegistrazione.PtrDatiGenRegistrazione;
                d.TipoLibro = q.TipoLibro;
                d.NumeroLibro = q.NumeroLibro;
                d.DataMisura = q.Data;
                d.ClasseCorta = q.Classe.ClasseCorta;
                d.ClasseLunga = q.Classe.ClasseLunga;
            }
            List<DatiFileDt5Cla> art = new List<DatiFileDt5Cla>();
            // The price column depends on the book: computo prices for book 0, accounting prices
            // otherwise. The list gets the article's rows, and the price slot 1 of the last row is
            // used.
            lav.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(cls, 0, tipoLibro == 0 ? lav.ColonnaPrezziComputoMetrico : lav.ColonnaPrezziContabilita, art, lav.TipoCalcoloManoOperaScorporata, false);
            // Only the second slot of the price array is taken as the registration's price.
            libro.PtrRegistrazione.SetPrezzoArticolo(art[art.Count - 1].Prezzo[1]);
            foreach (double x in qta)
            {
                // Each quantity becomes its own measure, so Registra(..., 2, 3) yields two
                // measures numbered 1 and 2 in Cdes.
                libro.PtrRegistrazione.PtrElencoMisureRegistrazione.CreaMisuraVuota();
                DatiFileCdes m = libro.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure.Last();
                m.CdeRTF = "misura " + x;
                m.Qta = x;
            }
            // The order of these steps matters: total quantity first, then the amount from it,
            // then the save that writes both.
            libro.PtrRegistrazione.QuantitaTotale();
            libro.CalcolaImportoTotaleRegistrazione();
            libro.SalvaRegistrazione(art);
        }

        /// <summary>The rows of a query on the job's database, each as its values joined by spaces.</summary>
        static string[] Righe(Lavoro lav, string sql)
        {
            DataTable t = new DataTable();
            lav.PtrFileCreg.GetDataAdapterNOTransaction(sql, t);
            // Invariant culture keeps decimals with a dot whatever culture InItaliano sets, so a
            // row reads "A.01 5" or "1 2"; null values become empty strings.
            return t.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))).ToArray();
        }

        static string[] Tabelle(Lavoro lav, string ext)
        {
            // ext goes into a LIKE pattern, where SQLite treats '_' as any single character and
            // compares ASCII case-insensitively. "_Periz0_" therefore matches every PerizNN copy
            // from 01 to 09, and callers upper-case the names before comparing them.
            return Righe(lav, "Select name From sqlite_master Where type='table' And name Like '%" + ext + "' Order By name");
        }

        /// <summary>The computo amount kept in a copy of the job's tables, opened as the forms open it (new Lavoro(ext)).</summary>
        static double ImportoComputo(Lavoro lav, string ext)
        {
            // The copy shares the job's path, so it opens the same database, but it reads the
            // tables with the given suffix, e.g. Creg_Periz01.
            Lavoro copia = new Lavoro(ext) { DatiPathLavoro = lav.DatiPathLavoro };
            copia.AllocaLavoro(false);
            // Fails the test if the suffixed tables were never created or were dropped.
            Assert.True(copia.IsExistsTabelle());
            copia.OpenDataBase();
            // Book 0 is the computo; only the gross amount is returned, and net, safety and labour
            // are ignored.
            copia.PtrFileDatiGeneraliLavoro.LeggiImportiLibri(0, out double lordo, out double netto, out double sicu, out double mOpera);
            copia.CloseDataBase();
            return lordo;
        }

        /// <summary>
        /// Job and perizia number must be set before either call. nSal is only passed to generation
        /// (0 by default, as for a variante), and elimina switches to deletion.
        /// </summary>
        static void Esegui(PeriziaGenerica p, Lavoro lav, int numero, int nSal = 0, bool elimina = false)
        {
            p.PtrLavoro = lav;
            p.NumeroPeriziaDaGenerare = numero;
            if (elimina)
                p.EliminaPerizia();
            else
                p.GeneraNuovaPerizia(nSal);
        }

        #endregion

        #region Perizie
        [Fact]
        public void PeriziaVariante_FotografaIlComputo_EliminazioneLoRipristina()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                // Computo A.01 with measures 2 and 3 gives quantity 5 and amount 5 × 10 = 50, the
                // value both the copy and the origin must hold.
                Registra(lav, 0, null, "A.01", 2, 3);
                lav.PtrFileDatiGeneraliLavoro.RegistraDatiSal(1, "SAL prima", "", "");
                Esegui(new PeriziaVariante(), lav, 1);
                // The perizia count is kept in the job's general data and rises with each
                // generation.
                Assert.Equal(1, lav.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie());
                // The copy's coded records (here SAL 1) are read from its own table, not from the job's.
                lav.PtrFileDatiGeneraliLavoro.RegistraDatiSal(1, "SAL dopo", "", "");
                Lavoro copia = new Lavoro("_Periz01") { DatiPathLavoro = lav.DatiPathLavoro };
                copia.AllocaLavoro(false);
                string s1 = "", s2 = "", s3 = "";
                copia.PtrFileDatiGeneraliLavoro.GetDatiSal(1, ref s1, ref s2, ref s3);
                Assert.Equal("SAL prima", s1);
                // The copy holds one registration with the summed quantity and keeps both measures
                // with their progressive numbers.
                Assert.Equal(new[] { "A.01 5" }, Righe(lav, "Select ClasseBreve, QtaCalcolata From Creg_Periz01"));
                Assert.Equal(new[] { "1 2", "2 3" }, Righe(lav, "Select NProgrMisura, Qta From Cdes_Periz01"));
                Assert.Equal(50, ImportoComputo(lav, "_Periz01"));
                // The first perizia also saves the untouched computo under _Origine.
                Assert.Equal(50, ImportoComputo(lav, "_Origine"));

                // Perizia 2 on a changed computo: its own copy; the origin stays as before the first one.
                Registra(lav, 0, null, "A.02", 4);
                Esegui(new PeriziaVariante(), lav, 2);
                // Sets contract number data on perizia 2, so that deleting it can be checked to
                // clear it.
                lav.PtrFileDatiGeneraliLavoro.SetNumeroContratto("N. 12", 2);
                Assert.Equal(2, lav.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie());
                Assert.Equal(152, ImportoComputo(lav, "_Periz02"));
                // Still only A.01: the origin is written by the first perizia and is not refreshed
                // by later ones.
                Assert.Equal(new[] { "A.01" }, Righe(lav, "Select ClasseBreve From Creg_Origine"));

                // The book window shows a perizia's registrations by moving the job's archives onto its tables.
                lav.RiassegnaEstensioneTabelle(1);
                Assert.Equal("Creg_Periz01", lav.PtrFileCreg.NomeTabella);
                Assert.Contains("from Creg_Periz01", lav.PtrFileCreg.StringaQueryDefault, StringComparison.OrdinalIgnoreCase);
                Assert.Equal("SmDispComputo_Periz01", lav.PtrFileSommeDisposizioneComputo.NomeTabella);
                // -1 puts the job's archives back on the base tables with no suffix.
                lav.RiassegnaEstensioneTabelle(-1);
                Assert.Equal("Creg", lav.PtrFileCreg.NomeTabella);

                // Deleting perizia 2 brings back the computo it saved, renumbered after the job's registrations, with its measures.
                Registra(lav, 0, null, "A.01", 1);
                Esegui(new RipristinaLavoroPerizia(), lav, 2, elimina: true);
                Assert.Equal(1, lav.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie());
                Assert.Equal("", lav.PtrFileDatiGeneraliLavoro.GetNumeroContratto(2));
                // The computo is now perizia 2's copy: A.01 5 and A.02 4, under new registration
                // numbers 3 and 4, while the extra A.01 1 is gone.
                Assert.Equal(new[] { "A.01 5 3", "A.02 4 4" }, Righe(lav, "Select ClasseBreve, QtaCalcolata, NRegistrazione From Creg Where TipoLibro=0 Order By NRegistrazione"));
                Assert.Equal(new[] { "3 2", "3 3", "4 4" }, Righe(lav, "Select NRegistrazione, Qta From Cdes Where TipoLibro=0 Order By NRegistrazione, NProgrMisura"));
                // Only perizia 1's copies remain; all perizia 2 tables were dropped.
                Assert.Equal(new[] { "CDES_PERIZ01", "CREG_PERIZ01", "DATIGENE_PERIZ01", "SMDISPCOMPUTO_PERIZ01", "SMDISPRCL_PERIZ01" }, Tabelle(lav, "_Periz0_").Select(t => t.ToUpper()));

                // Deleting them all (100) goes back to perizia 1 and drops every copy, the origin too.
                Esegui(new RipristinaLavoroPerizia(), lav, 100, elimina: true);
                Assert.Equal(0, lav.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie());
                // Going back to perizia 1 restores the computo it saved, which held only A.01 5.
                Assert.Equal(new[] { "A.01 5" }, Righe(lav, "Select ClasseBreve, QtaCalcolata From Creg Where TipoLibro=0"));
                Assert.Empty(Tabelle(lav, "_Periz0_"));
                Assert.Empty(Tabelle(lav, "_Origine"));
            });
        }

        /// <summary>
        /// A perizia suppletiva rebuilds the computo from the accounted registrations up to its SAL: one registration per
        /// article with all their measures; registrations not in a SAL stay out.
        /// </summary>
        [Fact]
        public void PeriziaSuppletiva_ComputoDaiSalConMisureRiunite()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                // This computo registration is what the suppletiva copies aside into Creg_Periz01
                // before it rebuilds the computo.
                Registra(lav, 0, null, "A.02", 1);
                Registra(lav, 1, "10/03/2020", "A.01", 5);
                Registra(lav, 1, "20/03/2020", "A.01", 4);
                Registra(lav, 1, "20/03/2020", "A.02", 2);
                DatiDiProva.ContabilizzaSal(lav, 1, "31/03/2020", true);
                // Dated after SAL 1 and not accounted, so it must not reach the rebuilt computo.
                Registra(lav, 1, "05/04/2020", "A.01", 7);
                // nSal 1 tells the suppletiva which SAL to rebuild the computo up to.
                Esegui(new PeriziaSuppletiva(), lav, 1, 1);

                Assert.Equal(new[] { "A.02 1" }, Righe(lav, "Select ClasseBreve, QtaCalcolata From Creg_Periz01"));
                // A.01 sums the accounted 5 and 4 into one registration of 9, leaving out the 7 of
                // 05/04. The rebuilt rows carry SAL 999 and book number 0.
                Assert.Equal(new[] { "A.01 9 999 0", "A.02 2 999 0" }, Righe(lav, "Select ClasseBreve, QtaCalcolata, NumeroSal, NumeroLibro From Creg Where TipoLibro=0 Order By ClasseBreve"));
                string[] reg = Righe(lav, "Select NRegistrazione From Creg Where TipoLibro=0 Order By ClasseBreve");
                // Registration numbers come from the query, since renumbering is not fixed.
                // Measures keep their order within each merged registration: A.01 gets 5 then 4.
                Assert.Equal(new[] { reg[0] + " 1 5", reg[0] + " 2 4", reg[1] + " 1 2" }, Righe(lav, "Select NRegistrazione, NProgrMisura, Qta From Cdes Where TipoLibro=0 Order By NRegistrazione, NProgrMisura"));
                Assert.Equal(7, lav.PtrFileDatiGeneraliLavoro.GetNumeroRegistrazioniLavoro());
            });
        }
        #endregion

        #region Certificato di pagamento
        /// <summary>
        /// The print as AvviaStampa runs it: the SAL and its certificate date as the dialog shows them, the city as title,
        /// the accounting price column.
        /// </summary>
        static StampaCertificatoPagamento Certificato(Lavoro lav, int nSal, bool saldo, bool completa)
        {
            VettoreDatiSal sal = new VettoreDatiSal { PtrLavoro = lav };
            // SALs are loaded from the database so that VettoreSal[nSal] has the certificate date
            // that the dialog would show.
            sal.CaricaSalDaFile();
            // StatoFinale selects a final certificate (saldo) instead of an advance one;
            // StampaCompleta is passed through unchanged.
            DatiOpzioniStampa opz = new DatiOpzioniStampa { NumeroSal = nSal, StatoFinale = saldo, TitoloStampa = "Lecce", StampaCompleta = completa };
            opz.DataIniziale.Set(sal.VettoreSal[nSal].DataCertificato);
            opz.ColonnaPrezziStampa = lav.PtrFileDatiGeneraliLavoro.GetColonnaPrezziContabilita();
            StampaCertificatoPagamento st = new StampaCertificatoPagamento { PtrLavoro = lav, OpzioniStampa = opz };
            // Stampa must succeed. The data is disposed before returning, and callers still read
            // the row and certificate lists afterwards.
            Assert.True(st.Stampa());
            st.DisposeDati();
            return st;
        }

        /// <summary>
        /// SAL 2 of a job at -10% with 0.5% withheld and a flat advance of 100 on SAL 2, and a submission act of 500 dated
        /// before the certificate (the one dated after it is not yet in the contract).
        /// </summary>
        [Fact]
        public void CertificatoPagamento_ImportiCertificatiPrecedentiEAttiDiSottomissione()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                FileDatiGeneraliLavoro dg = lav.PtrFileDatiGeneraliLavoro;
                dg.SetPercAuRibAsta(-10);
                dg.SetImportoContratto(10000);
                dg.SetComuneEnteApp("Lecce");
                dg.SetRagSocImpresa("Edil Sud");
                VettoreDatiRitenute rit = new VettoreDatiRitenute { PtrLavoro = lav };
                rit.VettoreRitenute.Add(new DatiRitenuteSal { TrattenutaLeggex100 = 0.5 });
                rit.VettoreRitenute.Add(new DatiRitenuteSal { TrattenutaLeggex100 = 0.5, ImportoForfetarioAnticipazione = 100 });
                rit.MemorizzaRitenute(true);
                VectImportiGeneraliPerizia per = new VectImportiGeneraliPerizia { PtrFileDatiGeneraliLavoro = dg };
                // Only the act dated 20/03 precedes the 31/03 certificate, so the contract becomes
                // 10000 + 500 = 10500; the 300 act is excluded.
                per.DatiPerizia[1].AssegnaDatiPerizie("Perizia in data 20/03/2020", 500, 0, 0, 0);
                per.DatiPerizia[2].AssegnaDatiPerizie("Perizia in data 10/04/2020", 300, 0, 0, 0);
                per.MemorizzaDati();
                Registra(lav, 1, "10/03/2020", "A.01", 50);
                Registra(lav, 1, "20/03/2020", "A.01", 40);
                // SAL 1: 50 × 10 = 500, less 10% = 450, less 0,5% withheld (2,25) = 447,75.
                Assert.Equal(447.75, DatiDiProva.ContabilizzaSal(lav, 1, "15/03/2020", true), 2);
                // SAL 2 covers 90 units: 900 less 10% = 810. Deductions are 4,05 withheld, the 100
                // advance and 447,75 already certified, 551,80 in all, so 810 − 551,80 = 258,20.
                Assert.Equal(258.2, DatiDiProva.ContabilizzaSal(lav, 2, "31/03/2020", true), 2);

                StampaCertificatoPagamento st = Certificato(lav, 2, false, true);
                // The list of issued certificates has 31 slots; only the first is filled, because
                // only SAL 1 precedes SAL 2.
                Assert.Equal(31, st.VectElencoCertificatiEmessi.Count);
                Assert.Equal("1 15/03/2020 447,75", st.VectElencoCertificatiEmessi[0].NumeroCertificato + " " + st.VectElencoCertificatiEmessi[0].DataCertificato + " " + st.VectElencoCertificatiEmessi[0].ImportoCertificato);
                Assert.True(st.VectElencoCertificatiEmessi.Skip(1).All(c => string.IsNullOrEmpty(c.NumeroCertificato) && c.ImportoCertificato == 0));
                RigoCorpoCertificatoPagamentoStimulsoft corpo = st.VectRecordsDatiStampa.Single();
                Assert.Equal("COMUNE DI Lecce", corpo.Comune);
                Assert.Equal("Edil Sud", corpo.Impresa);
                // Runs of spaces are collapsed because the print pads its text fields with spaces.
                Assert.Equal("CERTIFICATO N.O 2 DI PAGAMENTO IN ACCONTO\rDI € 258,20", Regex.Replace(corpo.Certificato, " +", " "));
                Assert.EndsWith("somma di € 10000,00 più € 500,00 per Atti di Sott. per un tot. di € 10500,00\rRisultano dalla contabilità sino ad oggi che l'ammontare dei lavori eseguiti e delle spese fatte ascende a € 810,00 cioè :",
                    Regex.Replace(corpo.Contratto, " +", " "));
                Assert.Contains("l'acconto di € 258,20\r( diconsi duecentocinquantaotto/20 )", Regex.Replace(corpo.Certifica, " +", " "));
                Assert.Equal("Lecce, lì 31/03/2020", corpo.Citta);
                Assert.Equal(new[] { 810, 810, 4.05, 100, 0, 447.75, 551.8, 258.2, 258.2 },
                    new[] { 0, 4, 5, 8, 9, 10, 11, 12, 13 }.Select(i => Math.Round(corpo.Importi[i].Importo, 2)));
                Assert.Equal("Anticipazione", corpo.Importi[8].Descrizione);
            });
        }

        /// <summary>A final certificate with VAT: the heading and the text carry the amount with VAT, the VAT and the total get their slots.</summary>
        [Fact]
        public void CertificatoPagamento_ASaldoConIva()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                lav.PtrFileDatiGeneraliLavoro.SetPercIvaSal(10);
                // 50,05 × 10 = 500,50 with no rebate set; 10% VAT adds 50,05, giving 550,55.
                Registra(lav, 1, "10/03/2020", "A.01", 50.05);
                DatiDiProva.ContabilizzaSal(lav, 1, "15/03/2020", true);
                RigoCorpoCertificatoPagamentoStimulsoft corpo = Certificato(lav, 1, true, false).VectRecordsDatiStampa[0];
                Assert.Equal("CERTIFICATO N.O 1 DI PAGAMENTO A SALDO\rDI € 550,55", Regex.Replace(corpo.Certificato, " +", " "));
                Assert.Equal("che, a termine dell'art. del Capitolato speciale di Appalto, all'Impresa può essere pagato il saldo di € 550,55\r( diconsi cinquecentocinquanta/55 )\r\r",
                    Regex.Replace(corpo.Certifica, " +", " "));
                // Slots 14 and 15 are used only when VAT applies: the VAT and the total with VAT.
                // Slot 10 is 0 because no earlier certificate exists.
                Assert.Equal(new[] { 500.5, 0, 500.5, 500.5, 50.05, 550.55 }, new[] { 4, 10, 12, 13, 14, 15 }.Select(i => Math.Round(corpo.Importi[i].Importo, 2)));
                Assert.Equal("I.V.A. del 10,000 % su € 500,50", Regex.Replace(corpo.Importi[14].Descrizione, " +", " ").Trim());
                Assert.Equal("Totale", corpo.Importi[15].Descrizione);
            });
        }
        #endregion

        #region Computo di appalto
        [Fact]
        public void SalvataggioComputoAppalto_CopiaSostituitaAdOgniSalvataggio()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                Registra(lav, 0, null, "A.01", 2, 3);
                // Each Salva writes the current computo into the _AppOrigine tables, with the
                // measures included.
                new SalvataggioComputoAppalto { PtrLavoro = lav }.Salva();
                Assert.Equal(50, ImportoComputo(lav, "_AppOrigine"));
                Assert.Equal(new[] { "A.01 5" }, Righe(lav, "Select ClasseBreve, QtaCalcolata From Creg_AppOrigine"));
                Assert.Equal(new[] { "2", "3" }, Righe(lav, "Select Qta From Cdes_AppOrigine Order By NProgrMisura"));

                // Saved again after a change: the copy is replaced, not added to.
                Registra(lav, 0, null, "A.02", 4);
                new SalvataggioComputoAppalto { PtrLavoro = lav }.Salva();
                // 50 + 4 × 25,5 = 152; the earlier copy was replaced, not summed in.
                Assert.Equal(152, ImportoComputo(lav, "_AppOrigine"));
                Assert.Equal(new[] { "A.01 5", "A.02 4" }, Righe(lav, "Select ClasseBreve, QtaCalcolata From Creg_AppOrigine Order By ClasseBreve"));
                // Three measures: the two of A.01 and the one of A.02, with no rows left over from
                // the first save.
                Assert.Equal(3, Righe(lav, "Select * From Cdes_AppOrigine").Length);
            });
        }
        #endregion
    }
}
