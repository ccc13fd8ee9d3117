/*
 * Runs, from a DevExpress window, the recalculation chosen by the user over a Lavoro. The
 * constructor builds a dialog handler from the window and the Lavoro, and the update button hands
 * the work to that handler's Elabora and then reports that it has finished. Three checkbox pairs
 * keep each dependent option enabled only while its main option is ticked.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;


namespace ComWin2016.Dialoghi.Elaborazioni
{
    /// <summary>
    /// Logica di interazione per DlgWinRicalcoloImportiSicurezzaAuRibassoAsta.xaml
    /// </summary>
    public partial class DlgWinRicalcoloImportiSicurezzaAuRibassoAsta : DXWindow
    {
        ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoro;
        /// <summary>
        /// Created once in the constructor and never cleared, so the update button can run Elabora
        /// again on the same handler.
        /// </summary>
        ComWin2016.GestoreDialoghi.Elaborazioni.GestioneDialogoRicalcoloImportiSicurezzaAuRibassoAsta _ptrGstDlg;
        /*
        *Nome funzione	:	ComWin2016.Dialoghi.Elaborazioni.DlgWinRicalcoloImportiSicurezzaAuRibassoAsta
        *Tipo			:	Costruttore
        *Progetto		:	PVTWin
        *Data			:	25/01/2014
        *Sintassi		:	DlgWinRicalcoloImportiSicurezzaAuRibassoAsta(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        *Note			:	Accetta come parametro di ingresso un puntatore che agisce
        *               :	   all'area dati di tipo  Lavoro
        *
        *
        * Ultima modifica:	25/01/2014
        *
        *=================================================================================*/
        public DlgWinRicalcoloImportiSicurezzaAuRibassoAsta(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        {
            InitializeComponent();
            this._ptrLavoro = ptr;
            this._ptrGstDlg = new ComWin2016.GestoreDialoghi.Elaborazioni.GestioneDialogoRicalcoloImportiSicurezzaAuRibassoAsta(this, ptr);
        }

        private void btnAggiorna_Click(object sender, RoutedEventArgs e)
        {
            // The completion message is shown only after Elabora returns; if Elabora throws, no
            // message appears.
            this._ptrGstDlg.Elabora();
            // Notifico la fine dell'aggiornamento
            DXMessageBox.Show("Aggiornamento terminato !", "Avviso", MessageBoxButton.OK,MessageBoxImage.Asterisk);
                     
        }
        private void chkBoxAggPrzUnitariVociContab_Click(object sender, RoutedEventArgs e)
        {
            // Ticking the main box enables the dependent one, and the dependent box is unchecked
            // on every click. After ticking, it starts cleared; after unticking, it is disabled
            // and cannot stay checked.
            this.chkBoxAggPrzUnitariManoOpera.IsEnabled = this.chkBoxAggPrzUnitariVociContab.IsChecked.Value;
            this.chkBoxAggPrzUnitariManoOpera.IsChecked = false;
        }

        private void chkBoxApplicaAuRibAsta_Click(object sender, RoutedEventArgs e)
        {
            // The same enable-and-clear rule applies to this pair and to the next one.
            this.chkBoxApplicaAuRibAstaVociContab.IsEnabled = this.chkBoxApplicaAuRibAsta.IsChecked.Value;
            this.chkBoxApplicaAuRibAstaVociContab.IsChecked =false;
        }

        private void chkBoxApplicaSicurezza_Click(object sender, RoutedEventArgs e)
        {
            this.chkBoxApplicaSicurezzaVociContab.IsEnabled = this.chkBoxApplicaSicurezza.IsChecked.Value;
            this.chkBoxApplicaSicurezzaVociContab.IsChecked = false;
        }
    }
}
