using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.DtgLavoro;
using System.Windows;
using System.Windows.Controls;


namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    /// <summary>
    /// Interaction logic for DlgPageDtgDatiContratto.xaml
    /// </summary>
    public partial class DlgPageDtgDatiContratto : UserControl
    {
        /// <summary>
        /// Riferimento al gestore della pagina
        /// </summary>
        private GestorePaginaDlgPageDtgDatiContratto ptrGestorePaginaDlgPageDtgDatiContratto;
        /// <summary>
        /// Riferimento alla finestra parent
        /// </summary>
        private DlgWinDatiGeneraliLavoro _ptrDlgWinDatiGeneraliLavoro;

        public DlgWinDatiGeneraliLavoro PtrDlgWinDatiGeneraliLavoro
        {
            get
            {
                return _ptrDlgWinDatiGeneraliLavoro;
            }
        }

        /// <summary>
        /// Costruttore class: inizializzazione
        /// </summary>
        /// <param name="ptr"></param>
        public DlgPageDtgDatiContratto(DlgWinDatiGeneraliLavoro ptrDlg, Lavoro ptr)
        {
            InitializeComponent();
            _ptrDlgWinDatiGeneraliLavoro = ptrDlg;
            // InitializeComponent runs first so the named XAML controls already exist when the
            // manager is built around this page.
            ptrGestorePaginaDlgPageDtgDatiContratto = new GestorePaginaDlgPageDtgDatiContratto(this,ptr);
        }
        /// <summary>
        /// Copia i dati del file nel dialogo
        /// </summary>
        public void FileToForm()
        {
            ptrGestorePaginaDlgPageDtgDatiContratto.FileToForm();
        }
        /// <summary>
        /// Copia i dati del form nel file
        /// </summary>
        public void FormToFile()
        {
            ptrGestorePaginaDlgPageDtgDatiContratto.FormToFile();
        }
        /// <summary>
        /// Libera le risorse
        /// </summary>
        public void DisposeDati()
        {
            ptrGestorePaginaDlgPageDtgDatiContratto.DisposeDati();
            // Once the reference is cleared, FileToForm, FormToFile or a second DisposeDati on
            // this page throws NullReferenceException. Call this only once, after the last data
            // transfer.
            ptrGestorePaginaDlgPageDtgDatiContratto = null;
        }
    }
}
