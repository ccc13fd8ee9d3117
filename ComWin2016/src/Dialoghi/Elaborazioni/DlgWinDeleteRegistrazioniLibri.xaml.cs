/*
 * Code-behind for a DXWindow whose events are almost all forwarded to a
 * GestioneDialogoDeleteRegistrazioniLibri handler, built in the constructor from this window and
 * the Lavoro. When the window loads it calls FileToForm. The type combo box, the grid's LostFocus,
 * the row-delete button and the delete-all button each call their own handler method. The exit
 * button calls DisposeDati, drops the handler and closes the window. Only the Tutto checkbox is
 * handled locally, by switching which controls are enabled.
 */
using System.Windows;
using System.Windows.Controls;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Elaborazioni;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;


namespace ComWin2016.Dialoghi.Elaborazioni
{
    /// <summary>
    /// Logica di interazione per DlgWinDeleteRegistrazioniLibri.xaml
    /// </summary>
    public partial class DlgWinDeleteRegistrazioniLibri : DXWindow
    {
        //========================================================================================
        private Lavoro                                      _ptrLavoro;                     // Puntatore all'istanza per la gestione del lavoro
        /// <summary>
        /// Created only after InitializeComponent, so it is null while the XAML is loading, and set
        /// back to null when the exit button closes the window.
        /// </summary>
        private GestioneDialogoDeleteRegistrazioniLibri     _ptrGstDlgDeleteRegistrazioniLibri;
        //========================================================================================
        public DlgWinDeleteRegistrazioniLibri(Lavoro ptr)
        {
            // Runs before the handler is built, so the controls exist before this window is passed
            // to it.
            InitializeComponent();

            //-----------------------------------------------------
            _ptrLavoro = ptr;
            //-----------------------------------------------------
            _ptrGstDlgDeleteRegistrazioniLibri = new GestioneDialogoDeleteRegistrazioniLibri(this, ptr);
            //-----------------------------------------------------
        }
        //----------------------------------------------------------------------------------------
        // 
        //                  G E S T I O N E   C O N T R O L L I
        //  
        //----------------------------------------------------------------------------------------
        private void DXWindow_Loaded_1(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgDeleteRegistrazioniLibri.FileToForm();
        }

        private void btnUscita_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgDeleteRegistrazioniLibri.DisposeDati();
            // Dropping the reference after DisposeDati leaves the null value that the combo-box
            // guard checks for.
            _ptrGstDlgDeleteRegistrazioniLibri = null;
            Close();
        }

        private void grdElencoRegistrazioni_LostFocus(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgDeleteRegistrazioniLibri.AggiornaDescrizioneArticolo(e, grdElencoRegistrazioni);
        }

        private void cmbBoxTipoLibro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Needed because the combo box can raise SelectionChanged while InitializeComponent is
            // still setting it up, before the handler exists.
            if (_ptrGstDlgDeleteRegistrazioniLibri != null)
            {
                _ptrGstDlgDeleteRegistrazioniLibri.CambioSelezioneTipoLibro();
            }
        }

        private void chkBoxTutto_Click(object sender, RoutedEventArgs e)
        {
            // When the box is checked, the grid is disabled and btnElimitaTutto is enabled;
            // unchecking reverses both, so this handler never leaves row deletion and whole-book
            // deletion enabled together.
            grdElencoRegistrazioni.IsEnabled = !chkBoxTutto.IsChecked.Value;
            btnElimitaTutto.IsEnabled = chkBoxTutto.IsChecked.Value;
        }

        private void btnElimitaTutto_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgDeleteRegistrazioniLibri.CancellazioneCompletaLibro();
        }

        private void btnDeleteRow_ItemClick(object sender, RoutedEventArgs e)
        {
            // With no rows selected, nothing is sent to the handler and the grid is not refreshed.
            if (grdElencoRegistrazioni.SelectedItems.Count != 0)
            {
                // The cast is a reference conversion, so the handler receives the grid's own
                // selection collection rather than a copy.
                var selectedItems = (ObservableCollectionCore<object>)grdElencoRegistrazioni.SelectedItems;
                _ptrGstDlgDeleteRegistrazioniLibri.EliminaRegistrazioni(selectedItems);
                // Redraws the grid after the handler has acted on the selected rows.
                grdElencoRegistrazioni.RefreshData();
            }
        }
    }
}
