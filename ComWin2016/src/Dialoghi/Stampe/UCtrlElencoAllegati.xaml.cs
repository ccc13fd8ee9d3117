/*
 * Lists the files in the current job's Allegati folder in a grid and previews the clicked one,
 * showing PDFs in a PDF viewer tab and other files as images. The constructor registers the window
 * with the job selected in the main window, takes that job and builds the list once; nothing
 * refreshes the list later. A click maps the grid row to a list index and shows that file. The
 * index is remembered so that the toolbar button can open the same file in a larger PDF window.
 */
using System;
using System.Collections.Generic;
using ComWin2016.Calcoli.Gestione;
using System.Windows;
using System.IO;
using System.IO.Packaging;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Editors;
using ComWin2016.Dialoghi.Appoggio;
using DevExpress.Xpf.Grid;
using ComWin2016.Calcoli.Utility;
namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// One grid row: a 1-based number, the name inside the Allegati folder, and the full path used
    /// to open the file.
    /// </summary>
    internal class RigoAllegato
    {
        public Int32 Progressivo { get; set; }
        public String NomeFile { get; set; }
        public String NomeFileCompleto { get; set; }

        public RigoAllegato()
        {

        }
    }
    /// <summary>
    /// Logica di interazione per UCtrlElencoAllegati.xaml
    /// </summary>
    public partial class UCtrlElencoAllegati : DevExpress.Xpf.Core.DXWindow
    {
        private Lavoro _ptrLavoro;
        private List<RigoAllegato> _eAllegati;
        /// <summary>
        /// -1 means that no file is selected; only DisplayAllegato sets it.
        /// </summary>
        private Int32 _rigaSelezionata;
      
      
    
        public UCtrlElencoAllegati()
        {
            InitializeComponent();

            // The window is registered with, and takes its job from, the entry for
            // MainWindow.IDLavoroSelezionato, so that job must be selected before the window is
            // created.
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].AddPtrForm(this,"UCtrlElencoAllegati");
            _ptrLavoro = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato];

            _ptrLavoro.PtrMagazzino.CaricaElencoUnitaMisura();

            _rigaSelezionata = -1;
          
            InitElencoAllegati();
        }
        
        private void InitElencoAllegati()
        {
            _eAllegati = new List<RigoAllegato>();

            // Attachments are read from the Allegati folder inside the job folder, created here
            // before the first attachment, so a job with none lists nothing.
            String path = _ptrLavoro.NomeLavoroCompleto + "\\Allegati\\" ;
            Directory.CreateDirectory(path);

            String[] delimitatori = { path };

            String[] elencoFile = Directory.GetFiles(path);

            String[] tokens = null;
            Int32 progressivo = 0;

            foreach (String nomeFileCompleto in elencoFile)
            {
                // Splitting the full path on the folder path leaves the file name as the second
                // token; for example, C:\Job\Allegati\foto.jpg split on C:\Job\Allegati\ gives an
                // empty first token and then foto.jpg.
                tokens = nomeFileCompleto.Split(delimitatori, StringSplitOptions.None);

                // Numbers start at 1 and follow the order in which Directory.GetFiles returns the
                // files.
                _eAllegati.Add(new RigoAllegato() { Progressivo = ++progressivo, NomeFile = tokens[1], NomeFileCompleto = nomeFileCompleto });

            }

            gridControl.ItemsSource = _eAllegati;

            gridControl.RefreshData();
        }

        private void gridControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DevExpress.Xpf.Grid.GridViewHitInfoBase hitInfo = GetHitInfo(e);

            if (hitInfo != null && IsValidGetRowHandle(hitInfo.RowHandle))
            {
                // The row handle is turned into a list index, which is what DisplayAllegato checks
                // against _eAllegati.
                DisplayAllegato(gridControl.GetListIndexByRowHandle(hitInfo.RowHandle));
            }
        }
        private DevExpress.Xpf.Grid.TableView TableView
        {
            get { return gridControl.View as DevExpress.Xpf.Grid.TableView; }
        }
        /// <summary>
        /// Returns null unless the grid uses a TableView, and the click handler ignores a null
        /// result.
        /// </summary>
        private DevExpress.Xpf.Grid.GridViewHitInfoBase GetHitInfo(RoutedEventArgs e)
        {
            if (gridControl.View is DevExpress.Xpf.Grid.TableView)
            {
                return TableView.CalcHitInfo(e.OriginalSource as DependencyObject);
            }

            return null;
        }
        /// <summary>
        /// Int32.MinValue and the two other fixed handles listed are not taken as data rows; any
        /// other handle is accepted.
        /// </summary>
        private bool IsValidGetRowHandle(int rowHandle)
        {
            if (rowHandle == System.Int32.MinValue) return false;
            if (rowHandle == -2147483647) return false;
            if (rowHandle == -999997) return false;

            return true;
        }

        private void DisplayAllegato(Int32 riga)
        {
            // Reset first so the Apri button does nothing when the clicked row is outside the
            // list.
            _rigaSelezionata = -1;

            if (riga >= 0 && riga <= _eAllegati.Count - 1)
            {
                _rigaSelezionata = riga;

                // Any name containing ".PDF" in any case goes to the PDF tab; every other file is
                // loaded as an image, and one that no image decoder reads leaves the image empty.
                if (_eAllegati[riga].NomeFile.ToUpper().IndexOf(".PDF") != -1)
                {
                    tabCtrlDisplay.SelectedIndex = 1;

                    pdfLoad.OpenDocument(_eAllegati[riga].NomeFileCompleto);

                }
                else
                {
                    tabCtrlDisplay.SelectedIndex = 0;

                    try
                    {
                        imgLoad.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(_eAllegati[riga].NomeFileCompleto));
                    }
                    catch (NotSupportedException)
                    {
                        imgLoad.Source = null;
                    }
                }
            }

        }

        /// <summary>
        /// Does nothing until a row in the list has been clicked; after that, it opens the selected
        /// file's full path in a modal DlgWinDisplayPdf, whatever the file's type.
        /// </summary>
        private void btnOpenMaxPdf_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (_rigaSelezionata >= 0)
            {
                DlgWinDisplayPdf tmp = new DlgWinDisplayPdf(_eAllegati[_rigaSelezionata].NomeFileCompleto);

                tmp.ShowDialog();
            }

        }
    }
}
