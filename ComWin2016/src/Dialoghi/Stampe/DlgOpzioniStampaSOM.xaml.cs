/*
 * Options panel for the SOM print. The constructor unchecks and hides both design-report
 * checkboxes, then builds a GestioneStampaSommarioRC from this control and the Lavoro. The start
 * button calls AvviaStampa, and DisposeDati releases the manager and clears the reference.
 */
using System.Windows;
using System.Windows.Controls;
using ComWin2016.GestoreDialoghi.Stampe;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// Logica di interazione per DlgOpzioniStampaSOM.xaml
    /// </summary>
    public partial class DlgOpzioniStampaSOM : UserControl
    {
        GestioneStampaSommarioRC _gstStampa;

        public DlgOpzioniStampaSOM(Lavoro ptr)
        {
            InitializeComponent();

            this.chkBoxDesignReport.IsChecked = false;
            this.chkBoxDesignReport.Visibility = Visibility.Hidden;

            this.chkBoxDesignReportWPF.IsChecked = false;
            this.chkBoxDesignReportWPF.Visibility = Visibility.Hidden;

            // Unlike the sibling dialogs, this manager takes the dialog and the Lavoro through its
            // constructor.
            _gstStampa = new GestioneStampaSommarioRC(this, ptr);
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e)
        {
            _gstStampa.AvviaStampa();
        }

        public void DisposeDati()
        {
            _gstStampa.DisposeDati();
            _gstStampa = null;
        }
    }
}
