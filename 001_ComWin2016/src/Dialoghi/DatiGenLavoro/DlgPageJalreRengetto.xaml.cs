using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.DtgLavoro;
using System.Windows.Controls;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    /// <summary>
    /// Logica di interazione per DlgPageDtgJalreRengetto.xaml
    /// </summary>
    public partial class DlgPageDtgJalreRengetto : UserControl
    {
        /// <summary>
        /// The page only hosts the controls; loading, saving and date calculation are delegated to
        /// this manager, which holds the job record.
        /// </summary>
        GestorePaginaDlgPageDtgJalreRengetto ptrGestorePaginaDlgPageDtgJalreRengetto;
        //...........................................
        public DlgPageDtgJalreRengetto(Lavoro ptr)
        {
            // Required to initialize variables
            InitializeComponent();
            ptrGestorePaginaDlgPageDtgJalreRengetto = new GestorePaginaDlgPageDtgJalreRengetto(this, ptr);
        }
        //----------------------------------
        private void dtEdDataConsLav_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Shared by the delivery-date editor and the duration field, so changing either one
            // recomputes the completion date.
            ptrGestorePaginaDlgPageDtgJalreRengetto.CalcolaDataFineLavori();
        }
        //---------------------------------------
        public void FileToForm()
        {
            ptrGestorePaginaDlgPageDtgJalreRengetto.FileToForm();
        }
        //---------------------------------------
        public void FormToFile()
        {
            ptrGestorePaginaDlgPageDtgJalreRengetto.FormToFile();
        }
        //--------------------------------
        public void DisposeDati()
        {
            // After this call the manager is null, so FileToForm, FormToFile or the LostFocus
            // handler must not run again on this page.
            ptrGestorePaginaDlgPageDtgJalreRengetto.DisposeDati();
            ptrGestorePaginaDlgPageDtgJalreRengetto = null;
        }
    }
}
