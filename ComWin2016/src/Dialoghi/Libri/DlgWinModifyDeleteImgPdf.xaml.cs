/*
 * A window that edits, in place, the list of attachments on a DatiFileCdes row. The grid is bound
 * directly to rCDES.ElencoAllegati, so description edits, removals and file replacements change
 * the caller's list at once. The constructor first saves a copy in _vectOriAllegati. Cancel copies
 * that snapshot back into the same list, while OK simply closes and keeps the edits.
 * _rigaSelezionata holds the list index of the attachment on show, or -1 when none is selected.
 */
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ComWin2016.Dialoghi.Libri
{
    /// <summary>
    /// Logica di interazione per DlgWinModifyDeleteImgPdf.xaml
    /// </summary>
    public partial class DlgWinModifyDeleteImgPdf : DXWindow
    {
        private Lavoro _ptrLavoro;
        private DatiFileCdes _ptrRigoCDES;
        /// <summary>
        /// A list index into ElencoAllegati, not a grid row handle; -1 means nothing is selected.
        /// </summary>
        private int _rigaSelezionata;
        /// <summary>
        /// 0 when an image is shown and -1 otherwise; it chooses the file filter used by the change
        /// button.
        /// </summary>
        private int _tipoAllegato;
        private List<DatiAllegatoRegistrazione> _vectOriAllegati;

        internal DlgWinModifyDeleteImgPdf(Lavoro ptr, DatiFileCdes rCDES)
        {
            InitializeComponent();
            _ptrLavoro = ptr;
            _ptrRigoCDES = rCDES;
            _rigaSelezionata = -1;
            _tipoAllegato = -1;
            _vectOriAllegati = new List<DatiAllegatoRegistrazione>();
            CopiaElencoAllegati(rCDES.ElencoAllegati,_vectOriAllegati);
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            grdCtrlElencoAllegati.ItemsSource = _ptrRigoCDES.ElencoAllegati;
            // The first attachment is shown at once; an empty list leaves the selection at -1.
            if (_ptrRigoCDES.ElencoAllegati.Count > 0) DisplayAllegato(0);
        }

        /// <summary>
        /// Each item is copied through the DatiAllegatoRegistrazione constructor and renumbered
        /// from 1, so three attachments become 1, 2 and 3. The target is cleared and refilled
        /// rather than replaced, so on cancel the list object bound to the grid stays the same.
        /// </summary>
        private void CopiaElencoAllegati(List<DatiAllegatoRegistrazione> eSource, List<DatiAllegatoRegistrazione> eTarget)
        {
            int nt = 0;
            eTarget.Clear();
            foreach (DatiAllegatoRegistrazione a in eSource)
            {
                ++nt;
                eTarget.Add(new DatiAllegatoRegistrazione(a));
                eTarget[eTarget.Count - 1].NumeroProgressivo = nt;
            }

        }

        private void grdCtrlElencoAllegati_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GridViewHitInfoBase hitInfo = GetHitInfo(e);
            if (hitInfo.Column != null && IsValidGetRowHandle(hitInfo.RowHandle))
            {
                // The grid handle is mapped to a list index because DisplayAllegato and
                // _rigaSelezionata index ElencoAllegati directly.
                DisplayAllegato(grdCtrlElencoAllegati.GetListIndexByRowHandle(hitInfo.RowHandle));
            }
        }

        private TableView TableView
        {
            get { return (TableView)grdCtrlElencoAllegati.View; }
        }

        private GridViewHitInfoBase GetHitInfo(RoutedEventArgs e)
        {
            if (grdCtrlElencoAllegati.View is TableView) return TableView.CalcHitInfo(e.OriginalSource as DependencyObject);
            else return ((CardView)grdCtrlElencoAllegati.View).CalcHitInfo(e.OriginalSource as DependencyObject);
        }

        private bool IsValidGetRowHandle(int rowHandle)
        {
            if (rowHandle == int.MinValue) return false;
            if (rowHandle == -2147483647) return false;
            if (rowHandle == -999997) return false;

            return true;
        }

        private void DisplayAllegato(int rigo)
        {
            // Indexes outside 0 to NumeroTotaleAllegati-1 leave the display and the selection
            // unchanged.
            if (rigo >=0 && rigo < _ptrRigoCDES.NumeroTotaleAllegati)
            {
                DatiAllegatoRegistrazione rAll = _ptrRigoCDES.ElencoAllegati[rigo];
                txtBoxDescrizione.Text = rAll.Descrizione;
                _rigaSelezionata = rigo;
                // For an image, the PDF viewer is collapsed to height 0 and the picture is loaded
                // from the job folder. Any other type shows the viewer at height 300 and opens the
                // file there.
                if (rAll.TipoAllegato == 0)
                {
                    pdfLoad.Height = 0;
                    _tipoAllegato = 0;
                    imgAllegato.Source = new BitmapImage(new Uri(_ptrLavoro.NomeLavoroCompleto + "\\" + rAll.NomeFileAllegato));
                }
                else
                {
                    pdfLoad.Height = 300;
                    _tipoAllegato = -1;
                    pdfLoad.OpenDocument(_ptrLavoro.NomeLavoroCompleto + "\\" + rAll.NomeFileAllegato);
                }
            }
        }

        private void txtBoxDescrizione_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_rigaSelezionata >= 0)
            {
                _ptrRigoCDES.ElencoAllegati[_rigaSelezionata].Descrizione = txtBoxDescrizione.Text;
                // RefreshRow needs a row handle, so the list index is converted back before the
                // grid redraws the new description.
                grdCtrlElencoAllegati.RefreshRow(grdCtrlElencoAllegati.GetRowHandleByListIndex(_rigaSelezionata));
            }
        }

        private void btnAnnulla_Click(object sender, RoutedEventArgs e)
        {
            CopiaElencoAllegati(_vectOriAllegati, _ptrRigoCDES.ElencoAllegati);
            this.Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnEliminaAllegato_Click(object sender, RoutedEventArgs e)
        {
            if (_rigaSelezionata >= 0)
            {
                // Removing from the bound list and then calling RefreshData keeps the grid in
                // step. The selection is then cleared, so the next edit or change needs a fresh
                // click.
                _ptrRigoCDES.ElencoAllegati.RemoveAt(_rigaSelezionata);
                grdCtrlElencoAllegati.RefreshData();
                _rigaSelezionata = -1;
                imgAllegato.Source = null;
                txtBoxDescrizione.Text = "";
            }
        }

        private void btnCambiaAllegato_Click(object sender, RoutedEventArgs e)
        {
            if (_rigaSelezionata >= 0)
            {
                DatiAllegatoRegistrazione rAll = _ptrRigoCDES.ElencoAllegati[_rigaSelezionata];
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                if (_tipoAllegato == 0)
                {
                    openFileDialog.Filter = "Immagini(*.Bmp;*.Jpg;*.Gif;*.Png)|*.BMP;*.JPG;*.GIF;*.Png";
                    openFileDialog.Title = "Selezione un'immagine";
                }
                else
                {
                    openFileDialog.Filter = "Pdf(*.Pdf)|*.Pdf";
                    openFileDialog.Title = "Selezione un file Pdf";
                }

                // The file dialog opens in the job's Allegati subfolder.
                openFileDialog.InitialDirectory = _ptrLavoro.NomeLavoroCompleto + "\\Allegati";
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The chosen file goes to CopiaAllegatoRegistrazioneInLocale, and the name it
                    // returns replaces the attachment's file name. The display is then reloaded
                    // from that name.
                    rAll.NomeFileAllegato = _ptrLavoro.CopiaAllegatoRegistrazioneInLocale(openFileDialog.FileName);
                    DisplayAllegato(_rigaSelezionata);
                }

                // The WinForms dialog is disposed on every path through this block, whether or not
                // a file was chosen.
                openFileDialog.Dispose();
                openFileDialog = null;
            }
            
        }
    }
}
