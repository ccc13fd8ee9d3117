/*
 * Collects the parameters for copying registrations into the measurement book and hands each
 * action to GestioneDialogoCopyRegistrazioniComputo, which is built from this window and the job.
 * The source is either the current job or another job folder found under the jobs path. On load
 * the window sets defaults and lists the subfolders of that path in the combo, and the browse
 * button changes the path and rebuilds the list. Copying from another job first needs a selected
 * job with the same partitions, and only then does the manager do the copy.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Core;

namespace ComWin2016.Dialoghi.Elaborazioni
{
    /// <summary>
    /// Logica di interazione per DlgWinCopyRegistrazioniComputo.xaml
    /// </summary>
    public partial class DlgWinCopyRegistrazioniComputo : DXWindow
    {
        ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoro;
        ComWin2016.GestoreDialoghi.Elaborazioni.GestioneDialogoCopyRegistrazioniComputo _ptrGstDlgCopyRegistrazioniComputo;

        public DlgWinCopyRegistrazioniComputo(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        {
            InitializeComponent();
            this._ptrLavoro = ptr;
            this._ptrGstDlgCopyRegistrazioniComputo = new ComWin2016.GestoreDialoghi.Elaborazioni.GestioneDialogoCopyRegistrazioniComputo(this, ptr);
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Defaults are book number 1, today's date for the measurements, and the jobs path
            // from the global settings.
            spnEdNumeroLibro.Value = 1;
            dtEdDataMisure.DateTime = DateTime.Today;
            textEditPathLavoro.Text = MainWindow.GlobalSettaggi.PathLavori;
            InitElencoLavori();
        }

        /// <summary>
        /// Elenca i lavori (le cartelle) presenti nella cartella dei lavori
        /// </summary>
        private void InitElencoLavori()
        {
            // Splitting each full directory path on the base path leaves the folder name in
            // element 1. For example, base "C:\Lavori\" and "C:\Lavori\Scuola" give "" and
            // "Scuola". With no trailing backslash on the base, element 1 would be "\Scuola".
            string[] separator = { textEditPathLavoro.Text };
            cmbBoxEditElencoLavori.Items.Clear();
            // The path must name an existing directory, otherwise GetDirectories throws.
            foreach (String dir in System.IO.Directory.GetDirectories(textEditPathLavoro.Text))
            {
                cmbBoxEditElencoLavori.Items.Add(dir.Split(separator, StringSplitOptions.None)[1]);
            }
        }

        private void btnSfogliaPathLavoro_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog u_dlFolder = new System.Windows.Forms.FolderBrowserDialog();
            // The dialog only allows picking folders that already exist.
            u_dlFolder.ShowNewFolderButton = false;
            u_dlFolder.SelectedPath = textEditPathLavoro.Text;
            u_dlFolder.Description = "Selezionare una directory";
            if (u_dlFolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The trailing backslash makes the split in InitElencoLavori strip the separator
                // together with the base path.
                textEditPathLavoro.Text = u_dlFolder.SelectedPath + "\\";
                InitElencoLavori();
            }
            u_dlFolder.Dispose();
        }

        private void btnCercaInizialeLM_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgCopyRegistrazioniComputo.CercaRegistrazioneInizialeCopiaCmpToLM();
        }

        private void btnCercaFinaleLM_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgCopyRegistrazioniComputo.CercaRegistrazioneFinaleCopiaCmpToLM();
        }

        private void btnCopiaLM_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgCopyRegistrazioniComputo.CopiaRegistrazioniDaComputoALibro();
        }

        private void btnCercaInizialeLMAL_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgCopyRegistrazioniComputo.CercaRegistrazioneInizialeCopiaCmpToLMAL();
        }

        private void btnCercaFinaleLMAL_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgCopyRegistrazioniComputo.CercaRegistrazioneFinaleCopiaCmpToLMAL();
        }

        /// <summary>
        /// Copia dal computo di un altro lavoro: il lavoro deve essere scelto e avere le stesse ripartizioni
        /// </summary>
        private void btnCopiaLMAL_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 while no job is chosen in the combo.
            if (cmbBoxEditElencoLavori.SelectedIndex == -1)
            {
                DXMessageBox.Show("Dovete selezionare il lavoro da cui copiare le registrazioni !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The partitions are compared before any copy, so a job with a different layout is
            // rejected with no data changed.
            if (!_ptrGstDlgCopyRegistrazioniComputo.VerificaParametriLavoroUguali())
            {
                DXMessageBox.Show("Il lavoro selezionato non utilizza le stesse ripartizioni del lavoro attuale !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            _ptrGstDlgCopyRegistrazioniComputo.CopiaRegistrazioniDaComputoALibroAltroLavoro();
        }

        private void btnUscita_Click(object sender, RoutedEventArgs e)
        {
            // The manager reference is dropped before closing, so no later handler can use it.
            _ptrGstDlgCopyRegistrazioniComputo = null;
            this.Close();
        }
    }
}
