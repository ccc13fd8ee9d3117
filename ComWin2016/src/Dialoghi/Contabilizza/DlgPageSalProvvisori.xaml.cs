/*
 * Page that lets the user mark SALs as provisional and saves the marks. The displayed rows come
 * from VettoreDatiSal, which is filled by other code in the assembly. On apply, the handler loads
 * the stored SALs, copies each row's SalProvvisorio flag onto them and saves them. It then records
 * how many are provisional in the work's general data and registrations.
 */
namespace ComWin2016.Dialoghi.Contabilizza
{
    /// <summary>
    /// Logica di interazione per DlgPageSalProvvisori.xaml
    /// </summary>
    public partial class DlgPageSalProvvisori : System.Windows.Controls.Page
    {
        private ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoro;
        private System.Collections.Generic.List<ComWin2016.Calcoli.Gestione.DatiSal> _vectDatiSal;
        internal System.Collections.Generic.List<ComWin2016.Calcoli.Gestione.DatiSal> VettoreDatiSal
        {
            get { return _vectDatiSal; }
        }
        public DlgPageSalProvvisori(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        {
            InitializeComponent();
            this.Init();
            this.Alloca();
            this._ptrLavoro = ptr;
        }
        ~DlgPageSalProvvisori()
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
        private void btnApplicaModifiche_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The stored SALs are reloaded from file and bound to the work object before any flag
            // is copied, so the rows supply only the flags.
            ComWin2016.Calcoli.Gestione.VettoreDatiSal vetSal = new ComWin2016.Calcoli.Gestione.VettoreDatiSal();
            vetSal.PtrLavoro = this._ptrLavoro;
            vetSal.CaricaSalDaFile();

            int intNSalProvvisori = this._ptrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroSalProvvisori();

            int intCount = 0;
            foreach (ComWin2016.Calcoli.Gestione.DatiSal datiSal in this.VettoreDatiSal)
            {
                // Each row's NumeroSal is used as the index into the loaded list, so every
                // displayed SAL number must fall within that list's range.
                vetSal.VettoreSal[datiSal.NumeroSal].SalProvvisorio = datiSal.SalProvvisorio;
                if (datiSal.SalProvvisorio == true)
                    intCount++;
            }
            vetSal.MemorizzaDati();

            // The count covers only the displayed rows; for example, three rows flagged true,
            // false and true store 2.
            this._ptrLavoro.PtrFileDatiGeneraliLavoro.SetNumeroSalProvvisori(intCount);

            this._ptrLavoro.AggiornaRegistrazioniSalProvvisori(intCount);

            DevExpress.Xpf.Core.DXMessageBox.Show("Modifiche applicate !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
        }
    }
}
