/*
 * Lets the user pick an existing job folder. On load the job root comes from the global settings
 * and each subfolder of it is listed by name; a folder browser can replace the root and refill the
 * list. Opening, by button or double-click, needs a selection, closes the dialog with a true
 * result and leaves the root and the chosen name in DatiNuovoLavoro for the caller.
 */
using ComWin2016.Calcoli.Appoggio;
using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ComWin2016.Dialoghi.NewOpenLavoro
{
    /// <summary>
    /// Logica di interazione per DlgAperturaLavoroEsistente.xaml
    /// </summary>
    public partial class DlgAperturaLavoroEsistente : DXWindow
    {
        private DatiCreazioneNuovoLavoro dtCreaNewLav;

        /// <summary>
        /// Stays null unless the open button got past its selection check, so a caller should check
        /// the dialog result before reading it.
        /// </summary>
        internal DatiCreazioneNuovoLavoro DatiNuovoLavoro
        {
            get { return dtCreaNewLav; }
        }

        internal DlgAperturaLavoroEsistente()
        {
            InitializeComponent();
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            txtPathLavoro.Text = MainWindow.GlobalSettaggi.PathLavori;
            InitLIstBoxElencoLavori();
        }

        private void btnSfogliaPathLavoro_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog u_dlFolder = 
                new System.Windows.Forms.FolderBrowserDialog();
            u_dlFolder.ShowNewFolderButton = false;
            u_dlFolder.SelectedPath = txtPathLavoro.Text;
            u_dlFolder.Description = "Selezionare una directory";

            if (u_dlFolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtPathLavoro.Text = u_dlFolder.SelectedPath;
                // The trailing backslash makes the root text match the whole parent prefix of each
                // subfolder path, which the split in the list filling relies on.
                txtPathLavoro.Text = txtPathLavoro.Text + "\\";
                InitLIstBoxElencoLavori();
            }
            u_dlFolder.Dispose();
            u_dlFolder = null;
        }

        private void InitLIstBoxElencoLavori()
        {
            lstBoxElencoLavori.Items.Clear();
            string[] separator = { txtPathLavoro.Text };
            string[] sDirs;
            string[] arrSplt=null;
            sDirs = System.IO.Directory.GetDirectories(txtPathLavoro.Text);
            foreach (String dir in sDirs)
            {
                // Splitting on the root text leaves the folder name in the second slot, e.g. root
                // C:\Lavori\ and subfolder C:\Lavori\Ponte give an empty string and Ponte.
                arrSplt = dir.Split(separator, StringSplitOptions.None);
                lstBoxElencoLavori.Items.Add(arrSplt[1]);
            }
        }

        private void lstBoxElencoLavori_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The open handler reads neither argument, so passing nulls lets a double-click reuse
            // it.
            btnApri_Click(null, null );
        }

        private void btnApri_Click(object sender, RoutedEventArgs e)
        {
            if (lstBoxElencoLavori.SelectedIndex == -1)
            {
                DXMessageBox.Show("NON Avete selezionato alcun lavoro !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            this.DialogResult = true;
            dtCreaNewLav = new DatiCreazioneNuovoLavoro();
            dtCreaNewLav.PathLavoro = txtPathLavoro.Text;
            dtCreaNewLav.NomeLavoro = lstBoxElencoLavori.Items[lstBoxElencoLavori.SelectedIndex].ToString();
        }


    }
}
