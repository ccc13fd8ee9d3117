/*
 * Code-behind for a page with a tree list and a grid, which passes every user action to the
 * GestoreDialogoMenuModulistica given by its creator. Left clicks on either control become a row
 * handle through DevExpress hit testing, and the page hands that handle to the manager. Each
 * button calls the matching manager method. The flag fixed in the constructor travels with every
 * manager call except Esci, so all actions from one page instance share the same mode.
 */
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using ComWin2016.GestoreDialoghi.Modulistica;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.Modulistica
{
    public partial class DlgPageMenuModuli : Page
    {

        /// <summary>
        /// Manager that handles every action on the page. The constructor sets it once and nothing
        /// here replaces it.
        /// </summary>
        GestoreDialogoMenuModulistica _ptrGstDlgoMenuModulistica;
        /// <summary>
        /// Mode flag set once at construction and forwarded unchanged to Rigo,
        /// SelezionaModuloNumero, GeneraNuovoDocumento, ModificaDocumento and EliminaDocumento.
        /// </summary>
        bool _oldModuli;

        public DlgPageMenuModuli(GestoreDialogoMenuModulistica ptr, bool old)
        {
            InitializeComponent();
            _ptrGstDlgoMenuModulistica = ptr;
            _oldModuli = old;
            // When the global settings turn Office use off, the Word display checkbox is unchecked
            // as well as hidden. Code that reads its IsChecked then sees false rather than
            // whatever value the markup gave it.
            if (!MainWindow.GlobalSettaggi.UtilizzoMsOffice)
            {
                chkBoxDisplayWord.IsChecked = false;
                chkBoxDisplayWord.Visibility = Visibility.Collapsed;
            }
        }

        // ============================================ //
        // ***** Click sull'albero di elencoModuli ***** //
        // ============================================ //
        private void ctrlTtreeViewEModuli_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hit info is null when the tree has no view, and then the click is dropped. Otherwise
            // the row handle is passed on as the hit test reports it, so clicks outside data rows
            // also reach Rigo.
            GridViewHitInfoBase hitInfo = this.GetHitInfo(e);
            if (hitInfo != null)
                _ptrGstDlgoMenuModulistica.Rigo(hitInfo.RowHandle, _oldModuli);
        }
        private DevExpress.Xpf.Grid.TreeListView TableView
        {
            get { return ctrlTtreeViewEModuli.View; }
        }
        private GridViewHitInfoBase GetHitInfo(RoutedEventArgs e)
        {
            // OriginalSource is the innermost element under the pointer, such as a cell's text.
            // CalcHitInfo maps it back to the row that contains it. A source that is not a
            // DependencyObject turns into null through the as cast.
            if (ctrlTtreeViewEModuli.View != null)
                return this.TableView.CalcHitInfo(e.OriginalSource as DependencyObject);
            return null;
        }

        // ================================================================= //
        // ***** Click sulla griglia con l'elenco moduli word generati  ***** //
        // ================================================================= //
        private void grdCtrlElencoModuliWord_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GridViewHitInfoBase hitInfo = this.GetHitInfoGrid(e);
            if (hitInfo != null)
                _ptrGstDlgoMenuModulistica.SelezionaModuloNumero(hitInfo.RowHandle, _oldModuli);
        }
        private DevExpress.Xpf.Grid.TableView TableViewGrid
        {
            // The direct cast throws InvalidCastException if the grid has any view other than a
            // TableView.
            get { return (DevExpress.Xpf.Grid.TableView)grdCtrlElencoModuliWord.View; }
        }
        private GridViewHitInfoBase GetHitInfoGrid(RoutedEventArgs e)
        {
            if (ctrlTtreeViewEModuli.View != null)
                return this.TableViewGrid.CalcHitInfo(e.OriginalSource as DependencyObject);
            return null;
        }

        // ============================================== //
        // ***** Bottone "Genera nuovo documento" ********* //
        // ============================================== //
        private void btnGeneraNuovoDocumento_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgoMenuModulistica.GeneraNuovoDocumento(_oldModuli);
        }

        // ============================================== //
        // ***** Bottone "Modifica documento" ********* //
        // ============================================== //
        private void btnModificaDocumento_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgoMenuModulistica.ModificaDocumento(_oldModuli);
        }

        // ============================================== //
        // ***** Bottone "Elimina Word documento" ********* //
        // ============================================== //
        private void btnCancellaDocumento_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgoMenuModulistica.EliminaDocumento(_oldModuli);
        }

        // ============================================== //
        // ***** Bottone "Esci" ********* //
        // ============================================== //
        private void btnEsci_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgoMenuModulistica.Esci();
        }

    }



}
