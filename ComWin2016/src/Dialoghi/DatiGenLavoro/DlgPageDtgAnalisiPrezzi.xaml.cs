using System.Windows;
using System.Windows.Controls;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    /// <summary>
    /// Logica di interazione per DlgPageDtgAnalisiPrezzi.xaml
    /// </summary>
    public partial class DlgPageDtgAnalisiPrezzi : UserControl
    {
        ComWin2016.GestoreDialoghi.DtgLavoro.GestorePaginaDlgPageDtgAnalisiPrezzi ptrGestorePaginaDlgPageDtgAnalisiPrezzi;       

        /*
        *Nome funzione	:	ComWin2016.Dialoghi.DatiGenLavoro.DlgPageDtgAnalisiPrezzi
        *Tipo			:	Costruttore
        *Progetto		:	PVTWin
        *Data			:	31/10/2014
        *Sintassi		:	DlgPageDtgAnalisiPrezzi(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        *Note			:	Accetta come parametro di ingresso un puntatore che agisce
        *               :	   all'area dati di tipo  Lavoro
        *
        *=================================================================================*/
        public DlgPageDtgAnalisiPrezzi(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        {
            InitializeComponent();            
            // The manager gets this page and the job data. It is created after InitializeComponent
            // so the named controls exist.
            this.ptrGestorePaginaDlgPageDtgAnalisiPrezzi = new GestoreDialoghi.DtgLavoro.GestorePaginaDlgPageDtgAnalisiPrezzi(this, ptr);
        }
        public void FileToForm()
        {
            this.ptrGestorePaginaDlgPageDtgAnalisiPrezzi.FileToForm();
        }
        public void FormToFile()
        {            
            this.ptrGestorePaginaDlgPageDtgAnalisiPrezzi.FormToFile();
        }
       
        /// <summary>
        /// Call this last: the manager is set to null here, so FileToForm, FormToFile or a second
        /// DisposeDati afterwards throw NullReferenceException.
        /// </summary>
        public void DisposeDati()
        {
            this.ptrGestorePaginaDlgPageDtgAnalisiPrezzi.DisposeDati();
            this.ptrGestorePaginaDlgPageDtgAnalisiPrezzi = null;
        }
    }
}
