/*
 * Converts a price list from one of three sources (a .tar file, an Excel workbook or an XML file)
 * into a new work folder, chosen through a tabbed dialog. The start button picks a conversion
 * routine from the selected tab. Each routine checks that a source file was picked and that the
 * work folder does not already exist. It then fills a DatiCreazioneNuovoLavoro with the folder and
 * name and hands it, with the file, to a converter object. The flagShift field is shared state:
 * the name field's KeyDown and KeyUp handlers use it to track whether Shift is held.
 */
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Conversioni.EP;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.LayoutControl;
using System;
using System.Windows;
using System.Windows.Input;
using ElreDex.ProgressDialog;

namespace ComWin2016.Dialoghi.Conversioni
{
    public partial class DlgWinConversioneElenchiPrezzi : DXWindow
    {
        /// <summary>
        /// Set when a Shift key goes down and cleared when it comes up. KeyDown reads it to block
        /// Shift+digit and to allow Shift+minus in the work name.
        /// </summary>
        bool flagShift;

        public DlgWinConversioneElenchiPrezzi()
        {
            InitializeComponent();
            // Fills the work directory field from the global settings before the user can change
            // it.
            InitValoriDefault();
        }

        void InitValoriDefault()
        {
            textEditPathLavoro.Text = MainWindow.GlobalSettaggi.PathLavori;
        }

        /// <summary>
        /// Returns the chosen file's full path, or "" when the dialog is not confirmed with OK.
        /// Callers test for "" so that cancelling keeps the file already shown in the text box.
        /// </summary>
        string SelezionaFile(string filter, string title)
        {
            string nFile = "";

            System.Windows.Forms.OpenFileDialog OpenFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            OpenFileDialog1.Filter = filter;
            OpenFileDialog1.Title = title;
            if (OpenFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                nFile = OpenFileDialog1.FileName;
            }
            OpenFileDialog1.Dispose();
            OpenFileDialog1 = null;

            return nFile;
        }

        private void btnSelezTAR_Click(object sender, RoutedEventArgs e)
        {
            string nFile = SelezionaFile("Elenco Prezzi|*.tar", "Selezionare il file del Collegio Costruttori");
            if (nFile != "")
                txtBoxNomeFileTAR.Text = nFile;
        }

        private void btnSelezXLS_Click(object sender, RoutedEventArgs e)
        {
            string nFile = SelezionaFile("Elenco Prezzi (*.xlsx)|*.xlsx|Elenco Prezzi (*.xls)|*.xls", "Selezionare il file in Excel del Collegio Costruttori");
            if (nFile != "")
                txtBoxNomeFileXLS.Text = nFile;
        }

        private void btnSelezXmlMiSIX_Click(object sender, RoutedEventArgs e)
        {
            string nFile = SelezionaFile("Elenco Prezzi|*.xml", "Selezionare il file della Provincia di Milano");
            if (nFile != "")
                txtBoxNomeFileMiSIX.Text = nFile;
        }

        private void btnSfoglia_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog FolderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            FolderBrowserDialog1.ShowNewFolderButton = false;
            // The browser opens on the current work path, so the user starts from the global
            // default or from the last folder picked.
            FolderBrowserDialog1.SelectedPath = textEditPathLavoro.Text;
            FolderBrowserDialog1.Description = "Selezionare una directory locale";
            if (FolderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textEditPathLavoro.Text = FolderBrowserDialog1.SelectedPath;
                // The trailing backslash is needed because the conversion routines join PathLavoro
                // and NomeLavoro by plain string concatenation.
                textEditPathLavoro.Text += "\\";
            }
            FolderBrowserDialog1.Dispose();
            FolderBrowserDialog1 = null;
        }

