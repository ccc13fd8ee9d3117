/*
 * Holds one shared list of DatiFileCdes entries behind a get-only property, so callers change its
 * contents in place but cannot swap the list itself. The constructor resets the field and then
 * allocates an empty list, so CopyPasteMisure is never null once construction ends.
 */
using System.Collections.Generic;

namespace ComWin2016.Configurazione {

    /// <summary>
    /// Dati Globali di ComWin
    /// </summary>
    internal class DatiGlobali
    {
        #region Dichiarazioni Variabili

        private List<ComWin2016.Calcoli.FilesComWin.DatiFileCdes> _copyPasteMisure;

        #endregion

        #region Accesso Membri

        internal List<ComWin2016.Calcoli.FilesComWin.DatiFileCdes> CopyPasteMisure
        {
            get { return _copyPasteMisure; }
        }

        #endregion

        #region Costruttori & distruttori

        /// <summary>
        /// Costruttore
        /// </summary>
        internal DatiGlobali()
        {
            this.Init();
            // Must run after Init, which sets the field to null; reversing the two calls would
            // leave CopyPasteMisure null.
            this.Alloca();
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Init
        /// </summary>
        private void Init()
        {
            // Variabili
            this._copyPasteMisure = null;
        }

        /// <summary>
        /// Alloca
        /// </summary>
        private void Alloca()
        {
            // Variabili
            this._copyPasteMisure = new List<Calcoli.FilesComWin.DatiFileCdes>();
        }

        #endregion
    }

}
