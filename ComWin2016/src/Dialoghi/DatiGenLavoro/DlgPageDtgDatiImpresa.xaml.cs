using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.DtgLavoro;
using System.Windows;
using System.Windows.Controls;


namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    /// <summary>
    /// Interaction logic for DlgPageDtgDatiImpresa.xaml
    /// </summary>
    public partial class DlgPageDtgDatiImpresa : UserControl
    {
        /// <summary>
        /// Riferimento al gestore della pagina
        /// </summary>
        private GestorePaginaDlgPageDtgDatiImpresa ptrGestorePaginaDlgPageDtgDatiImpresa;

        /// <summary>
        /// Costruttore class: inizializzazione
        /// </summary>
        /// <param name="ptr"></param>
        public DlgPageDtgDatiImpresa(Lavoro ptr)
        {
            InitializeComponent();
            // InitializeComponent runs first so the named XAML controls already exist when the
            // manager is built with this page.
            ptrGestorePaginaDlgPageDtgDatiImpresa = new GestorePaginaDlgPageDtgDatiImpresa(this,ptr);
        }
        /// <summary>
        /// Copia i dati del file nel dialogo
        /// </summary>
        public void FileToForm()
        {
            ptrGestorePaginaDlgPageDtgDatiImpresa.FileToForm();
        }
        /// <summary>
        /// Copia i dati del form nel file
        /// </summary>
        public void FormToFile()
        {
            ptrGestorePaginaDlgPageDtgDatiImpresa.FormToFile();
        }
        /// <summary>
        /// Libera le risorse
        /// </summary>
        public void DisposeDati()
        {
            ptrGestorePaginaDlgPageDtgDatiImpresa.DisposeDati();
            // After this, FileToForm, FormToFile and a repeated DisposeDati all throw
            // NullReferenceException. Dispose only once, after the final transfer.
            ptrGestorePaginaDlgPageDtgDatiImpresa = null;
        }
    }
}
