/*
 * Code-behind for a dialog that imports articles from another job's price list into the given job.
 * A manager object, built from this window and the target job, does the work: InitCampiEdit on
 * Loaded and DisposeDati on Closed. The user browses to a source folder, which calls
 * AggiornaPathLavoriSource, then clicks a source job in the list box, which calls
 * AggiornaElencoArticoliEpSource. Next the user picks a start article, whose lost focus rebuilds
 * the end list from the source job's PtrMagazzino.PtrFileDt5Cla. The import button then calls
 * AvviaImportazione.
 */
using System;
using DevExpress;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ComWin2016.Calcoli.Gestione;
using System.Windows.Forms;

namespace ComWin2016.Dialoghi.EpElaborazioni
{
    /// <summary>
    /// Interaction logic for DlgWinImportaArticoliAltroEP.xaml
    /// </summary>
    public partial class DlgWinImportaArticoliAltroEP : DXWindow
    {
        private Lavoro _ptrLavoro;
        private ComWin2016.GestoreDialoghi.EpElaborazioni.GestioneDlgWinImportaArticoliAltroEP _gstDlgWinImportaArticoliAltroEP;
        /// <summary>
        /// Public flag that is set to true the first time the start field loses focus; nothing in
        /// this class resets it.
        /// </summary>
        public bool FlagLostFocusDaArticolo;

        public DlgWinImportaArticoliAltroEP(Lavoro ptr)
        {
            InitializeComponent();
            _ptrLavoro = ptr;
            // The flag is cleared before the manager is created.
            FlagLostFocusDaArticolo = false;
            _gstDlgWinImportaArticoliAltroEP = new ComWin2016.GestoreDialoghi.EpElaborazioni.GestioneDlgWinImportaArticoliAltroEP(this, ptr);
            this.Title = _ptrLavoro.NomeLavoro.ToUpper() + " - Importazione articoli da altro E.P.";
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _gstDlgWinImportaArticoliAltroEP.InitCampiEdit();
        }
                
        private void lkUpEDDaArticolo_LostFocus(object sender, RoutedEventArgs e)
        {
            // The flag is set before DisplayArticolo runs, so the manager already sees it as true
            // during that call.
            this.FlagLostFocusDaArticolo = true;

            _gstDlgWinImportaArticoliAltroEP.DisplayArticolo(lkUpEDDaArticolo, txtBlkDescrizDaArticolo, _gstDlgWinImportaArticoliAltroEP.ElencoArticoliInizio);
            // Any previously chosen end article is discarded, because the end list is rebuilt
            // below from the new start value.
            lkUpEdAArticolo.Text = "";
            txtBlkDescrizAArticolo.Text = "";
            // The end list is rebuilt from the source job's magazzino data, passing the start
            // field's current text as the starting point.
            _gstDlgWinImportaArticoliAltroEP.AggiornaElencoArticoli(_gstDlgWinImportaArticoliAltroEP.PtrLavoroSource.PtrMagazzino.PtrFileDt5Cla, lkUpEdAArticolo, lkUpEDDaArticolo.Text);
        }

        private void lkUpEdAArticolo_LostFocus(object sender, RoutedEventArgs e)
        {
            _gstDlgWinImportaArticoliAltroEP.DisplayArticolo(lkUpEdAArticolo, txtBlkDescrizAArticolo, _gstDlgWinImportaArticoliAltroEP.ElencoArticoliFine);
        }

        private void DXWindow_Closed(object sender, EventArgs e)
        {
            _gstDlgWinImportaArticoliAltroEP.DisposeDati();
        }

        private void btnAvviaImportazione_Click(object sender, RoutedEventArgs e)
        {
            _gstDlgWinImportaArticoliAltroEP.AvviaImportazione();
        }

        private void btnSfoglia_Click(object sender, RoutedEventArgs e)
        {
            // Windows Forms folder picker, opened at the path currently typed in the text box.
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();

            folderDialog.ShowNewFolderButton = false;
            folderDialog.SelectedPath = txtEDPathLavoroSource.Text;
            folderDialog.Description = "Selezionare una directory locale";
            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtEDPathLavoroSource.Text = folderDialog.SelectedPath;
                // A backslash is appended only when the user confirms, so a chosen path always
                // ends with a separator.
                txtEDPathLavoroSource.Text += "\\";
            }
            // The picker is disposed on both outcomes.
            folderDialog.Dispose();
            folderDialog = null;

            // This runs even when the picker is cancelled, so the manager re-reads whatever path
            // the text box holds.
            _gstDlgWinImportaArticoliAltroEP.AggiornaPathLavoriSource();
        }

        private void lstBoxElencoLavoriSource_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A mouse-up anywhere on the list box reloads the source articles.
            _gstDlgWinImportaArticoliAltroEP.AggiornaElencoArticoliEpSource();
        }
    }
}
