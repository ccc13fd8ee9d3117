/*
 * Connects the price-analysis print options in the XAML to a GestioneStampaAnalisiPrezzi helper.
 * The constructor creates the helper, gives it references to this control, to the embedded
 * dlgOpzStampeVirtuali control and to the Lavoro passed in, and then calls Alloca. The table
 * lookups, the radio button, the start button and the embedded full-print check box all forward
 * their events to that helper. DisposeDati unsubscribes the check box and releases the helper, so
 * no handler should run after it.
 */
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;

namespace ComWin2016.Dialoghi.Stampe {
    /// <summary>
    /// Interaction logic for DlgOpzioniStampaAnalisiPrezzi.xaml
    /// </summary>
    public partial class DlgOpzioniStampaAnalisiPrezzi : UserControl {
        private ComWin2016.GestoreDialoghi.Stampe.GestioneStampaAnalisiPrezzi _gstStampaAnalsiPrezzi;

        public DlgOpzioniStampaAnalisiPrezzi(ComWin2016.Calcoli.Gestione.Lavoro ptr) {
            InitializeComponent();

            _gstStampaAnalsiPrezzi = new ComWin2016.GestoreDialoghi.Stampe.GestioneStampaAnalisiPrezzi();
            // The references are assigned before Alloca, so they are already in place when Alloca
            // runs.
            _gstStampaAnalsiPrezzi.PtrDlgOpzioniStampaAP = this;
            _gstStampaAnalsiPrezzi.PtrDlgOpzioniStampeVirtual = dlgOpzStampeVirtuali;
            _gstStampaAnalsiPrezzi.PtrLavoro = ptr;

            _gstStampaAnalsiPrezzi.Alloca();

            SettaEventi();
        }

        private void SettaEventi() {
            // The check box belongs to the embedded control, so its handler is attached in code
            // here and detached again in DisposeDati.
            dlgOpzStampeVirtuali.chkBoxStampaCompleta.Click += chkBoxStampaCompleta_Click;
        }

        /// <summary>
        /// Changing the start table clears the end-table lookup and its description, then rebuilds
        /// the end-table list, so an earlier end choice never outlives a new start.
        /// </summary>
        private void lookUpEdDaTabella_LostFocus(object sender, RoutedEventArgs e) {
            _gstStampaAnalsiPrezzi.DisplayArticolo(lookUpEdDaTabella, textBlockDescrDaTabella, false);
            lookUpEdATabella.Text = "";
            textBlockDescrATabella.Text = "";
            _gstStampaAnalsiPrezzi.AggiornaElencoTabelleFine();
        }

        private void lookUpEdATabella_LostFocus(object sender, RoutedEventArgs e) {
            _gstStampaAnalsiPrezzi.DisplayArticolo(lookUpEdATabella, textBlockDescrATabella, true);
        }

        public void DisposeDati() {
            // The handler is detached before the helper is disposed and nulled, so a late click
            // cannot reach a null field.
            dlgOpzStampeVirtuali.chkBoxStampaCompleta.Click -= chkBoxStampaCompleta_Click;
            _gstStampaAnalsiPrezzi.DisposeDati();
            _gstStampaAnalsiPrezzi = null;
        }

        private void rdBtnTabNormale_Click(object sender, RoutedEventArgs e) {
            _gstStampaAnalsiPrezzi.TitoloStampa();
        }

        private void chkBoxStampaCompleta_Click(object sender, RoutedEventArgs e) {
            // Passes true only when the full-print box is unchecked, for example false when it is
            // ticked.
            _gstStampaAnalsiPrezzi.EnabledOpzioniEstremiRegistrazioni(dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsChecked.Value == false);
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e) {
            _gstStampaAnalsiPrezzi.AvviaStampa();
        }
    }
}
