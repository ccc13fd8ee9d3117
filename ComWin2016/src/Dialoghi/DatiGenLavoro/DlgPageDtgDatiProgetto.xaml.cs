/*
 * A WPF page bound to one Lavoro that keeps no logic of its own. It builds a
 * GestorePaginaDlgPageDtgDatiProgetto in its constructor and forwards loading, saving, cleanup and
 * a recalculation on focus loss to it.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.DtgLavoro;
using System.Windows.Controls;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    /// <summary>
    /// Logica di interazione per DlgPageDtgDatiProgetto.xaml
    /// </summary>
    public partial class DlgPageDtgDatiProgetto : UserControl
    {
        GestorePaginaDlgPageDtgDatiProgetto ptrGestorePaginaDlgPageDtgDatiProgetto;
        //...........................................
        public DlgPageDtgDatiProgetto(Lavoro ptr)
        {
            // Required to initialize variables
            InitializeComponent();
            // Built after InitializeComponent so the page handed to the manager already has its
            // XAML controls.
            ptrGestorePaginaDlgPageDtgDatiProgetto = new GestorePaginaDlgPageDtgDatiProgetto(this, ptr);
        }
        //----------------------------------
        private void dtEdDataConsLav_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // This fires on every focus loss, so CalcolaDataFineLavori runs even when the date is
            // unchanged.
            ptrGestorePaginaDlgPageDtgDatiProgetto.CalcolaDataFineLavori();
        }
        //---------------------------------------
        public void FileToForm()
        {
            ptrGestorePaginaDlgPageDtgDatiProgetto.FileToForm();
        }
        //---------------------------------------
        public void FormToFile()
        {
            ptrGestorePaginaDlgPageDtgDatiProgetto.FormToFile();
        }
        //--------------------------------
        public void DisposeDati()
        {
            ptrGestorePaginaDlgPageDtgDatiProgetto.DisposeDati();
            // The field is left null, so DisposeDati must be the last call made on this page.
            ptrGestorePaginaDlgPageDtgDatiProgetto = null;
        }
    }
}
