/*
 * Runs a dialog that builds a new job under a chosen target folder, starting from an existing job
 * folder or from an exported source file. The selected tab index, and on the .pwe/.xml tab the
 * file button pressed last, decide which converter runs when the start button is clicked. Each
 * conversion method checks the chosen source and refuses a target folder PathLavoro + NomeLavoro
 * that already exists. It then fills a DatiCreazioneNuovoLavoro and passes it, with the source
 * path, to a converter inside ProgressDialog.Execute. Afterwards it shows a message and
 * reactivates this window.
 */
using System;
using System.IO;
using ElreDex;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

using ComWin2016.Calcoli.Conversioni.Lavori;
using ComWin2016.Calcoli.Conversioni.Primus;
using ComWin2016.Calcoli.Conversioni.CollegioCostrBS;
using ComWin2016.Calcoli.Appoggio;
using ElreDex.ProgressDialog;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;

namespace ComWin2016.Dialoghi.Conversioni
{
    /// <summary>
    /// Interaction logic for DlgWinConversioneLavori.xaml
    /// </summary>
    public partial class DlgWinConversioneLavori : DXWindow
    {
        /// <summary>
        /// Index of the selected tab, copied on every tab change; btnAvviaConversioni_Click maps 0,
        /// 1, 2 and 3 to the four conversions and does nothing for any other value.
        /// </summary>
        private int tipoConversione;
        /// <summary>
        /// Stays -1 until a file button on the .pwe/.xml tab is clicked, then becomes 1
        /// (btnSelezionaFilePWE_Click) or 2 (btnSelezionaFileXPWE_Click); it tracks the last button
        /// pressed, not which text box holds a file.
        /// </summary>
        private int _tipoConversionePrimus;
        /// <summary>
        /// Helper whose methods receive the key events of the job-name editor.
        /// </summary>
        private Calcoli.Utility.UtilityDialoghiVari _utyFormVarie;

        public DlgWinConversioneLavori()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because InitValoriDefault writes to
            // textEditPathLavoro, which exists only once the XAML has been loaded.
            InitValoriDefault();
        }

        private void InitValoriDefault()
        {
            // Starting at 0 means the start button runs ConversioneLavoroComWinDiretto until a tab
            // change event sets another index.
            tipoConversione = 0;
            _tipoConversionePrimus = -1;
            // The target folder starts from the global settings; the conversions append the job
            // name to it by plain string concatenation.
            textEditPathLavoro.Text = MainWindow.GlobalSettaggi.PathLavori;
            _utyFormVarie = new Calcoli.Utility.UtilityDialoghiVari();
        }

