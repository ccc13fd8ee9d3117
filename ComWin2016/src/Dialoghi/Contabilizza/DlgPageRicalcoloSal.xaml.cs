/*
 * Page that drives a SAL recalculation through the GestioneDialogoCreazioneRCCalcoloSAL manager it
 * receives. One button starts the recalculation, one stores the recalculated data and one skips
 * the recalculated SAL. The page itself holds only the work object, the manager and a DatiSal list
 * that it creates empty and exposes through VettoreDatiSal for other code in the assembly.
 */
namespace ComWin2016.Dialoghi.Contabilizza
{
    /// <summary>
    /// Logica di interazione per DlgPageRicalcoloSal.xaml
    /// </summary>
    public partial class DlgPageRicalcoloSal : System.Windows.Controls.Page
    {
        private ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoro;
        private ComWin2016.GestoreDialoghi.Contabilizza.GestioneDialogoCreazioneRCCalcoloSAL _ptrGstDlgCreazRCCalcoloSAL;
        private System.Collections.Generic.List<ComWin2016.Calcoli.Gestione.DatiSal> _vectDatiSal;
        internal System.Collections.Generic.List<ComWin2016.Calcoli.Gestione.DatiSal> VettoreDatiSal
        {
            get { return _vectDatiSal; }
        }
        public ComWin2016.GestoreDialoghi.Contabilizza.GestioneDialogoCreazioneRCCalcoloSAL PtrGstDlgCalcoloSal
        {
            get { return _ptrGstDlgCreazRCCalcoloSAL; }
        }
        /// <summary>
        /// Init sets the work object and the list to null, Alloca recreates the list, and only then
        /// are the two references assigned, so this order must be kept.
        /// </summary>
        public DlgPageRicalcoloSal(ComWin2016.Calcoli.Gestione.Lavoro ptr,
            ComWin2016.GestoreDialoghi.Contabilizza.GestioneDialogoCreazioneRCCalcoloSAL ptrGst)
        {
            InitializeComponent();
            this.Init();
            this.Alloca();
            this._ptrLavoro = ptr;
            this._ptrGstDlgCreazRCCalcoloSAL = ptrGst;
        }
        ~DlgPageRicalcoloSal()
        {
            this._vectDatiSal.Clear();
            this._vectDatiSal = null;
        }
        private void Init()
        {
            this._ptrLavoro = null;
            this._vectDatiSal = null;
        }
        private void Alloca()
        {
            this._vectDatiSal = new System.Collections.Generic.List<ComWin2016.Calcoli.Gestione.DatiSal>();
        }
        private void btnAvviaRiCalcoloSal_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this._ptrGstDlgCreazRCCalcoloSAL.AvviaRiCalcoloSal();
        }
        private void btnConfermaCalcoloSal_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this._ptrGstDlgCreazRCCalcoloSAL.MemorizzaDatiRicalcoloSal();
        }
        /// <summary>
        /// Skipping also goes through the manager; none of the page's fields records which SAL is
        /// current.
        /// </summary>
        private void btnSaltaCalcoloSal_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this._ptrGstDlgCreazRCCalcoloSAL.SaltaSalRicalcolato();
        }
    }
}
