/*
 * WPF code-behind for a book-drafting view: it forwards nearly every user action to a
 * GestoreDialogoRedazioneLibro created in the constructor, passing it the controls it fills or
 * reads. The upper grid lists articles, and choosing a row loads that article's registration into
 * the lower measures grid, which the row commands edit. Many handlers call
 * SalvaRegistrazioneAutoSave before the selection or filter changes. This lets pending edits be
 * handled before other data is loaded. While flagIsActivate is true the selection-change handlers
 * skip their work, and the constructor keeps it true only while the gestore is being wired.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ComWin2016.Calcoli.Libri;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.ElencoPrezzi;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.NavBar;
using DevExpress.Xpf.RichEdit;
using DevExpress.Xpf.PdfViewer;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Utility;
using DevExpress.Xpf.Grid;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.GestoreDialoghi.Libri;
using ComWin2016.GestoreDialoghi.Registrazioni;

namespace ComWin2016.Dialoghi.Libri
{
    /// <summary>
    /// Interaction logic for DlgWinRedazioneLibro.xaml
    /// </summary>
    public partial class DlgWinRedazioneLibro : UserControl
    {
        /// <summary>
        /// Created by Alloca and left null by Init until then; almost every handler dereferences
        /// it, either directly or through PtrGestioneDialogoRedazLibro.
        /// </summary>
        private GestoreDialogoRedazioneLibro _gstDlgReadLibro;
        private Lavoro _ptrLavoro;
        /// <summary>
        /// Guard read by both SelectionChanged handlers: while true they do nothing, so selection
        /// changes raised during setup trigger no query or reload.
        /// </summary>
        private bool flagIsActivate;

        internal GestoreDialogoRedazioneLibro PtrGestioneDialogoRedazLibro
        {
            get { return _gstDlgReadLibro; }
        }

        private Lavoro PtrLavoro
        {
            get { return _ptrLavoro; }
        }

        public bool FlagIsActivate
        {
            get { return flagIsActivate; }
            set { flagIsActivate = value; }
        }

        /// <summary>
        /// Order matters: _ptrLavoro must be set before Alloca, which passes it to the gestore. The
        /// import-page vector must be assigned before SettaPuntatoriImportaArticoli and LoadPagine,
        /// which both work on it.
        /// </summary>
        internal DlgWinRedazioneLibro(Lavoro _ptr, List<DlgPageImportaArticoloEP> _vPtrDlgImportaArtEP, GestioneDialogoInputEpAndMisure ptgGst)
        {
            InitializeComponent();
            Init();

            _ptrLavoro = _ptr;
            // Raised only around the gestore setup below, so combo selections made there do not
            // refill the article table; it is lowered again before LoadPagine.
            flagIsActivate = true;
            Alloca(ptgGst);
            _gstDlgReadLibro.VectPtrDlgPageImportaArticoloEP = _vPtrDlgImportaArtEP;
            _gstDlgReadLibro.SettaPuntatoriImportaArticoli();
            flagIsActivate = false;
            LoadPagine();
        }

        private void Init()
        {
            _gstDlgReadLibro = null;
            _ptrLavoro = null;
        }

        private void Alloca(GestioneDialogoInputEpAndMisure ptgGst) {
            _gstDlgReadLibro = new GestoreDialogoRedazioneLibro(this, _ptrLavoro, ptgGst);
        }

        /// <summary>
        /// Refills the article grid from the current filter controls, then loads the first
        /// registration for the book number typed. An empty field gives book 0 whatever book type
        /// is selected, and non-numeric text makes Convert.ToInt32 throw FormatException.
        /// </summary>
        private void AggiornaElencoArticoliDaMisurare()
        {

            PtrGestioneDialogoRedazLibro.RiempiTabellaQueryArticoli(rdBtnTipoArticoliEPrezzi,
                                                                    ((TextEditBase)txtEdQryClsDescr),
                                                                    rdBtnTipoRicercaQryClasse,
                                                                    cmbBoxTipoLibro,
                                                                    grdCtrlElencoArticoliIMisure,
                                                                    treeListViewEArticoli,
                                                                    ((TextEdit)txtEdNumeroLibro),
                                                                    ((DateEdit)dtEdDataMisura));

            int nLibro = string.IsNullOrEmpty(((TextEditBase)txtEdNumeroLibro).Text) ? 0 : Convert.ToInt32(((TextEditBase)txtEdNumeroLibro).Text);
            PtrGestioneDialogoRedazLibro.CaricaPrimaRegistrazione(nLibro);
        }

       
        /// <summary>
        /// Numbers each import page by its position in the vector and points it back at this view's
        /// gestore. A drop later uses that number as an index into the same vector.
        /// </summary>
        private void LoadPagine()
        {
            for (int i = 0; i < _gstDlgReadLibro.VectPtrDlgPageImportaArticoloEP.Count; i++)
            {
                _gstDlgReadLibro.VectPtrDlgPageImportaArticoloEP[i].Progressivo = i;
                _gstDlgReadLibro.VectPtrDlgPageImportaArticoloEP[i].PtrGestioneDlgWinRedazioneLibro = _gstDlgReadLibro;                
            }           
        }

        internal void AggiornaDialogoCambioDtg() {
            _gstDlgReadLibro.AggiornaDialogoCambioDtg();
        }
                
        /// <summary>
        /// Runs on every key release in the query text. Pending edits are passed to the auto-save
        /// first, then the article table is requeried with the new text.
        /// </summary>
        private void txtEdQryClsDescr_KeyUp(object sender, KeyEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.SalvaRegistrazioneAutoSave();
            
            PtrGestioneDialogoRedazLibro.RiempiTabellaQueryArticoli(rdBtnTipoArticoliEPrezzi,
                                                                    ((TextEditBase)txtEdQryClsDescr),
                                                                    rdBtnTipoRicercaQryClasse,
                                                                    cmbBoxTipoLibro,
                                                                    grdCtrlElencoArticoliIMisure,
                                                                    treeListViewEArticoli,
                                                                    ((TextEdit)txtEdNumeroLibro),
                                                                    ((DateEdit)dtEdDataMisura));
                                    
        }

        /// <summary>
        /// Auto-saves before the article list, and the first registration shown, are replaced.
        /// </summary>
        private void rdBtnTipoArticoliEPrezzi_Click(object sender, RoutedEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.SalvaRegistrazioneAutoSave();
            AggiornaElencoArticoliDaMisurare();
        }

        /// <summary>
        /// Shared handler for the three partition combos; the sender comparison picks which
        /// partition (1, 2 or 3) gets the new selected index. It also forces the article-type radio
        /// on before requerying.
        /// </summary>
        private void cmbBoxRipa1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!flagIsActivate)
            {
                rdBtnTipoArticoliEPrezzi.IsChecked = true;
                PtrGestioneDialogoRedazLibro.RiempiTabellaQueryArticoli(rdBtnTipoArticoliEPrezzi,
                                                                        ((TextEditBase)txtEdQryClsDescr),
                                                                        rdBtnTipoRicercaQryClasse,
                                                                        cmbBoxTipoLibro,
                                                                        grdCtrlElencoArticoliIMisure,
                                                                        treeListViewEArticoli,
                                                                        ((TextEdit)txtEdNumeroLibro),
                                                                        ((DateEdit)dtEdDataMisura));

                if (((ComboBox)sender).Equals(cmbBoxRipa1))
                {
                    PtrGestioneDialogoRedazLibro.AggiornaDescrizioneRipartizioniArticoliRegistrazione(1, cmbBoxRipa1.SelectedIndex);
                }
                else if (((ComboBox)sender).Equals(cmbBoxRipa2))
                {
                    PtrGestioneDialogoRedazLibro.AggiornaDescrizioneRipartizioniArticoliRegistrazione(2, cmbBoxRipa2.SelectedIndex);
                }
                else if (((ComboBox)sender).Equals(cmbBoxRipa3))
                {
                    PtrGestioneDialogoRedazLibro.AggiornaDescrizioneRipartizioniArticoliRegistrazione(3, cmbBoxRipa3.SelectedIndex);
                }

                // The typed book number is used only when the book-type combo is not at index 0.
                // For example, index 2 with text "5" loads book 5, while index 0 always loads book
                // 0.
                int nLibro = 0;
                if (cmbBoxTipoLibro.SelectedIndex != 0)
                {
                    nLibro = string.IsNullOrEmpty(((TextEditBase)txtEdNumeroLibro).Text) ? 0 : Convert.ToInt32(((TextEditBase)txtEdNumeroLibro).Text);
                }
                
                PtrGestioneDialogoRedazLibro.CaricaPrimaRegistrazione(nLibro);
            }

        }

        private void cmbBoxTipoLibro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The gestore is null until Alloca runs in the constructor, so this check skips
            // selection events raised before then.
            if (PtrGestioneDialogoRedazLibro != null && !flagIsActivate)
            {
                PtrGestioneDialogoRedazLibro.CambioSelezioneComboBoxTipoLibro();    
            }
}

        /// <summary>
        /// A non-empty lookup text must parse as a date; the measurement date is set from it before
        /// the article list is reloaded.
        /// </summary>
        private void lkUpEditElencoDateLibro_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(((LookUpEditBase)lkUpEditElencoDateLibro).Text))
                ((DateEdit)dtEdDataMisura).DateTime = Convert.ToDateTime(((LookUpEditBase)lkUpEditElencoDateLibro).Text);
            ((DateEdit)dtEdDataMisura).Focus();
            AggiornaElencoArticoliDaMisurare();
        }

        /// <summary>
        /// Unlike the spin handler, losing focus also reloads the article list and the first
        /// registration after the book number changes.
        /// </summary>
        private void txtEdNumeroLibro_LostFocus(object sender, RoutedEventArgs e)
        {
            if (PtrGestioneDialogoRedazLibro != null)
            {
                // An empty text is read as 0; any other text must convert to an int.
                int numLibro = string.IsNullOrEmpty(((SpinEdit)sender).Text) ? 0 : Convert.ToInt32(((SpinEdit)sender).Text);
                PtrGestioneDialogoRedazLibro.CambioNumeroLibro(numLibro, cmbBoxTipoLibro, lkUpEditElencoDateLibro, ((DateEdit)dtEdDataMisura));
                AggiornaElencoArticoliDaMisurare();
            }
        }

        private void txtEdNumeroLibro_Spin(object sender, SpinEventArgs e)
        {
            if (PtrGestioneDialogoRedazLibro != null)
            {
                // The decimal spin value is truncated to int, moved by one step and clamped at 1.
                // For example, spinning down from 1 gives 0, which becomes 1. Only
                // CambioNumeroLibro is called; the article list is not reloaded here.
                int numLibro = (int)((SpinEdit)e.Source).Value;
                if (e.IsSpinUp) {
                    numLibro += 1;
                } else {
                    numLibro -= 1;
                }
                if (numLibro < 1) {
                    numLibro = 1;
                }

                PtrGestioneDialogoRedazLibro.CambioNumeroLibro(numLibro, cmbBoxTipoLibro, lkUpEditElencoDateLibro, ((DateEdit)dtEdDataMisura));
            }
        }

        private TreeListView TableView
        {
            get { return (TreeListView)grdCtrlElencoArticoliIMisure.View; }
        }

        /// <summary>
        /// Only TreeListView and CardView are handled. Any other view type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private GridViewHitInfoBase GetHitInfo(RoutedEventArgs e) {
            if (grdCtrlElencoArticoliIMisure.View is TreeListView) {
                return TableView.CalcHitInfo(e.OriginalSource as DependencyObject);
            }
            return ((CardView)grdCtrlElencoArticoliIMisure.View).CalcHitInfo(e.OriginalSource as DependencyObject);
        }

        /// <summary>
        /// Rejects exactly three sentinel handles: int.MinValue, -2147483647 and -999997. Any other
        /// value, including other negatives such as -1, counts as valid.
        /// </summary>
        private bool IsValidGetRowHandle(int rowHandle) {
            if (rowHandle == int.MinValue) {
                return false;
            }
            if (rowHandle == -2147483647) {
                return false;
            }
            if (rowHandle == -999997) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requeries the article table only; unlike AggiornaElencoArticoliDaMisurare it does not
        /// load a first registration.
        /// </summary>
        internal void AggiornaElencoArticoliEPRegistrazioni()
        {
            PtrGestioneDialogoRedazLibro.RiempiTabellaQueryArticoli(rdBtnTipoArticoliEPrezzi,
                                                                    ((TextEditBase)txtEdQryClsDescr),
                                                                    rdBtnTipoRicercaQryClasse,
                                                                    cmbBoxTipoLibro,
                                                                    grdCtrlElencoArticoliIMisure,
                                                                    treeListViewEArticoli,
                                                                    ((TextEdit)txtEdNumeroLibro),
                                                                    ((DateEdit)dtEdDataMisura));
        }

        /// <summary>
        /// A click counts only when it lands on a column cell with a valid row handle. The current
        /// registration is auto-saved before the clicked row's measures replace it.
        /// </summary>
        private void grdCtrlElencoArticoliIMisure_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GridViewHitInfoBase hitInfo = GetHitInfo(e);

            if (hitInfo.Column != null) {
                if (IsValidGetRowHandle(hitInfo.RowHandle)) {
                    PtrGestioneDialogoRedazLibro.SalvaRegistrazioneAutoSave();
                    DisplayMisureRegistrazioneSelezionata(hitInfo.RowHandle);
                }
            }



        }

        private void grdCtrlElencoArticoliIMisure_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // A negative handle is clamped to row 0, so -1 shows the first article. The row must
            // also be below NumeroArticoliEP before it is displayed.
            int nRow = GetHitInfo(e).RowHandle;
            if (nRow < 0) {
                nRow = 0;
            }

            if (nRow < _gstDlgReadLibro.NumeroArticoliEP()) {
                if (IsValidGetRowHandle(nRow)) {
                    DisplayMisureRegistrazioneSelezionata(nRow);
                }
            }
        }

        /// <summary>
        /// Reads the class and subdivision display text of the given row. The subdivision is passed
        /// both as text and as the number NumeroSuddivisione derives from it, together with the
        /// typed book number (empty gives 0).
        /// </summary>
        private void DisplayMisureRegistrazioneSelezionata(int row)
        {
            string classe = grdCtrlElencoArticoliIMisure.GetCellDisplayText(row, "CLASSEBREVE");
            string sudd = grdCtrlElencoArticoliIMisure.GetCellDisplayText(row, "SUDDIVISIONETXT");
            int nSudd = UtilityDialoghiVari.NumeroSuddivisione(sudd);
            int numLibro = string.IsNullOrEmpty(((TextEditBase)txtEdNumeroLibro).Text) ? 0 : Convert.ToInt32(((TextEditBase)txtEdNumeroLibro).Text);
            PtrGestioneDialogoRedazLibro.DisplayDatiRegistrazione(classe, nSudd, sudd, numLibro, false);
        }


        private TableView TableViewMisure
        {
            get { return (TableView)gridElencoMisure.View; }
        }

        private GridViewHitInfoBase GetHitInfoMisure(RoutedEventArgs e) {
            if (grdCtrlElencoArticoliIMisure.View is TreeListView) {
                return TableViewMisure.CalcHitInfo(e.OriginalSource as DependencyObject);
            }
            return ((CardView)grdCtrlElencoArticoliIMisure.View).CalcHitInfo(e.OriginalSource as DependencyObject);
        }

        /// <summary>
        /// Editing is allowed when the book type is at index 0. For other types it needs both a
        /// book number and a date, otherwise a warning box is shown and nothing is edited.
        /// </summary>
        private void gridElencoMisure_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (cmbBoxTipoLibro.SelectedIndex == 0 || 
               (cmbBoxTipoLibro.SelectedIndex != 0 && 
                !string.IsNullOrEmpty(((TextEditBase)txtEdNumeroLibro).Text) &&
                !string.IsNullOrEmpty(((TextEditBase)dtEdDataMisura).Text)))
            {
                GridViewHitInfoBase hitInfo = GetHitInfoMisure(e);
                if (hitInfo.Column != null)
                {
                    if (IsValidGetRowHandle(hitInfo.RowHandle))
                    {
                        // The value read is the row's Progressivo cell. It identifies the measure
                        // line to edit, and an empty string as the second argument means no
                        // initial keystroke.
                        string quantita = gridElencoMisure.GetCellDisplayText(hitInfo.RowHandle, "Progressivo");

                        if (!string.IsNullOrEmpty(quantita))
                        {
                            PtrGestioneDialogoRedazLibro.EditMisuraVoce(quantita, "");
                        }
                    }
                }
            }
            else
            {
                DXMessageBox.Show("Dovete definire il N.o del libro e/o la Data di inserimento !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
        }

        /// <summary>
        /// Heights follow the host height minus fixed offsets, and they are changed only when the
        /// result is positive. For h=700 the article grid gets 219 and the measures grid 136. For
        /// h=500 only the article grid changes, to 19, since 500-564 is negative.
        /// </summary>
        public void RidisegnaContrlGrid(double h, double w)
        {
            if (h - 481 > 0)
                grdCtrlElencoArticoliIMisure.Height = h - 481;
            if (h - 564 > 0)
                gridElencoMisure.Height = h - 564;
        }

        public void DisposeDati()
        {
            _gstDlgReadLibro.DisposeDati();
        }

        private void btnSaveRegistrazione_Click(object sender, RoutedEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.SalvaRegistrazione();
        }

        private void btnUndoRegistrazione_Click(object sender, RoutedEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.RicaricaRegistrazione();
        }

        private void btnDeleteRegistrazione_Click(object sender, RoutedEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.EliminaRegistrazione();
        }

        private void btnCambiaDtgRegistrazione_Click(object sender, RoutedEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.CambiaDtgRegistrazione();
        }

        private void btnArrotondaMisure_Click(object sender, RoutedEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.ShowDialogoArrotondaMisure();
        }

        private void btnModificaArtricoloEP_Click(object sender, RoutedEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.ModificaArticoloEP();
        }

        private void chkBoxCongelaRegistrazione_Click(object sender, RoutedEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.CongelaScongelaRegistrazione();
        }

        /// <summary>
        /// Passes the selection to CopiaMisureSelezionate before EliminaRigheMisure, then refreshes
        /// the grid. The order matters: the rows are handed over for copying while they still
        /// exist.
        /// </summary>
        private void btnDeleteRow_ItemClick(object sender, RoutedEventArgs e)
        {

            if (gridElencoMisure.SelectedItems.Count != 0)
            {
                ObservableCollectionCore<object> listSel = (ObservableCollectionCore<object>)gridElencoMisure.SelectedItems;

                PtrGestioneDialogoRedazLibro.CopiaMisureSelezionate(listSel);
                PtrGestioneDialogoRedazLibro.EliminaRigheMisure(listSel);
                gridElencoMisure.RefreshData();
            }
        }

        private void btnCopyRow_ItemClick(object sender, RoutedEventArgs e)
        {
            if (gridElencoMisure.SelectedItems.Count != 0)
            {
                ObservableCollectionCore<object> listSel = (ObservableCollectionCore<object>)gridElencoMisure.SelectedItems;

                PtrGestioneDialogoRedazLibro.CopiaMisureSelezionate(listSel);
            }
        }

        /// <summary>
        /// Pastes relative to the current selection with false as the flag. Nothing happens without
        /// a selection, whereas btnPasteRow passes null and true and needs no selection.
        /// </summary>
        private void btnPasteRowSopra_ItemClick(object sender, RoutedEventArgs e)
        {
            if (gridElencoMisure.SelectedItems.Count != 0)
            {
                ObservableCollectionCore<object> listSel = (ObservableCollectionCore<object>)gridElencoMisure.SelectedItems;

                PtrGestioneDialogoRedazLibro.IncollaMisureSelezionate(listSel, false);
                gridElencoMisure.RefreshData();
            }
        }

        private void btnPasteRow_ItemClick(object sender, RoutedEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.IncollaMisureSelezionate(null, true);
            gridElencoMisure.RefreshData();


        }

        /// <summary>
        /// Same call as btnAddNewRowSopra except for the flag: false here, true there.
        /// </summary>
        private void btnAddNewRow_ItemClick(object sender, RoutedEventArgs e)
        {
            if (gridElencoMisure.SelectedItems.Count != 0)
            {
                ObservableCollectionCore<object> listSel = (ObservableCollectionCore<object>)gridElencoMisure.SelectedItems;
                PtrGestioneDialogoRedazLibro.AggiungiNuovaRigaMisura(listSel, false);
                gridElencoMisure.RefreshData();
            }
        }

        private void btnAddNewRowSopra_ItemClick(object sender, RoutedEventArgs e)
        {
            if (gridElencoMisure.SelectedItems.Count != 0)
            {
                ObservableCollectionCore<object> listSel = (ObservableCollectionCore<object>)gridElencoMisure.SelectedItems;
                PtrGestioneDialogoRedazLibro.AggiungiNuovaRigaMisura(listSel, true);
                gridElencoMisure.RefreshData();
            }
        }

        /// <summary>
        /// Like btnPasteRow, it needs no selection: null and true are passed.
        /// btnPasteSopraFromExcel passes the selection and false.
        /// </summary>
        private void btnPasteFromExcel_ItemClick(object sender, RoutedEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.IncollaMisureDaExcel(null, true);
            gridElencoMisure.RefreshData();
        }

        private void btnPasteSopraFromExcel_ItemClick(object sender, RoutedEventArgs e)
        {
            if (gridElencoMisure.SelectedItems.Count != 0)
            {
                ObservableCollectionCore<object> listSel = (ObservableCollectionCore<object>)gridElencoMisure.SelectedItems;
                PtrGestioneDialogoRedazLibro.IncollaMisureDaExcel(listSel, false);
                gridElencoMisure.RefreshData();
            }
        }

        /// <summary>
        /// Delete removes the selected rows and Insert adds one with flag false, both only when
        /// SelectedItems is not null. A digit or letter key opens the editor for the first selected
        /// line and passes the key as text.
        /// </summary>
        private void gridElencoMisure_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Delete)
            {
                ObservableCollectionCore<object> listSel = (ObservableCollectionCore<object>)gridElencoMisure.SelectedItems;
                if (listSel != null)
                {
                    //Elimina righe
                    PtrGestioneDialogoRedazLibro.EliminaRigheMisure(listSel);
                    gridElencoMisure.RefreshData();
                }
            }
            else if (e.Key == Key.Insert)
            {
                ObservableCollectionCore<object> listSel = (ObservableCollectionCore<object>)gridElencoMisure.SelectedItems;
                if (listSel != null)
                {
                    PtrGestioneDialogoRedazLibro.AggiungiNuovaRigaMisura(listSel, false);
                    gridElencoMisure.RefreshData();
                }
            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.A && e.Key <= Key.Z))
            {
                if (gridElencoMisure.SelectedItems.Count != 0)
                {
                    ObservableCollectionCore<object> listSel = (ObservableCollectionCore<object>)gridElencoMisure.SelectedItems;
                                        KeyConverter converter = new KeyConverter();
                    // The first selected item is cast to DatiFileCdes, so its Progressivo
                    // identifies the line just as the Progressivo cell does on double-click.
                    PtrGestioneDialogoRedazLibro.EditMisuraVoce(((DatiFileCdes)listSel[0]).Progressivo.ToString(), converter.ConvertToString(e.Key));
                }
            } 
            
        }

        private void gridElencoMisure_Drop(object sender, DragEventArgs e)
        {
            // Only drops carrying DatiPassaggioDragDrop with AccettaDragDrop set are handled;
            // other payloads give null and are ignored.
            DatiPassaggioDragDrop dataDragDrop = (DatiPassaggioDragDrop)e.Data.GetData(typeof(DatiPassaggioDragDrop));

            if (dataDragDrop != null && dataDragDrop.AccettaDragDrop)
            {
                string classe;
                // With a selected row (not -1) the class is taken from column 1 of that row in the
                // source import page. Otherwise the drag's main-article short class is used.
                if (dataDragDrop.RigaSelezionata != -1)
                {
                    classe = (string)((DataRowView)_gstDlgReadLibro.VectPtrDlgPageImportaArticoloEP[dataDragDrop.NumeroProgressivo].grdCtrlElencoArticoliImporta.GetRow(dataDragDrop.RigaSelezionata))[1];
                }
                else
                {
                    classe = dataDragDrop.ClasseCortaArticoloPrincipale;
                }

                // The article list is refreshed for that class only when DragAndDropArticolo
                // returns true.
                if (_gstDlgReadLibro.DragAndDropArticolo(classe, dataDragDrop.SuddivisioneSelezionata, dataDragDrop.ArticoloIntero, _gstDlgReadLibro.VectPtrDlgPageImportaArticoloEP[dataDragDrop.NumeroProgressivo].PtrLavoro))
                {
                    _gstDlgReadLibro.AggiornaElencoArticoloDaScegliere(classe, false);                    
                }
            }
        }

        private void chkBoxAutoSave_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is cast straight to bool, so an indeterminate (null) state would throw
            // InvalidOperationException.
            _gstDlgReadLibro.FlagAutoSave = (bool)chkBoxAutoSave.IsChecked;
        }

        /// <summary>
        /// Fires before the combo opens, so pending edits are passed to the auto-save before a new
        /// partition can be chosen.
        /// </summary>
        private void cmbBoxRipa1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.SalvaRegistrazioneAutoSave();
        }

        /// <summary>
        /// Entering the import panel triggers the auto-save before a drag from there can start.
        /// </summary>
        private void dlmImportArticoli_MouseEnter(object sender, MouseEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.SalvaRegistrazioneAutoSave();
        }

        /// <summary>
        /// Public entry point so code outside this view can run the same auto-save before it
        /// changes what the view shows.
        /// </summary>
        public void SalvaRegistrazioneAutoSave()
        {
            PtrGestioneDialogoRedazLibro.SalvaRegistrazioneAutoSave();
        }

        /// <summary>
        /// The clicked radio button is passed on as sender, so the gestore can see which option was
        /// chosen.
        /// </summary>
        private void rdBtnRegistrazioniAttuali_Click(object sender, RoutedEventArgs e)
        {
            PtrGestioneDialogoRedazLibro.DisplayElencoRegistrazioniCorrette(sender);            
        }
    }
}
