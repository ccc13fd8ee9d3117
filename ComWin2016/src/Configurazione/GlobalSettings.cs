// Blocca le warnings
#pragma warning disable 1591

namespace ComWin2016.Configurazione {

    /// <summary>
    /// Impostazioni Generali
    /// </summary>
    public class GlobalSettings : TsDialoghiComuni.Configurazione.SettaggiGenerali
    {
        #region Dichiarazioni Variabili

        private MainWindow _ptrMainWindow;

        #endregion

        #region Accesso Membri

        /// <summary>
        /// Starts null and stays null until a caller assigns a window, so readers must check for
        /// null before using it.
        /// </summary>
        public MainWindow PtrMainWindow
        {
            get { return _ptrMainWindow; }
            set { _ptrMainWindow = value; }
        }

        #endregion

        #region Costruttori & Distruttori

        /// <summary>
        /// Costruttore
        /// </summary>
        public GlobalSettings()
        {
            // Only clears PtrMainWindow; the base SettaggiGenerali constructor has already run by
            // this point and set up its own members.
            this.Init();
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Init
        /// </summary>
        private void Init()
        {
            // Variabili
            this._ptrMainWindow = null;
        }

        /// <summary>
        /// IsUtilizzabile
        /// </summary>
        internal bool IsUtilizzabile()
        {
            // Zero or a negative Utilizzabile from the base class means no use is left, so the
            // Trial text is shown as a warning and false is returned.
            if (this.Utilizzabile <= 0)
            {
                // Non più disponibile
                System.Windows.Forms.MessageBox.Show(this.Trial, "Avviso",
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }
            else
            {
                // A positive Utilizzabile shows the same Trial warning and then returns true, so
                // both branches show one modal box before the caller learns the result.
                System.Windows.Forms.MessageBox.Show(this.Trial, "Avviso",
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Warning);
                return true;
            }
        }

        #endregion
    }
}

#pragma warning restore 1591
