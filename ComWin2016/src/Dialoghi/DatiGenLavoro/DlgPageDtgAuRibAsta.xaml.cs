using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using ComWin2016.GestoreDialoghi.DtgLavoro;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    /// <summary>
    /// Logica di interazione per DlgPageDtgAuRibAsta.xaml
    /// </summary>
    public partial class DlgPageDtgAuRibAsta : UserControl
    {
        /// <summary>
        /// The only reference to the page manager. Every public method here forwards to it.
        /// </summary>
        private ComWin2016.GestoreDialoghi.DtgLavoro.GestorePaginaDtgAuRibAsta _ptrGestorePaginaDtgAuRibAsta;
        /*
        *Nome funzione	:	ComWin2016.Dialoghi.DatiGenLavoro.DlgPageDtgAuRibAsta
        *Tipo			:	Costruttore
        *Progetto		:	PVTWin
        *Data			:	01/02/2016
        *Sintassi		:	DlgPageDtgAuRibAsta(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        *Note			:	Accetta come parametro di ingresso un puntatore che agisce
        *               :	   all'area dati di tipo  Lavoro
        *
        *=================================================================================*/
        public DlgPageDtgAuRibAsta(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        {
            this.InitializeComponent();            
            // Created after InitializeComponent, so the manager receives a page whose grid already
            // exists.
            this._ptrGestorePaginaDtgAuRibAsta = new ComWin2016.GestoreDialoghi.DtgLavoro.GestorePaginaDtgAuRibAsta(this, ptr);

        }
        /*
        *Nome funzione	:	DlgPageDtgAuRibAsta
        *Tipo			:	Metodo
        *Progetto		:	PVTWin.11.4
        *Data			:	01/02/2016
        *Sintassi		:	DlgPageDtgAuRibAsta.FileToForm()
        *Note			:	Carica i dati nei controlli
        *
        *=================================================================================*/
        public void FileToForm()
        {
            // The constructor loads nothing, so the grid stays empty until this is called.
            _ptrGestorePaginaDtgAuRibAsta.FileToForm();
        }
        /*
       *Nome funzione	:	DlgPageDtgAuRibAsta
       *Tipo			:	Metodo
       *Progetto		:	PVTWin.11.4
       *Data			:	01/02/2016
       *Sintassi		:	DlgPageDtgAuRibAsta.FormToFile()
       *Note			:	Salva i dati dai controlli
       *
       *=================================================================================*/
        public void FormToFile()
        {
            _ptrGestorePaginaDtgAuRibAsta.FormToFile();
        }
        /*
        *Nome funzione	:	DlgPageDtgAuRibAsta
        *Tipo			:	Metodo
        *Progetto		:	PVTWin.11.4
        *Data			:	01/02/2016
        *Sintassi		:	DlgPageDtgAuRibAsta.DisposeDati()
        *Note			:	Chiusura form
        *
        *=================================================================================*/
        public void DisposeDati()
        {
            // Unlike the other pages, the field is kept after DisposeDati. Later calls still reach
            // the same manager instead of throwing NullReferenceException here.
            _ptrGestorePaginaDtgAuRibAsta.DisposeDati();
        }
    }
}
