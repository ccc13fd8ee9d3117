/*
 * Options panel for the Somme a Disposizione print. The constructor first reshapes the shared
 * dlgOpzStampeVirtuali panel. It then creates a GestioneStampeSommeDisposizione and gives it this
 * control, the Lavoro and that panel. The start button calls AvviaStampa, and DisposeDati releases
 * the manager and clears the reference.
 */
using System.Windows;
using System.Windows.Controls;
using ComWin2016.GestoreDialoghi.Stampe;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// Logica di interazione per DlgOpzioniStampaSommeDisposizione.xaml
    /// </summary>
    public partial class DlgOpzioniStampaSommeDisposizione : UserControl
    {
        GestioneStampeSommeDisposizione _gstStampe;

        public DlgOpzioniStampaSommeDisposizione(Lavoro ptr)
        {
            InitializeComponent();

            //*************************************************
            dlgOpzStampeVirtuali.grpBoxRigheDescr.IsEnabled = false;

            //*************************************************
            //Per Somme a Disposizione le opzioni seguenti sono nascoste
            dlgOpzStampeVirtuali.chkBoxPrzSicurezza.Visibility = Visibility.Hidden;

            //*************************************************
            dlgOpzStampeVirtuali.chkBoxSenzaPrz.Visibility = Visibility.Hidden;
            // Only the label changes: the same chkBoxPercManoOpera control, under its own name,
            // carries this option in this dialog.
            dlgOpzStampeVirtuali.chkBoxPercManoOpera.Content = "Stampa dati intestazione";
            // The full-print checkbox stays visible but cannot be changed, while the title panel
            // is hidden entirely.
            dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsEnabled = false;
            dlgOpzStampeVirtuali.stackPnlTitoloStampa.Visibility = Visibility.Hidden;

            _gstStampe = new GestioneStampeSommeDisposizione();
            _gstStampe.PtrDlgOpzioniStampa = this;
            _gstStampe.PtrLavoro = ptr;
            _gstStampe.PtrDlgOpzioniStampeVirtual = dlgOpzStampeVirtuali;
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e)
        {
            _gstStampe.AvviaStampa();
        }

        public void DisposeDati()
        { 
            _gstStampe.DisposeDati();
            _gstStampe = null;
        }
    }
}
