using System;
using System.Windows.Forms;
using System.Data.SQLite;

namespace TalveRel.Connect
{
    /// <summary>
    /// Holds a single SQLiteConnection that callers create with SettaConnessione before calling
    /// Open, Close, StartTransazione or the Verify pair.
    /// </summary>
    public class ConnessioneSQLiteNet4CSharp
    {
        #region "membri"
        private SQLiteConnection fbConnessione;
        #endregion
        #region "proprietà"
        public SQLiteConnection PtrConnessione { get { return fbConnessione; } }
        #endregion
        #region "metodi"
        private void Init()
        {
            fbConnessione = null;
            flagVerifyOpen = false;
        }
        public void DisposeDati()
        {
            // Close runs first so flagVerifyOpen is cleared; afterwards the field is null and
            // SettaConnessione must be called again before any other use.
            if (fbConnessione != null)
                Close();
            if (fbConnessione != null)
            {
                SQLiteConnection.ClearPool(fbConnessione);
                fbConnessione.Dispose();
                fbConnessione = null;
                Init();
            }
            
        }
        public ConnessioneSQLiteNet4CSharp()
        {
            Init();
        }
        public void SettaConnessione(string nomeDb)
        {
            // For example, nomeDb "dati.db" gives "Data Source=dati.db;Version=3;Pooling=False".
            string strApp = "Data Source=" + nomeDb + ";Version=3;Pooling=False";
            try
            {
                fbConnessione = new SQLiteConnection(strApp, true);
            }
            catch (Exception ex)
            {
                // On failure the error is only shown, so fbConnessione keeps its previous value,
                // which is null after construction.
                MessageBox.Show(ex.Message, "Errore SQLite", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        public void Open()
        {
            fbConnessione.Open();
        }
        public void Close()
        {
            // Clearing the flag stops a later VerifyClose from closing again.
            flagVerifyOpen = false;
            fbConnessione.Close();
        }
        public SQLiteTransaction StartTransazione()
        {
            return fbConnessione.BeginTransaction();
        }
        #endregion
        #region "verify open close"
        /// <summary>
        /// Set only when VerifyOpen itself opened the connection, so VerifyClose closes just what
        /// VerifyOpen opened; an already-open connection stays open.
        /// </summary>
        private bool flagVerifyOpen;
        public void VerifyOpen()
        {
            flagVerifyOpen = false;
            if (fbConnessione.State != System.Data.ConnectionState.Open)
            {
                flagVerifyOpen = true;
                Open();
            }
        }
        public void VerifyClose()
        {
            if (flagVerifyOpen)
            {
                flagVerifyOpen = false;
                Close();
            }
        }
        #endregion
    }
}
