/*
 * Collects what is needed to create a new job: a name, the job root folder and, for two archives,
 * the source to copy them from. On load the root comes from the global settings, and both combo
 * boxes are filled with fixed choices followed by the root's subfolder names. Browsing for another
 * root refills both boxes. Creation checks that a name is given and is not already a folder under
 * the root, then closes with a true result and stores the choices, mapped to archive keys, in
 * DatiNuovoLavoro.
 */
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Utility;
using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ComWin2016.Dialoghi.NewOpenLavoro
{
    /// <summary>
    /// Logica di interazione per DlgCreazioneNuovoLavoro.xaml
    /// </summary>
    public partial class DlgCreazioneNuovoLavoro : DXWindow
    {
        /// <summary>
        /// Built in InitValoriDefault during Loaded, so the name box key handlers need Loaded to
        /// have run first.
        /// </summary>
        private UtilityDialoghiVari calc_UtyFormVarie;

        private DatiCreazioneNuovoLavoro dtCreaNewLav;

        internal DatiCreazioneNuovoLavoro DatiNuovoLavoro
        {
            get { return dtCreaNewLav; }
        }

        public DlgCreazioneNuovoLavoro()
        {
            InitializeComponent();
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            InitValoriDefault();
            txtNomeNewLavoro.Focus();
        }

        private void InitValoriDefault()
        {
            txtPathLavoro.Text = MainWindow.GlobalSettaggi.PathLavori;
            InitCombBoxLavori(cmbBoxElencoLavoriRipa, true);
            InitCombBoxLavori(cmbBoxElencoLavoriCatego, false);
            calc_UtyFormVarie = new UtilityDialoghiVari();
        }


        /// <summary>
        /// With noCopia the list starts with NON COPIARE, otherwise with the general base archives
        /// entry. Selecting index 0 makes that first fixed entry the default, so the distribution
        /// archive defaults to no copy and the category archive to the general one.
        /// </summary>
        private void InitCombBoxLavori(DevExpress.Xpf.Editors.ComboBoxEdit cmb, bool noCopia)
        {
            cmb.Items.Clear();
            string[] separator = { txtPathLavoro.Text };
            string[] sDirs = System.IO.Directory.GetDirectories(separator[0]);
            if(noCopia)
            {
                cmb.Items.Add("NON COPIARE");
            }
            cmb.Items.Add("ARCHIVI DI BASE GENERALI");
            foreach (string dir in sDirs)
            {
                string[] arrSplt = dir.Split(separator, StringSplitOptions.None);
                cmb.Items.Add(arrSplt[1]);
            }

            cmb.SelectedIndex = 0;
        }

        private void btnSfoglia_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog u_dlFolder =
                new System.Windows.Forms.FolderBrowserDialog();
            u_dlFolder.ShowNewFolderButton = false;
            u_dlFolder.SelectedPath = txtPathLavoro.Text;
            u_dlFolder.Description = "Selezionare una directory";

            if (u_dlFolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtPathLavoro.Text = u_dlFolder.SelectedPath;
                txtPathLavoro.Text = txtPathLavoro.Text + "\\";

                InitCombBoxLavori(cmbBoxElencoLavoriRipa, true);
                InitCombBoxLavori(cmbBoxElencoLavoriCatego, false);
            }
            u_dlFolder.Dispose();
            u_dlFolder = null;
        }


        private void textEditNomeNewLavoro_KeyDown(object sender, KeyEventArgs e)
        {
            // The helper's return value decides whether the key is swallowed before it reaches the
            // text box.
            e.Handled = calc_UtyFormVarie.HandledTastoPremuto(e);
        }

        private void textEditNomeNewLavoro_KeyUp(object sender, KeyEventArgs e)
        {
            calc_UtyFormVarie.DisabilitaShift(e);
        }

        private void btnCrea_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtNomeNewLavoro.Text))
            {
                DXMessageBox.Show("Non avete inserito il nome del nuovo lavoro !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The name is joined to the root text directly, so the root is expected to end with a
            // separator, as browsing ensures.
            if(System.IO.Directory.Exists(txtPathLavoro.Text + txtNomeNewLavoro.Text))
            {
                DXMessageBox.Show("Avete inerito un nome lavoro già esistente !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            this.DialogResult = true;
            dtCreaNewLav = new DatiCreazioneNuovoLavoro();
            dtCreaNewLav.PathLavoro = txtPathLavoro.Text;
            dtCreaNewLav.NomeLavoro = txtNomeNewLavoro.Text;
            dtCreaNewLav.CopiaRipartizioniDa = ArchivioDaCopiare(cmbBoxElencoLavoriRipa);
            dtCreaNewLav.CopiaCategorieDa = ArchivioDaCopiare(cmbBoxElencoLavoriCatego);

        }

        /// <summary>
        /// Maps the combo text to an archive key. NON COPIARE becomes an empty string and the
        /// general base archives entry becomes GENERALI. A folder name passes through unchanged,
        /// e.g. choosing Ponte returns Ponte, and blank or whitespace text is also returned as it
        /// is.
        /// </summary>
        private string ArchivioDaCopiare(DevExpress.Xpf.Editors.ComboBoxEdit cmb)
        {
            string str = cmb.Text;
            if(!string.IsNullOrEmpty(str.Trim()))
            {
                if(string.Compare(str, "NON COPIARE")==0)
                {
                    str = "";
                }
                else if(string.Compare(str, "ARCHIVI DI BASE GENERALI") == 0)
                {
                    str = "GENERALI";
                }
              
            }

            return str;
        }

    }
}
