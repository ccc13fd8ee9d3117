namespace ElreDex.ProgressDialog
{
    /// <summary>
    /// Impostazioni della finestra di avanzamento: barra visibile, barra indeterminata (scorre senza
    /// valore), sotto-etichetta per i testi di ProgressDialog.Report, finestra sempre in primo piano.
    /// </summary>
    public class ProgressDialogSettings
    {
        #region Impostazioni predefinite

        /// <summary>
        /// Barra indeterminata e sotto-etichetta per i messaggi del lavoro
        /// </summary>
        public static readonly ProgressDialogSettings WithSubLabel = new ProgressDialogSettings(true, true, true, false);

        /// <summary>
        /// Solo il titolo, senza barra né sotto-etichetta
        /// </summary>
        public static readonly ProgressDialogSettings Hide = new ProgressDialogSettings(false, false, false, false);

        #endregion

        #region Accesso Membri

        public bool MostraBarra { get; private set; }
        public bool BarraIndeterminata { get; private set; }
        public bool MostraSottoEtichetta { get; private set; }
        public bool PrimoPiano { get; private set; }

        #endregion

        #region Costruttori & Distruttori

        /// <summary>
        /// Costruttore
        /// </summary>
        public ProgressDialogSettings(bool mostraBarra, bool barraIndeterminata, bool mostraSottoEtichetta, bool primoPiano)
        {
            this.MostraBarra = mostraBarra;
            this.BarraIndeterminata = barraIndeterminata;
            this.MostraSottoEtichetta = mostraSottoEtichetta;
            this.PrimoPiano = primoPiano;
        }

        #endregion
    }
}
