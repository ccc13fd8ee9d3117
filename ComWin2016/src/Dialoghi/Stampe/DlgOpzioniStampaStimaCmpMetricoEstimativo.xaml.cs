/*
 * Drives the options panel for printing a works estimate, a bill of quantities or a cost summary,
 * handing the actual work to a GestioneStampeComputoMetrico object it creates and owns. The
 * constructor links that object to this panel, to the embedded dlgOpzStampeVirtuali control and to
 * the work, then calls Alloca and DatiDefault before hooking the shared checkbox events. The type
 * list sets the print title and decides whether the attachments group can be used. Printing and
 * DisposeDati are both forwarded to the manager.
 */
using ComWin2016.Calcoli.Gestione;
using ElreDex;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ComWin2016.GestoreDialoghi.Stampe;
using ComWin2016.Calcoli.ElencoPrezzi;


namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// Logica di interazione per DlgOpzioniStampaStimaCmpMetricoEstimativo.xaml
    /// </summary>
    public partial class DlgOpzioniStampaStimaCmpMetricoEstimativo : UserControl
    {
        GestioneStampeComputoMetrico _gstStampeComputoMetrico;
        public DlgOpzioniStampaStimaCmpMetricoEstimativo(Lavoro ptr)
        {
            InitializeComponent();
            _gstStampeComputoMetrico = new GestioneStampeComputoMetrico();
            // The back-pointers and the work are assigned first, so they are already in place when
            // Alloca and DatiDefault are called.
            _gstStampeComputoMetrico.PtrDlgOpzioniStampaStimaCmpMetricoEstimativo = this;
            _gstStampeComputoMetrico.PtrDlgOpzioniStampeVirtual = dlgOpzStampeVirtuali;
            _gstStampeComputoMetrico.PtrLavoro = ptr;

            _gstStampeComputoMetrico.Alloca();
            _gstStampeComputoMetrico.DatiDefault("Stima Lavori");
            SettaEventi();
        }
        private void SettaEventi()
        {
            dlgOpzStampeVirtuali.chkBoxStampaCompleta.Click += new RoutedEventHandler(chkBoxStampaCompleta_Click);
            dlgOpzStampeVirtuali.chkBoxPrzSicurezza.Click += new RoutedEventHandler(chkBoxPrzSicurezza_Click);
        }

        private void chkBoxStampaCompleta_Click(object sender, RoutedEventArgs e)
        {
            // The registration-details options are enabled only while the complete print is
            // unchecked.
            _gstStampeComputoMetrico.EnabledOpzioniEstremiRegistrazioni(!dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsChecked.Value);
        }

        private void chkBoxPrzSicurezza_Click(object sender, RoutedEventArgs e)
        {
            // This runs on every click, whatever the new checked state, and always forces the
            // unit-price incidence option on.
            rdBtnSolaPercIncidenza.IsChecked = false;
            rdBtnPercIncidPrzUnitari.IsChecked = true;
        }


        private void lstBoxTipoStampa_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (chkBoxDividiStLavOpeSicu != null)
            {
                chkBoxDividiStLavOpeSicu.IsEnabled = true;
            }
            // The attachments group is disabled and reset to its first entry on every change. Only
            // index 1 enables it again, so any other type leaves it off.
            dlgOpzStampeVirtuali.grpBoxTipoStampaAllegati.IsEnabled = false;
            dlgOpzStampeVirtuali.lstBoxTipoStampaAllegati.SelectedIndex = 0;
            if (lstBoxTipoStampa.SelectedIndex == 0)
            {
                dlgOpzStampeVirtuali.txtEditTitoloStampa.Text = "Stima dei Lavori";
            }
            else
            {
                if (lstBoxTipoStampa.SelectedIndex == 1)
                {
                    dlgOpzStampeVirtuali.txtEditTitoloStampa.Text = "Computo Metrico Estimativo";
                    dlgOpzStampeVirtuali.grpBoxTipoStampaAllegati.IsEnabled = true;
                  }
                else
                {
                    // Every index other than 0 or 1 takes this branch, including -1 when nothing
                    // is selected.
                    chkBoxDividiStLavOpeSicu.IsEnabled = false;
                    dlgOpzStampeVirtuali.txtEditTitoloStampa.Text = "Calcolo Sommario di Spesa";
                }
            }
        }
        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e)
        {
            _gstStampeComputoMetrico.AvviaStampaStimaLavoriComputoMetricoEstimativo();
        }
        public void DisposeDati()
        {
            _gstStampeComputoMetrico.DisposeDati();
            // After this the manager is gone, so the panel must not be used again.
            _gstStampeComputoMetrico = null;
        }
    }
}
