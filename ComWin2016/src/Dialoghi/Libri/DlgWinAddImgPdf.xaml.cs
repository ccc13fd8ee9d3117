/*
 * Window that attaches one image or PDF to a CDES row. On load it shows the next progressive
 * numbers. The user picks an image through a file dialog or loads a PDF in the viewer. OK copies
 * the chosen file through the Lavoro, adds a DatiAllegatoRegistrazione to the row's list and
 * advances the work's counter for the book type. Cancel, or leaving with nothing loaded, changes
 * nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.FilesComWin;

namespace ComWin2016.Dialoghi.Libri
{
    public partial class DlgWinAddImgPdf : DevExpress.Xpf.Core.DXWindow
    {
        /// <summary>
        /// Full path of the picked image; empty means no image was chosen.
        /// </summary>
        private string _nFileIMG;

        private TipoLibro              _tLibro;
        private Lavoro                 _ptrLavoro;
        private DatiFileCdes           _ptrRigoCDES;

        #region Costruttori e distruttori
        internal DlgWinAddImgPdf(TipoLibro tl, Lavoro ptr, DatiFileCdes rCDES)
        {
            InitializeComponent();

            this._tLibro      = tl;
            this._ptrLavoro   = ptr;
            this._ptrRigoCDES  = rCDES;
            this._nFileIMG    = "";
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (this._tLibro == TipoLibro.COMPUTO)
            {
                // These are next values and are not yet reserved. For example, a computo counter
                // of 4 and a row with 2 attachments show 5 and 3. Nothing is incremented until OK
                // adds the attachment.
                this.txtBlkNProgressivoAllegato.Text = (this._ptrLavoro.NumeroProgressivoAllegatoComputo + 1).ToString();
            }
            else
            {
                this.txtBlkNProgressivoAllegato.Text = (this._ptrLavoro.NumeroProgressivoAllegatoContabilita + 1).ToString();
            }

            this.txtBlkNProgressivoAllegatoRigo.Text = (this._ptrRigoCDES.ElencoAllegati.Count + 1).ToString();
        }
        #endregion

        #region Dichiarazione di eventi
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "immagine(*.Bmp;*.Jpg;*.Gif;*.Png)|*.BMP;*.JPG;*.GIF;*.Png";
            dlg.Title = "Selezione un'immagine";
            // Starts in the work's Allegati subfolder.
            dlg.InitialDirectory = this._ptrLavoro.NomeLavoroCompleto + "\\Allegati";

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.imgLoad.Source = new BitmapImage(new Uri(dlg.FileName));
                this._nFileIMG = dlg.FileName;
            }

            dlg.Dispose();
            dlg = null;        
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            int    tipoFile = -1;
            string nFilePDF = "";

            // The PDF path comes from whatever document the viewer currently holds.
            if (this.pdfLoad != null && this.pdfLoad.DocumentSource != null)
            {
                nFilePDF = this.pdfLoad.DocumentSource.ToString();
            }
            
            // An image wins by default. tipoFile 0 marks an image and 1 a PDF; when both are
            // loaded the user picks one below.
            string nFile  = !string.IsNullOrEmpty(this._nFileIMG) ? this._nFileIMG : nFilePDF;
            tipoFile      = !string.IsNullOrEmpty(this._nFileIMG) ? 0 : 1;

            if (!string.IsNullOrEmpty(this._nFileIMG) && !string.IsNullOrEmpty(nFilePDF))
            {
                if (DevExpress.Xpf.Core.DXMessageBox.Show("Avete caricato sia un'immagine che un documento pdf,\n desiderate eliminare il documento pdf ?\n (Rispondendo 'Si' verrà mantenuta l'immagine, in caso contrario il documento pdf) ", "Avviso", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    nFile = this._nFileIMG;
                    tipoFile = 0;
                }
                else
                {
                    nFile = nFilePDF;
                    tipoFile = 1;
                }
            }

            if (!string.IsNullOrEmpty(nFile))
            {
                // The stored name is the path returned by the copy, not the one the user picked.
                nFile = this._ptrLavoro.CopiaAllegatoRegistrazioneInLocale(nFile);

	 	        // Both numbers are parsed back from the text blocks filled at load, so in the
	 	        // example above the record gets 5 and 3.
	 	        this._ptrRigoCDES.ElencoAllegati.Add(new DatiAllegatoRegistrazione()
			        {
			        TipoAllegato           = tipoFile,
			        NumeroProgressivoAllegato = Convert.ToInt32(this.txtBlkNProgressivoAllegato.Text),
			        NumeroProgressivo      = Convert.ToInt32(this.txtBlkNProgressivoAllegatoRigo.Text),
			        NumeroRegistrazione    = this._ptrRigoCDES.NumeroRegistrazione,
			        NumeroRigoRegistrazione= this._ptrRigoCDES.Progressivo,
			        Descrizione            = this.txtDescrAllegato.Text,
			        NomeFileAllegato       = nFile
			        });
				
			    // The counter moves only after the record is added, so in the example it becomes 5
			    // and the next window shows 6.
			    if (this._tLibro == TipoLibro.COMPUTO)
				    this._ptrLavoro.NumeroProgressivoAllegatoComputo++;
			    else
				    this._ptrLavoro.NumeroProgressivoAllegatoContabilita++;

                this.Close();
            }
            else
            {
                if (DevExpress.Xpf.Core.DXMessageBox.Show("Non avete carticaro alcun allegato, desiderate uscire ugualmente ?", "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    this.Close();
                }
            }
        }

        private void btnAnnulla_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
