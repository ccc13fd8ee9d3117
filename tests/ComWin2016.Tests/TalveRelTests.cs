/*
 * Runs the SQLite wrapper through one full cycle in a fresh folder. It creates and registers a
 * database, then creates a table and inserts a row. It checks that a failing statement leaves the
 * connection closed and that a rolled-back delete keeps the row. It then reads the row through a
 * reader, lists the tables, calls Delete and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using TalveRel.Connect;
using Xunit;

namespace ComWin2016.Tests
{
    public class TalveRelTests
    {
        [Fact]
        public void Database_TabellaScritturaLetturaERollback()
        {
            // AddDataBase upper-cases the whole path, so the test works in an upper-case folder
            // relative to the current one.
            string dir = "TALVEREL" + Guid.NewGuid().ToString("N").ToUpper();
            Directory.CreateDirectory(dir);
            AllocaDataBaseSQLiteNet4CSharp db = new AllocaDataBaseSQLiteNet4CSharp();
            db.CreaDataBase(dir, "PROVA.DB");
            db.AddDataBase(dir + "/PROVA.DB");
            TsSQLSQLiteNet4CSharp tab = new TsSQLSQLiteNet4CSharp();
            // Connection 0 is the first database added, the one just created.
            tab.PtrConnessioneSQLiteNet4CSharp = db.GetPtrConnessioneSQLiteNetCSharp(0);
            tab.NomeTabella = "ARTICOLI";
            tab.NewField("CREATE TABLE ARTICOLI (CODICE VARCHAR(20), PREZZO DOUBLE)");
            tab.GeneraTabella();
            Assert.True(tab.EsistenzaTabella());
            // The code contains a quote. Reading it back as "A'1" shows that it survives
            // VerificaStringa and the insert.
            Assert.True(tab.EseguiSQL("INSERT INTO ARTICOLI VALUES ('" + tab.VerificaStringa("A'1") + "', " + tab.FloatToStringa(12.5) + ")"));
            // A statement that fails still releases the connection that EseguiSQL opened.
            Assert.Throws<SQLiteException>(() => tab.EseguiSQL("INSERT INTO MANCANTE VALUES (1)"));
            Assert.Equal(System.Data.ConnectionState.Closed, tab.PtrConnessioneSQLiteNet4CSharp.PtrConnessione.State);

            // The delete runs inside a transaction that is rolled back, so the single row is still
            // there for the reader below.
            db.Open(0);
            SQLiteTransaction trans = db.StartTransazione(0);
            new SQLiteCommand("DELETE FROM ARTICOLI", db.GetPtrConnessione(0), trans).ExecuteNonQuery();
            trans.Rollback();
            db.Close(0);

            tab.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            tab.AddTransazione(db.StartTransazione(0));
            tab.AddCommand(0, "SELECT CODICE, PREZZO FROM ARTICOLI");
            tab.AddSQLiteDataReader(0);
            // The reader is positioned on the one row: Eof is false before its fields are read and
            // true afterwards.
            Assert.False(tab.Eof(0));
            Assert.Equal("A'1", tab.GetStringa(0, 0));
            Assert.Equal(12.5, tab.GetDouble(0, 1));
            Assert.True(tab.Eof(0));
            tab.DisposeQuery(0);
            tab.PtrConnessioneSQLiteNet4CSharp.VerifyClose();

            List<string> tabelle = new List<string>();
            db.ElencoTabelleDataBase(0, tabelle);
            // Only ARTICOLI appears in the list of tables in the database.
            Assert.Equal(new[] { "ARTICOLI" }, tabelle);
            Assert.True(tab.Delete(null));
            db.DisposeDati();
            Directory.Delete(dir, true);
        }
    }
}
