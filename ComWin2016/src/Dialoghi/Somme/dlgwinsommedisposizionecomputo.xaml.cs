/*
 * Code-behind for a DXWindow bound to the Lavoro selected in MainWindow, which delegates all
 * editing to a GestioneDialogoSommeDisposizioneComputo created in the constructor. The constructor
 * registers the window with that Lavoro under "DlgWinSommeDisposizioneComputo", and
 * btnUscita_Click closes it under the same key. The delete and add buttons hand the grid's
 * selected rows to the manager and refresh the grid, while the save button calls FormToFile.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Utility;
using ComWin2016.GestoreDialoghi.Somme;




namespace ComWin2016.Dialoghi.Somme
{
    /// <summary>
    /// Interaction logic for dlgwinsommedisposizionecomputo.xaml
    /// </summary>
    public partial class DlgWinSommeDisposizioneComputo : DXWindow
    {
        /// <summary>
        /// Set once in the constructor and passed to the manager; the exit handler looks the Lavoro
        /// up again through MainWindow.
        /// </summary>
        Lavoro _ptrLavoro;
        GestioneDialogoSommeDisposizioneComputo _gstDlgSommeDisposizioneComputo;
        public DlgWinSommeDisposizioneComputo()
        {
            InitializeComponent();
            _ptrLavoro = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato];
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].AddPtrForm(this, "DlgWinSommeDisposizioneComputo");
            // Built after InitializeComponent, so the window passed in already has its named
            // controls.
            _gstDlgSommeDisposizioneComputo = new GestioneDialogoSommeDisposizioneComputo(this, _ptrLavoro);

            _gstDlgSommeDisposizioneComputo.DisplayImportiTotali();
            _gstDlgSommeDisposizioneComputo.FileToForm();

            ThemeManager.SetThemeName(gridCtrlElencoITotali, "Office2013");

            txtBlockTitolo.Text = "Somme a Disposizione del Computo " + UtilityDialoghiVari.TitoloBorderSottocartelleLavoroPerizia(_ptrLavoro);
        }
        private void btnDeleteRows_ItemClick(object sender, RoutedEventArgs e)
        {
            // Deleting needs at least one selected row; the cast to
            // ObservableCollectionCore<object> throws InvalidCastException if the grid returns a
            // different collection type.
            if (gridCtrlElencoSomme.SelectedItems.Count != 0)
            {
                var selected = (ObservableCollectionCore<object>)gridCtrlElencoSomme.SelectedItems;
                _gstDlgSommeDisposizioneComputo.EliminaRigheMisure(selected);
                // Refreshes the grid so that the manager's changes to the rows are displayed.
                gridCtrlElencoSomme.RefreshData();
            }
            return;
        }
        private void btnAddNewRow_ItemClick(object sender, RoutedEventArgs e)
        {
            // With an empty selection no row is added.
            if (gridCtrlElencoSomme.SelectedItems.Count != 0)
            {
                var selected = (ObservableCollectionCore<object>)gridCtrlElencoSomme.SelectedItems;
                _gstDlgSommeDisposizioneComputo.AggiungiNuovaRigaMisura(selected);
                gridCtrlElencoSomme.RefreshData();
            }
            return;
        }
        private void tableViewElencoSomme_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Called with -1 whenever keyboard focus enters or leaves the table view.
            _gstDlgSommeDisposizioneComputo.ElaboraFormulaRigo(-1);
        }
        private void btnSalva_Click(object sender, RoutedEventArgs e)
        {
            _gstDlgSommeDisposizioneComputo.FormToFile();
        }
        private void btnUscita_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same key given to AddPtrForm when the window was built.
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].CloseWindowMDI(this, "DlgWinSommeDisposizioneComputo");
        }

    }
}
