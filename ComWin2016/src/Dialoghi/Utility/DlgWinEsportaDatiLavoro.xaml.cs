/*
 * Window for exporting the work's data. It builds a GestioneDlgWinEsportaDatiLavoro helper from
 * the window, the Lavoro and the embedded dlgOpzStampeVirtuali control, then calls Alloca and
 * DatiDefault in the constructor. Edit fields are set up only on Loaded, and the helper is
 * disposed on Closed. The two export buttons share one helper call and differ only by the format
 * code they pass. Afterwards the window is re-activated so focus comes back to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Automation.Peers;

using ComWin2016.Dialoghi.Stampe;
using ComWin2016.GestoreDialoghi.Utility;

namespace ComWin2016.Dialoghi.Utility {
    /// <summary>
    /// Interaction logic for DlgWinEsportaDatiLavoro.xaml
    /// </summary>
    public partial class DlgWinEsportaDatiLavoro : DevExpress.Xpf.Core.DXWindow {
        private ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoro;

        private ComWin2016.GestoreDialoghi.Utility.GestioneDlgWinEsportaDatiLavoro _gstDlgWinEsportaDatiLavoro;

        public DlgWinEsportaDatiLavoro(ComWin2016.Calcoli.Gestione.Lavoro ptr) {
            InitializeComponent();

            _ptrLavoro = ptr;
            _gstDlgWinEsportaDatiLavoro = new GestioneDlgWinEsportaDatiLavoro(this, ptr, dlgOpzStampeVirtuali);
            _gstDlgWinEsportaDatiLavoro.Alloca();

            _gstDlgWinEsportaDatiLavoro.DatiDefault();

            SettaEventi();
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e) {
            // Runs once the visual tree is loaded, after the constructor's defaults are set.
            _gstDlgWinEsportaDatiLavoro.InitCampiEdit();
        }

        private void DXWindow_Closed(object sender, EventArgs e) {
            _gstDlgWinEsportaDatiLavoro.DisposeDati();
        }

        private void SettaEventi() {
            dlgOpzStampeVirtuali.chkBoxStampaCompleta.Click += chkBoxStampaCompleta_Click;
            dlgOpzStampeVirtuali.chkBoxPrzSicurezza.Click += chkBoxPrzSicurezza_Click;
        }

        private void chkBoxStampaCompleta_Click(object sender, RoutedEventArgs e) {
            _gstDlgWinEsportaDatiLavoro.EnabledOpzioniEstremiRegistrazioni(!dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsChecked.Value);
        }

        private void chkBoxPrzSicurezza_Click(object sender, RoutedEventArgs e) {
            // Clicking the safety-price box always switches the incidence choice to percentages on
            // unit prices.
            rdBtnSolaPercIncidenza.IsChecked = false;
            rdBtnPercIncidPrzUnitari.IsChecked = true;
        }

        private void rdBtnTStampaStimaLavori_Checked(object sender, RoutedEventArgs e) {
            // Checked can fire while InitializeComponent is still parsing, before this check box
            // exists, so the null test avoids an exception.
            if (chkBoxDividiStLavOpeSicu != null) {
                chkBoxDividiStLavOpeSicu.IsEnabled = true;
            }

            // The handler is shared by two radio buttons, and the sender picks the title. Any
            // other sender leaves the title unchanged.
            if (sender == rdBtnTStampaStimaLavori) dlgOpzStampeVirtuali.txtEditTitoloStampa.Text = "Stima dei Lavori";
            else if(sender == rdBtnTStampaCME) dlgOpzStampeVirtuali.txtEditTitoloStampa.Text = "Computo Metrico Estimativo";
        }

        private void btnAvviaExportExcel_Click(object sender, RoutedEventArgs e) {
            // Code 1 is passed for the Excel export; the Pwe button passes 2.
            _gstDlgWinEsportaDatiLavoro.AvviaEsportazioneDati(1);
            // Activate brings this window back to the front after the export call returns.
            Activate();
        }

        private void btnAvviaExportPwe_Click(object sender, RoutedEventArgs e) {
            _gstDlgWinEsportaDatiLavoro.AvviaEsportazioneDati(2);
            Activate();
        }
    }
}
