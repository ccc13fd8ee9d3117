/*
 * Hosts the price-list editor as a WPF user control and hands nearly every UI event to the
 * GestioneControlloElencoPrezzi instance built in the constructor, which does the real loading,
 * saving and price work. The control itself keeps only two focus flags and the list of import
 * pages, which drag-and-drop handlers index to find the dragged article's class and its work
 * object. Actions that change the stored articles (rename, save, delete, successful drop) are
 * followed by a refresh of the article list to choose from. DisposeDati drops the manager
 * reference, so it is the last call expected on the control.
 */
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.Appoggio;
using ComWin2016.Dialoghi.ElencoPrezzi;
using ComWin2016.GestoreDialoghi.ElencoPrezzi;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ComWin2016.Dialoghi.Registrazioni {
    public partial class UCtrlElencoPrezzi : UserControl {
        private GestioneControlloElencoPrezzi _gstCtrlEP = null;
        /// <summary>
        /// Set by any non-Tab key typed in the class field and consumed once by its LostFocus
        /// handler, which then validates with FileToForm(true); the Tab path validates on its own
        /// and leaves this flag unset.
        /// </summary>
        private bool flagVerificaClasse = false;
        /// <summary>
        /// True only while the unit-of-measure combo has focus, so selection changes made while it
        /// lacks focus, such as ones set from code, do not call AggiornaUnitaMisura.
        /// </summary>
        private bool _flagEnterCampoUMisura = false;
        /// <summary>
        /// Import pages, indexed by the NumeroProgressivo carried in the drag data.
        /// </summary>
        private List<DlgPageImportaArticoloEP> VectPtrDlgPageImportaArticoloEP = null;

        internal GestioneControlloElencoPrezzi PtrGstDlgElencoPrezzi {
            get { return _gstCtrlEP; }
        }

        /// <summary>
        /// InitializeComponent runs first so the named controls exist before the manager receives
        /// this control.
        /// </summary>
        public UCtrlElencoPrezzi(Lavoro ptr, DlgPageSceltaArticolo queryEP, DlgPageSceltaArticolo queryAP, List<DlgPageImportaArticoloEP> _vPtrDlgImportaArtEP) {
            InitializeComponent();
            VectPtrDlgPageImportaArticoloEP = _vPtrDlgImportaArtEP;
            _gstCtrlEP = new GestioneControlloElencoPrezzi(this, ptr, queryEP, queryAP, _vPtrDlgImportaArtEP);
        }

        //Funzioni di utilita' varie
        private void Init() {
            // Resets the manager to null; later handlers dereference it directly.
            _gstCtrlEP = null;
            flagVerificaClasse = false;
            _flagEnterCampoUMisura = false;
        }

        private void txtEDClasse_LostFocus(object sender, RoutedEventArgs e) {
            if (flagVerificaClasse) {
                flagVerificaClasse = false;
                // A failed load keeps the user in the class field.
                if (!_gstCtrlEP.FileToForm(true)) {
                    txtEDClasse.Focus();   //riporto il focus sul campo corrente;
                }
            }
        }

        private void txtEDClasse_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Tab) {
                // Tab validates immediately with false; on failure, Handled stops the tab
                // navigation as well as refocusing the field.
                if (!_gstCtrlEP.FileToForm(false)) {
                    txtEDClasse.Focus();   //riporto il focus sul campo corrente;
                    e.Handled = true;
                }
            } else {
                flagVerificaClasse = true;
            }
        }

        private void btnCambiaClasse_Click(object sender, RoutedEventArgs e) {
            // Only when the rename succeeds is the trimmed new class copied into the class field,
            // the new-class box cleared and the list refreshed for the new class.
            if (_gstCtrlEP.CambiaSiglaArticolo(btnEditNewClasse.Text)) {
                txtEDClasse.Text = btnEditNewClasse.Text.Trim();
                btnEditNewClasse.Text = "";
                _gstCtrlEP.AggiornaElencoArticoloDaScegliere(txtEDClasse.Text.Trim(), _gstCtrlEP.FlagVociElementari);
            }
        }

        private void btnSalva_Click(object sender, RoutedEventArgs e) {
            // The save result is not checked; the list is refreshed for the current class either
            // way.
            _gstCtrlEP.SalvaArticolo();
            _gstCtrlEP.AggiornaElencoArticoloDaScegliere(txtEDClasse.Text.Trim(), _gstCtrlEP.FlagVociElementari);
        }

        private void btnCancella_Click(object sender, RoutedEventArgs e) {
            if (_gstCtrlEP.EliminaArticolo()) {
                // After a delete, the list is refreshed with a null class instead of the deleted
                // one.
                _gstCtrlEP.AggiornaElencoArticoloDaScegliere(null, _gstCtrlEP.FlagVociElementari);
            }
        }

        private void btnRecupera_Click(object sender, RoutedEventArgs e) {
            _gstCtrlEP.FileToForm(true);
        }

        private void lyGrpEpAp_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e) {
            // Only the move from tab 0 to tab 1 refreshes the description used in the price
            // analysis; other tab changes do nothing.
            if (e.OldSelectedIndex == 0 && e.NewSelectedIndex == 1) {
                _gstCtrlEP.AggiornaDescrizioneArticoloPerAnalisiPrezzi();
            }
        }

        private void btnApplicaPrezzoAP_Click(object sender, RoutedEventArgs e) {
            _gstCtrlEP.ApplicaPrezzoAP();
        }

        private void btnAssegnaTotali_ItemClick(object sender, RoutedEventArgs e) {
            // With no selected rows in the analysis table nothing is assigned.
            if (grdCtrlTabellaAP.SelectedItems.Count > 0) {
                _gstCtrlEP.AssegnaTotaliRigheTabellaAPXPrezzoArticolo();
            }
        }

        private void btnDeleteRowTabellaAP_ItemClick(object sender, RoutedEventArgs e) {
            if (grdCtrlTabellaAP.SelectedItems.Count > 0) {
                // The selection is cast to ObservableCollectionCore<object> before being handed
                // over for deletion.
                ObservableCollectionCore<object> prt = (ObservableCollectionCore<object>)grdCtrlTabellaAP.SelectedItems;
                _gstCtrlEP.EliminaRigaTabellaAP(prt);
            }
        }

        private void grdCtrlTabellaAP_Drop(object sender, DragEventArgs e) {
            DatiPassaggioDragDrop dati = (DatiPassaggioDragDrop)e.Data.GetData(typeof(DatiPassaggioDragDrop));
            if (dati != null && dati.AccettaDragDrop) {
                string cls;
                // -1 means no row was chosen in the source grid, so the main article's short class
                // is used; otherwise column 1 of that row is read, e.g. NumeroProgressivo 2 and
                // RigaSelezionata 5 take the class from row 5 of page 2's grid.
                if (dati.RigaSelezionata != -1) {
                    cls = (string)(((DataRowView)VectPtrDlgPageImportaArticoloEP[dati.NumeroProgressivo].grdCtrlElencoArticoliImporta.GetRow(dati.RigaSelezionata))[1]);
                } else {
                    cls = dati.ClasseCortaArticoloPrincipale;
                }
                // The dragged article's own work object, from the same page, goes along with the
                // class.
                _gstCtrlEP.DragAndDropArticoloAP(cls, dati, VectPtrDlgPageImportaArticoloEP[dati.NumeroProgressivo].PtrLavoro);
            }
        }

        //Funzioni pubbliche delle classe
        internal void DisposeDati() {
            Init();
        }

        internal void TitoloDialogo(bool v) {
            _gstCtrlEP.TitoloDialogo(v);
        }

        internal void DisplayPrimoArticolo() {
            _gstCtrlEP.DisplayPrimoArticolo();
        }

        private void cmbBoxUM_GotFocus(object sender, RoutedEventArgs e) {
            _flagEnterCampoUMisura = true;
        }

        private void cmbBoxUM_LostFocus(object sender, RoutedEventArgs e) {
            _flagEnterCampoUMisura = false;
        }

        /// <summary>
        /// Acts only when the change happens while the combo has focus (see
        /// _flagEnterCampoUMisura).
        /// </summary>
        private void cmbBoxUM_SelectedIndexChanged(object sender, RoutedEventArgs e) {
            if (_flagEnterCampoUMisura) {
                _gstCtrlEP.AggiornaUnitaMisura();
            }
        }

        private void grdCtrlElencoSuddAp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            GridViewHitInfoBase hit = GetHitInfoSuddivisioniAp(e);
            // A non-null column means the click landed on a cell; the handle must also pass
            // IsValidGetRowHandle before becoming the selected analysis subdivision.
            if (hit.Column != null && IsValidGetRowHandle(hit.RowHandle)) {
                _gstCtrlEP.SetNumeroSuddivisioneAPSelezionata(hit.RowHandle);
            }
        }

        private TableView TableViewSuddivisioniAP {
            get { return (TableView)this.grdCtrlElencoSuddAp.View; }
        }

        private GridViewHitInfoBase GetHitInfoSuddivisioniAp(RoutedEventArgs e) {
            // Hit info is computed by TableView or CardView depending on the grid's current view.
            return (grdCtrlElencoSuddAp.View is TableView) ?
                TableViewSuddivisioniAP.CalcHitInfo(e.OriginalSource as DependencyObject) :
                ((CardView)grdCtrlElencoSuddAp.View).CalcHitInfo(e.OriginalSource as DependencyObject);
        }

        /// <summary>
        /// Rejects Int32.MinValue and the two other listed handles; every other value, including
        /// other negatives, is accepted.
        /// </summary>
        private bool IsValidGetRowHandle(int rowHandle) {
            if (rowHandle == Int32.MinValue) return false;
            if (rowHandle == -2147483647) return false;
            if (rowHandle == -999997) return false;
            return true;
        }

        private void rdBtnPrezzo1Ap_Click(object sender, RoutedEventArgs e) {
            _gstCtrlEP.AggiornaTabellaAP();
        }

        private void txtEDDescrBreve_LostFocus(object sender, RoutedEventArgs e) {
            _gstCtrlEP.AttivaColoreArticoloDaSalvare(true);
        }

        private void spEDPercManoOperaPrezzoApplicatoAP_LostFocus(object sender, RoutedEventArgs e) {
            _gstCtrlEP.AggiornaPrezzoApplicatoTabellaAP();
        }

        private void txtPercSicurezza1_LostFocus(object sender, RoutedEventArgs e) {
            _gstCtrlEP.AggiornaValoriPrezziUnitari(sender);
        }

        /// <summary>
        /// Fires on both gaining and losing keyboard focus; -1 is passed as the row argument each
        /// time.
        /// </summary>
        private void tblViewTabellaAP_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e) {
            _gstCtrlEP.ElaboraRigoTabellaAP(-1);
        }

        private void grdCtrlSuddivisioni_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            GridViewHitInfoBase hit = GetHitInfo(e);
            if (hit.Column != null && IsValidGetRowHandle(hit.RowHandle)) {
                _gstCtrlEP.SetNumeroSuddivisioneSelezionata(hit.RowHandle);
            }
        }

        private TableView TableView {
            get { return (TableView)this.grdCtrlSuddivisioni.View; }
        }

        private GridViewHitInfoBase GetHitInfo(RoutedEventArgs e) {
            return (grdCtrlSuddivisioni.View is TableView) ?
                TableView.CalcHitInfo(e.OriginalSource as DependencyObject) :
                ((CardView)grdCtrlSuddivisioni.View).CalcHitInfo(e.OriginalSource as DependencyObject);
        }

        private void usCtrlDescrizione_Drop(object sender, DragEventArgs e) {
            DatiPassaggioDragDrop dati = (DatiPassaggioDragDrop)e.Data.GetData(typeof(DatiPassaggioDragDrop));
            if (dati != null && dati.AccettaDragDrop) {
                string cls;
                if (dati.RigaSelezionata != -1) {
                    // Same class lookup as the analysis-table drop, but the page list is read
                    // through the manager.
                    cls = (string)(((DataRowView)_gstCtrlEP.VectPtrDlgPageImportaArticoloEP[dati.NumeroProgressivo].grdCtrlElencoArticoliImporta.GetRow(dati.RigaSelezionata))[1]);
                } else {
                    cls = dati.ClasseCortaArticoloPrincipale;
                }
                // The list is refreshed only when the drop was actually applied.
                if (_gstCtrlEP.DragAndDropArticolo(cls, dati.SuddivisioneSelezionata, dati.ArticoloIntero, _gstCtrlEP.VectPtrDlgPageImportaArticoloEP[dati.NumeroProgressivo].PtrLavoro)) {
                    _gstCtrlEP.AggiornaElencoArticoloDaScegliere(txtEDClasse.Text.Trim(), _gstCtrlEP.FlagVociElementari);
                }
            }
        }

        private void usCtrlDescrizione_GotFocus(object sender, RoutedEventArgs e) {
        }

        private void btnAddSuddivisione_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) {
            _gstCtrlEP.AddSuddivisione();
        }

        private void btnDeleteSuddivisione_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) {
            // Removing a subdivision can change the main article's unit and price, so these are
            // recomputed and the article is marked as needing a save.
            _gstCtrlEP.EliminaSuddivisione();
            AggiornaUnitaMisuraPrezzoArticoloPrincipale();
        }

        private void AggiornaUnitaMisuraPrezzoArticoloPrincipale() {
            _gstCtrlEP.AggiornaUnitaMisuraPrezzoArticoloPrincipale();
            _gstCtrlEP.AttivaColoreArticoloDaSalvare(true);
        }

        internal void AggiornaElencoArticoloDaScegliere(string clsCorta, bool flagAP) {
            _gstCtrlEP.AggiornaElencoArticoloDaScegliere(clsCorta, flagAP);
        }

        internal void ModificaArticoloEP(string clsCorta) {
            // Switches to the first tab (index 0) before loading the article for editing.
            lyGrpEpAp.SelectedIndex = 0;
            _gstCtrlEP.EditDatiArticolo(clsCorta, false);
        }
    }
}
