/*
 * Configures and runs the recalculation dialog for unit prices, bid increase or decrease, and
 * safety amounts. The constructor sets checkbox availability from the work's general data. Elabora
 * first warns when a progress-statement-affecting option is ticked, then runs the chosen updates
 * in a fixed order: prices, bid adjustment, safety.
 */
using System.Windows;

using DevExpress.Xpf.Core;

using Lavoro = ComWin2016.Calcoli.Gestione.Lavoro;
using DlgWinRicalcoloImportiSicurezzaAuRibAsta = ComWin2016.Dialoghi.Elaborazioni.DlgWinRicalcoloImportiSicurezzaAuRibassoAsta;

namespace ComWin2016.GestoreDialoghi.Elaborazioni
{
    class GestioneDialogoRicalcoloImportiSicurezzaAuRibassoAsta
    {
        private Lavoro _ptrLavoro;
        private DlgWinRicalcoloImportiSicurezzaAuRibAsta _ptrDlgWin;

        public GestioneDialogoRicalcoloImportiSicurezzaAuRibassoAsta(DlgWinRicalcoloImportiSicurezzaAuRibAsta ptr, Lavoro ptrLav)
        {
            _ptrLavoro = ptrLav;
            _ptrDlgWin = ptr;
            AggiornaCampiEdit();
        }

        /// <summary>
        /// Both bid checkboxes are enabled only with a non-zero percentage and accounting not by
        /// unit prices; then the first is ticked and the second cleared. Otherwise both are
        /// disabled and their tick state is left as it was.
        /// </summary>
        private void AggiornaCampiEdit()
        {
            var DatiLavoro = _ptrLavoro.PtrFileDatiGeneraliLavoro;
            if (DatiLavoro.GetPercAuRibAsta() == 0)
            {
                _ptrDlgWin.chkBoxApplicaAuRibAsta.IsEnabled = false;
                _ptrDlgWin.chkBoxApplicaAuRibAstaVociContab.IsEnabled = false;
            }
            else if (DatiLavoro.GetPercAuRibAsta() != 0 && DatiLavoro.GetContabilitaPrezziUnitari())
            {
                _ptrDlgWin.chkBoxApplicaAuRibAsta.IsEnabled = false;
                _ptrDlgWin.chkBoxApplicaAuRibAstaVociContab.IsEnabled = false;
            }
            else if (DatiLavoro.GetPercAuRibAsta() != 0 && !DatiLavoro.GetContabilitaPrezziUnitari())
            {
                _ptrDlgWin.chkBoxApplicaAuRibAsta.IsEnabled = true;
                _ptrDlgWin.chkBoxApplicaAuRibAsta.IsChecked = true;
                _ptrDlgWin.chkBoxApplicaAuRibAstaVociContab.IsEnabled = true;
                _ptrDlgWin.chkBoxApplicaAuRibAstaVociContab.IsChecked = false;
            }
         
        }

        public void Elabora()
        {
            // The warning comes before any update runs, and a single message is shown even when
            // several of these options are ticked.
            if (_ptrDlgWin.chkBoxAggPrzUnitariManoOpera.IsChecked.Value ||
                _ptrDlgWin.chkBoxApplicaAuRibAstaVociContab.IsChecked.Value ||
                _ptrDlgWin.chkBoxApplicaSicurezzaVociContab.IsChecked.Value)
            {
                DXMessageBox.Show("Attenzione : Se avete dei S.a.l. in corso, si devono ricalcolate !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // The labour-price option only takes effect as an argument here; it triggers no update
            // on its own.
            if (_ptrDlgWin.chkBoxAggPrzUnitariVociContab.IsChecked.Value)
            {
                _ptrLavoro.AggiornaPrezziUnitariForzatoRegistrazioni( _ptrDlgWin.chkBoxAggPrzUnitariManoOpera.IsChecked.Value );
            }
            if (_ptrDlgWin.chkBoxApplicaAuRibAsta.IsChecked.Value)
            {
                _ptrLavoro.AggiornaAumentoRibassoAsta(_ptrDlgWin.chkBoxApplicaAuRibAstaVociContab.IsChecked.Value);
            }
            if (_ptrDlgWin.chkBoxApplicaSicurezza.IsChecked.Value)
            {
                _ptrLavoro.AggiornaSicurezza(_ptrDlgWin.chkBoxApplicaSicurezzaVociContab.IsChecked.Value);
            }
        }
    }
}
