/*
 * A WPF page tied to one Lavoro that hands all its work to a GestorePaginaDtgElencoIncarichi.
 * FileToForm and FormToFile forward to it, and DisposeDati releases it.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.DtgLavoro;
using System.Windows.Controls;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    /// <summary>
    /// Interaction logic for DlgPageDtgElencoIncarichi.xaml
    /// </summary>
    public partial class DlgPageDtgElencoIncarichi : System.Windows.Controls.UserControl
    {
        GestorePaginaDtgElencoIncarichi _gstPgDtgElencoIncarichi;
        //...........................................
        public DlgPageDtgElencoIncarichi(Lavoro ptr)
        {
            // Required to initialize variables
            InitializeComponent();
            // Created after InitializeComponent, so the manager receives a page whose XAML
            // controls already exist.
            _gstPgDtgElencoIncarichi = new GestorePaginaDtgElencoIncarichi(this, ptr);
        }
        //---------------------------------
        public void FileToForm()
        {
            _gstPgDtgElencoIncarichi.FileToForm();
        }
        //-------------------------------
        public void FormToFile()
        {
            _gstPgDtgElencoIncarichi.FormToFile();
        }
        //------------------------------------
        public void DisposeDati()
        {
            _gstPgDtgElencoIncarichi.DisposeDati();
            // With the reference cleared, any FileToForm or FormToFile after DisposeDati throws a
            // NullReferenceException.
            _gstPgDtgElencoIncarichi = null;
        }
    }
}
