/*
 * Shows and edits the program-wide settings held in the shared MainWindow.GlobalSettaggi object.
 * FileToForm reloads them from storage into the editors, and FormToFile copies the editors back
 * and writes them. The save button runs FormToFile and then FileToForm, so the page ends up
 * showing what was actually stored. Every browse button uses one handler, which finds the editor
 * to fill through the button's Tag.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;

namespace ComWin2016.Dialoghi.Configurazione
{
    /// <summary>
    /// Pagina Configurazione del backstage: mostra e salva i settaggi generali del programma
    /// </summary>
    public partial class UCtrlConfigurazionePrg : UserControl
    {
        public UCtrlConfigurazionePrg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rilegge il file di configurazione e ne mostra i settaggi
        /// </summary>
        internal void FileToForm()
        {
            // The settings are reloaded first, so the fields show the stored configuration rather
            // than values changed only in memory.
            MainWindow.GlobalSettaggi.LeggiParametri();

            // PathProgramma is shown here but FormToFile never copies it back, so this field is
            // display-only.
            txtEdPathProgramma.Text = MainWindow.GlobalSettaggi.PathProgramma;
            txtEdPathLavori.Text = MainWindow.GlobalSettaggi.PathLavori;
            txtEdPathArchiviBase.Text = MainWindow.GlobalSettaggi.PathArchiviBase;
            txtEdPathReport.Text = MainWindow.GlobalSettaggi.PathReport;
            txtEdPathModulistica.Text = MainWindow.GlobalSettaggi.PathModulistica;
            txtEdPathTemporanea.Text = MainWindow.GlobalSettaggi.PathTemporanea;
            chkBoxUtilizzoMsOffice.IsChecked = MainWindow.GlobalSettaggi.UtilizzoMsOffice;
        }

        /// <summary>
        /// Memorizza i settaggi nel file di configurazione
        /// </summary>
        internal void FormToFile()
        {
            MainWindow.GlobalSettaggi.PathLavori = txtEdPathLavori.Text;
            MainWindow.GlobalSettaggi.PathArchiviBase = txtEdPathArchiviBase.Text;
            MainWindow.GlobalSettaggi.PathReport = txtEdPathReport.Text;
            MainWindow.GlobalSettaggi.PathModulistica = txtEdPathModulistica.Text;
            MainWindow.GlobalSettaggi.PathTemporanea = txtEdPathTemporanea.Text;
            // IsChecked is a nullable bool, so comparing it with true turns both false and null
            // (indeterminate) into false.
            MainWindow.GlobalSettaggi.UtilizzoMsOffice = chkBoxUtilizzoMsOffice.IsChecked == true;
            MainWindow.GlobalSettaggi.ScriviConfigurazione();
        }

        private void btnSfoglia_Click(object sender, RoutedEventArgs e)
        {
            // Each browse button must carry in its Tag the TextEdit it fills; otherwise the cast
            // or the Text access throws.
            TextEdit txtEd = (TextEdit)((Button)sender).Tag;
            System.Windows.Forms.FolderBrowserDialog u_dlFolder = new System.Windows.Forms.FolderBrowserDialog();
            u_dlFolder.SelectedPath = txtEd.Text;
            u_dlFolder.Description = "Selezionare una directory";
            // A backslash is appended to the chosen folder, so picking C:\Lavori stores
            // "C:\Lavori\".
            if (u_dlFolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                txtEd.Text = u_dlFolder.SelectedPath + "\\";
            u_dlFolder.Dispose();
        }

        private void btnSalva_Click(object sender, RoutedEventArgs e)
        {
            FormToFile();
            // Reading the file back right after writing it shows the values as they were saved.
            FileToForm();
            DXMessageBox.Show("Configurazione salvata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
    }
}
