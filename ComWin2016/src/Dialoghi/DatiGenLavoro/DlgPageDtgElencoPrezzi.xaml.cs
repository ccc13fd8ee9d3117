/*
 * A WPF page for one Lavoro whose public methods only forward to a
 * GestorePaginaDlgPageDtgElencoPrezzi. FileToForm and FormToFile delegate to the manager, and
 * DisposeDati tears it down.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.DtgLavoro;
using System.Windows.Controls;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    /// <summary>
    /// Interaction logic for DlgPageDtgElencoPrezzi.xaml
    /// </summary>
    public partial class DlgPageDtgElencoPrezzi : System.Windows.Controls.UserControl
    {
        GestorePaginaDlgPageDtgElencoPrezzi ptrGestorePaginaDlgPageDtgElencoPrezzi;
        //...........................................
        public DlgPageDtgElencoPrezzi(Lavoro ptr)
        {
            // Required to initialize variables
            InitializeComponent();
            // Created after InitializeComponent, so the manager gets this page with its XAML
            // controls already in place.
            ptrGestorePaginaDlgPageDtgElencoPrezzi = new GestorePaginaDlgPageDtgElencoPrezzi(this, ptr);
        }
        //---------------------------------
        public void FileToForm()
        {
            ptrGestorePaginaDlgPageDtgElencoPrezzi.FileToForm();
        }
        //-------------------------------
        public void FormToFile()
        {
            ptrGestorePaginaDlgPageDtgElencoPrezzi.FormToFile();
        }
        //------------------------------------
        public void DisposeDati()
        {
            ptrGestorePaginaDlgPageDtgElencoPrezzi.DisposeDati();
            // Once the reference is null, FileToForm and FormToFile can no longer be called, so
            // this must come last.
            ptrGestorePaginaDlgPageDtgElencoPrezzi = null;
        }
    }
}
