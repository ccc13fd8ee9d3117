/*
 * Each test builds its own SQLite archive in a fresh folder, or a new job through
 * LavoroTests.NuovoLavoro, so tests share no database. Salva and Leggi repeat the pages' write and
 * read loops, and the file classes are then called the way the pages and the job call them.
 * Privato reaches the copy steps that are not public. The assertions pin down how rows are
 * filtered, keyed, numbered and ordered, how codes come back from "code - description" entries,
 * and which values a reopened job reads back. Values with a decimal comma ("2,5", "0,3") are used
 * inside the DatiDiProva.InItaliano blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Database;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Files.ABase;
using ComWin2016.GestoreDialoghi.Libri;
using ComWin2016.GestoreDialoghi.Utility;
using TalveRel.Connect;
using TsDialoghiComuni.Configurazione;
using Xunit;

namespace ComWin2016.Tests
{
    /// <summary>
    /// The general base archives and the job's ones, written and read back as their pages
    /// (Dialoghi/ABase, Dialoghi/ABaseLavoro) do; the new job's copies; opening a job and its general data.
    /// </summary>
    public class ArchiviTests
    {
        /// <summary>
        /// ArchivioBase.Db in its own upper-case folder, bound as AllocaDataBaseArchiviDiBaseGenerali binds it;
        /// a copy of the given file, if one is given.
        /// </summary>
        private static GestioneDatabase ArchivioBaseGenerale(string copiaDi = null)
        {
            // A new GUID in "N" form (32 hex digits, no dashes) upper-cased gives each call its
            // own folder, relative to the current directory. Tests therefore never see each
            // other's rows.
            string dir = "ABASE" + Guid.NewGuid().ToString("N").ToUpper() + "/";
            Directory.CreateDirectory(dir);
            // File.Copy runs before the database is bound, so the connection opens the copied
            // file. Without a source, the path names a file that does not exist yet.
            if (copiaDi != null)
                File.Copy(copiaDi, dir + "ARCHIVIOBASE.DB");
            AllocaDataBaseSQLiteNet4CSharp db = new AllocaDataBaseSQLiteNet4CSharp();
            // The file name is upper case too. The shipped archive ("ArchivioBase.Db") is copied
            // under this name, so the lookup runs through the upper-case path.
            db.AddDataBase(dir + "ARCHIVIOBASE.DB");
            // Only PtrAllocaDB is set. The tests reach the archive through connection 0 of this
            // allocator.
            return new GestioneDatabase { PtrAllocaDB = db };
        }

        /// <summary>
        /// The read loop of the pages' FileToForm: default query, one record a row.
        /// </summary>
        private static List<T> Leggi<T>(TsSQLSQLiteNet4CSharp f, GestioneDatabase gdb) where T : new()
        {
            // The connection is taken from the GestioneDatabase on every call, so the same helper
            // reads either a general archive or a job's page (PtrLavoroAttuale).
            f.PtrConnessioneSQLiteNet4CSharp = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            f.GeneraTabella();
            f.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            // The command and reader are attached at the index of the transaction just added.
            // Taking Count - 1 means earlier transactions left on the same file object do not
            // shift the slot.
            f.AddTransazione(f.PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            int idx = f.VectTransaction.Count - 1;
            f.AddCommand(idx, f.StringaQueryDefault);
            f.AddSQLiteDataReader(idx);
            List<T> righe = new List<T>();
            // One new T is made per row, and LeggiRecord fills it from the current reader
            // position. An empty table gives an empty list.
            while (f.VectSQLiteDataReader[idx].Read())
            {
                righe.Add(new T());
                f.LeggiRecord(righe[righe.Count - 1], idx);
            }
            // The connection is closed before DisposeQuery frees this slot's objects, the order
            // the pages' FileToForm uses.
            f.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            f.DisposeQuery(idx, true, true, true, true);
            return righe;
        }

        /// <summary>
        /// The grid pages' FormToFile: the table is emptied and the filled rows appended.
        /// </summary>
        private static void Salva<T>(TsSQLSQLiteNet4CSharp f, GestioneDatabase gdb, IEnumerable<T> righe, Func<T, bool> compilata)
        {
            // As in Leggi, the connection comes from the caller's GestioneDatabase. This lets the
            // job test save through a page bound to PtrLavoroAttuale.
            f.PtrConnessioneSQLiteNet4CSharp = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            f.GeneraTabella();
            // Delete with an empty filter empties the whole table. A second Salva of one record
            // (the signatures at 486 and 488) therefore still leaves a single row.
            f.Delete("");
            // The predicate runs once per row, just before that row would be written. Besides
            // filtering, it may rewrite the row, as the exchange and category tests do when they
            // turn "code - name" entries into bare codes.
            foreach (T r in righe)
                if (compilata(r))
                    f.ScriviRecordAppend(r);
            f.DisposeDati();
        }

        private static object Privato(object ogg, string metodo, params object[] arg)
        {
            // GetMethod looks only among non-public instance methods. A wrong name gives null, and
            // the Invoke call then throws. Exceptions raised inside the method come back wrapped
            // by reflection.
            return ogg.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ogg, arg);
        }

        private static DatiFileArrotonda02 Scaglioni(string cod, params object[] righe)
        {
            DatiFileArrotonda02 d = new DatiFileArrotonda02 { Codice = cod };
            // Arguments come in groups of four: start, end, rounding step, type. ("CENT", 0.0,
            // 1000.0, 0.01, "M", 1000.01, 1e9, 1.0, "S") gives two bands. The count must be a
            // multiple of four.
            for (int i = 0; i < righe.Length; i += 4)
            {
                // The casts unbox, so the numbers must be passed as doubles. A literal 0 would be
                // a boxed int and fail the (double) cast, hence 0.0.
                d.ValoreIniziale.Add((double)righe[i]);
                d.ValoreFinale.Add((double)righe[i + 1]);
                d.Arrotondamento.Add((double)righe[i + 2]);
                d.TipoArrotondamento.Add((string)righe[i + 3]);
            }
            return d;
        }

        /// <summary>
        /// Fills the general base archives that a new job copies.
        /// </summary>
        private static GestioneDatabase ArchivioBaseCompilato()
        {
            GestioneDatabase gdb = ArchivioBaseGenerale();
            // These tables are the ones the new-job test copies and then checks: units "kg" and
            // "mq", currency EURO with 2 decimals, one exchange row, header "01" and signature
            // "01".
            Salva(new FileUnitaMisura(), gdb, new[] { new DatiFileUnitaMisura { Codice = "mq", Arrotondamento = 2 },
                                                      new DatiFileUnitaMisura { Codice = "kg", Arrotondamento = 3 } }, r => true);
            Salva(new FileValute(), gdb, new[] { new DatiFileValute { Codice = "EURO", Nazione = "Italia", SiglaDisplay = "€", Decimali = 2 } }, r => true);
            Salva(new FileCambioValute(), gdb, new[] { new DatiFileCambioValute { CodiceNazione1 = "EURO", CodiceNazione2 = "USD", Cambio = 1.1 } }, r => true);
            Salva(new FileTestataPiedeStampe(), gdb, new[] { new DatiFileTestataPiedeStampe { Codice = "01", Descrizione = "Comune di Brescia" } }, r => true);
            Salva(new FileFirmeStampe(), gdb, new[] { new DatiFileFirmeStampe { Codice = "01", Firma1Libretti = "Il direttore dei lavori" } }, r => true);
            // The rounding tables are written directly rather than through Salva. The CENT header
            // is appended and its bands written with ScriviRecord.
            FileArrotonda01 arr1 = new FileArrotonda01 { PtrConnessioneSQLiteNet4CSharp = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };
            arr1.GeneraTabella();
            arr1.ScriviRecordAppend(new DatiFileArrotonda01 { Codice = "CENT", Descrizione = "Al centesimo" });
            FileArrotonda02 arr2 = new FileArrotonda02 { PtrConnessioneSQLiteNet4CSharp = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };
            arr2.GeneraTabella();
            // In the CENT bands, 999 falls in the first band (step 0.01) and 5000 in the second
            // (type "S"). The new-job test reads these through GetTabellaArrotondamentoPrezzi(1).
            arr2.ScriviRecord(Scaglioni("CENT", 0.0, 1000.0, 0.01, "M", 1000.01, 1e9, 1.0, "S"));
            return gdb;
        }

        [Fact]
        public void ValuteCambiUnitaMisura_SalvaERilegge()
        {
            // The inputs and expected texts below use the decimal comma, and the body runs inside
            // DatiDiProva.InItaliano.
            DatiDiProva.InItaliano(() =>
            {
                GestioneDatabase gdb = ArchivioBaseGenerale();

                // valute: le righe senza codice si scartano, l'elenco è per codice, gli apici restano
                List<DatiFileValute> valute = new List<DatiFileValute>();
                gdb.GetElencoValute(valute);
                Assert.Empty(valute);
                valute.Add(new DatiFileValute { Codice = "USD", Nazione = "Stati Uniti", SiglaDisplay = "$", Decimali = 2 });
                // The empty row stands for a blank grid line. The filter at 387 drops it, so only
                // two currencies reach the table.
                valute.Add(new DatiFileValute());
                valute.Add(new DatiFileValute { Codice = "CFA", Nazione = "Costa d'Avorio", SiglaDisplay = "F", Decimali = 0 });
                Salva(new FileValute(), gdb, valute, v => !string.IsNullOrEmpty(v.Codice));
                gdb.GetElencoValute(valute);
                // CFA is saved after USD but listed first, so the list comes back ordered by code
                // rather than by insertion.
                Assert.Equal(new[] { "CFA", "USD" }, valute.ConvertAll(v => v.Codice));
                Assert.Equal("Costa d'Avorio", valute[0].Nazione);
                Assert.Equal("$", valute[1].SiglaDisplay);
                Assert.Equal(2, valute[1].Decimali);

                // con un'altra lettura ancora aperta sullo stesso archivio, l'elenco legge dal proprio lettore
                FileValute fv = new FileValute { PtrConnessioneSQLiteNet4CSharp = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };
                // This reader is left open on USD while ElencoValute runs. The expected list is
                // unchanged, so the open reader neither narrows nor breaks the listing.
                fv.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                fv.AddTransazione(fv.PtrConnessioneSQLiteNet4CSharp.StartTransazione());
                fv.AddCommand(0, "Select * from ArchivioValute where codval='USD'");
                fv.AddSQLiteDataReader(0);
                fv.VectSQLiteDataReader[0].Read();
                fv.ElencoValute(valute);
                // The extra reader is released and the connection closed only after the listing,
                // so the listing ran with the reader still open.
                fv.DisposeDati();
                fv.PtrConnessioneSQLiteNet4CSharp.Close();
                Assert.Equal(new[] { "CFA", "USD" }, valute.ConvertAll(v => v.Codice));

                // cambi: i codici tornano dalle voci "codice - nazione", una riga con una sola valuta si scarta
                List<DatiFileCambioValute> cambi = new List<DatiFileCambioValute>
                {
                    new DatiFileCambioValute { CodiceNazione1 = "USD - Stati Uniti", CodiceNazione2 = "CFA - Costa d'Avorio", Cambio = 655.957 },
                    new DatiFileCambioValute { CodiceNazione1 = "CFA - Costa d'Avorio", CodiceNazione2 = "USD - Stati Uniti", Cambio = 0.0015 },
                    new DatiFileCambioValute { CodiceNazione1 = "USD - Stati Uniti" }
                };
                // Only the first exchange row gets an update date, and the other must read back as
                // empty.
                cambi[0].DataAggiornamento.Set("15/03/2024");
                // The filter returns false before touching the codes. The third row, with no
                // second currency, is dropped unconverted. The other two leave with CodiceNazione1
                // and 2 reduced to "USD" and "CFA".
                Salva(new FileCambioValute(), gdb, cambi, c =>
                {
                    if (string.IsNullOrEmpty(c.CodiceNazione1) || string.IsNullOrEmpty(c.CodiceNazione2)) return false;
                    c.CodiceNazione1 = GestioneCodici.GetCodice(c.CodiceNazione1);
                    c.CodiceNazione2 = GestioneCodici.GetCodice(c.CodiceNazione2);
                    return true;
                });
                // Leggi uses the default query. The row saved second, starting with CFA, comes
                // back first.
                List<DatiFileCambioValute> letti = Leggi<DatiFileCambioValute>(new FileCambioValute(), gdb);
                Assert.Equal(2, letti.Count);
                Assert.Equal("CFA", letti[0].CodiceNazione1);
                // The 10 is xUnit's precision in decimal places. Rates such as 0.0015 and 655.957
                // must round-trip to that precision.
                Assert.Equal(0.0015, letti[0].Cambio, 10);
                Assert.True(letti[0].DataAggiornamento.IsEmpty());
                Assert.Equal("USD", letti[1].CodiceNazione1);
                Assert.Equal(655.957, letti[1].Cambio, 10);
                // The date set at 413 belongs to the USD row, now second in the read order.
                Assert.Equal("15/03/2024", letti[1].DataAggiornamento.ToStringa);

                // unità di misura: elenco per codice, decimali per codice, 0 per una sconosciuta
                Salva(new FileUnitaMisura(), gdb, new[] { new DatiFileUnitaMisura { Codice = "mq", Arrotondamento = 2 },
                                                          new DatiFileUnitaMisura { Codice = "" },
                                                          new DatiFileUnitaMisura { Codice = "kg", Arrotondamento = 3 } },
                      u => !string.IsNullOrEmpty(u.Codice));
                List<DatiFileUnitaMisura> um = new List<DatiFileUnitaMisura>();
                gdb.GetElencoUnitaMisura(um);
                Assert.Equal(new[] { "kg", "mq" }, um.ConvertAll(u => u.Codice));
                FileUnitaMisura fum = new FileUnitaMisura { PtrConnessioneSQLiteNet4CSharp = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };
                // The decimals come from the saved Arrotondamento of "kg", which is 3.
                Assert.Equal(3, fum.GetNumeroCifreDecimali("kg"));
                // A code with no row gives 0 decimals rather than an error.
                Assert.Equal(0, fum.GetNumeroCifreDecimali("ml"));
            });
        }

        [Fact]
        public void CategorieSuddivisioniTestataFirme_SalvaERilegge()
        {
            // This test reads no numbers or dates, and it runs outside InItaliano.
            GestioneDatabase gdb = ArchivioBaseGenerale();

            // suddivisioni delle voci di A.P.: elenco per codice per la combo delle categorie
            Salva(new FileSuddivisioneVociTabellaAP(), gdb, new[] { new DatiFileSuddivisioneVociTabellaAP { Codice = "MAT", Descrizione = "Materiali" },
                                                                    new DatiFileSuddivisioneVociTabellaAP { Codice = "", Descrizione = "vuota" },
                                                                    new DatiFileSuddivisioneVociTabellaAP { Codice = "MO", Descrizione = "Mano d'opera" } },
                  s => !string.IsNullOrEmpty(s.Codice));
            List<DatiFileSuddivisioneVociTabellaAP> sudd = new List<DatiFileSuddivisioneVociTabellaAP>();
            gdb.GetElencoSuddivisioniTabAP(sudd);
            Assert.Equal(new[] { "MAT", "MO" }, sudd.ConvertAll(s => s.Codice));

            // categorie: servono codice e descrizione; l'elemento di A.P. torna dalla voce "codice - descrizione"
            Salva(new FileCategorieArticoli(), gdb, new[]
            {
                new DatiFileCategorieArticoli { Codice = "E02", Descrizione = "Murature", CodiceElementoAP = "MO - Mano d'opera" },
                new DatiFileCategorieArticoli { Codice = "E01", Descrizione = "Scavi", CodiceElementoAP = "" },
                new DatiFileCategorieArticoli { Codice = "E03", Descrizione = "" }
            }, c =>
            {
                // E03 is dropped for its empty description. E01 is kept with an empty
                // CodiceElementoAP, and GetCodice then runs on "" as well.
                if (string.IsNullOrEmpty(c.Codice) || string.IsNullOrEmpty(c.Descrizione)) return false;
                c.CodiceElementoAP = GestioneCodici.GetCodice(c.CodiceElementoAP);
                return true;
            });
            List<DatiFileCategorieArticoli> cat = Leggi<DatiFileCategorieArticoli>(new FileCategorieArticoli(), gdb);
            // The read-back order is E01 then E02, although E02 was saved first.
            Assert.Equal(new[] { "E01", "E02" }, cat.ConvertAll(c => c.Codice));
            // "MO - Mano d'opera" was stored as "MO" by the filter. The E02 row is second in the
            // code order.
            Assert.Equal("MO", cat[1].CodiceElementoAP);
            DatiFileCategorieArticoli una = new DatiFileCategorieArticoli();
            // CategoriaArticolo looks up one code and fills the given object. Only the description
            // of E02 is checked.
            new FileCategorieArticoli { PtrConnessioneSQLiteNet4CSharp = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) }.CategoriaArticolo("E02", una);
            Assert.Equal("Murature", una.Descrizione);

            // testata e piede: tre record 01..03 letti nell'ordine dei codici
            Salva(new FileTestataPiedeStampe(), gdb, new[] { new DatiFileTestataPiedeStampe { Codice = "01", Descrizione = "Prima pagina" },
                                                             new DatiFileTestataPiedeStampe { Codice = "02", Descrizione = "" },
                                                             new DatiFileTestataPiedeStampe { Codice = "03", Descrizione = "Il direttore dei lavori" } }, r => true);
            // The predicate keeps every row, so record "02" with an empty description is stored.
            // The three descriptions read back in code order 01, 02, 03.
            List<DatiFileTestataPiedeStampe> tp = Leggi<DatiFileTestataPiedeStampe>(new FileTestataPiedeStampe(), gdb);
            Assert.Equal(new[] { "Prima pagina", "", "Il direttore dei lavori" }, tp.ConvertAll(r => r.Descrizione));

            // firme: un solo record "01", riscritto a ogni salvataggio
            DatiFileFirmeStampe firme = new DatiFileFirmeStampe { Codice = "01", Firma1Libretti = "Il direttore", Firma2Rc = "L'impresa", Firma2Certificato = "Il R.U.P." };
            // The same object is saved twice, with Firma1Libretti changed in between. Salva
            // empties the table each time, so one row remains and it carries the second value.
            Salva(new FileFirmeStampe(), gdb, new[] { firme }, r => true);
            firme.Firma1Libretti = "Ing. Rossi";
            Salva(new FileFirmeStampe(), gdb, new[] { firme }, r => true);
            List<DatiFileFirmeStampe> lette = Leggi<DatiFileFirmeStampe>(new FileFirmeStampe(), gdb);
            // Besides the single row, Firma2Rc and Firma2Certificato confirm that the fields not
            // changed are rewritten too.
            Assert.Single(lette);
            Assert.Equal("Ing. Rossi", lette[0].Firma1Libretti);
            Assert.Equal("L'impresa", lette[0].Firma2Rc);
            Assert.Equal("Il R.U.P.", lette[0].Firma2Certificato);
        }

        [Fact]
        public void TabelleArrotondamento_ScaglioniRiscrittiERegole()
        {
            DatiDiProva.InItaliano(() =>
            {
                GestioneDatabase gdb = ArchivioBaseGenerale();
                var conn = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
                FileArrotonda01 t1 = new FileArrotonda01 { PtrConnessioneSQLiteNet4CSharp = conn };
                FileArrotonda02 t2 = new FileArrotonda02 { PtrConnessioneSQLiteNet4CSharp = conn };
                t1.GeneraTabella();
                t2.GeneraTabella();

                // FormToFile: testata aggiornata o aggiunta, scaglioni riscritti e quelli in più cancellati
                Action<string, DatiFileArrotonda02> salva = (descr, righe) =>
                {
                    DatiFileArrotonda01 testa = new DatiFileArrotonda01 { Codice = righe.Codice, Descrizione = descr };
                    // The code goes through VerificaStringa before it is placed between quotes in
                    // the CODIARROT filter. When the update matches no header row, the header is
                    // appended.
                    if (!t1.ScriviRecordUpDate(testa, "CODIARROT='" + t1.VerificaStringa(testa.Codice) + "'")) t1.ScriviRecordAppend(testa);
                    // ScriviRecord writes every band of the table from its lists.
                    t2.ScriviRecord(righe);
                };
                salva("Prezzi", Scaglioni("PRZ", 0.0, 10.0, 0.05, "M", 10.01, 100.0, 0.5, "S", 100.01, 1e6, 5.0, "I"));
                // The second save replaces three bands with two. The assertion at 525 shows the
                // third band does not survive.
                salva("Prezzi arrotondati", Scaglioni("PRZ", 0.0, 10.0, 0.1, "S", 10.01, 1e6, 1.0, "M"));

                List<DatiFileArrotonda01> tabelle = new List<DatiFileArrotonda01>();
                t1.ElencoTabelle(tabelle, true);
                // Both saves share the code PRZ. One header remains, with the later description.
                Assert.Single(tabelle);
                Assert.Equal("Prezzi arrotondati", tabelle[0].Descrizione);

                DatiFileArrotonda02 letta = new DatiFileArrotonda02();
                // GetDatiTabella fills the bands of PRZ in order, so index 1 is the band that
                // starts at 10.01.
                t2.GetDatiTabella("PRZ", letta);
                Assert.Equal(2, letta.ValoreIniziale.Count);
                Assert.Equal(10.01, letta.ValoreIniziale[1], 10);

                // scaglioni con estremi compresi; fuori da ogni scaglione: -1 e tipo "M"
                Assert.Equal(0.1, letta.GetArrotondamento(10.0), 10);
                // With ends included, 10.0 belongs to the band 0 to 10 (step 0.1, type "S"). 10.01
                // starts the next band, with step 1.0.
                Assert.Equal("S", letta.GetTipoArrotondamento(10.0));
                Assert.Equal(1.0, letta.GetArrotondamento(10.01), 10);
                // -3 lies below every band, so the step is -1 and the type falls back to "M".
                Assert.Equal(-1.0, letta.GetArrotondamento(-3.0), 10);
                Assert.Equal("M", letta.GetTipoArrotondamento(-3.0));

                DatiFileArrotonda01 testa1 = new DatiFileArrotonda01();
                // For a code with no header, the code is still copied into the object and the
                // description stays empty or null. The ?? "" at 538 accepts either.
                t1.GetDatiTabella("NONCE", testa1);
                Assert.Equal("NONCE", testa1.Codice);
                Assert.Equal("", testa1.Descrizione ?? "");
            });
        }

        [Fact]
        public void Ripartizioni_PerLivelloECodice()
        {
            DatiDiProva.InItaliano(() =>
            {
                GestioneDatabase gdb = ArchivioBaseGenerale();
                FileRipartizioni f = new FileRipartizioni { PtrConnessioneSQLiteNet4CSharp = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };
                f.GeneraTabella();

                // FormToFile: aggiornamento per livello e codice, altrimenti aggiunta
                Action<DatiFileRipartizioni> salva = r =>
                {
                    // The key is level plus code. "A" at level 1 and "A" at level 2 are separate
                    // rows, while B at level 1 is the same row both times.
                    string where = "LivelloRipartizione=" + r.LivelloRipartizione + " And  Codice='" + f.VerificaStringa(r.Codice) + "'";
                    if (!f.ScriviRecordUpDate(r, where)) f.ScriviRecordAppend(r);
                };
                salva(new DatiFileRipartizioni { LivelloRipartizione = 1, Codice = "B", DescrizioneQUERY = "Edificio B", PercSicurezza = 2.5, ACorpo = 1 });
                salva(new DatiFileRipartizioni { LivelloRipartizione = 1, Codice = "A", DescrizioneQUERY = "Edificio A" });
                salva(new DatiFileRipartizioni { LivelloRipartizione = 2, Codice = "A", DescrizioneQUERY = "Piano terra" });
                // This second save of level 1, B updates the row written at 557. Description,
                // percentages and ACorpo all take the new values.
                salva(new DatiFileRipartizioni { LivelloRipartizione = 1, Codice = "B", DescrizioneQUERY = "Edificio B nuovo", PercSicurezza = 3.75, PercManoOpera = 40, ACorpo = 2 });

                List<DatiFileRipartizioni> liv1 = new List<DatiFileRipartizioni>();
                // Only level 1 rows are listed, ordered by code: A, then B, although B was saved
                // first.
                f.ElencoRipartizioni(1, liv1, true);
                Assert.Equal(new[] { "A", "B" }, liv1.ConvertAll(r => r.Codice));
                Assert.Equal("Edificio B nuovo", liv1[1].DescrizioneQUERY);
                Assert.Equal(3.75, liv1[1].PercSicurezza, 10);

                List<string> voci = new List<string>();
                // This overload gives "code - description" entries for one level. Level 2 holds
                // only "A - Piano terra".
                f.ElencoRipartizioni(voci, 2);
                Assert.Equal(new[] { "A - Piano terra" }, voci);

                // 2 matches the ACorpo of the updated B row. Level 3 has no B, and the result is
                // 0.
                Assert.Equal(2, f.GetTipoSuddivisioneLavoro(1, "B"));
                Assert.Equal(0, f.GetTipoSuddivisioneLavoro(3, "B"));
                DatiFileRipartizioni dati = new DatiFileRipartizioni();
                f.DatiRipartizione(1, "B", dati);
                Assert.Equal(40.0, dati.PercManoOpera, 10);
                // Level 2 has no B, so the query description comes back empty.
                f.GetDescrizioneRipartizione(2, "B", out string rtf, out string qry);
                Assert.Equal("", qry);
            });
        }

        [Fact]
        public void SommeDisposizione_RighiNumeratiERiscritti()
        {
            DatiDiProva.InItaliano(() =>
            {
                GestioneDatabase gdb = ArchivioBaseGenerale();
                var conn = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
                FileSommeDisposizione01 s1 = new FileSommeDisposizione01 { PtrConnessioneSQLiteNet4CSharp = conn };
                FileSommeDisposizione02 s2 = new FileSommeDisposizione02 { PtrConnessioneSQLiteNet4CSharp = conn };
                s1.GeneraTabella();
                s2.GeneraTabella();

                // FormToFile della pagina: righi senza descrizione saltati, numerazione compatta, righi in più cancellati
                Action<string, string[]> salva = (descr, righi) =>
                {
                    DatiFileSommeDisposizione testa = new DatiFileSommeDisposizione { Codice = "SCU", Descrizione = descr };
                    string filtro = "CODICE='" + s1.VerificaStringa(testa.Codice) + "'";
                    if (!s1.ScriviRecordUpDate(testa, filtro)) s1.ScriviRecordAppend(testa);
                    // j counts only the rows written. It numbers them without gaps, and after the
                    // loop it is the highest number kept.
                    int j = 0;
                    foreach (string r in righi)
                    {
                        // A blank line is skipped before j moves. {"IVA 10%", "", "Spese
                        // tecniche", "Imprevisti"} is stored as rows 1, 2, 3.
                        if (string.IsNullOrEmpty(r)) continue;
                        j++;
                        DatiFileSommeDisposizione rigo = new DatiFileSommeDisposizione { Codice = testa.Codice, NProgressivo = j, Descrizione = r, CodiceCampo = "LM", Formula = "LM*0,1", Importo1 = j * 100.5 };
                        // Each row is matched by code and NProgressivo. Rows that exist are
                        // updated in place, and new ones appended.
                        if (!s2.ScriviRecordUpDate(rigo, filtro + " And NProgressivo=" + j)) s2.ScriviRecordAppend(rigo);
                    }
                    // Rows above j are deleted. The second save writes two rows, so row 3
                    // ("Imprevisti" of the first save) goes.
                    s2.Delete(filtro + " And NProgressivo>" + j);
                };
                salva("Scuola", new[] { "IVA 10%", "", "Spese tecniche", "Imprevisti" });
                salva("Scuola media", new[] { "IVA 22%", "Imprevisti" });

                List<DatiFileSommeDisposizione> righi = new List<DatiFileSommeDisposizione>();
                s2.GetDati("SCU", righi);
                Assert.Equal(new[] { "IVA 22%", "Imprevisti" }, righi.ConvertAll(r => r.Descrizione));
                Assert.Equal(new[] { 1, 2 }, righi.ConvertAll(r => r.NProgressivo));
                // Importo1 is j * 100.5, so row 2 holds 201.0. The formula "LM*0,1" comes back as
                // the same text.
                Assert.Equal(201.0, righi[1].Importo1, 10);
                Assert.Equal("LM*0,1", righi[1].Formula);

                List<DatiFileSommeDisposizione> elenco = new List<DatiFileSommeDisposizione>();
                s1.ElencoSomme(elenco, true);
                Assert.Single(elenco);
                Assert.Equal("Scuola media", elenco[0].Descrizione);
                List<string> voci = new List<string>();
                // The connection is opened around ElencoArchivioSommeDisposizione and closed after
                // it. ElencoSomme, above, is called without this.
                s1.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                s1.ElencoArchivioSommeDisposizione(ref voci);
                s1.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
                Assert.Equal(new[] { "SCU - Scuola media" }, voci);
            });
        }

        /// <summary>
        /// The precomputed formulas page's FormToFile: header updated or appended, nine plain and three
        /// formula variables rewritten.
        /// </summary>
        private static void SalvaFormula(GestioneDatabase gdb, DatiFileFormulePrecalcolate01 dati, string[] variabili, string[] formule)
        {
            var conn = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            FileFormulePrecalcolate01 f = new FileFormulePrecalcolate01 { PtrConnessioneSQLiteNet4CSharp = conn };
            FileFormulePrecalcolate02 f2 = new FileFormulePrecalcolate02 { PtrConnessioneSQLiteNet4CSharp = conn };
            f.GeneraTabella();
            f2.GeneraTabella();
            // The header is keyed on CODIFORM. Saving MURO again updates its description instead
            // of adding a second header.
            if (!f.ScriviRecordUpDate(dati, "CODIFORM='" + f.VerificaStringa(dati.Codice) + "'")) f.ScriviRecordAppend(dati);
            DatiFileFormulePrecalcolate02 dati2 = new DatiFileFormulePrecalcolate02 { Codice = dati.Codice };
            // Nine plain slots (0 to 8) come first. A shorter array leaves the remaining slots as
            // empty strings. With 6 entries, slots 0 to 2 are filled and 3 to 8 are empty.
            for (int jj = 0; jj <= 8; ++jj)
            {
                // The arrays hold name, description pairs. An odd length would make 2*jj+1 run
                // past the end.
                dati2.NomeVariabile.Add(2 * jj < variabili.Length ? variabili[2 * jj] : "");
                dati2.DescrizioneVariabile.Add(2 * jj < variabili.Length ? variabili[2 * jj + 1] : "");
            }
            // Three formula slots follow, taking the record to 12 entries. With {"A",
            // "Superficie"}, slot 9 holds A and slots 10 and 11 are empty.
            for (int jj = 0; jj <= 2; ++jj)
            {
                dati2.NomeVariabile.Add(2 * jj < formule.Length ? formule[2 * jj] : "");
                dati2.DescrizioneVariabile.Add(2 * jj < formule.Length ? formule[2 * jj + 1] : "");
            }
            f2.ScriviRecord(dati2);
        }

        /// <summary>
        /// The input dialog of a precomputed formula in a book: the archive's record, one value a described
        /// variable (DisplayFormula), then ElaborazioneFormulaPrecalcolata (CalcolaFormula).
        /// </summary>
        private static ElaborazioneFormulaPrecalcolata Calcola(GestioneDatabase gdb, string cod, params string[] valori)
        {
            DatiFileFormulePrecalcolate01 p1 = new DatiFileFormulePrecalcolate01();
            DatiFileFormulePrecalcolate02 p2 = new DatiFileFormulePrecalcolate02();
            // The assertion fails the test at once if the code was never saved.
            Assert.True(gdb.VerificaEsistenzaDatiArchivioFormulePrecalcolate(cod, p1, p2));
            List<RigoFormulaPrecalcolata> righe = new List<RigoFormulaPrecalcolata>();
            // Only slots with a description become input rows, and the values are consumed in that
            // order. For MURO the rows are Lunghezza, Altezza, Spessore and Superficie. Superficie
            // gets "" because only three values are passed.
            for (int i = 0; i < p2.DescrizioneVariabile.Count; i++)
                if (!string.IsNullOrEmpty(p2.DescrizioneVariabile[i]))
                    righe.Add(new RigoFormulaPrecalcolata { Campo = p2.DescrizioneVariabile[i], Valore = righe.Count < valori.Length ? valori[righe.Count] : "" });
            // The 2 passed here is fixed for every formula. The test reads only Risultato and
            // Formula afterwards.
            ElaborazioneFormulaPrecalcolata elab = new ElaborazioneFormulaPrecalcolata(p1, p2, 2, righe);
            elab.Elabora();
            return elab;
        }

        [Fact]
        public void FormulePrecalcolate_SalvateECalcolate()
        {
            DatiDiProva.InItaliano(() =>
            {
                GestioneDatabase gdb = ArchivioBaseGenerale();
                // MURO uses A, the formula variable defined by FormulaPrecalcolata1 "L*H", inside
                // its main formula "A*S".
                SalvaFormula(gdb, new DatiFileFormulePrecalcolate01 { Codice = "MURO", Descrizione = "Muratura", FormulaPrecalcolata1 = "L*H", Formula = "A*S" },
                             new[] { "L", "Lunghezza", "H", "Altezza", "S", "Spessore" }, new[] { "A", "Superficie" });
                SalvaFormula(gdb, new DatiFileFormulePrecalcolate01 { Codice = "FERRI", Descrizione = "Ferri", Formula = "N*L*PF" },
                             new[] { "DE", "Descrizione", "PF", "Diametro", "N", "Numero", "L", "Lunghezza" }, new string[0]);
                // Same code, new description: the header is updated and the variables rewritten,
                // as the listing below shows.
                SalvaFormula(gdb, new DatiFileFormulePrecalcolate01 { Codice = "MURO", Descrizione = "Muro in mattoni", FormulaPrecalcolata1 = "L*H", Formula = "A*S" },
                             new[] { "L", "Lunghezza", "H", "Altezza", "S", "Spessore" }, new[] { "A", "Superficie" });

                List<DatiFileFormulePrecalcolate01> elenco = new List<DatiFileFormulePrecalcolate01>();
                FileFormulePrecalcolate01 f = new FileFormulePrecalcolate01 { PtrConnessioneSQLiteNet4CSharp = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };
                f.ElencoFormule(elenco, true);
                // The list is ordered by code, FERRI before MURO, and holds the updated
                // description.
                Assert.Equal(new[] { "FERRI", "MURO" }, elenco.ConvertAll(e => e.Codice));
                Assert.Equal("Muro in mattoni", elenco[1].Descrizione);

                // la sotto-formula entra nella formula con il suo nome
                ElaborazioneFormulaPrecalcolata muro = Calcola(gdb, "MURO", "4", "2,5", "0,3");
                // L = 4 and H = 2,5 give A = 10, then A*S = 10*0.3 = 3. The expanded formula uses
                // the decimal point.
                Assert.Equal(3.0, muro.Risultato, 10);
                Assert.Equal("10*0.3", muro.Formula);

                // DE dà la descrizione, PF il peso al metro del diametro dato
                ElaborazioneFormulaPrecalcolata ferri = Calcola(gdb, "FERRI", "Staffe", "10", "4", "2");
                // Values go to DE, PF, N and L in that order. DE ends up as the text prefix, and
                // PF 10 becomes 0.617. 4*2*0.617 = 4.936, and the test expects 4.94 as the result.
                Assert.Equal(4.94, ferri.Risultato, 10);
                Assert.Equal("Staffe:4*2*0.617", ferri.Formula);

                // un codice assente: falso, il codice resta e le variabili sono vuote
                DatiFileFormulePrecalcolate01 p1 = new DatiFileFormulePrecalcolate01();
                DatiFileFormulePrecalcolate02 p2 = new DatiFileFormulePrecalcolate02();
                // For an absent code, both records are still filled: the code is kept, and all 12
                // variable slots are empty strings.
                Assert.False(gdb.VerificaEsistenzaDatiArchivioFormulePrecalcolate("SCALA", p1, p2));
                Assert.Equal("SCALA", p1.Codice);
                Assert.Equal(12, p2.NomeVariabile.Count);
                Assert.All(p2.NomeVariabile, n => Assert.Equal("", n));
            });
        }

        /// <summary>
        /// I passi di Magazzino.CopiaArchiviDiBase dall'archivio generale.
        /// </summary>
        private static Magazzino CopiaArchiviDiBase(Lavoro lav, GestioneDatabase generale)
        {
            // The copy steps are the Magazzino's own non-public methods, called on the job's
            // warehouse.
            Magazzino mgz = lav.PtrMagazzino;
            mgz.PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0).VerifyOpen();
            // Each step receives the general archive's allocator as its source. The connection of
            // the job's database stays open across all five steps.
            foreach (string passo in new[] { "CopiaArchivioUnitaMisura", "CopiaArchivioValute", "CopiaTabelleArrotondamento", "CopiaCambio", "CopiaTestataPiedeStampe" })
                Privato(mgz, passo, generale.PtrAllocaDB);
            mgz.PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0).VerifyClose();
            return mgz;
        }

        [Fact]
        public void NuovoLavoro_CopiaArchiviDiBaseEDatiDelLavoro()
        {
            DatiDiProva.InItaliano(() =>
            {
                // The general archive is filled first, so the copies below have rows to take.
                GestioneDatabase generale = ArchivioBaseCompilato();
                Lavoro lav = LavoroTests.NuovoLavoro();

                Magazzino mgz = CopiaArchiviDiBase(lav, generale);
                // e le firme, come Lavoro.CopiaFirmeStampe
                lav.PtrFileFirmeStampe.QueryDefault();
                // For the signatures, QueryDefault and GeneraTabella run before CopiaArchivio, the
                // same sequence the second new-job test later performs without them.
                lav.PtrFileFirmeStampe.GeneraTabella();
                lav.PtrFileFirmeStampe.CopiaArchivio(generale.PtrAllocaDB);

                // le pagine degli archivi del lavoro leggono dal database del lavoro
                GestioneDatabase pagina = new GestioneDatabase { PtrLavoroAttuale = lav };
                List<DatiFileUnitaMisura> um = new List<DatiFileUnitaMisura>();
                // A page bound to PtrLavoroAttuale reads the job's copy, not the general archive.
                // kg and mq arrive in code order.
                pagina.GetElencoUnitaMisura(um);
                Assert.Equal(new[] { "kg", "mq" }, um.ConvertAll(u => u.Codice));
                mgz.CaricaElencoUnitaMisura();
                Assert.Equal(2, mgz.DecimaliUnitaMisura("mq"));
                // The lookup is case-sensitive: "MQ" is not "mq" and gives 0 decimals.
                Assert.Equal(0, mgz.DecimaliUnitaMisura("MQ"));
                // The general archive holds one exchange row, and the copy holds the same one.
                Assert.Single(Leggi<DatiFileCambioValute>(new FileCambioValute(), pagina));
                Assert.Equal("Comune di Brescia", Leggi<DatiFileTestataPiedeStampe>(new FileTestataPiedeStampe(), pagina)[0].Descrizione);
                Assert.Equal("Il direttore dei lavori", Leggi<DatiFileFirmeStampe>(new FileFirmeStampe(), pagina)[0].Firma1Libretti);
                // la pagina che si chiude (il suo DeAlloca) lascia aperto il database del lavoro
                pagina.DisposeDati();

                // la colonna prezzi del lavoro prende sigla e decimali della sua valuta e la sua tabella di arrotondamento
                lav.CaricaDatiGeneraliLavoro();
                // The job's price column 1 uses EURO, so its symbol and decimals come from that
                // currency row.
                Assert.Equal(1, lav.ColonnaPrezziComputoMetrico);
                Assert.Equal("€", lav.SiglaValutaColonnaPrezziComputoMetrico);
                Assert.Equal(2, lav.DecimaliValutaColonnaPrezziContabilita);
                // Column 1's rounding table is CENT. The two checks fall in its first and second
                // band.
                DatiFileArrotonda02 arr = lav.GetTabellaArrotondamentoPrezzi(1);
                Assert.Equal(0.01, arr.GetArrotondamento(999.0), 10);
                Assert.Equal("S", arr.GetTipoArrotondamento(5000.0));

                // il cambio della valuta nell'archivio del lavoro si vede alla riapertura
                Salva(new FileValute(), pagina, new[] { new DatiFileValute { Codice = "EURO", SiglaDisplay = "EUR", Decimali = 3 } }, r => true);
                // The page's Salva replaced EURO with symbol "EUR" and 3 decimals. The job shows
                // them only after the general data is loaded again.
                lav.CaricaDatiGeneraliLavoro();
                Assert.Equal("EUR", lav.SiglaValutaColonnaPrezziComputoMetrico);
                Assert.Equal(3, lav.DecimaliValutaColonnaPrezziComputoMetrico);

                // una colonna senza valuta non sposta le valute delle colonne che la seguono
                DatiFileNrd nrd = new DatiFileNrd();
                mgz.PtrFileNrd.DatiGeneraliElencoPrezzi(nrd);
                // Index 1 is emptied and index 3 set to USD. The USD currency row is appended
                // directly to the job's table.
                nrd.CodiceValuta[1] = "";
                nrd.CodiceValuta[3] = "USD";
                mgz.PtrFileNrd.ScriviRecordUpDate(nrd, "Progressivo=1");
                mgz.PtrFileValute.ScriviRecordAppend(new DatiFileValute { Codice = "USD", SiglaDisplay = "$", Decimali = 0 });
                // Column 3 resolves to USD, so the empty column 1 does not move the columns that
                // follow.
                mgz.PtrFileNrd.RicavaSiglaDecimaliValuta(3, out int dec, out string sigla);
                Assert.Equal("$", sigla);
                Assert.Equal(0, dec);
            });
        }

        [Fact]
        public void NuovoLavoro_CopiaArchiviDiBaseDallArchivioCheAccompagnaIlProgramma()
        {
            // l'archivio che accompagna il programma, dove lo cercano i settaggi predefiniti
            GestioneDatabase generale = ArchivioBaseGenerale(new SettaggiGenerali().PathArchiviBase + "ArchivioBase.Db");
            // The source is the archive shipped with the program, at the path the default settings
            // give. It is copied under the upper-case name in a fresh folder.
            Lavoro lav = LavoroTests.NuovoLavoro();

            // i passi di Lavoro.CopiaArchiviDiBase (AllocaDataBaseArchiviDiBaseGenerali legge MainWindow, qui assente):
            // ogni copia legge la sua tabella dall'archivio generale, che nessuna crea
            Magazzino mgz = CopiaArchiviDiBase(lav, generale);
            // ripartizioni e categorie da "ARCHIVI DI BASE GENERALI", poi le firme
            lav.VerifyOpen(0);
            // These three copies run between lav.VerifyOpen(0) and VerifyClose(0), so the job's
            // connection is open while they write.
            lav.PtrFileRipartizioni.CopiaArchivio(generale.PtrAllocaDB);
            mgz.PtrFileCategorieArticoli.CopiaArchivio(generale.PtrAllocaDB);
            lav.PtrFileFirmeStampe.CopiaArchivio(generale.PtrAllocaDB);
            lav.VerifyClose(0);
            // le somme a disposizione che la pagina delle impostazioni del lavoro elenca (Lavoro.ElencoArchivioSommeDisposizione)
            FileSommeDisposizione01 fsm = new FileSommeDisposizione01 { PtrConnessioneSQLiteNet4CSharp = generale.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };
            fsm.QueryDefault();
            // The general archive is opened explicitly around the listing, which reads from it.
            generale.PtrAllocaDB.Open(0);
            List<string> somme = new List<string>();
            fsm.ElencoArchivioSommeDisposizione(ref somme);
            generale.PtrAllocaDB.Close(0);

            // l'archivio è vuoto: l'utente lo compila negli archivi generali
            List<DatiFileUnitaMisura> um = new List<DatiFileUnitaMisura>();
            new GestioneDatabase { PtrLavoroAttuale = lav }.GetElencoUnitaMisura(um);
            // The shipped archive gives no units and no sums, and the job's copies are empty too.
            Assert.Empty(um);
            Assert.Empty(somme);
        }

        [Fact]
        public void NuovoLavoro_CopiaRipartizioniECategorieDaAltroLavoro()
        {
            Lavoro origine = LavoroTests.NuovoLavoro();
            GestioneDatabase pagOrigine = new GestioneDatabase { PtrLavoroAttuale = origine };
            // The origin job is filled through its own page. Salva empties each table first.
            Salva(new FileRipartizioni(), pagOrigine, new[] { new DatiFileRipartizioni { LivelloRipartizione = 1, Codice = "A", DescrizioneQUERY = "Edificio A" },
                                                              new DatiFileRipartizioni { LivelloRipartizione = 2, Codice = "P1", DescrizioneQUERY = "Primo piano" } }, r => true);
            Salva(new FileCategorieArticoli(), pagOrigine, new[] { new DatiFileCategorieArticoli { Codice = "E01", Descrizione = "Scavi", CodiceElementoAP = "MO" } }, r => true);

            // nella stessa cartella dei lavori, e il dialogo dà il solo nome del lavoro da cui copiare
            Lavoro lav = LavoroTests.NuovoLavoro(origine.DatiPathLavoro.PathLavoro, "PALESTRA");
            // The copy source is given by job name alone. The new job is created in the origin's
            // folder, so that name is enough to find the origin.
            lav.DatiPathLavoro.CopiaRipartizioniDa = lav.DatiPathLavoro.CopiaCategorieDa = origine.DatiPathLavoro.NomeLavoro;
            lav.VerifyOpen(0);
            // Both copies run while the job's connection is open (VerifyOpen at 827).
            Privato(lav, "CopiaArchivioRipartizioni");
            Privato(lav, "CopiaArchivioCategorie");
            lav.VerifyClose(0);

            GestioneDatabase pagina = new GestioneDatabase { PtrLavoroAttuale = lav };
            List<DatiFileRipartizioni> ripa = Leggi<DatiFileRipartizioni>(new FileRipartizioni(), pagina);
            // Both levels arrive, and P1 keeps level 2.
            Assert.Equal(new[] { "A", "P1" }, ripa.ConvertAll(r => r.Codice));
            Assert.Equal(2, ripa[1].LivelloRipartizione);
            List<DatiFileCategorieArticoli> cat = Leggi<DatiFileCategorieArticoli>(new FileCategorieArticoli(), pagina);
            Assert.Equal("Scavi", Assert.Single(cat).Descrizione);
            // The category's CodiceElementoAP "MO" comes back through the warehouse. An empty
            // category code gives "".
            Assert.Equal("MO", lav.PtrMagazzino.GetCodiceGruppoSuddivisioneTabellaAP("E01"));
            Assert.Equal("", lav.PtrMagazzino.GetCodiceGruppoSuddivisioneTabellaAP(""));
        }

        [Fact]
        public void ApriLavoro_RileggeIDatiGeneraliSalvati()
        {
            DatiDiProva.InItaliano(() =>
            {
                // il nuovo lavoro apre i dati generali, che alla chiusura ricaricano i valori predefiniti
                Lavoro nuovo = LavoroTests.NuovoLavoro();
                // The general data is read before any setter runs. The asserted values are those
                // of a new job: no partitions, 3 levels, type 1, page break 0.
                nuovo.CaricaDatiGeneraliLavoro();
                Assert.False(nuovo.UtilizzoRipartizioni);
                Assert.Equal(3, nuovo.NumeroLivelliRipartizioni);
                Assert.Equal(1, nuovo.TipoCalcoloManoOperaScorporata);
                Assert.Equal(0, nuovo.PtrFileDatiGeneraliLavoro.GetCambioPagina());

                // ciò che salvano le pagine dei dati generali
                var dtg = nuovo.PtrFileDatiGeneraliLavoro;
                // No explicit save call follows the setters. The second Lavoro, opened at 874,
                // reads them, so each value is already on file.
                dtg.SetUtilizzoRipartizioni(true);
                dtg.SetNumeroLivelliRipartizioni(2);
                dtg.SetCambioPagina(2);
                dtg.SetColonnaPrezziComputoMetrico(2);
                dtg.SetColonnaPrezziContabilita(3);
                dtg.SetDeterminazioneCostiSicurezza(1);
                dtg.SetSommaOneriSicurezza(true);
                dtg.SetTipoCalcoloManoOperaScorporata(2);
                dtg.SetContabilitaPrezziUnitari(true);
                dtg.SetPercAuRibAsta(-12.345);
                dtg.SetImportoLavoriAMisura(987.65);
                dtg.SetNomeOpera1("Scuola d'infanzia");
                dtg.SetCodiceCIG("Z0A1B2C3D4");

                // apertura: un altro Lavoro sulla stessa cartella
                Lavoro aperto = new Lavoro();
                aperto.DatiPathLavoro = new DatiCreazioneNuovoLavoro { PathLavoro = nuovo.DatiPathLavoro.PathLavoro, NomeLavoro = nuovo.DatiPathLavoro.NomeLavoro };
                // A new Lavoro is pointed at the same folder and name, and AllocaLavoro(true)
                // loads the job and its general data.
                aperto.AllocaLavoro(true);
                Assert.True(aperto.UtilizzoRipartizioni);
                Assert.Equal(2, aperto.NumeroLivelliRipartizioni);
                Assert.Equal(2, aperto.ColonnaPrezziComputoMetrico);
                Assert.Equal(3, aperto.ColonnaPrezziContabilita);
                // The safety-cost setting saved with SetDeterminazioneCostiSicurezza comes back as
                // TipoSicurezza.
                Assert.Equal(1, aperto.TipoSicurezza);
                Assert.True(aperto.SommaOneriSicurezza);
                Assert.Equal(2, aperto.TipoCalcoloManoOperaScorporata);
                // The labour calculation type reaches the warehouse as well.
                Assert.Equal(2, aperto.PtrMagazzino.TipoCalcoloMOpera);
                Assert.True(aperto.ContabilitaAPrezziUnitari);

                var letti = aperto.PtrFileDatiGeneraliLavoro;
                Assert.Equal(2, letti.GetCambioPagina());
                // The precisions (6 and 4 places) show that negative and fractional amounts
                // survive the round trip.
                Assert.Equal(-12.345, letti.GetPercAuRibAsta(), 6);
                Assert.Equal(987.65, letti.GetImportoLavoriAMisura(), 4);
                Assert.Equal("Scuola d'infanzia", letti.GetNomeOpera1());
                Assert.Equal("Z0A1B2C3D4", letti.GetCodiceCIG());
            });
        }
    }
}
