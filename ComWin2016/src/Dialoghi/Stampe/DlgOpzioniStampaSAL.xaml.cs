/*
 * Options panel for the SAL print. It reuses GestioneStampeRC and places this control in that
 * manager's PtrDlgOpzioniStampaSAL slot. The constructor sets the pointers and the default title.
 * The start button calls AvviaStampaSAL, and changing the SAL-number combo calls
 * AggiornaDataStampaSal. DisposeDati releases the manager.
 */
using System.Windows;
using System.Windows.Controls;
using ComWin2016.GestoreDialoghi.Stampe;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// Logica di interazione per DlgOpzioniStampaSAL.xaml
    /// </summary>
    public partial class DlgOpzioniStampaSAL : UserControl
    {
        GestioneStampeRC _gstStampeRC;

        public DlgOpzioniStampaSAL(Lavoro ptr)
        {
            InitializeComponent();

            _gstStampeRC = new GestioneStampeRC();
            _gstStampeRC.PtrDlgOpzioniStampaSAL = this;
            _gstStampeRC.PtrDlgOpzioniStampeVirtual = dlgOpzStampeVirtuali;
            _gstStampeRC.PtrLavoro = ptr;
            _gstStampeRC.DatiDefault("Stato di Avanzamento dei Lavori");
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e)
        { _gstStampeRC.AvviaStampaSAL(); }

        private void chBoxStampaSalFinale_Click(object sender, RoutedEventArgs e)
        {
            // Checking the final-SAL box sets chBoxEscludiFirmaRup to false and locks it, and
            // unchecking sets it to true and unlocks it. chBoxStampaUltimoSal is always cleared
            // and is enabled only when final SAL is unchecked.
            bool blnAbilitaFirmaRup = chBoxStampaSalFinale.IsChecked.Value;
            chBoxEscludiFirmaRup.IsChecked = !blnAbilitaFirmaRup;
            chBoxEscludiFirmaRup.IsEnabled = (!chBoxStampaSalFinale.IsChecked.Value);
            chBoxStampaUltimoSal.IsChecked = false;
            chBoxStampaUltimoSal.IsEnabled = !blnAbilitaFirmaRup;
        }

        private void cmbBoxNSalStampa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { _gstStampeRC.AggiornaDataStampaSal(); }

        public void DisposeDati()
        {
            _gstStampeRC.DisposeDati();
            _gstStampeRC = null;
        }
    }
}
