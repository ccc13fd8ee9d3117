/*
 * Page for the ritenute SAL data that delegates all work to a GestorePaginaDtgRitenuteSal created
 * in the constructor from this page and the Lavoro; FileToForm and FormToFile forward to it.
 */
using System.Windows;
using System.Windows.Controls;
using ComWin2016.GestoreDialoghi.DtgLavoro;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    /// <summary>
    /// Logica di interazione per DlgPageDtgRitenuteSal.xaml
    /// </summary>
    public partial class DlgPageDtgRitenuteSal : UserControl
    {
        GestorePaginaDtgRitenuteSal ptrGestorePaginaDtgRitenuteSal;

        public DlgPageDtgRitenuteSal(Lavoro ptr)
        {
            InitializeComponent();

            ptrGestorePaginaDtgRitenuteSal = new GestorePaginaDtgRitenuteSal(this, ptr);
        }

        public void FileToForm()
        {
            ptrGestorePaginaDtgRitenuteSal.FileToForm();
        }

        public void FormToFile()
        {
            ptrGestorePaginaDtgRitenuteSal.FormToFile();
        }

        public void DisposeDati()
        {
            ptrGestorePaginaDtgRitenuteSal.DisposeDati();
            // After this the manager is gone, so no other member of the page may be called.
            ptrGestorePaginaDtgRitenuteSal = null;
        }
    }
}
