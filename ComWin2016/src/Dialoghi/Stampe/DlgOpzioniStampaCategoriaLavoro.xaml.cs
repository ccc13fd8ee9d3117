/*
 * Connects the work-category list print options to a GestioneStampeComputoMetrico helper. The
 * constructor first hands the helper references to this control, to the embedded
 * dlgOpzStampeVirtuali control and to the Lavoro, then calls Alloca, the default title and the
 * description editor setup, in that order. The start button prints the category list through the
 * helper. DisposeDati reverses the check-box wiring and drops the helper.
 */
using System.Windows;
using System.Windows.Controls;

using ComWin2016.GestoreDialoghi.Stampe;

namespace ComWin2016.Dialoghi.Stampe {
    /// <summary>
    /// Interaction logic for DlgOpzioniStampaCategoriaLavoro.xaml
    /// </summary>
    public partial class DlgOpzioniStampaCategoriaLavoro : UserControl {
        private GestioneStampeComputoMetrico _gstStampeComputoMetrico;

        public DlgOpzioniStampaCategoriaLavoro(ComWin2016.Calcoli.Gestione.Lavoro ptr) {
            InitializeComponent();

            _gstStampeComputoMetrico = new GestioneStampeComputoMetrico();
            _gstStampeComputoMetrico.PtrDlgOpzioniStampaCategoriaLavoro = this;
            _gstStampeComputoMetrico.PtrDlgOpzioniStampeVirtual = dlgOpzStampeVirtuali;
            _gstStampeComputoMetrico.PtrLavoro = ptr;

            _gstStampeComputoMetrico.Alloca();

            // Supplies the default title text for this print, the list of work categories and
            // supplies.
            _gstStampeComputoMetrico.DatiDefault("Lista delle Categorie di Lavoro e Forniture Previste per l'Esecuzione dei Lavori");

            _gstStampeComputoMetrico.InitMemoEditDescrizioniListaCategorie();

            SettaEventi();
        }

        private void SettaEventi() {
            dlgOpzStampeVirtuali.chkBoxStampaCompleta.Click += chkBoxStampaCompleta_Click;
        }

        private void chkBoxStampaCompleta_Click(object sender, RoutedEventArgs e) {
            // The argument is true when the full-print box is unchecked, so those options follow
            // the opposite of its state.
            _gstStampeComputoMetrico.EnabledOpzioniEstremiRegistrazioni(dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsChecked.Value == false);
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e) {
            _gstStampeComputoMetrico.AvviaStampaListaDelleCategorieLavoro();
        }

        public void DisposeDati() {
            // The embedded check box's handler is removed first, so disposing the helper leaves no
            // subscription behind.
            dlgOpzStampeVirtuali.chkBoxStampaCompleta.Click -= chkBoxStampaCompleta_Click;
            _gstStampeComputoMetrico.DisposeDati();
            _gstStampeComputoMetrico = null;
        }
    }
}
