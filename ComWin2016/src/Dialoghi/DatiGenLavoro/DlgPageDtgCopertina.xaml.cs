/*
 * Hosts a WPF page for the cover data of a Lavoro and passes every load, save and release request
 * to a page handler that the constructor builds from this page and the Lavoro.
 */
using System.Windows;
using System.Windows.Controls;
using ComWin2016.GestoreDialoghi.DtgLavoro;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    /// <summary>
    /// Logica di interazione per DlgPageDtgCopertina.xaml
    /// </summary>
    public partial class DlgPageDtgCopertina : UserControl
    {
        ComWin2016.GestoreDialoghi.DtgLavoro.GestorePaginaDtgCopertina ptrGestorePaginaDtgCopertina;
               
        public DlgPageDtgCopertina(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        {
            InitializeComponent();            
            this.ptrGestorePaginaDtgCopertina = new GestoreDialoghi.DtgLavoro.GestorePaginaDtgCopertina(this,ptr);      
        }
        public void FileToForm()
        {
            this.ptrGestorePaginaDtgCopertina.FileToForm();
        }
        public void FormToFile()
        {
            this.ptrGestorePaginaDtgCopertina.FormToFile();
        }
        
        public void DisposeDati()
        {
            this.ptrGestorePaginaDtgCopertina.DisposeDati();
            // Clearing the field after release means any later FileToForm or FormToFile call on
            // this page throws a NullReferenceException.
            this.ptrGestorePaginaDtgCopertina = null;
        }
    }
}
