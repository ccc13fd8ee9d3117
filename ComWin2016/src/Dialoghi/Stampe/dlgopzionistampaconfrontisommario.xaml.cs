/*
 * Shows the options for the "Confronti / Sommario" prints, using the same
 * GestioneStampeComputoMetrico type as the computo panel. Here the helper is registered through
 * PtrDlgOpzioniStampaConfrontiSommario. Three radio-button handlers each pick one mode, rewrite
 * the title in the shared options control and show only that mode's grid. The print button calls
 * AvviaStampaConfronti whichever mode is chosen, and the complete-print box switches the
 * registration options as in the computo panel.
 */
using System.Windows;
using System.Windows.Controls;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Stampe;

namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// Logica di interazione per DlgOpzioniStampaConfrontiSommario.xaml
    /// </summary>
    public partial class DlgOpzioniStampaConfrontiSommario : UserControl
    {
        private GestioneStampeComputoMetrico _gstStampeComputoMetrico;

        public DlgOpzioniStampaConfrontiSommario(Lavoro ptr)
        {
            InitializeComponent();
            _gstStampeComputoMetrico = new GestioneStampeComputoMetrico();
            _gstStampeComputoMetrico.PtrDlgOpzioniStampaConfrontiSommario = this;
            _gstStampeComputoMetrico.PtrDlgOpzioniStampeVirtual = this.dlgOpzStampeVirtuali;
            _gstStampeComputoMetrico.PtrLavoro = ptr;
            _gstStampeComputoMetrico.Alloca();
            // The label passed here differs from the computo panel; otherwise the setup sequence
            // is the same.
            _gstStampeComputoMetrico.DatiDefault("Confronti / Sommario");
            SettaEventi();
        }

        private void SettaEventi()
        {
            this.dlgOpzStampeVirtuali.chkBoxStampaCompleta.Click += new RoutedEventHandler(chkBoxStampaCompleta_Click);
        }

        private void chkBoxStampaCompleta_Click(object sender, RoutedEventArgs e)
        {
            // The registration options stay enabled only while complete print is unchecked.
            _gstStampeComputoMetrico.EnabledOpzioniEstremiRegistrazioni(!this.dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsChecked.Value);
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e)
        {
            // This one entry point serves all three modes; the radio handlers change only the
            // title text and which grid is visible.
            _gstStampeComputoMetrico.AvviaStampaConfronti();
        }
        private void rdBtnConfrontoQtaPrevContab_Click(object sender, RoutedEventArgs e)
        {
            // Each mode change overwrites txtEditTitoloStampa, so any title typed earlier is lost.
            this.dlgOpzStampeVirtuali.txtEditTitoloStampa.Text = "Confronto Quantità Previste/Misurate";
            unGridConfrontoQta.Visibility = Visibility.Visible;
            // The grids are Hidden rather than Collapsed, so they keep their layout space and the
            // visible grid does not shift position.
            unGridConfrontoPrezzi.Visibility = Visibility.Hidden;
            unGridSommario.Visibility = Visibility.Hidden;
        }

        private void rdBtnConfrontoPrezzi_Click(object sender, RoutedEventArgs e)
        {
            this.dlgOpzStampeVirtuali.txtEditTitoloStampa.Text = "Confronto tra i Vari Prezzi";
            unGridConfrontoQta.Visibility = Visibility.Hidden;
            unGridConfrontoPrezzi.Visibility = Visibility.Visible;
            unGridSommario.Visibility = Visibility.Hidden;
        }

        private void rdBtnSom_Click(object sender, RoutedEventArgs e)
        {
            this.dlgOpzStampeVirtuali.txtEditTitoloStampa.Text = "Sommario Computo Metrico";
            unGridConfrontoQta.Visibility = Visibility.Hidden;
            unGridConfrontoPrezzi.Visibility = Visibility.Hidden;
            unGridSommario.Visibility = Visibility.Visible;
        }

        public void DisposeDati()
        {
            _gstStampeComputoMetrico.DisposeDati();
            _gstStampeComputoMetrico = null;
        }
    }
}
