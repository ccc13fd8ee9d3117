/*
 * Options panel for the summary-notes print. The constructor creates a
 * GestioneStampeComputoMetrico and gives it this control, the embedded dlgOpzStampeVirtuali panel
 * and the Lavoro. It then calls Alloca and DatiDefault, and only after that wires the extra event.
 * Each UI action then forwards to that one manager: the full-print checkbox toggles the
 * registration options, the radio buttons choose a grouping level, and the start button runs the
 * print. DisposeDati releases the manager.
 */
using System.Windows;
using System.Windows.Controls;
using ComWin2016.GestoreDialoghi.Stampe;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// Logica di interazione per DlgOpzioniStampaNoteRiassuntive.xaml
    /// </summary>
    public partial class DlgOpzioniStampaNoteRiassuntive : UserControl
    {
        GestioneStampeComputoMetrico _gstStampeComputoMetrico;

        public DlgOpzioniStampaNoteRiassuntive(Lavoro ptr)
        {
            InitializeComponent();

            _gstStampeComputoMetrico = new GestioneStampeComputoMetrico();
            _gstStampeComputoMetrico.PtrDlgOpzioniStampaNoteRiassuntive = this;
            _gstStampeComputoMetrico.PtrDlgOpzioniStampeVirtual = dlgOpzStampeVirtuali;
            _gstStampeComputoMetrico.PtrLavoro = ptr;
            // The three pointer properties are set before Alloca and DatiDefault run, so both
            // calls already see the dialog, the shared panel and the Lavoro.
            _gstStampeComputoMetrico.Alloca();
            _gstStampeComputoMetrico.DatiDefault("Riepilogo delle Opere");

            // chkBoxStampaCompleta belongs to the embedded dlgOpzStampeVirtuali control, so its
            // Click handler is attached here in code.
            SettaEventi();
        }

        private void SettaEventi()
        {
            this.dlgOpzStampeVirtuali.chkBoxStampaCompleta.Click += new RoutedEventHandler(chkBoxStampaCompleta_Click);
        }

        private void chkBoxStampaCompleta_Click(object sender, RoutedEventArgs e)
        {
            // Passes the inverse of the check state: a checked full print disables the
            // registration options and an unchecked one enables them. IsChecked.Value requires the
            // box not to be indeterminate (null).
            this._gstStampeComputoMetrico.EnabledOpzioniEstremiRegistrazioni(!this.dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsChecked.Value);
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e)
        {
            _gstStampeComputoMetrico.AvviaStampaNoteRiassuntive();
        }

        private void rdBtnNoRaggruppa_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves all four grouping radio buttons and tells them apart by
            // reference. No grouping maps to -1 and the others to levels 1, 2 and 3, so clicking
            // rdBtnRaggruppa2 sets 2. A sender matching none of them leaves the level unchanged.
            if ((RadioButton)sender == rdBtnNoRaggruppa)
            {
                _gstStampeComputoMetrico.RaggruppaRipartizioniSuLivello = -1;
            }
            else if ((RadioButton)sender == rdBtnRaggruppa1)
            {
                _gstStampeComputoMetrico.RaggruppaRipartizioniSuLivello = 1;
            }
            else if ((RadioButton)sender == rdBtnRaggruppa2)
            {
                _gstStampeComputoMetrico.RaggruppaRipartizioniSuLivello = 2;
            }
            else if ((RadioButton)sender == rdBtnRaggruppa3)
            {
                _gstStampeComputoMetrico.RaggruppaRipartizioniSuLivello = 3;
            }
        }

        public void DisposeDati()
        {
            _gstStampeComputoMetrico.DisposeDati();
            // After this, any handler still firing would dereference a null field.
            _gstStampeComputoMetrico = null;
        }
    }
}
