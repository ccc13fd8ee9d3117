using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace ComWin2016.Dialoghi.Elaborazioni
{
    /// <summary>
    /// Logica di interazione per DlgWinModifyNumeroLibroData.xaml
    /// </summary>
    public partial class DlgWinModifyNumeroLibroData : DXWindow
    {
        /// <summary>
        /// Job data passed by the caller. The window only keeps the reference, and the manager
        /// built in the constructor receives the same object.
        /// </summary>
        ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoro;
        ComWin2016.GestoreDialoghi.Elaborazioni.GestioneDialogoModifyNumeroLibroData _ptrGstDlgModifyNumeroLibroData;
        /*
        *Nome funzione	:	ComWin2016.Dialoghi.Elaborazioni.DlgWinModifyNumeroLibroData
        *Tipo			:	Costruttore
        *Progetto		:	PVTWin
        *Data			:	15/08/2014
        *Sintassi		:	DlgWinModifyNumeroLibroData(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        *Note			:	Accetta come parametro di ingresso un puntatore che agisce
        *               :	   all'area dati di tipo  Lavoro
        *
        *
        * Ultima modifica:	15/08/2014
        *
        *=================================================================================*/
        public DlgWinModifyNumeroLibroData(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        {
            InitializeComponent();
            this._ptrLavoro = ptr;
            // Created after InitializeComponent, so the manager receives a window whose named
            // controls already exist.
            this._ptrGstDlgModifyNumeroLibroData = new ComWin2016.GestoreDialoghi.Elaborazioni.GestioneDialogoModifyNumeroLibroData(this, ptr);
        }
        /*
         *Nome funzione	:	DXWindow_Loaded_1
         *Tipo			:	Lettura Dati
         *Progetto		:	PVTWin
         *Data			:	15/08/2014
         *Sintassi		:	DXWindow_Loaded_1(object sender, RoutedEventArgs e)
         *Note			:	Carico in ingresso i dati presenti nel file della struttura
         *                  Lavoro: FileToForm().
         *
         * Ultima modifica:	15/08/2014
         *
         *=================================================================================*/
        private void DXWindow_Loaded_1(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgModifyNumeroLibroData.FileToForm();
        }

        private void btnUscita_Click(object sender, RoutedEventArgs e)
        {
            // Uscita releases the manager without calling FormToFile, so this path does not save
            // through it.
            _ptrGstDlgModifyNumeroLibroData.DisposeDati();
            _ptrGstDlgModifyNumeroLibroData = null;
            this.Close();
        }

        private void grdElencoRegistrazioni_LostFocus(object sender, RoutedEventArgs e)
        {          
            _ptrGstDlgModifyNumeroLibroData.AggiornaDescrizioneArticolo(e, grdElencoRegistrazioni);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {                  
            // Save must come first: after DisposeDati and the null assignment the manager can no
            // longer be used.
            _ptrGstDlgModifyNumeroLibroData.FormToFile();
            _ptrGstDlgModifyNumeroLibroData.DisposeDati();
            _ptrGstDlgModifyNumeroLibroData = null;
            //Chiudo la finestra.
            this.Close();
        }

        private void cmbBoxTipoLibro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The field is null before the constructor assigns it and after OK or Uscita clear it.
            // A selection change is ignored then.
            if (_ptrGstDlgModifyNumeroLibroData != null)
            {
                _ptrGstDlgModifyNumeroLibroData.CambioSelezioneTipoLibro();
            }
        }

        private void btnApplicaModificheNuove_Click(object sender, RoutedEventArgs e)
        {
            // The explicit cast throws InvalidCastException if the grid returns another collection
            // type.
            DevExpress.Xpf.Core.ObservableCollectionCore<object> items = (DevExpress.Xpf.Core.ObservableCollectionCore<object>)grdElencoRegistrazioni.SelectedItems;
            _ptrGstDlgModifyNumeroLibroData.ModificaRegistrazioniInBlocco(items);
        }
    }
}
