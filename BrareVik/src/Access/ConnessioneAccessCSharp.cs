/*
 * Holds one OleDb connection to an Access .mdb file through the Jet 4.0 provider. SettaConnessione
 * disposes any earlier connection before building the new one, and DisposeDati releases it. Close
 * and StartTransazione act on the current connection, so SettaConnessione must run first, and
 * StartTransazione also needs the connection open.
 */
using System;

namespace BrareVik.Access
{
    public class ConnessioneAccessCSharp
    {
        private System.Data.OleDb.OleDbConnection connessioneOldDb;

        public System.Data.OleDb.OleDbConnection ConnessioneOldDb { get => connessioneOldDb; }

        public ConnessioneAccessCSharp() {
            Init();
        }
        private void Init() {
            connessioneOldDb = null;
        }
        private void DeAlloca() {
            // Dispose is called only when a connection exists, so calling this twice or before any
            // setup does nothing.
            if (connessioneOldDb != null) connessioneOldDb.Dispose();
            connessioneOldDb = null;
        }
        public void DisposeDati() {
            DeAlloca();
        }

        public void SettaConnessione(String nomeFileMdb) {

            DeAlloca();
            connessioneOldDb = new System.Data.OleDb.OleDbConnection();
            connessioneOldDb.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+nomeFileMdb;
        }
        public void Close() {
            connessioneOldDb.Close();
        }

        public System.Data.OleDb.OleDbTransaction StartTransazione() {
            return connessioneOldDb.BeginTransaction();
        }
    }
}
