/*
 * Shows the options for printing a payment certificate and hands the real work to a
 * GestioneStampaCertificatoPagamento built from this control and the job. The constructor unchecks
 * and hides both report-design check boxes before creating the helper. Spinning the certificate
 * number asks the helper to refresh the print date, and the print button starts the print through
 * it.
 */
using System.Windows;
using System.Windows.Controls;

using ComWin2016.GestoreDialoghi.Stampe;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// Logica di interazione per DlgOpzioniStampaCertPagamento.xaml
    /// </summary>
    public partial class DlgOpzioniStampaCertPagamento : UserControl
    {
        private GestioneStampaCertificatoPagamento _gstStampa; 

        public DlgOpzioniStampaCertPagamento(Lavoro ptr)
        {
            InitializeComponent();
            this.chkBoxDesignReport.IsChecked = false;
            this.chkBoxDesignReport.Visibility = Visibility.Hidden;
            this.chkBoxDesignReportWPF.IsChecked = false;
            this.chkBoxDesignReportWPF.Visibility = Visibility.Hidden;
            _gstStampa = new GestioneStampaCertificatoPagamento(this, ptr);
        }

        private void spnEDNCertificato_Spin(object sender, DevExpress.Xpf.Editors.SpinEventArgs e)
        {
            // The helper is null before the constructor assigns it and after DisposeDati, so a
            // spin at those times does nothing.
            if (_gstStampa != null)
            {
                // The code takes this as the value before the spin and steps it by one itself. For
                // example, spinning down from 1 gives 0, which the clamp below raises back to 1.
                int nCert = (int)((DevExpress.Xpf.Editors.SpinEdit)e.Source).Value;
                if (e.IsSpinUp == true)
                {
                    nCert++;
                }
                else
                {
                    nCert--;
                }
                // per forza > di 0
                if (nCert < 1)
                {
                    nCert = 1;
                }
                _gstStampa.AggiornaDataStampa(nCert);
            }
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e)
        {
            _gstStampa.AvviaStampa();
        }

        public void DisposeDati()
        {
            _gstStampa.DisposeDati();
            // Dropping the reference also turns later spins into no-ops through the null check in
            // the spin handler.
            _gstStampa = null;
        }

    }
}