        private void dXTabElencoConversioni_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            // The new tab index is stored as is, so tab order and the numbers tested in
            // btnAvviaConversioni_Click must stay in step.
            tipoConversione = e.NewSelectedIndex;
        }

        private void btnSfoglia_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fldDialog = new System.Windows.Forms.FolderBrowserDialog();

            fldDialog.ShowNewFolderButton = false;
            // The picker opens at the current target folder.
            fldDialog.SelectedPath = textEditPathLavoro.Text;
            fldDialog.Description = "Selezionare una directory locale";

            if (fldDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textEditPathLavoro.Text = fldDialog.SelectedPath;
                // The trailing backslash is needed because the conversions build PathLavoro +
                // NomeLavoro with no separator: picking "D:\Lavori" gives "D:\Lavori\", and with
                // the name "Scuola" the existence check looks at "D:\Lavori\Scuola" instead of
                // "D:\LavoriScuola".
                textEditPathLavoro.Text = textEditPathLavoro.Text + "\\";
            }

            // The Windows Forms dialog is a component, so it is disposed here whether or not a
            // folder was chosen.
            fldDialog.Dispose();
            fldDialog = null;
        }

        private void textEditNomeNewLavoro_KeyDown(object sender, KeyEventArgs e)
        {
            // The helper's result decides whether the key reaches the editor: true marks the event
            // handled, so the key is not typed into the job name.
            e.Handled = _utyFormVarie.HandledTastoPremuto(e);
        }

        private void textEditNomeNewLavoro_KeyUp(object sender, KeyEventArgs e)
        {
            // Key-up goes to the same helper, paired with the key-down handling above.
            _utyFormVarie.DisabilitaShift(e);
        }

        private void btnAvviaConversioni_Click(object sender, RoutedEventArgs e)
        {
            if (tipoConversione == 0)
            {
                ConversioneLavoroComWinDiretto();
            }
            else if (tipoConversione == 1)
            {
                ConversioneLavoroComWin();
            }
            else if (tipoConversione == 2)
            {
				// On this tab the converter depends on the last file button pressed; if neither
				// was pressed the value is still -1, nothing runs and no message appears.
				if (_tipoConversionePrimus == 1) 
				{ 
					ConversioneLavoroPrimus();
				}
				else if (_tipoConversionePrimus == 2) 
				{ 
					ConversioneLavoroPrimusXML();
				}
            }
            else if (tipoConversione == 3)
            {
                ConversioneLavoroCollegioBSCmp();
            }
        }

        private void btnSelezLavoroComWin_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fldDialog = new System.Windows.Forms.FolderBrowserDialog();

            // The picker always opens at this fixed folder, not at the last choice.
            fldDialog.SelectedPath = "C:\\ZalveZa\\";
            fldDialog.ShowNewFolderButton = false;
            fldDialog.Description = "Selezionare la cartella del lavoro ComWin";

            if (fldDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtBoxNomeDirComWin.Text = fldDialog.SelectedPath;
                // The last path segment becomes the proposed job name: "C:\Lavori\Scuola" splits
                // into "C:", "Lavori", "Scuola", giving "Scuola"; a drive root such as "C:\" ends
                // in an empty segment, so the name becomes empty.
                string[] words = txtBoxNomeDirComWin.Text.Split(new char[] { '\\' });
                textEditNomeNewLavoro.Text = words[words.Length - 1];
            }

            fldDialog.Dispose();
            fldDialog = null;
        }

        private void btnSelezLavoroComWinDiretto_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fldDialog = new System.Windows.Forms.FolderBrowserDialog();

            fldDialog.SelectedPath = "C:\\ZalveZa\\";
            fldDialog.ShowNewFolderButton = false;
            fldDialog.Description = "Selezionare la cartella del lavoro ComWin";

            if (fldDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Same as the other job-folder picker but fills this tab's box; both write the
                // shared job-name editor, so the later pick sets the name.
                txtBoxNomeDirComWinDiretto.Text = fldDialog.SelectedPath;
                string[] words = txtBoxNomeDirComWinDiretto.Text.Split(new char[] { '\\' });
                textEditNomeNewLavoro.Text = words[words.Length - 1];
            }

            fldDialog.Dispose();
            fldDialog = null;
        }

        private void btnSelezionaFilePWE_Click(object sender, RoutedEventArgs e)
        {
            // Set before the dialog opens, so it stays 1 even if the user cancels.
            _tipoConversionePrimus = 1;
            System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog();

            openDialog.InitialDirectory = "C:\\";
            openDialog.Filter = "Primus Pwe files (*.Pwe)|*.pwe";
            openDialog.RestoreDirectory = true;

            if (openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //Get the path of specified file
                txtBoxNomeFilePWE.Text = openDialog.FileName;
            }

            openDialog.Dispose();
            openDialog = null;
        }

        private void btnSelezionaFileXPWE_Click(object sender, RoutedEventArgs e)
        {
            // Set before the dialog opens, so it stays 2 even if the user cancels.
            _tipoConversionePrimus = 2;
            System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog();

            openDialog.InitialDirectory = "C:\\";
            openDialog.Filter = "Primus Xml files (*.xml)|*.xml|Primus XPwe files (*.xpwe)|*.xpwe";
            openDialog.RestoreDirectory = true;

            if (openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //Get the path of specified file
                txtBoxNomeFileXPWE.Text = openDialog.FileName;
            }

            openDialog.Dispose();
            openDialog = null;
        }

        private void btnSelezionaFileCMP_Click(object sender, RoutedEventArgs e)
        {
            // This picker leaves _tipoConversionePrimus and the job name untouched, so the name
            // must be typed by the user.
            System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog();

            openDialog.InitialDirectory = "C:\\";
            openDialog.Filter = "Collegio Costruttori Brescia (*.Cmp)|*.cmp";
            openDialog.RestoreDirectory = true;

            if (openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //Get the path of specified file
                txtBoxNomeFileCMP.Text = openDialog.FileName;
            }

            openDialog.Dispose();
            openDialog = null;
        }

        private void ConversioneLavoroComWinDiretto()
        {
            // A text that begins with "Selezionare" counts as nothing chosen yet; any other text
            // is taken as the source folder path.
            if (txtBoxNomeDirComWinDiretto.Text.IndexOf("Selezionare") == 0)
            {
                DXMessageBox.Show("NON avete selezionato il lavoro da convertire !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // The presence of Datigene.Dbf is the test that the folder holds a job of the expected
            // kind.
            if (!File.Exists(txtBoxNomeDirComWinDiretto.Text + "\\Datigene.Dbf")) {
                DXMessageBox.Show("La cartella non contiene un lavoro di ComWin !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            DatiCreazioneNuovoLavoro dtCreaNewLav = new DatiCreazioneNuovoLavoro();
            dtCreaNewLav.PathLavoro = textEditPathLavoro.Text;
            dtCreaNewLav.NomeLavoro = textEditNomeNewLavoro.Text;
            // An existing target folder stops the conversion, so no job is overwritten; the path
            // is the two strings joined as they stand.
            if (Directory.Exists(dtCreaNewLav.PathLavoro + dtCreaNewLav.NomeLavoro))
            {
                DXMessageBox.Show("Il lavoro è già esistente !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            else
            {
                // The source path is copied to a local so the work passed to Execute uses captured
                // values and does not read the control.
                string nDir = txtBoxNomeDirComWinDiretto.Text;

                // ret keeps 0 unless Converti assigns it; it is read right after Execute returns,
                // 0 giving the failure message and any other value the success message.
                int ret = 0;
                ProgressDialog.Execute(null, "Generazione di un nuovo lavoro",
                    (bw) =>
                    {
						ConvertiLavoroComWinDiretto cnv = new ConvertiLavoroComWinDiretto();
                        // The worker handed to the lambda by Execute is passed on to the converter
                        // as PTRWorker.
                        cnv.PTRWorker = bw;
                        cnv.NomeDirectoryLavoro = nDir;
                        cnv.PtrDatiCreazioneNuovoLavoro = dtCreaNewLav;
                        ret = cnv.Converti();
                    },
                    ProgressDialogSettings.WithSubLabel);
				if (ret == 0)
				{
					DXMessageBox.Show("Conversione del interrotta per problemi !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				}
				else
				{
					DXMessageBox.Show("Conversione del lavoro terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				}
            }

			// Brings this dialog back to the front after the progress dialog and message box have
			// closed.
			this.Activate();
        }

        private void ConversioneLavoroComWin()
        {
            if (txtBoxNomeDirComWin.Text.IndexOf("Selezionare") == 0)
            {
                DXMessageBox.Show("NON avete selezionato il lavoro da convertire !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (!File.Exists(txtBoxNomeDirComWin.Text + "\\Datigene.Dbf")) {
                DXMessageBox.Show("La cartella non contiene un lavoro di ComWin !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // Unlike the direct conversion, this one also needs an EsportaCWPF subfolder inside
            // the source job.
            if (!Directory.Exists(txtBoxNomeDirComWin.Text + "\\EsportaCWPF")){
                DXMessageBox.Show("Dovete preparare il lavoro per la conversione !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            DatiCreazioneNuovoLavoro dtCreaNewLav = new DatiCreazioneNuovoLavoro();
            dtCreaNewLav.PathLavoro = textEditPathLavoro.Text;
            dtCreaNewLav.NomeLavoro = textEditNomeNewLavoro.Text;
            if (Directory.Exists(dtCreaNewLav.PathLavoro + dtCreaNewLav.NomeLavoro))
            {
                DXMessageBox.Show("Il lavoro è già esistente !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            else
            {
                string nDir = txtBoxNomeDirComWin.Text;

                ProgressDialog.Execute(null, "Generazione di un nuovo lavoro",
                    (bw) =>
                    {
                        ConvertiLavoroComWin cnv = new ConvertiLavoroComWin();
                        cnv.PTRWorker = bw;
                        cnv.NomeDirectoryLavoro = nDir;
                        cnv.PtrDatiCreazioneNuovoLavoro = dtCreaNewLav;
                        // The value returned by Converti is not read here.
                        cnv.Converti();
                    },
                    ProgressDialogSettings.WithSubLabel);
            }
			// Reached only after the conversion branch, since each failed check returns earlier;
			// the text is the same whatever Converti did.
			DXMessageBox.Show("Conversione del lavoro terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);

			this.Activate();
        }

        private void ConversioneLavoroPrimus()
        {
            if (txtBoxNomeFilePWE.Text.IndexOf("Selezionare") == 0)
            {
                DXMessageBox.Show("NON avete selezionato il file da convertire !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            DatiCreazioneNuovoLavoro dtCreaNewLav = new DatiCreazioneNuovoLavoro();
            dtCreaNewLav.PathLavoro = textEditPathLavoro.Text;
            dtCreaNewLav.NomeLavoro = textEditNomeNewLavoro.Text;
            if (Directory.Exists(dtCreaNewLav.PathLavoro + dtCreaNewLav.NomeLavoro))
            {
                DXMessageBox.Show("Il lavoro è già esistente !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            else
            {
                // ret and msg are captured by the lambda and read after Execute returns.
                bool ret = false;
                string msg = "";

                string nPwe = txtBoxNomeFilePWE.Text;
                // Both converter classes are assigned to this variable of type
                // ConvertiFilePrimusPWE, and the setup and Converti calls go through it.
                ConvertiFilePrimusPWE cnv = null;
                int tipo = 0;
                // The radio button picks the converter: checked gives tipo 1 and
                // ConvertiFilePrimusPWE13, otherwise tipo 0 gives ConvertiFilePrimusPWEExchange;
                // IsChecked is a bool?, so .Value throws InvalidOperationException if it is null.
                if (rdBtnPrimus13.IsChecked.Value) { tipo = 1; }

                ProgressDialog.Execute(null, "Conversione del file da Primus .PWE",
                    (bw) =>
                    {
                        if (tipo == 0)
                        {
                            cnv = new ConvertiFilePrimusPWEExchange();
                        }
                        else if (tipo == 1)
                        {
                            cnv = new ConvertiFilePrimusPWE13();
                        }

                        cnv.PTRWorker = bw;
                        cnv.NomeFileSorgente = nPwe;
                        cnv.PtrDatiCreazioneNuovoLavoro = dtCreaNewLav;
                        // On failure the converter returns false and fills msg, which is shown to
                        // the user unchanged.
                        ret = cnv.Converti(out msg);
                    },
                    ProgressDialogSettings.WithSubLabel);
                if (ret)
                {
                    DXMessageBox.Show("Conversione del lavoro terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    DXMessageBox.Show(msg, "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }

            this.Activate();
        }

        private void ConversioneLavoroPrimusXML()
        {
            if (txtBoxNomeFileXPWE.Text.IndexOf("Selezionare") == 0)
            {
                DXMessageBox.Show("NON avete selezionato il file da convertire !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            DatiCreazioneNuovoLavoro dtCreaNewLav = new DatiCreazioneNuovoLavoro();
            dtCreaNewLav.PathLavoro = textEditPathLavoro.Text;
            dtCreaNewLav.NomeLavoro = textEditNomeNewLavoro.Text;
            if (Directory.Exists(dtCreaNewLav.PathLavoro + dtCreaNewLav.NomeLavoro))
            {
                DXMessageBox.Show("Il lavoro è già esistente !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            else
            {
                bool ret = false;
                string msg = "";

                string nPwe = txtBoxNomeFileXPWE.Text;
                ConvertiFilePrimusXPWE cnv = null;

                ProgressDialog.Execute(null, "Conversione del file da Primus .XML/.XPWE",
                    (bw) =>
                    {
                        // Only one converter class serves both the .xml and .xpwe extensions
                        // offered by the file filter.
                        cnv = new ConvertiFilePrimusXPWE();

                        cnv.PTRWorker = bw;
                        cnv.NomeFileSorgente = nPwe;
                        cnv.PtrDatiCreazioneNuovoLavoro = dtCreaNewLav;
                        // Same contract as the .pwe path: false plus an explanatory msg on
                        // failure.
                        ret = cnv.Converti(out msg);
                    },
                    ProgressDialogSettings.WithSubLabel);
                if (ret)
                {
                    DXMessageBox.Show("Conversione del lavoro terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    DXMessageBox.Show(msg, "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }

            this.Activate();
        }

        private void ConversioneLavoroCollegioBSCmp()
        {
            // The same placeholder test as the other tabs, applied to the chosen .cmp file.
            if(txtBoxNomeFileCMP.Text.IndexOf("Selezionare") == 0)
            {
                DXMessageBox.Show("NON avete selezionato il lavoro da convertire !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            DatiCreazioneNuovoLavoro dtCreaNewLav = new DatiCreazioneNuovoLavoro();
            dtCreaNewLav.PathLavoro = textEditPathLavoro.Text;
            dtCreaNewLav.NomeLavoro = textEditNomeNewLavoro.Text;
            if (Directory.Exists(dtCreaNewLav.PathLavoro + dtCreaNewLav.NomeLavoro))
            {
                DXMessageBox.Show("Il lavoro è già esistente !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            else
            {
                // Holds the chosen .cmp file path, passed to the converter as NomeFileSorgente.
                string nDir = txtBoxNomeFileCMP.Text;

                ProgressDialog.Execute(null, "Generazione di un nuovo lavoro",
                    (bw) =>
                    {
                        ConvertiCollegioCostruttoriBsCMP cnv = new ConvertiCollegioCostruttoriBsCMP();
                        cnv.PTRWorker = bw;
                        cnv.NomeFileSorgente = nDir;
                        cnv.PtrDatiCreazioneNuovoLavoro = dtCreaNewLav;
                        // As with ConversioneLavoroComWin, the result of Converti is not used.
                        cnv.Converti();
                    },
                    ProgressDialogSettings.WithSubLabel);
            }
			// Shown after every run that got past the checks, regardless of how the conversion
			// ended.
			DXMessageBox.Show("Conversione del lavoro terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            
			// Returns focus to this dialog once the message box is closed.
			this.Activate();
		}
    }
}
