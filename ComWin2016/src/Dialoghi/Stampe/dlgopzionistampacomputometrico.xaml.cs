/*
 * Shows the options for the "Computo Metrico" print. The constructor first gives a
 * GestioneStampeComputoMetrico references to this panel, to the embedded shared options control
 * and to the job, and only then calls Alloca and DatiDefault. Clicking the shared complete-print
 * check box switches the helper's registration options, and the print button runs
 * AvviaStampaComputoMetrico.
 */
using System.Windows;
using System.Windows.Controls;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Stampe;

namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// Logica di interazione per DlgOpzioniStampaComputoMetrico.xaml
    /// </summary>
    public partial class DlgOpzioniStampaComputoMetrico : UserControl
    {
        private GestioneStampeComputoMetrico _gstStampeComputoMetrico;

        public DlgOpzioniStampaComputoMetrico(Lavoro ptr)
        {
            InitializeComponent();
            _gstStampeComputoMetrico = new GestioneStampeComputoMetrico();
            _gstStampeComputoMetrico.PtrDlgOpzioniStampaComputoMetrico = this;
            _gstStampeComputoMetrico.PtrDlgOpzioniStampeVirtual = this.dlgOpzStampeVirtuali;
            _gstStampeComputoMetrico.PtrLavoro = ptr;
            // Alloca and DatiDefault run only after all three references are set.
            _gstStampeComputoMetrico.Alloca();
            _gstStampeComputoMetrico.DatiDefault("Computo Metrico");
            SettaEventi();
        }
        private void SettaEventi()
        {
            // The check box belongs to the embedded dlgOpzStampeVirtuali control, so its handler
            // is attached here in code.
            this.dlgOpzStampeVirtuali.chkBoxStampaCompleta.Click += new RoutedEventHandler(chkBoxStampaCompleta_Click);
        }

        private void chkBoxStampaCompleta_Click(object sender, RoutedEventArgs e)
        {
            // The options are enabled exactly when the complete-print box is unchecked.
            _gstStampeComputoMetrico.EnabledOpzioniEstremiRegistrazioni(!this.dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsChecked.Value);
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e)
        {
            _gstStampeComputoMetrico.AvviaStampaComputoMetrico();
        }

        public void DisposeDati()
        {
            _gstStampeComputoMetrico.DisposeDati();
            _gstStampeComputoMetrico = null;
        }
    }
}
