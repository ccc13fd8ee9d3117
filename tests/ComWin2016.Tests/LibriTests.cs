/*
 * Tests for the job's books, driven the way the book windows and dialogs drive them: each test
 * builds a fresh job, writes price-list articles with Articolo, and records measures with
 * Registra. Registra loads a registration by its key or stamps the key on a new one, takes the
 * article's unit price for the book's price column, evaluates each measure text with TsPvc, totals
 * quantity and amount, then saves. Articolo must run before Registra for the same class, since
 * Registra reads the article's price list entry and indexes its last element. All tests but the
 * last run inside DatiDiProva.InItaliano, and their measure texts use comma decimals, so "1,5*2"
 * counts as 3. The asserts then reload registrations, read the stored book totals, or count rows
 * in the job's tables through Conta.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.ComputoDefinitivo;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.Prezzi;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Libri;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Files.ABase;
using ComWin2016.GestoreDialoghi.Libri;
using ElreDex.Date;
using Xunit;

namespace ComWin2016.Tests
{
    public class LibriTests
    {
        /// <summary>A new job whose price columns are in euro with 2 decimals (the base archives aren't copied here).</summary>
        private static Lavoro NuovoLavoro()
        {
            // Every call makes a separate job, so registration numbers and book totals start from
            // nothing in each test; amounts then round to the 2 decimals set here.
            return DatiDiProva.LavoroConValuta(new DatiFileValute { Codice = "EURO", Nazione = "Europa", SiglaDisplay = "EUR", Decimali = 2 });
        }

        /// <summary>An article of the job's price list, saved as the price-list page saves it.</summary>
        private static void Articolo(Lavoro lav, string cls, double prezzo, double sicurezza = 0, double manoOpera = 0)
        {
            // Reading by class first means a second call for the same class, as the repricing test
            // makes, rewrites that article with the new prices instead of leaving the old ones.
            ArticoloElencoPrezzi art = new ArticoloElencoPrezzi(lav.PtrMagazzino, false);
            art.Leggi(cls);
            art.DescrizioneBreve = "Voce " + cls;
            // The query and RTF descriptions of subdivision 0 get the same plain text.
            art.DatiSuddivisione[0].DescrizioneQRY = art.DatiSuddivisione[0].DescrizioneRTF = "Voce " + cls;
            art.UnitaMisuraPrincipale = "mc";
            // Column 0 is skipped; every other price column gets the same values, so the computo
            // column and the accounting column Registra picks both find the price.
            for (int c = 1; c < art.PrezzoArticoloPrincipale.Count; c++)
            {
                art.PrezzoArticoloPrincipale[c].PrezzoTotale = prezzo;
                art.PrezzoArticoloPrincipale[c].PrezzoSicurezza = sicurezza;
                art.PrezzoArticoloPrincipale[c].PrezzoManoOpera = manoOpera;
                art.PrezzoArticoloPrincipale[c].DecimaliValuta = 2;
            }
            art.Salva();
        }

        /// <summary>
        /// A registration as the book window writes it (CaricaMisureRegistrazione, the measure input, SalvaRegistrazione):
        /// load by key, stamp the key on a new entry, take the article's price, fill the measures through TsPvc, save.
        /// </summary>
        private static RegistrazioneGenerica Registra(Lavoro lav, TipoLibro tipo, int nLibro, DateTime? data, string cls, params string[] misure)
        {
            // Builds the key without an apportionment code and goes on as the overload below.
            return Registra(lav, Chiave(tipo, nLibro, data, cls), misure);
        }

        private static RegistrazioneGenerica Registra(Lavoro lav, DatiRicercaRegistrazione qry, params string[] misure)
        {
            // The book is picked by using the TipoLibro value as the index into ElencoLibri, so
            // COMPUTO is book 0, LIBRETTOMISURE 1, MEZZIOPERA 3, MATERIALI 4 and LISTAFATTURE 6,
            // as the tests use them.
            TipoLibro tipo = (TipoLibro)qry.TipoLibro;
            string cls = qry.Classe.ClasseCorta;
            LibroGenerico libro = lav.ElencoLibri[(int)tipo];
            // When the key already has a registration, it stays loaded and the new measures are
            // appended to its rows; otherwise the in-memory entry is new and takes every key
            // field, with subdivision 0.
            if (!libro.CaricaRegistrazione(qry))
            {
                DatiFileCreg dtg = libro.PtrRegistrazione.PtrDatiGenRegistrazione;
                dtg.TipoLibro = qry.TipoLibro;
                dtg.NumeroLibro = qry.NumeroLibro;
                dtg.DataMisura = qry.Data;
                dtg.CodiceRipartizione1 = qry.CodiceRipartiz1;
                dtg.ClasseCorta = qry.Classe.ClasseCorta;
                dtg.ClasseLunga = qry.Classe.ClasseLunga;
                dtg.Suddivisione1 = 0;
            }
            List<DatiFileDt5Cla> art = new List<DatiFileDt5Cla>();
            // The computo reads the computo price column and every other book reads the accounting
            // column; art is filled here and is also handed to SalvaRegistrazione.
            lav.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(cls, 0, tipo == TipoLibro.COMPUTO ? lav.ColonnaPrezziComputoMetrico : lav.ColonnaPrezziContabilita,
                art, lav.TipoCalcoloManoOperaScorporata, false);
            // The last entry of art gives the price; an empty list would throw, which is why the
            // article has to exist first.
            libro.PtrRegistrazione.SetPrezzoArticolo(art[art.Count - 1].Prezzo[1]);
            ElencoMisureRegistrazione el = libro.PtrRegistrazione.PtrElencoMisureRegistrazione;
            foreach (string m in misure)
            {
                // Each text gets its own new row, even an empty one; the first test shows that
                // rows with empty text are not stored on save.
                el.CreaMisuraVuota();
                TsPvc pvc = new TsPvc();
                pvc.Assign(m);
                el.VettoreMisure[el.VettoreMisure.Count - 1].CdeRTF = m;
                // TsPvc skips a description before the colon, so "Muro nord: 2*3" gives 6.
                el.VettoreMisure[el.VettoreMisure.Count - 1].Qta = pvc.Risultato();
            }
            // Quantity is totalled before the amount is computed, and both come before the save;
            // the stored book totals read by LeggiImportiLibri then include this registration.
            libro.PtrRegistrazione.QuantitaTotale();
            libro.CalcolaImportoTotaleRegistrazione();
            libro.SalvaRegistrazione(art);
            // This is the book's shared registration object, so the next load on the same book
            // replaces its contents.
            return libro.PtrRegistrazione;
        }

        private static DatiRicercaRegistrazione Chiave(TipoLibro tipo, int nLibro, DateTime? data, string cls, string ripa1 = "")
        {
            DatiRicercaRegistrazione qry = new DatiRicercaRegistrazione { TipoLibro = (int)tipo, NumeroLibro = nLibro, CodiceRipartiz1 = ripa1 };
            // Computo keys pass no date, so a computo registration is found by type, class and
            // apportionment alone; a libretto registration on another date is a separate one.
            if (data.HasValue)
                qry.Data.Set(data.Value);
            // Assign fills both ClasseCorta and ClasseLunga, which Registra and the attachment
            // test copy into the registration.
            qry.Classe.Assign(cls);
            return qry;
        }

        /// <summary>A job on one level of apportionments, as its general data page sets it.</summary>
        private static Lavoro LavoroConRipartizioni(params string[] codiciTipo)
        {
            Lavoro lav = NuovoLavoro();
            // The two apportionment settings are written to the general-data file and then loaded
            // into the job, before any apportionment record is added.
            lav.PtrFileDatiGeneraliLavoro.SetUtilizzoRipartizioni(true);
            lav.PtrFileDatiGeneraliLavoro.SetNumeroLivelliRipartizioni(1);
            lav.CaricaDatiGeneraliLavoro();
            foreach (string ct in codiciTipo)
            {
                // Each spec is "code:flag"; the flag becomes ACorpo, so "S1:4" marks S1 as the
                // apportionment the computo definitivo test turns into a lump-sum entry. A spec
                // without a colon throws on v[1].
                string[] v = ct.Split(':');
                lav.PtrFileRipartizioni.ScriviRecordAppend(new DatiFileRipartizioni { LivelloRipartizione = 1, Codice = v[0], DescrizioneQUERY = "Opere " + v[0], DescrizioneRTF = "Opere " + v[0], ACorpo = Convert.ToInt32(v[1]) });
            }
            return lav;
        }

        [Fact]
        public void Computo_RegistrazioneConMisure_SalvataERicaricata_ETotaleLibro()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                Articolo(lav, "A.1", 12.5);
                // Rows give 6, nothing and 3, so 9 at 12.5 = 112.5.
                Registra(lav, TipoLibro.COMPUTO, 0, null, "A.1", "Muro nord: 2*3", "", "1,5*2");

                LibroGenerico libro = lav.ElencoLibri[0];
                Assert.True(libro.CaricaRegistrazione(Chiave(TipoLibro.COMPUTO, 0, null, "A.1")));
                RegistrazioneGenerica reg = libro.PtrRegistrazione;
                // This is the first registration of a new job, so it is numbered 1.
                Assert.Equal(1, reg.PtrDatiGenRegistrazione.NumeroRegistrazione);
                Assert.Equal(9.0, reg.PtrDatiGenRegistrazione.QuantitaCalcolata, 6);
                Assert.Equal(12.5, reg.PtrDatiGenRegistrazione.PrezzoVoce, 6);
                // the empty row is not written; the others are numbered 1..n
                Assert.Equal(new[] { "Muro nord: 2*3", "1,5*2" }, reg.PtrElencoMisureRegistrazione.VettoreMisure.ConvertAll(m => m.CdeRTF));
                // With the empty row dropped, "1,5*2" is stored as row 2.
                Assert.Equal(2, reg.PtrElencoMisureRegistrazione.VettoreMisure[1].Progressivo);

                // Book index 0 is the computo; the gross total stored on save is 112.5.
                lav.PtrFileDatiGeneraliLavoro.LeggiImportiLibri(0, out double lordo, out double netto, out double sicu, out double mOpera);
                Assert.Equal(112.5, lordo, 6);

                // the window's book total: the other registrations from the file plus the one on screen
                Articolo(lav, "A.2", 20);
                // A.2 adds 4 at 20 = 80 as a second computo registration.
                Registra(lav, TipoLibro.COMPUTO, 0, null, "A.2", "4");
                DatiRicercaRegistrazione chiave = Chiave(TipoLibro.COMPUTO, 0, null, "A.1");
                libro.CaricaRegistrazione(chiave);
                List<DatiFileDt5Cla> art = new List<DatiFileDt5Cla>();
                // The price is fetched again here because Registra's art list is not reachable;
                // with one entry, art[0] is also the last.
                lav.PtrMagazzino.PtrFileDt5Cla.DatiArticolo("A.1", 0, lav.ColonnaPrezziComputoMetrico, art, lav.TipoCalcoloManoOperaScorporata);
                libro.PtrRegistrazione.SetPrezzoArticolo(art[0].Prezzo[1]);
                libro.CalcolaImportoTotaleRegistrazione();
                // The other registrations come from the file and the one on screen from memory: 80
                // + 112.5 = 192.5, and the book total is stored as well, as the next read shows.
                libro.CalcolaImportoTotaleLibro(chiave, false);
                Assert.Equal(112.5, libro.PtrRegistrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble, 6);
                Assert.Equal(192.5, libro.GetImportoTotaleLordoLibro(), 6);
                lav.PtrFileDatiGeneraliLavoro.LeggiImportiLibri(0, out lordo, out netto, out sicu, out mOpera);
                Assert.Equal(192.5, lordo, 6);

                // a row emptied of its formula is dropped with its attachment, which doesn't pass to the row taking its number
                libro.CaricaRegistrazione(chiave);
                // Row 0 is "Muro nord: 2*3"; with its text emptied, it is dropped on save even
                // though it now has an attachment.
                libro.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure[0].CdeRTF = "";
                libro.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure[0].ElencoAllegati.Add(new DatiAllegatoRegistrazione { Descrizione = "Foto" });
                libro.SalvaRegistrazione(art);
                Assert.True(libro.CaricaRegistrazione(chiave));
                // Only "1,5*2" is left and it has no attachment, so the photo is not moved onto
                // the row that takes number 1.
                Assert.Equal(new[] { 0 }, libro.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure.ConvertAll(m => m.NumeroTotaleAllegati));
            });
        }
    

        /// <summary>
        /// Counts the rows of any table of the job through the Creg file's adapter, with no
        /// transaction; "1=1" counts them all.
        /// </summary>
        private static int Conta(Lavoro lav, string tabella, string dove)
        {
            DataTable t = new DataTable();
            lav.PtrFileCreg.GetDataAdapterNOTransaction("Select * From " + tabella + " Where " + dove, t);
            return t.Rows.Count;
        }

        [Fact]
        public void LibrettoMisure_ImportoNettoConRibassoESicurezza_EliminazioneRegistrazione()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                // -10 is a 10% discount on the auction.
                lav.PtrFileDatiGeneraliLavoro.SetPercAuRibAsta(-10);
                // Price 100 with safety 10 and labour 20 per unit; two units are measured below.
                Articolo(lav, "B.1", 100, 10, 20);
                DateTime giorno = new DateTime(2026, 3, 2);
                Registra(lav, TipoLibro.LIBRETTOMISURE, 1, giorno, "B.1", "2");

                LibroGenerico libro = lav.ElencoLibri[1];
                // another date of the same book is another registration
                Assert.False(libro.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 1, giorno.AddDays(1), "B.1")));
                Assert.True(libro.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 1, giorno, "B.1")));
                RegistrazioneGenerica reg = libro.PtrRegistrazione;
                // At save, the registration took the job's discount and the article's safety
                // price.
                Assert.Equal(-10.0, reg.PtrDatiGenRegistrazione.AuRibVoce, 6);
                Assert.Equal(10.0, reg.PtrDatiGenRegistrazione.PrezzoSicurezza, 6);
                libro.CalcolaImportoTotaleRegistrazione();
                Assert.Equal(200.0, reg.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble, 6);
                // a new job keeps labour in the discounted part: (100-10)*2 = 180, -10% = 162, + safety 20 = 182
                Assert.Equal(182.0, reg.ImportoTotaleVoce.ImportoNetto.ValoreArrotondatoDouble, 6);
                // labour taken out: (100-10-20)*2 = 140, -10% = 126, + safety 20 = 146
                lav.AumentoRibassoAstaMOperaScorporata = false;
                libro.CalcolaImportoTotaleRegistrazione();
                Assert.Equal(146.0, reg.ImportoTotaleVoce.ImportoNetto.ValoreArrotondatoDouble, 6);
                // A frozen registration keeps its gross amount, but its net is computed as 0.
                reg.CongelaRegistrazione(true);
                libro.CalcolaImportoTotaleRegistrazione();
                Assert.Equal(0.0, reg.ImportoTotaleVoce.ImportoNetto.ValoreArrotondatoDouble);

                // quantities measured against the computo, the registration on screen left out
                Registra(lav, TipoLibro.COMPUTO, 0, null, "B.1", "5");
                Registra(lav, TipoLibro.LIBRETTOMISURE, 2, giorno, "B.1", "1,5");
                // Without the exclusion, the 2 of book 1 would make the accounted quantity 3.5;
                // the computo gives 5.
                libro.ElaboraQuantitaTotaliDiscordanze(Chiave(TipoLibro.LIBRETTOMISURE, 1, giorno, "B.1"), out double qtaComputo, out double qtaContab, true);
                Assert.Equal(5.0, qtaComputo, 6);
                Assert.Equal(1.5, qtaContab, 6);

                libro.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 1, giorno, "B.1"));
                // This deletes the book 1 registration loaded just before, with its measure rows.
                libro.EliminaRegistrazione();
                // The one row of each table left is the book 2 registration.
                Assert.Equal(1, Conta(lav, "Creg", "TipoLibro=1"));
                Assert.Equal(1, Conta(lav, "Cdes", "TipoLibro=1"));
                Assert.False(libro.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 1, giorno, "B.1")));
                lav.PtrFileDatiGeneraliLavoro.LeggiImportiLibri(1, out double lordo, out _, out _, out _);
                // Totals are kept per book type across book numbers, so only book 2 counts: 1.5 ×
                // 100 = 150.
                Assert.Equal(150.0, lordo, 6);
            });
        }

        [Fact]
        public void AltriLibri_MaterialiNelLoroLibro_FattureAPrezzoUnitarioUno()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                Articolo(lav, "M.1", 7);
                DateTime giorno = new DateTime(2026, 9, 1);
                Registra(lav, TipoLibro.MATERIALI, 1, giorno, "M.1", "3");
                // TipoLibro 4 is MATERIALI; the registration is found through ElencoLibri[4] and
                // not through the MEZZIOPERA book.
                Assert.Equal(1, Conta(lav, "Creg", "TipoLibro=4"));
                Assert.True(lav.ElencoLibri[4].CaricaRegistrazione(Chiave(TipoLibro.MATERIALI, 1, giorno, "M.1")));
                Assert.False(lav.ElencoLibri[3].CaricaRegistrazione(Chiave(TipoLibro.MEZZIOPERA, 1, giorno, "M.1")));

                // an invoice has no article: unit price 1, the quantity is the amount, registered on its date
                Registra(lav, TipoLibro.LISTAFATTURE, 1, giorno, "", "Fattura 12: 1250,40", "Fattura 13: 100");
                LibroGenerico fatture = lav.ElencoLibri[6];
                Assert.True(fatture.CaricaRegistrazione(Chiave(TipoLibro.LISTAFATTURE, 1, giorno, "")));
                DatiFileCreg dtg = fatture.PtrRegistrazione.PtrDatiGenRegistrazione;
                Assert.Equal(1.0, dtg.PrezzoVoce, 6);
                Assert.Equal(1350.4, dtg.QuantitaCalcolata, 6);
                // The invoice date is also stored as the register date.
                Assert.Equal(giorno, dtg.DataRegistro.ToDateTime);
                Assert.Equal(2, fatture.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure.Count);
                lav.PtrFileDatiGeneraliLavoro.LeggiImportiLibri(6, out double lordo, out _, out _, out _);
                Assert.Equal(1350.4, lordo, 6);
            });
        }

        [Fact]
        public void CopiaComputoInLibretto_NuoveRegistrazioni_PoiAccodaMisure()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                Articolo(lav, "A.1", 10);
                Articolo(lav, "A.2", 20);
                // A.1 has one row and A.2 has two, so the computo has 3 measure rows in all.
                Registra(lav, TipoLibro.COMPUTO, 0, null, "A.1", "3");
                Registra(lav, TipoLibro.COMPUTO, 0, null, "A.2", "4", "5");
                TsCsDate dt = new TsCsDate();
                dt.Set(new DateTime(2026, 4, 1));

                // A standalone LibroGenerico on the job drives the copy; the copies are then read
                // back through the job's libretto book.
                LibroGenerico lbr = new LibroGenerico(lav);
                DatiOpzioniStampa opz = new DatiOpzioniStampa { TipoLibroStampa = TipoLibro.COMPUTO };
                // Returns 0 here; the computo registrations go to libretto book 2 at the given
                // date, so the job count goes from 2 to 4.
                Assert.Equal(0, lbr.CopiaRegistrazioniDaComputoALibro(opz, true, 2, dt, lav));
                Assert.Equal(4, lav.PtrFileDatiGeneraliLavoro.GetNumeroRegistrazioniLavoro());
                LibroGenerico lm = lav.ElencoLibri[1];
                Assert.True(lm.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 2, dt.ToDateTime, "A.2")));
                // A.2 arrives with both rows, 4 + 5 = 9.
                Assert.Equal(2, lm.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure.Count);
                Assert.Equal(9.0, lm.PtrRegistrazione.PtrDatiGenRegistrazione.QuantitaCalcolata, 6);

                // copied again: the measures join those already in the book, no new registration
                opz = new DatiOpzioniStampa { TipoLibroStampa = TipoLibro.COMPUTO };
                // The same copy again finds A.2 already in book 2 at that date, so its rows are
                // appended and renumbered 1..4 and the quantity doubles to 18.
                Assert.Equal(0, lbr.CopiaRegistrazioniDaComputoALibro(opz, true, 2, dt, lav));
                Assert.Equal(4, lav.PtrFileDatiGeneraliLavoro.GetNumeroRegistrazioniLavoro());
                Assert.True(lm.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 2, dt.ToDateTime, "A.2")));
                Assert.Equal(new[] { 1, 2, 3, 4 }, lm.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure.ConvertAll(m => m.Progressivo));
                Assert.Equal(18.0, lm.PtrRegistrazione.PtrDatiGenRegistrazione.QuantitaCalcolata, 6);
                // the computo itself is untouched
                Assert.Equal(2, Conta(lav, "Creg", "TipoLibro=0"));
                // Computo registrations are numbers 1 and 2, and they still own the 3 rows they
                // had.
                Assert.Equal(3, Conta(lav, "Cdes", "NRegistrazione<=2"));

                // into the computo of another job: new entries whose measures are of the computo
                Lavoro altro = NuovoLavoro();
                // The source job is given by its path data; the target gets 2 computo
                // registrations holding the same 3 rows.
                Assert.Equal(0, new LibroGenerico(altro).CopiaRegistrazioniComputoDaAltroLavoro(new DatiOpzioniStampa { TipoLibroStampa = TipoLibro.COMPUTO }, true, lav.DatiPathLavoro));
                Assert.Equal(2, Conta(altro, "Creg", "TipoLibro=0"));
                Assert.Equal(3, Conta(altro, "Cdes", "TipoLibro=0"));
            });
        }

        [Fact]
        public void RicalcoloPrezziRibassoESicurezza_SoloVociNonInSalChiuso()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                lav.PtrFileDatiGeneraliLavoro.SetPercAuRibAsta(-10);
                Articolo(lav, "C.1", 50, 5, 0);
                DateTime g1 = new DateTime(2026, 5, 4), g2 = new DateTime(2026, 5, 5);
                // A computo entry and two libretto entries on two dates, all at price 50, safety 5
                // and discount -10.
                Registra(lav, TipoLibro.COMPUTO, 0, null, "C.1", "1");
                Registra(lav, TipoLibro.LIBRETTOMISURE, 1, g1, "C.1", "1");
                Registra(lav, TipoLibro.LIBRETTOMISURE, 1, g2, "C.1", "1");
                // the first measure is in closed SAL 1
                lav.PtrFileCreg.EseguiSQL("Update Creg Set NumeroSal=1 Where DataMisura='2026-05-04'");

                // The price list now says 60 with safety 8, and the job discount becomes -20.
                Articolo(lav, "C.1", 60, 8, 0);
                lav.PtrFileDatiGeneraliLavoro.SetPercAuRibAsta(-20);
                // With false, the closed-SAL entry keeps -10 and only the open one takes -20; the
                // call with true below reaches the closed one too.
                lav.AggiornaAumentoRibassoAsta(false);
                lav.AggiornaSicurezza(false);
                // Reads one column of the first row matching the condition; it throws if no row
                // matches.
                Func<string, string, double> campo = (dove, col) =>
                {
                    DataTable t = new DataTable();
                    lav.PtrFileCreg.GetDataAdapterNOTransaction("Select " + col + " From Creg Where " + dove, t);
                    return Convert.ToDouble(t.Rows[0][0]);
                };
                Assert.Equal(-10.0, campo("DataMisura='2026-05-04'", "AuRibVoce"), 6);
                Assert.Equal(-20.0, campo("DataMisura='2026-05-05'", "AuRibVoce"), 6);
                // Computo registrations carry no discount, even after the update.
                Assert.Equal(0.0, campo("TipoLibro=0", "AuRibVoce"), 6);
                // safety only: the unit price stays, the safety price follows the price list
                Assert.Equal(50.0, campo("DataMisura='2026-05-05'", "PrezzoVoce"), 6);
                Assert.Equal(8.0, campo("DataMisura='2026-05-05'", "PrzSicurezza"), 6);
                Assert.Equal(5.0, campo("DataMisura='2026-05-04'", "PrzSicurezza"), 6);
                // The computo entry takes the new safety price, since it is not in a closed SAL.
                Assert.Equal(8.0, campo("TipoLibro=0", "PrzSicurezza"), 6);

                // forced: every registration, closed SAL included, takes the new prices
                lav.AggiornaPrezziUnitariForzatoRegistrazioni(false);
                // The forced update reaches the closed-SAL entry and the computo as well.
                Assert.Equal(60.0, campo("DataMisura='2026-05-04'", "PrezzoVoce"), 6);
                Assert.Equal(60.0, campo("TipoLibro=0", "PrezzoVoce"), 6);
                lav.AggiornaAumentoRibassoAsta(true);
                Assert.Equal(-20.0, campo("DataMisura='2026-05-04'", "AuRibVoce"), 6);
            });
        }

        [Fact]
        public void CambioLibroEData_SpostaRegistrazione_OUnisceAQuellaEsistente()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                Articolo(lav, "D.1", 10);
                DateTime g1 = new DateTime(2026, 6, 1), g2 = new DateTime(2026, 6, 8);
                Registra(lav, TipoLibro.LIBRETTOMISURE, 1, g1, "D.1", "2");
                Registra(lav, TipoLibro.LIBRETTOMISURE, 1, g2, "D.1", "3");

                // to book 2: the registration moves with its measures
                lav.CambiaDatiGeneraliLavoro(new List<DatiRicercaRegistrazione> { Chiave(TipoLibro.LIBRETTOMISURE, 1, g1, "D.1"), Chiave(TipoLibro.LIBRETTOMISURE, 2, g1, "D.1") });
                LibroGenerico lm = lav.ElencoLibri[1];
                Assert.False(lm.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 1, g1, "D.1")));
                Assert.True(lm.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 2, g1, "D.1")));
                // The measure row moved with the registration.
                Assert.Equal("2", lm.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure[0].CdeRTF);

                // onto the date of an existing registration: the measures join it, the moved one is gone
                lav.CambiaDatiGeneraliLavoro(new List<DatiRicercaRegistrazione> { Chiave(TipoLibro.LIBRETTOMISURE, 2, g1, "D.1"), Chiave(TipoLibro.LIBRETTOMISURE, 1, g2, "D.1") });
                Assert.False(lm.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 2, g1, "D.1")));
                Assert.True(lm.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 1, g2, "D.1")));
                // The existing rows come first and the moved ones after them: 3 + 2 = 5 in a
                // single registration.
                Assert.Equal(new[] { "3", "2" }, lm.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure.ConvertAll(m => m.CdeRTF));
                Assert.Equal(5.0, lm.PtrRegistrazione.PtrDatiGenRegistrazione.QuantitaCalcolata, 6);
                Assert.Equal(1, Conta(lav, "Creg", "TipoLibro=1"));
            });
        }

        [Fact]
        public void AllegatiDelleMisure_SalvatiRilettiEliminati()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                Articolo(lav, "E.1", 10);
                LibroGenerico libro = lav.ElencoLibri[0];
                // No registration exists yet, so this leaves a new one whose key fields are set by
                // hand below; no price is looked up.
                libro.CaricaRegistrazione(Chiave(TipoLibro.COMPUTO, 0, null, "E.1"));
                DatiFileCreg dtg = libro.PtrRegistrazione.PtrDatiGenRegistrazione;
                dtg.TipoLibro = 0;
                dtg.ClasseCorta = "E.1";
                dtg.ClasseLunga = Chiave(TipoLibro.COMPUTO, 0, null, "E.1").Classe.ClasseLunga;
                ElencoMisureRegistrazione el = libro.PtrRegistrazione.PtrElencoMisureRegistrazione;
                el.CreaMisuraVuota();
                el.CreaMisuraVuota();
                el.VettoreMisure[0].CdeRTF = "1";
                el.VettoreMisure[1].CdeRTF = "2";
                foreach (string d in new[] { "Pianta", "Sezione" })
                    el.VettoreMisure[1].ElencoAllegati.Add(new DatiAllegatoRegistrazione { Descrizione = d, NomeFileAllegato = "Allegati\\" + d + ".jpg" });
                // An empty article list is enough to store measures and attachments.
                libro.SalvaRegistrazione(new List<DatiFileDt5Cla>());

                Assert.True(libro.CaricaRegistrazione(Chiave(TipoLibro.COMPUTO, 0, null, "E.1")));
                el = libro.PtrRegistrazione.PtrElencoMisureRegistrazione;
                Assert.Equal(0, el.VettoreMisure[0].NumeroTotaleAllegati);
                Assert.Equal(new[] { "Pianta", "Sezione" }, el.VettoreMisure[1].ElencoAllegati.ConvertAll(a => a.Descrizione));
                // Attachments are numbered 1..n within their row.
                Assert.Equal(2, el.VettoreMisure[1].ElencoAllegati[1].NumeroProgressivo);

                // one attachment removed: the stored one beyond the list goes too
                el.VettoreMisure[1].ElencoAllegati.RemoveAt(0);
                libro.SalvaRegistrazione(new List<DatiFileDt5Cla>());
                libro.CaricaRegistrazione(Chiave(TipoLibro.COMPUTO, 0, null, "E.1"));
                Assert.Equal(new[] { "Sezione" }, libro.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure[1].ElencoAllegati.ConvertAll(a => a.Descrizione));

                // Deleting the registration empties the Allegati table too.
                libro.EliminaRegistrazione();
                Assert.Equal(0, Conta(lav, "Allegati", "1=1"));
            });
        }

        [Fact]
        public void FormulaPrecalcolata_VariabiliSottoformuleDescrizioneEPesoFerro()
        {
            DatiDiProva.InItaliano(() =>
            {
                // FormulaPrecalcolata1 is worked out first and its value fills V1; then Formula is
                // evaluated.
                DatiFileFormulePrecalcolate01 f1 = new DatiFileFormulePrecalcolate01 { Codice = "MURO", FormulaPrecalcolata1 = "L*H", Formula = "N*V1" };
                DatiFileFormulePrecalcolate02 f2 = new DatiFileFormulePrecalcolate02();
                f2.AssegnaDatiNullivettore();
                // Slot 0 is the description variable, and its value "Muro est" becomes the text
                // before the colon.
                string[] nomi = { "DE", "L", "H", "N" };
                List<RigoFormulaPrecalcolata> valori = new List<RigoFormulaPrecalcolata>();
                for (int i = 0; i < nomi.Length; i++)
                {
                    f2.NomeVariabile[i] = f2.DescrizioneVariabile[i] = nomi[i];
                    valori.Add(new RigoFormulaPrecalcolata { Campo = nomi[i], Valore = new[] { "Muro est", "2,5", "3,25", "2" }[i] });
                }
                // Slot 9 names the result of the first precomputed formula.
                f2.NomeVariabile[9] = "V1";
                // 2 is the number of decimals the intermediate value is rounded to.
                ElaborazioneFormulaPrecalcolata el = new ElaborazioneFormulaPrecalcolata(f1, f2, 2, valori);
                el.Elabora();
                // L*H = 8.125 -> 8.13 at 2 decimals, then N*V1
                Assert.Equal("Muro est:2*8.13", el.Formula);
                Assert.Equal(16.26, el.Risultato, 6);
                // the formula becomes the text of a measure; TsPvc reads past the description
                TsPvc pvc = new TsPvc();
                pvc.Assign(el.Formula);
                // The text evaluates to the same value, so it can serve as a measure row.
                Assert.Equal(el.Risultato, pvc.Risultato(), 6);

                // PF is the weight per metre of the bar whose diameter is its value
                f1 = new DatiFileFormulePrecalcolate01 { Codice = "FERRO", Formula = "PF*L" };
                // f2 and valori are reused: slot 0 is now PF with value "10", and L keeps 2,5.
                f2.NomeVariabile[0] = "PF";
                valori[0].Valore = "10";
                el = new ElaborazioneFormulaPrecalcolata(f1, f2, 3, valori);
                el.Elabora();
                // At 3 decimals, PF for a 10 bar times 2.5 gives 1.543.
                Assert.Equal(1.543, el.Risultato, 6);
            });
        }

        [Fact]
        public void SommeADisposizione_ContabilitaEComputo_SalvateRilette_UltimoRigoIva()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                Articolo(lav, "A.1", 100);
                // 10 units at 100 make 1000 of works for the sums to refer to.
                Registra(lav, TipoLibro.COMPUTO, 0, null, "A.1", "10");
                // the computo sums dialog saves the title with a zero VAT percentage
                lav.PtrFileDatiGeneraliLavoro.SetTitoloSommeDisposizione("Somme a disposizione", 0);
                // as the two sums dialogs save: the whole file rewritten
                foreach (FileSommeDisposizione02 file in new[] { lav.PtrFileSommeDisposizioneRcl, lav.PtrFileSommeDisposizioneComputo })
                {
                    // Delete("") empties the file before three rows numbered 1..3 are appended, so
                    // both files end up holding the same rows.
                    file.Delete("");
                    int n = 0;
                    foreach (var r in new[] { Tuple.Create("Spese tecniche", 120.0), Tuple.Create("Imprevisti", 30.5), Tuple.Create("IVA e altre", 40.0) })
                        file.ScriviRecordAppend(new DatiFileSommeDisposizione { NProgressivo = ++n, CodiceCampo = "C3", Descrizione = r.Item1, Importo3 = r.Item2 });
                }
                List<DatiFileSommeDisposizione> computo = new List<DatiFileSommeDisposizione>();
                lav.PtrFileSommeDisposizioneComputo.GetDati("", computo);
                Assert.Equal(new[] { 120.0, 30.5, 40.0 }, computo.ConvertAll(d => d.Importo3));

                VettoreSommeDisposizione somme = new VettoreSommeDisposizione { PtrLavoro = lav };
                somme.CaricaSommeDaFile();
                Assert.Equal("Somme a disposizione", somme.TitoloSomme);
                Assert.Equal(0.0, somme.PercentualeIva, 6);
                // TotaleLavori is the computo's 1000.
                Assert.Equal(1000.0, somme.TotaleLavori, 6);
                Assert.Equal(new[] { "Spese tecniche", "Imprevisti", "IVA e altre" }, somme.ConvertAll(r => r.Descrizione));
                // recalculated as the forms do: the last row takes the VAT worked out on the rows and on the works
                somme.Ricalcola();
                Assert.Equal(30.5, somme[1].ImportoRigo.ValoreArrotondatoDouble, 6);
                Assert.Equal(0.0, somme[2].ImportoRigo.ValoreArrotondatoDouble, 6);
                Assert.Equal(150.5, somme.GetImportoTotaleSomme(), 6);
            });
        }

        [Fact]
        public void SommeADisposizioneComputo_ImportiLavoriSicurezzaManoOperaERibasso()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                // 2 units at 100, with 8 safety and 30 labour per unit.
                Articolo(lav, "A.1", 100, 8, 30);
                Registra(lav, TipoLibro.COMPUTO, 0, null, "A.1", "2");
                lav.PtrFileDatiGeneraliLavoro.SetPercAuRibAsta(-10);

                // as the computo sums dialog starts
                CalcoloImportiComputoSicurezza calcolo = new CalcoloImportiComputoSicurezza { PtrLavoro = lav };
                // The computo totals are split from the registrations and also stored, as
                // GetTotaliComputoNettoSicurezza shows below.
                calcolo.Elabora(true, true, false);
                // 200 gross: 16 safety, 60 labour, 124 the rest
                Assert.Equal(124.0, calcolo.TotaleAMisura, 6);
                Assert.Equal(16.0, calcolo.TotaleSicurezzaAMisura, 6);
                Assert.Equal(60.0, calcolo.TotaleManoOperaAMisura, 6);
                GruppoImporti g = calcolo.VectElencoImporti[0];
                // labour stays in the discounted part: (124+60) -10% = 165.6, + safety = 181.6
                Assert.Equal(-18.4, g.ImportoAuRibAsta, 6);
                Assert.Equal(181.6, g.TotaleLavoriDaAppaltare, 6);
                double netto = 0, sicurezza = 0, manoOpera = 0;
                // Returns true once Elabora has stored the totals: net 124, safety 16, labour 60.
                Assert.True(lav.PtrFileDatiGeneraliLavoro.GetTotaliComputoNettoSicurezza(121, ref netto, ref sicurezza, ref manoOpera));
                Assert.Equal(new[] { 124.0, 16.0, 60.0 }, new[] { netto, sicurezza, manoOpera });

                // labour out of the discount: 124 -10% = 111.6, + safety and labour = 187.6
                lav.PtrFileDatiGeneraliLavoro.SetAuRibAstaManoOperaScorporata(false);
                calcolo.Elabora(true, true, false);
                Assert.Equal(187.6, calcolo.VectElencoImporti[0].TotaleLavoriDaAppaltare, 6);
            });
        }

        [Fact]
        public void ModificaCodiciRipartizione_UnisceLeRegistrazioniConLoStessoCodice()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = LavoroConRipartizioni("R1:0", "R2:0");
                Articolo(lav, "A.1", 10);
                // The same article on R1 with 2, and on R2 with 3 + 4 = 7.
                Registra(lav, Chiave(TipoLibro.COMPUTO, 0, null, "A.1", "R1"), "2");
                Registra(lav, Chiave(TipoLibro.COMPUTO, 0, null, "A.1", "R2"), "3", "4");

                // the rows as the dialog lists them, then R2 changed into R1
                DataTable records = new DataTable();
                // The invariant locale keeps the DataTable independent of the Italian culture the
                // test runs in.
                records.Locale = CultureInfo.InvariantCulture;
                lav.PtrFileCreg.GetDataAdapterNOTransaction(lav.PtrFileCreg.QueryModificaCodiciRipartizioni(-1, false), records);
                List<RigoDatiModificaCodiceRipartizioni> righe = new List<RigoDatiModificaCodiceRipartizioni>();
                // Each row keeps its key fields; only code R2 is changed to R1, as an edit in the
                // dialog would do.
                foreach (DataRow row in records.Rows)
                    righe.Add(new RigoDatiModificaCodiceRipartizioni
                    {
                        NumeroRegistrazione = Convert.ToInt32(row["NRegistrazione"]), TipoLibro = Convert.ToInt32(row["TipoLibro"]),
                        NumeroLibro = Convert.ToInt32(row["NumeroLibro"]), ClasseArticolo = row["ClasseBreve"].ToString(),
                        ClasseArticoloLunga = row["ClasseLunga"].ToString(), NSuddivisioneArticolo = Convert.ToInt32(row["Suddivisione1"]),
                        CodiceRipa1 = row["Ripartizione1"].ToString() == "R2" ? "R1" : row["Ripartizione1"].ToString(),
                        CodiceRipa2 = row["Ripartizione2"].ToString(), CodiceRipa3 = row["Ripartizione3"].ToString()
                    });
                // Registrations that now share the key are merged into one: 2 + 3 + 4 = 9, rows
                // renumbered 1..3.
                new LibroGenerico(lav).CompattaRegistrazioni(righe, records);

                Assert.Equal(1, Conta(lav, "Creg", "1=1"));
                Assert.Equal(0, Conta(lav, "Creg", "Ripartizione1='R2'"));
                LibroGenerico libro = lav.ElencoLibri[0];
                Assert.True(libro.CaricaRegistrazione(Chiave(TipoLibro.COMPUTO, 0, null, "A.1", "R1")));
                Assert.Equal(9.0, libro.PtrRegistrazione.PtrDatiGenRegistrazione.QuantitaCalcolata, 6);
                Assert.Equal(new[] { 1, 2, 3 }, libro.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure.ConvertAll(m => m.Progressivo));
            });
        }

        [Fact]
        public void ComputoDefinitivo_VociDiSicurezzaInUnaVoceACorpo_ConCopiaDelComputo()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = LavoroConRipartizioni("R1:0", "S1:4");
                Articolo(lav, "A.1", 10);
                Articolo(lav, "A.2", 20);
                // R1 holds A.1 at 20; S1 holds A.1 at 30 and A.2 at 30.
                Registra(lav, Chiave(TipoLibro.COMPUTO, 0, null, "A.1", "R1"), "2");
                Registra(lav, Chiave(TipoLibro.COMPUTO, 0, null, "A.1", "S1"), "3");
                Registra(lav, Chiave(TipoLibro.COMPUTO, 0, null, "A.2", "S1"), "1,5");

                // as the dialog starts it, without merging the descriptions
                CreaComputoDefinitivo crea = new CreaComputoDefinitivoSicurezza { PtrLavoro = lav, PrefissoClasse = "", TipoElaborazione = 1 };
                crea.Elabora();

                // The three computo registrations are first copied to their own table, named with
                // the computo-safety extension.
                Assert.Equal(3, Conta(lav, new FileCreg("_" + EstensioneNomeTabella.EXT_1COMPUTOSICUREZZA).NomeTabella, "TipoLibro=0"));
                Assert.Equal(2, Conta(lav, "Creg", "1=1"));
                // The R1 registration is left as it was.
                Assert.Equal(1, Conta(lav, "Creg", "Ripartizione1='R1' And ClasseBreve='A.1'"));
                LibroGenerico libro = lav.ElencoLibri[0];
                Assert.True(libro.CaricaRegistrazione(Chiave(TipoLibro.COMPUTO, 0, null, "ZSIC.1", "S1")));
                DatiFileCreg dtg = libro.PtrRegistrazione.PtrDatiGenRegistrazione;
                // The new lump-sum entry takes the next number after 1..3, and the job counter
                // becomes 4.
                Assert.Equal(4, dtg.NumeroRegistrazione);
                Assert.Equal(1.0, dtg.QuantitaCalcolata, 6);
                // Quantity 1 at the sum of the S1 amounts, 30 + 30 = 60.
                Assert.Equal(60.0, dtg.PrezzoVoce, 6);
                List<DatiFileDt5Cla> art = new List<DatiFileDt5Cla>();
                lav.PtrMagazzino.PtrFileDt5Cla.DatiArticolo("ZSIC.1", 0, 1, art, lav.TipoCalcoloManoOperaScorporata);
                Assert.Equal(60.0, art[0].Prezzo[1].PrezzoTotale, 6);
                // The new article ZSIC.1 takes its price from that sum and its description from
                // the S1 apportionment.
                Assert.Equal("Opere S1", art[0].DescrizioneQRY);
                Assert.Equal(4, lav.PtrFileDatiGeneraliLavoro.GetNumeroRegistrazioniLavoro());
            });
        }

        [Fact]
        public void ElencoRegistrazioniDelLibro_NuovoNumeroEData_Eliminazione()
        {
            DatiDiProva.InItaliano(() =>
            {
                Lavoro lav = NuovoLavoro();
                Articolo(lav, "B.1", 10);
                DateTime g1 = new DateTime(2026, 7, 1), g2 = new DateTime(2026, 7, 2), g3 = new DateTime(2026, 7, 9);
                RegistrazioneGenerica congelata = Registra(lav, TipoLibro.LIBRETTOMISURE, 1, g1, "B.1", "1");
                congelata.CongelaRegistrazione(true);
                // Registra returns book 1's shared registration, so saving through ElencoLibri[1]
                // writes the frozen flag.
                lav.ElencoLibri[1].SalvaRegistrazione(new List<DatiFileDt5Cla>());
                int nCongelata = congelata.PtrDatiGenRegistrazione.NumeroRegistrazione;
                Registra(lav, TipoLibro.LIBRETTOMISURE, 1, g2, "B.1", "2");
                Registra(lav, TipoLibro.COMPUTO, 0, null, "B.1", "5");

                // the book-number-and-date dialog lists the book with its frozen registrations
                DataTable records = new DataTable();
                records.Locale = CultureInfo.InvariantCulture;
                // With book type 1, only the two libretto rows come back; with false, the frozen
                // one is left out.
                lav.PtrFileCreg.GetDataAdapterNOTransaction(lav.PtrFileCreg.QueryModificaCodiciRipartizioni(1, true), records);
                Assert.Equal(2, records.Rows.Count);
                DataTable nonCongelate = new DataTable();
                lav.PtrFileCreg.GetDataAdapterNOTransaction(lav.PtrFileCreg.QueryModificaCodiciRipartizioni(1, false), nonCongelate);
                Assert.Single(nonCongelate.Rows);

                // and saves a new number and date row by row
                DataRow riga = records.Select("DataMisura='" + g2.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'")[0];
                string chiave = "NRegistrazione=" + riga["NRegistrazione"];
                riga["NumeroLibro"] = 3;
                riga["DataMisura"] = g3;
                // The edited row is written back by its registration number; its measure rows
                // follow, as the reload shows.
                lav.PtrFileCreg.ScriviRecordUpDate(riga, chiave);
                LibroGenerico lm = lav.ElencoLibri[1];
                Assert.False(lm.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 1, g2, "B.1")));
                Assert.True(lm.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 3, g3, "B.1")));
                Assert.Equal("2", lm.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure[0].CdeRTF);
                Assert.True(lm.CaricaRegistrazione(Chiave(TipoLibro.LIBRETTOMISURE, 1, g1, "B.1")));
                Assert.True(lm.PtrRegistrazione.PtrDatiGenRegistrazione.VoceCongelata);

                // the delete-registrations dialog removes the selected one from both files
                lav.PtrFileCreg.Delete("NRegistrazione=" + nCongelata);
                lav.PtrFileCdes.Delete("NRegistrazione=" + nCongelata);
                Assert.Equal(1, Conta(lav, "Creg", "TipoLibro=1"));
                Assert.Equal(0, Conta(lav, "Cdes", "NRegistrazione=" + nCongelata));
                // The computo registration is untouched.
                Assert.Equal(1, Conta(lav, "Creg", "TipoLibro=0"));
            });
        }

        [Fact]
        public void RigheMisure_InserimentoSopraSottoIncollaEliminaConRinumerazione()
        {
            // A list in memory only, with no job and no culture set.
            ElencoMisureRegistrazione el = new ElencoMisureRegistrazione();
            foreach (string t in new[] { "a", "b", "c" })
            {
                el.CreaMisuraVuota();
                el.VettoreMisure[el.VettoreMisure.Count - 1].CdeRTF = t;
            }
            // Each row is shown as its number followed by its text, so an empty row shows as its
            // number alone.
            Func<string> testi = () => string.Join(",", el.VettoreMisure.ConvertAll(m => m.Progressivo + m.CdeRTF));
            DatiFileCdes b = el.VettoreMisure[1], c = el.VettoreMisure[2];
            var selB = new DevExpress.Xpf.Core.ObservableCollectionCore<object> { b };

            // False adds an empty row below the selected row, true adds one above it, and the
            // following rows are renumbered each time.
            el.AggiungiNuovaRigaMisura(selB, false);
            Assert.Equal("1a,2b,3,4c", testi());
            el.AggiungiNuovaRigaMisura(selB, true);
            Assert.Equal("1a,2,3b,4,5c", testi());
            // the last row edited with "OK and new row" gets one below it
            el.AggiungiNuovaRigaMisura(4, false);
            Assert.Equal("1a,2,3b,4,5c,6", testi());

            // the selection comes in list order; the empty rows go and the rest are renumbered
            el.EliminaRigheMisure(new DevExpress.Xpf.Core.ObservableCollectionCore<object> { el.VettoreMisure[1], el.VettoreMisure[3], el.VettoreMisure[5] });
            Assert.Equal("1a,2b,3c", testi());

            // pasted rows go above the selected one, or copied after the last with append
            List<DatiFileCdes> copiate = new List<DatiFileCdes> { new DatiFileCdes { CdeRTF = "x", Qta = 2 }, new DatiFileCdes { CdeRTF = "y", Qta = 3 } };
            // False pastes above the selected row c.
            el.IncollaMisureSelezionate(new DevExpress.Xpf.Core.ObservableCollectionCore<object> { c }, copiate, false);
            Assert.Equal("1a,2b,3x,4y,5c", testi());
            // With no selection and append set, the copies go after the last row.
            el.IncollaMisureSelezionate(null, copiate, true);
            Assert.Equal("1a,2b,3x,4y,5c,6x,7y", testi());
            // Pasted rows are new objects, so the copied list can be pasted twice.
            Assert.NotSame(copiate[0], el.VettoreMisure[5]);
            // a, b and c never got a quantity, so the total is (2 + 3) × 2 = 10.
            Assert.Equal(10.0, el.QuantitaTotale(), 6);
        }
    }
}
