/*
 * Options panel for the Registro di Contabilità print, built on GestioneStampeRC. The constructor
 * gives the manager this control, the shared dlgOpzStampeVirtuali panel and the Lavoro, then sets
 * the default title. The start button calls AvviaStampaRC, and DisposeDati releases the manager
 * and clears the reference.
 */
using System.Windows;
using System.Windows.Controls;
using ComWin2016.GestoreDialoghi.Stampe;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// Logica di interazione per DlgOpzioniStampaRC.xaml
    /// </summary>
    public partial class DlgOpzioniStampaRC : UserControl
    {
        GestioneStampeRC _gstStampeRC;

        public DlgOpzioniStampaRC(Lavoro ptr)
        {
            InitializeComponent();

            _gstStampeRC = new GestioneStampeRC();
            _gstStampeRC.PtrDlgOpzioniStampaRC = this;
            _gstStampeRC.PtrDlgOpzioniStampeVirtual = dlgOpzStampeVirtuali;
            _gstStampeRC.PtrLavoro = ptr;
            _gstStampeRC.DatiDefault("Registro di Contabilità");
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e)
        { _gstStampeRC.AvviaStampaRC(); }

        public void DisposeDati()
        {
            _gstStampeRC.DisposeDati();
            _gstStampeRC = null;
        }
    }
}
