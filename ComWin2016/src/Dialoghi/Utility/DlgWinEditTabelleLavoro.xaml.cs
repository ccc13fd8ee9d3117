/*
 * Edits the working tables, handing all data work to a GestioneDialogoEditTabelleLavoro built in
 * the constructor around this window. Loaded loads the tables, and a left click on a valid row of
 * the table list passes that row's handle. Delete passes the record grid's selection, and Save
 * runs the save. Closing disposes the manager's data and drops the reference, so no handler can
 * use it after that.
 */
using ComWin2016.GestoreDialoghi.Utility;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Input;
//
///<summary>
///Gestore dialoghi per la modifica delle tabelle di lavoro degli eguagliatori
///</summary>
namespace ComWin2016.Dialoghi.Utility
{
    public partial class DlgWinEditTabelleLavoro : DXWindow
    {
        private GestioneDialogoEditTabelleLavoro _ptrGstDlgEditTabelleLavoro = null;

        public DlgWinEditTabelleLavoro()
        {
            InitializeComponent();
            _ptrGstDlgEditTabelleLavoro = new GestioneDialogoEditTabelleLavoro(this);
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgEditTabelleLavoro.CaricaTabelleLavoro();
        }

        private void grdCtrlElencoTabelle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GridViewHitInfoBase info = GetHitInfo(e);
            // A click that hits no column, such as one on empty grid space, is ignored.
            if (info.Column != null)
            {
                if (IsValidGetRowHandle(info.RowHandle))
                {
                    _ptrGstDlgEditTabelleLavoro.RigoTabellaSelezionata(info.RowHandle);
                }
            }
        }

        TableView TableView { get { return grdCtrlElencoTabelle.View as TableView; } }
        /// <summary>
        /// Uses the TableView when the grid has one; otherwise it casts the view to CardView, and
        /// that cast throws if the view is neither type.
        /// </summary>
        GridViewHitInfoBase GetHitInfo(RoutedEventArgs e) { return TableView != null ? TableView.CalcHitInfo(e.OriginalSource as DependencyObject) : ((CardView)grdCtrlElencoTabelle.View).CalcHitInfo(e.OriginalSource as DependencyObject); }
        /// <summary>
        /// Rejects three sentinel handle values. For example, int.MinValue gives false and 0 gives
        /// true.
        /// </summary>
        bool IsValidGetRowHandle(int rowHandle)
        {
            if (rowHandle == int.MinValue) return false;
            if (rowHandle == -2147483647) return false;
            if (rowHandle == -999997) return false;
            return true;
        }

        private void btnDeleteRow_ItemClick(object sender, RoutedEventArgs e)
        {
            if (grdCtrlRecordTable.SelectedItems.Count != 0)
            {
                ObservableCollectionCore<object> ctrCollectionCore = (ObservableCollectionCore<object>)grdCtrlRecordTable.SelectedItems;
                _ptrGstDlgEditTabelleLavoro.EliminaRecordTabella(ctrCollectionCore);
            }
        }

        private void DXWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _ptrGstDlgEditTabelleLavoro.DisposeDati();
            _ptrGstDlgEditTabelleLavoro = null;
        }

        private void btnEsci_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnSalva_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons are disabled while saving, so a second save or an exit can't start
            // meanwhile. They are re-enabled only if SalvaModifiche returns without throwing.
            btnSalva.IsEnabled = btnEsci.IsEnabled = false;
            _ptrGstDlgEditTabelleLavoro.SalvaModifiche();
            btnSalva.IsEnabled = btnEsci.IsEnabled = true;
        }

    }
}
