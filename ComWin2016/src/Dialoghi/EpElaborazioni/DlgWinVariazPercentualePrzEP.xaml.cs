/*
 * Code-behind for the dialog that changes E.P. prices by a percentage, forwarding each action to a
 * GestioneDlgVariazionePercentualePrzEP manager. Load sets up the fields and Closed releases the
 * manager's data. The user picks a start article and an end article in two lookup edits. Toggling
 * the check box clears both and reloads the articles, and leaving the start field rebuilds the end
 * list. The button starts the processing.
 */
using ComWin2016.Calcoli.Gestione;
using System;
using System.Windows;

namespace ComWin2016.Dialoghi.EpElaborazioni
{
    /// <summary>
    ///      Dialogo di variazione percentuale dei prezzi dell'E.P.
    /// </summary>
    public partial class DlgWinVariazPercentualePrzEP : DevExpress.Xpf.Core.DXWindow
    {
        private Lavoro _ptrLavoro = null;
        private GestoreDialoghi.EpElaborazioni.GestioneDlgVariazionePercentualePrzEP _gstDlgVariazionePercentualePrzEP = null;

        public DlgWinVariazPercentualePrzEP(Lavoro ptr)
        {
            InitializeComponent();
            _ptrLavoro = ptr;
            _gstDlgVariazionePercentualePrzEP = new GestoreDialoghi.EpElaborazioni.GestioneDlgVariazionePercentualePrzEP(this, ptr);
            this.Title = _ptrLavoro.NomeLavoro.ToUpper() + " - Variazione prezzi in percentuale";
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _gstDlgVariazionePercentualePrzEP.InitCampiEdit();
        }
       
        private void DXWindow_Closed(object sender, EventArgs e)
        {
            _gstDlgVariazionePercentualePrzEP.DisposeDati();
        }

        private void chkBoxVociElementari_Click(object sender, RoutedEventArgs e)
        {
            // Both codes and descriptions are emptied before ElencoArticoli reloads the list, so
            // no earlier choice survives the toggle.
            lkUpEDDaArticolo.Text = "";
            txtBlkDescrizDaArticolo.Text = "";
            lkUpEdAArticolo.Text = "";
            txtBlkDescrizAArticolo.Text = "";
            _gstDlgVariazionePercentualePrzEP.ElencoArticoli();
        }

        private void lkUpEDDaArticolo_LostFocus(object sender, RoutedEventArgs e)
        {
            _gstDlgVariazionePercentualePrzEP.DisplayArticolo(lkUpEDDaArticolo, txtBlkDescrizDaArticolo, _gstDlgVariazionePercentualePrzEP.ElencoArticoliInizio);
            // Once the start article is shown, the end choice is cleared and its list is rebuilt
            // from the check box state.
            lkUpEdAArticolo.Text = "";
            txtBlkDescrizAArticolo.Text = "";
            _gstDlgVariazionePercentualePrzEP.AggiornaElencoArticoliFine(chkBoxVociElementari.IsChecked.Value, lkUpEdAArticolo);
        }

        private void lkUpEdAArticolo_LostFocus(object sender, RoutedEventArgs e)
        {
            // The end code is resolved against ElencoArticoliFine, the list rebuilt when the start
            // field lost focus.
            _gstDlgVariazionePercentualePrzEP.DisplayArticolo(lkUpEdAArticolo, txtBlkDescrizAArticolo, _gstDlgVariazionePercentualePrzEP.ElencoArticoliFine);
        }

        private void btnAvviaElaborazione_Click(object sender, RoutedEventArgs e)
        {
            // The dialog stays open here; only the processing is started.
            _gstDlgVariazionePercentualePrzEP.AvviaElaborazione();
        }
    }
}
