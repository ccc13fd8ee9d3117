/*
 * A window for choosing a book (type and number), a date and a registration from a grid of
 * articles. Nearly all the work is done by a GestoreDialogoCambioDtgRegistrazione, which the
 * constructor builds with this window. The read-only properties hand back the values held by that
 * manager. Loaded calls InizializzaDati and Closed calls DisposeDati. The handlers in between
 * forward book-number edits, filter changes and grid clicks to the manager, passing it the
 * controls it needs. The confirm button closes the window with DialogResult true only when the
 * manager agrees.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Utility;
using ComWin2016.GestoreDialoghi.Libri;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ComWin2016.Dialoghi.Libri
{
    /// <summary>
    /// Logica di interazione per DlgWinCambioDtgRegistrazione.xaml
    /// </summary>
    public partial class DlgWinCambioDtgRegistrazione : DXWindow
    {
        private Lavoro _ptrLavoro;
        private GestoreDialogoCambioDtgRegistrazione _gstDialogoCambioDtgRegistrazione;

        /// <summary>
        /// Every property reads the manager's value on each access, including after Closed has run
        /// DisposeDati; callers normally read them once ShowDialog returns true.
        /// </summary>
        public string CodiceRipartiz1
        {
            get { return _gstDialogoCambioDtgRegistrazione.CodiceRipartiz1; }
        }
        public string CodiceRipartiz2
        {
            get { return _gstDialogoCambioDtgRegistrazione.CodiceRipartiz2; }
        }
        public string CodiceRipartiz3
        {
            get { return _gstDialogoCambioDtgRegistrazione.CodiceRipartiz3; }
        }
        public int TipoLibro
        {
            get { return _gstDialogoCambioDtgRegistrazione.TipoLibro; }
        }
        public int NumeroLibro
        {
            get { return _gstDialogoCambioDtgRegistrazione.NumeroLibro; }
        }
        public ElreDex.Date.TsCsDate Data
        {
            get { return _gstDialogoCambioDtgRegistrazione.Data; }
        }
        public string ClasseCorta
        {
            get { return _gstDialogoCambioDtgRegistrazione.ClasseCorta; }
        }
        public int Suddivisione
        {
            get { return _gstDialogoCambioDtgRegistrazione.Suddivisione; }
        }

        public DlgWinCambioDtgRegistrazione(Lavoro ptr)
        {
            InitializeComponent();
            _ptrLavoro = ptr;
            // The manager is created only after InitializeComponent, so events raised while the
            // XAML loads find the field still null.
            _gstDialogoCambioDtgRegistrazione = new GestoreDialogoCambioDtgRegistrazione(this,ptr);
        }


        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _gstDialogoCambioDtgRegistrazione.InizializzaDati();
        }

        private void DXWindow_Closed(object sender, EventArgs e)
        {
            _gstDialogoCambioDtgRegistrazione.DisposeDati();
        }

        private void cmbBoxTipoLibro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _gstDialogoCambioDtgRegistrazione.CambioSelezioneComboBoxTipoLibro();
        }

        private void txtEdNumeroLibro_Spin(object sender, SpinEventArgs e)
        {
            if (_gstDialogoCambioDtgRegistrazione != null)
            {
                // The spin event fires before the editor applies the step, so the new value is
                // computed here from the current one. For example, 1 with a spin down gives 0,
                // which is then raised back to 1.
                int nLibro = (int)((SpinEdit)e.Source).Value;
                if (e.IsSpinUp) ++nLibro; else --nLibro;
                if (nLibro < 1) nLibro = 1;
                // The combo, date lookup and date editor are passed along so the manager can
                // update them for the newly chosen book.
                _gstDialogoCambioDtgRegistrazione.CambioNumeroLibro(nLibro, cmbBoxTipoLibro, lkUpEditElencoDateLibro, dtEdDataMisura);
            }
        }

        private void txtEdNumeroLibro_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_gstDialogoCambioDtgRegistrazione != null)
            {
                // Empty or non-numeric text is ignored.
                int nLibro;
                if (!int.TryParse(((SpinEdit)sender).Text, out nLibro)) return;
                // Unlike the spin path, no lower bound is applied here, so a typed 0 or a negative
                // number reaches the manager unchanged.
                _gstDialogoCambioDtgRegistrazione.CambioNumeroLibro(nLibro, cmbBoxTipoLibro, lkUpEditElencoDateLibro, dtEdDataMisura);
            }
        }

        /// <summary>
        /// A non-empty lookup text must parse as a date; an unparsable entry makes
        /// Convert.ToDateTime throw.
        /// </summary>
        private void lkUpEditElencoDateLibro_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(lkUpEditElencoDateLibro.Text))
                dtEdDataMisura.DateTime = Convert.ToDateTime(lkUpEditElencoDateLibro.Text);
            // Focus moves to the date editor even when the lookup text is empty.
            dtEdDataMisura.Focus();
        }

        private void rdBtnTipoArticoliEPrezzi_Click(object sender, RoutedEventArgs e)
        {
            AggiornaElencoArticoliDaMisurare();
        }

        private void AggiornaElencoArticoliDaMisurare()
        {
            // The key-up handler passes these same eight controls, so both triggers hand the
            // manager identical inputs.
            _gstDialogoCambioDtgRegistrazione.RiempiTabellaQueryArticoli(rdBtnTipoArticoliEPrezzi, txtEdQryClsDescr, rdBtnTipoRicercaQryClasse, cmbBoxTipoLibro, 
                                                                           grdCtrlElencoArticoliIMisure, treeListViewEArticoli,txtEdNumeroLibro,dtEdDataMisura);
            if (!string.IsNullOrEmpty(txtEdNumeroLibro.Text))
            {
                int nLibro = Convert.ToInt32(txtEdNumeroLibro.Text);
            }
        }

        private void txtEdQryClsDescr_KeyUp(object sender, KeyEventArgs e)
        {
            // This runs on every key release in the filter box, so each keystroke reruns the query
            // with the current text and radio-button state.
            _gstDialogoCambioDtgRegistrazione.RiempiTabellaQueryArticoli(rdBtnTipoArticoliEPrezzi, txtEdQryClsDescr, rdBtnTipoRicercaQryClasse, cmbBoxTipoLibro,
                                                                           grdCtrlElencoArticoliIMisure, treeListViewEArticoli, txtEdNumeroLibro, dtEdDataMisura);
        }


        private void btnConfermaCambio_Click(object sender, RoutedEventArgs e)
        {
            // When the manager reports false, the window stays open and DialogResult is left
            // unset.
            if (_gstDialogoCambioDtgRegistrazione.IsAvviaCambioDatiGeneraliRegistrazione())
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// This cast assumes a TreeListView; GetHitInfo checks the view type before using it.
        /// </summary>
        private TreeListView TableView
        {
            get { return (TreeListView)grdCtrlElencoArticoliIMisure.View; }
        }

        private GridViewHitInfoBase GetHitInfo(RoutedEventArgs e)
        {
            if (grdCtrlElencoArticoliIMisure.View is TreeListView) return TableView.CalcHitInfo(e.OriginalSource as DependencyObject);
            else return ((CardView)grdCtrlElencoArticoliIMisure.View).CalcHitInfo(e.OriginalSource as DependencyObject);
        }

        /// <summary>
        /// Rejects int.MinValue and two other fixed handle values; any other handle, negative ones
        /// included, counts as valid.
        /// </summary>
        private bool IsValidGetRowHandle(int rowHandle)
        {
            if (rowHandle == int.MinValue) return false;
            if (rowHandle == -2147483647) return false;
            if (rowHandle == -999997) return false;

            return true;
        }
        
        private void grdCtrlElencoArticoliIMisure_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GridViewHitInfoBase hitInfo = GetHitInfo(e);
            // A null Column means the click did not land over a column, so nothing is shown.
            if (hitInfo.Column != null && IsValidGetRowHandle(hitInfo.RowHandle))
            {
                DisplayMisureRegistrazioneSelezionata(hitInfo.RowHandle);
            }
        }

        private void DisplayMisureRegistrazioneSelezionata(int row)
        {
            // The cells are looked up by the field names CLASSEBREVE and SUDDIVISIONETXT, and
            // their display text is used. The subdivision number is derived from that text.
            string classeCorta = grdCtrlElencoArticoliIMisure.GetCellDisplayText(row, "CLASSEBREVE");
            string suddTxt = grdCtrlElencoArticoliIMisure.GetCellDisplayText(row, "SUDDIVISIONETXT");
            int nSudd = UtilityDialoghiVari.NumeroSuddivisione(suddTxt);
            // An empty book-number box gives 0; text that is not numeric makes Convert.ToInt32
            // throw.
            int nLibro = string.IsNullOrEmpty(txtEdNumeroLibro.Text) ? 0 : Convert.ToInt32(txtEdNumeroLibro.Text);
            _gstDialogoCambioDtgRegistrazione.DisplayDatiRegistrazione(classeCorta, nSudd, suddTxt, nLibro);
        }

    }
}
