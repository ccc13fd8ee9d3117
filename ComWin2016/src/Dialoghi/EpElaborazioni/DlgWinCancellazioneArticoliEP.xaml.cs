/*
 * Code-behind for a dialog that deletes a range of price-list articles in the given job, choosing
 * a start and an end article. The constructor creates a manager object from this window and the
 * job, and every event handler forwards its work to that manager. The manager's InitCampiEdit runs
 * on Loaded and its DisposeDati runs on Closed. In between, the start field drives the end field's
 * list, and the button calls AvviaCancellazione.
 */
using System;
using DevExpress;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.EpElaborazioni
{
    /// <summary>
    /// Interaction logic for DlgWinCancellazioneArticoliEP.xaml
    /// </summary>
    public partial class DlgWinCancellazioneArticoliEP : DXWindow
    {
        private Lavoro _ptrLavoro;
        private ComWin2016.GestoreDialoghi.EpElaborazioni.GestioneDlgWinCancellazioneArticoliEP _gstGestioneDlgWinCancellazioneArticoliEP;

        public DlgWinCancellazioneArticoliEP(Lavoro ptr)
        {
            InitializeComponent();
            _ptrLavoro = ptr;
            _gstGestioneDlgWinCancellazioneArticoliEP = new ComWin2016.GestoreDialoghi.EpElaborazioni.GestioneDlgWinCancellazioneArticoliEP(this, ptr);
            // The title is the job name in upper case, followed by a fixed caption.
            this.Title = _ptrLavoro.NomeLavoro.ToUpper() + " - Cancellazione degli articoli dell'E.P.";
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _gstGestioneDlgWinCancellazioneArticoliEP.InitCampiEdit();
        }

        private void chkBoxVociElementari_Click(object sender, RoutedEventArgs e)
        {
            // Both range endpoints and their descriptions are blanked before ElencoArticoli runs,
            // so no value picked under the previous check box state survives the list reload.
            lkUpEDDaArticolo.Text = "";
            txtBlkDescrizDaArticolo.Text = "";
            lkUpEdAArticolo.Text = "";
            txtBlkDescrizAArticolo.Text = "";

            _gstGestioneDlgWinCancellazioneArticoliEP.ElencoArticoli();

            return;
        }

        private void lkUpEDDaArticolo_LostFocus(object sender, RoutedEventArgs e)
        {
            _gstGestioneDlgWinCancellazioneArticoliEP.DisplayArticolo(lkUpEDDaArticolo, txtBlkDescrizDaArticolo, _gstGestioneDlgWinCancellazioneArticoliEP.ElencoArticoliInizio);
            // The end field is cleared every time the start field loses focus, so the end article
            // has to be picked after the start article.
            lkUpEdAArticolo.Text = "";
            txtBlkDescrizAArticolo.Text = "";

            // IsChecked is read through .Value, so the check box must hold true or false here and
            // not null; its state is passed to AggiornaElencoArticoliFine.
            _gstGestioneDlgWinCancellazioneArticoliEP.AggiornaElencoArticoliFine(chkBoxVociElementari.IsChecked.Value, lkUpEdAArticolo);
        }

        private void lkUpEdAArticolo_LostFocus(object sender, RoutedEventArgs e)
        {
            // The end field is looked up in the manager's ElencoArticoliFine list, while the start
            // field uses ElencoArticoliInizio.
            _gstGestioneDlgWinCancellazioneArticoliEP.DisplayArticolo(lkUpEdAArticolo, txtBlkDescrizAArticolo, _gstGestioneDlgWinCancellazioneArticoliEP.ElencoArticoliFine);
        }

        private void btnAvviaCancellazione_Click(object sender, RoutedEventArgs e)
        {
            _gstGestioneDlgWinCancellazioneArticoliEP.AvviaCancellazione();
        }

        private void DXWindow_Closed(object sender, EventArgs e)
        {
            _gstGestioneDlgWinCancellazioneArticoliEP.DisposeDati();
        }
    }
}
