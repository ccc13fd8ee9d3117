/*
 * Shows the options for printing libretti and liste through a GestioneStampeLibrettiListe wired to
 * this panel, the shared options control and the job. The constructor also calls
 * DefinizioneEstremiLibroData for the initial book type and enables the shared attachments group
 * box. The book-type list and the riepilogo, sommario and definitive check boxes rebuild the title
 * text. The first click on complete print also turns on the helper's spin-edit events.
 */
using System.Windows;
using System.Windows.Controls;

using ComWin2016.GestoreDialoghi.Stampe;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// Logica di interazione per DlgOpzioniStampaLibrettiListe.xaml
    /// </summary>
    public partial class DlgOpzioniStampaLibrettiListe : UserControl
    {
        private GestioneStampeLibrettiListe _gstStampeLibretti;
        /// <summary>
        /// This stays false until the first complete-print click, so AbilitaEventiSpinEdit runs at
        /// most once per panel.
        /// </summary>
        private bool flagPrimaVolta;
        public DlgOpzioniStampaLibrettiListe(Lavoro ptr)
        {
            InitializeComponent();
            flagPrimaVolta = false;
            _gstStampeLibretti = new GestioneStampeLibrettiListe();
            _gstStampeLibretti.PtrDlgOpzioniStampaLibrettiListe = this;
            _gstStampeLibretti.PtrDlgOpzioniStampeVirtual = this.dlgOpzStampeVirtuali;
            _gstStampeLibretti.PtrLavoro = ptr;
            _gstStampeLibretti.Alloca();
            _gstStampeLibretti.DatiDefault("Libretto Misure Provvisorio");
            // This call runs again on every book-type selection change, so the limits always
            // follow the selected type.
            _gstStampeLibretti.DefinizioneEstremiLibroData();
            this.dlgOpzStampeVirtuali.grpBoxTipoStampaAllegati.IsEnabled = true;
            SettaEventi();
        }
        private void SettaEventi()
        {
            this.dlgOpzStampeVirtuali.chkBoxStampaCompleta.Click += new RoutedEventHandler(chkBoxStampaCompleta_Click);
        }

        private void chkBoxStampaCompleta_Click(object sender, RoutedEventArgs e)
        {
            _gstStampeLibretti.EnabledOpzioniEstremiRegistrazioni(!this.dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsChecked.Value);
            // Later clicks only toggle the registration options; the spin events are not enabled
            // again.
            if (flagPrimaVolta == false)
            {
                flagPrimaVolta = true;
                _gstStampeLibretti.AbilitaEventiSpinEdit();
            }
        }

        private void lbtBoxTipoLibro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This guards against selection events that arrive before the helper exists or after
            // DisposeDati.
            if (_gstStampeLibretti != null)
            {
                DefinizioneTitoloStampa();
                _gstStampeLibretti.DefinizioneEstremiLibroData();

            }
        }

        /// <summary>
        /// Riepilogo outranks sommario, and the plain book name gets " Provvisorio" appended unless
        /// the print is definitive. For example, with book text "X": only sommario checked gives
        /// "Sommario X", both checked give "Riepilogo delle Opere - X", and neither checked with
        /// definitive off gives "X Provvisorio".
        /// </summary>
        private void DefinizioneTitoloStampa()
        {
            if (!((bool)(this.chkBoxStRiepOpere.IsChecked)))
            {
                if (!((bool)(this.chkBoxStampaSommario.IsChecked)))
                {
                    string s = lbtBoxTipoLibro.Text;
                    if (!((bool)(this.chBoxStampaDefinitiva.IsChecked)))
                    {
                        s = s + " Provvisorio";
                    }
                    this.dlgOpzStampeVirtuali.txtEditTitoloStampa.Text = s;
                    return;
                }
            }
            if ((bool)(this.chkBoxStRiepOpere.IsChecked))
            {
                this.dlgOpzStampeVirtuali.txtEditTitoloStampa.Text = "Riepilogo delle Opere - " + lbtBoxTipoLibro.Text;
                return;
            }
            if ((bool)(this.chkBoxStampaSommario.IsChecked))
            {
                this.dlgOpzStampeVirtuali.txtEditTitoloStampa.Text = "Sommario " + lbtBoxTipoLibro.Text;
                return;
            }
        }

        private void chBoxStampaDefinitiva_Click(object sender, RoutedEventArgs e)
        {
            DefinizioneTitoloStampa();
            // Definitive stays enabled only while chBoxStampaVociCongelate is unchecked; this is
            // checked again on each click.
            chBoxStampaDefinitiva.IsEnabled = !((bool)(chBoxStampaVociCongelate.IsChecked));
            if ((bool)(chBoxStampaDefinitiva.IsChecked))
            {
                // Checking definitive clears chBoxStampaVociCongelate, so the two are never
                // checked together from here.
                chBoxStampaVociCongelate.IsChecked = false;
            }
        }

        private void chkBoxStampaSommario_Click(object sender, RoutedEventArgs e)
        {
            // The two sommario sub-options are usable only while sommario itself is checked.
            chkBoxSomSoloVociLibro.IsEnabled = chkBoxSomDettaglioMisure.IsEnabled = this.chkBoxStampaSommario.IsChecked.Value;
            DefinizioneTitoloStampa();
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e)
        {
            _gstStampeLibretti.AvviaStampa();

        }

        private void chkBoxStRiepOpere_Click(object sender, RoutedEventArgs e)
        {
            DefinizioneTitoloStampa();
        }

        public void DisposeDati()
        {
            _gstStampeLibretti.DisposeDati();
            // Dropping the reference makes later selection changes skip through the null check.
            _gstStampeLibretti = null;
        }
    }
}