        /// <summary>
        /// Allows only letters, numpad digits, top-row digits without Shift, and Shift+minus. For
        /// example, Shift+5 arrives as Key.D5 with flagShift true and is rejected by the first
        /// test. A plain 5 falls into the D0–D9 range and passes. Every other key is marked handled
        /// and does not reach the text box.
        /// </summary>
        private void textEditNomeNewLavoro_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                flagShift = true;
            }

            // This test must come before the allow-list, because the list admits D0–D9 whether or
            // not Shift is held.
            if (flagShift && e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                e.Handled = true;
                return;
            }

            if (!((e.Key >= Key.A && e.Key <= Key.Z) ||
                (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                (e.Key == Key.OemMinus && flagShift == true)))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only a Shift release clears the flag; releasing any other key leaves it as it is.
        /// </summary>
        private void textEditNomeNewLavoro_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                flagShift = false;
            }
        }

        /// <summary>
        /// If no known tab is selected, nothing is converted and no message appears.
        /// </summary>
        private void btnAvviaConversioni_Click(object sender, RoutedEventArgs e)
        {
            if (dXTabControlEP.SelectedItem == dXTabItemEpBs)
            {
                ConversioneEpBresciaDiretto();
            }
            else if (dXTabControlEP.SelectedItem == dXTabItemEpBsExcel)
            {
                ConversioneEpBresciaExcel();
            }
            else if (dXTabControlEP.SelectedItem == dXTabItemEpMiSix)
            {
                ConversioneEpMilanoSIX();
            }
        }

        void ConversioneEpBresciaDiretto()
        {
            // Any text that begins with "Selezionare" counts as no file chosen. Any other text is
            // used as the file name.
            if (txtBoxNomeFileTAR.Text.IndexOf("Selezionare") == 0)
            {
                DXMessageBox.Show("NON avete selezionato il file .TAR del Collegio Costruttori !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            DatiCreazioneNuovoLavoro dtCreaNewLav = new DatiCreazioneNuovoLavoro();
            dtCreaNewLav.PathLavoro = textEditPathLavoro.Text;
            dtCreaNewLav.NomeLavoro = textEditNomeNewLavoro.Text;
            // With PathLavoro "C:\Lavori\" and NomeLavoro "Prova", this checks "C:\Lavori\Prova".
            // The conversion stops before any work if that folder is already there.
            if (System.IO.Directory.Exists(dtCreaNewLav.PathLavoro + dtCreaNewLav.NomeLavoro))
            {
                DXMessageBox.Show("Il lavoro è già esistente !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The file name and checkbox state are copied into locals before Execute, so the
            // lambda works only on captured values and not on the controls.
            string nFile = txtBoxNomeFileTAR.Text;
            bool anno2013 = chkBoxAnno2013.IsChecked.Value;

            ProgressDialog.Execute(null, "Conversione dell'Elenco Prezzi",
                (bw) =>
                {
                    ConvertiBresciaWindowsDiretto conversione = new ConvertiBresciaWindowsDiretto();
                    // The lambda's argument is handed to the converter as PTRWorker; the converter
                    // reports progress through it.
                    conversione.PTRWorker = bw;
                    conversione.NomeFileTAR = nFile;
                    conversione.PtrDatiCreazioneNuovoLavoro = dtCreaNewLav;
                    conversione.Anno2013 = anno2013;
                    conversione.Converti();
                },
                ProgressDialogSettings.WithSubLabel);

            // This message follows Execute whether or not the converter reports success, because
            // Converti's result is not read on this path.
            DXMessageBox.Show("Conversione dell'elenco prezzi terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        void ConversioneEpBresciaExcel()
        {
            if (txtBoxNomeFileXLS.Text.IndexOf("Selezionare") == 0)
            {
                DXMessageBox.Show("NON avete selezionato il file .XLS del Collegio Costruttori !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            DatiCreazioneNuovoLavoro dtCreaNewLav = new DatiCreazioneNuovoLavoro();
            dtCreaNewLav.PathLavoro = textEditPathLavoro.Text;
            dtCreaNewLav.NomeLavoro = textEditNomeNewLavoro.Text;
            if (System.IO.Directory.Exists(dtCreaNewLav.PathLavoro + dtCreaNewLav.NomeLavoro))
            {
                DXMessageBox.Show("Il lavoro è già esistente !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            string nFile = txtBoxNomeFileXLS.Text;

            // Unlike the other two routines, this one shows the progress dialog itself and runs
            // Converti directly in this method. It passes the dialog to the converter through
            // PtrDlg and closes it once Converti returns.
            ElreDex.ProgressDialog.ProgressDialog progressDialog = new ElreDex.ProgressDialog.ProgressDialog("Conversione dell'Elenco Prezzi da Excel");
            progressDialog.Show();

            ConvertiBresciaWindowsExcel conversione = new ConvertiBresciaWindowsExcel();
            conversione.PtrDlg = progressDialog;
            conversione.NomeFileXLS = nFile;
            conversione.PtrDatiCreazioneNuovoLavoro = dtCreaNewLav;
            conversione.Converti();

            progressDialog.Close();

            DXMessageBox.Show("Conversione dell'elenco prezzi terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        void ConversioneEpMilanoSIX()
        {
            if (txtBoxNomeFileMiSIX.Text.IndexOf("Selezionare") == 0)
            {
                DXMessageBox.Show("NON avete selezionato il file .Xml della Provincia di Milano !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            DatiCreazioneNuovoLavoro dtCreaNewLav = new DatiCreazioneNuovoLavoro();
            dtCreaNewLav.PathLavoro = textEditPathLavoro.Text;
            dtCreaNewLav.NomeLavoro = textEditNomeNewLavoro.Text;
            if (System.IO.Directory.Exists(dtCreaNewLav.PathLavoro + dtCreaNewLav.NomeLavoro))
            {
                DXMessageBox.Show("Il lavoro è già esistente !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string nFile = txtBoxNomeFileMiSIX.Text;
            // Starts as false and is set inside the lambda. The warning is shown unless Converti
            // returns true.
            bool ret = false;
            ProgressDialog.Execute(null, "Conversione dell'Elenco Prezzi",
                (bw) =>
                {
                    // The class name is fully qualified because, inside this class, the bare name
                    // ConversioneEpMilanoSIX resolves to the method of the same name.
                    ComWin2016.Calcoli.Conversioni.EP.ConversioneEpMilanoSIX conv = new ComWin2016.Calcoli.Conversioni.EP.ConversioneEpMilanoSIX();
                    conv.PTRWorker = bw;
                    conv.NomeFileXML = nFile;
                    conv.PtrDatiCreazioneNuovoLavoro = dtCreaNewLav;
                    ret = conv.Converti();
                },
                ProgressDialogSettings.WithSubLabel);

            // Brings this window back to the front after the progress dialog, before the result
            // message is shown.
            this.Activate();
            if (ret)
            {
                DXMessageBox.Show("Conversione dell'elenco prezzi terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                DXMessageBox.Show("Vi sono stati dei problemi durante la conversione !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
