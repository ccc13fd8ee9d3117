/*
 * Page that lets the user start a SAL calculation and confirm its result, handing both actions to
 * the GestioneDialogoCreazioneRCCalcoloSAL manager it receives. The page holds the work object,
 * the manager and a DatiSal list that it creates empty. That list is exposed through
 * VettoreDatiSal so other code in the assembly can read and fill it.
 */
namespace ComWin2016.Dialoghi.Contabilizza
{
    /// <summary>
    /// Logica di interazione per DlgPageCalcoloSal.xaml
    /// </summary>
    public partial class DlgPageCalcoloSal : System.Windows.Controls.Page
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
        /// Init sets the fields to null before Alloca creates the list, so the two references must
        /// be assigned last; moving them above Init would leave the work object null.
        /// </summary>
        public DlgPageCalcoloSal(ComWin2016.Calcoli.Gestione.Lavoro ptr,
            ComWin2016.GestoreDialoghi.Contabilizza.GestioneDialogoCreazioneRCCalcoloSAL ptrGst)
        {
            InitializeComponent();
            this.Init();
            this.Alloca();
            this._ptrLavoro = ptr;
            this._ptrGstDlgCreazRCCalcoloSAL = ptrGst;
        }
        ~DlgPageCalcoloSal()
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
        /// <summary>
        /// The page does no calculation itself; the manager runs it and later stores its result.
        /// </summary>
        private void btnAvviaCalcoloSal_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this._ptrGstDlgCreazRCCalcoloSAL.AvviaCalcoloSal();
        }
        private void btnConfermaCalcoloSal_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this._ptrGstDlgCreazRCCalcoloSAL.MemorizzaDatiSal();
        }

        private void dtEditDataSal_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {

        }
    }
}
