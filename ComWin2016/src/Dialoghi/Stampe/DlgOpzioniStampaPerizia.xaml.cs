/*
 * Options panel for the Perizia print. The constructor creates a GestioneStampaPerizia and gives
 * it this control, the embedded dlgOpzStampeVirtuali panel and the Lavoro. It then calls Alloca
 * and DatiDefault with the title "Perizia". The start button forwards to AvviaStampaPerizia, and
 * DisposeDati releases the manager and drops the reference.
 */
using System.Windows;
using System.Windows.Controls;
using ComWin2016.GestoreDialoghi.Stampe;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// Logica di interazione per DlgOpzioniStampaPerizia.xaml
    /// </summary>
    public partial class DlgOpzioniStampaPerizia : UserControl
    {
        GestioneStampaPerizia _gstStampaPerizia;

        public DlgOpzioniStampaPerizia(Lavoro ptr)
        {
            InitializeComponent();

            _gstStampaPerizia = new GestioneStampaPerizia();
            _gstStampaPerizia.PtrDlgOpzioniStampaPerizia = this;
            _gstStampaPerizia.PtrDlgOpzioniStampeVirtual = dlgOpzStampeVirtuali;
            _gstStampaPerizia.PtrLavoro = ptr;
            _gstStampaPerizia.Alloca();
            _gstStampaPerizia.DatiDefault("Perizia");
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e)
        { _gstStampaPerizia.AvviaStampaPerizia(); }

        public void DisposeDati()
        {
            _gstStampaPerizia.DisposeDati();
            _gstStampaPerizia = null;
        }
    }
}
