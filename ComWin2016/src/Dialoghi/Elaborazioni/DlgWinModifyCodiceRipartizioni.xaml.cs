/*
 * Code-behind for a DXWindow driven by a GestioneDialogoModifyCodiceRipartizioni handler, created
 * from this window and the Lavoro after InitializeComponent. Loading the window calls FileToForm,
 * and the grid's LostFocus forwards to AggiornaDescrizioneArticolo. The two closing buttons differ
 * only in that OK first calls ApplicaModificheCodici. Both then call DisposeDati, clear the
 * handler and close the window.
 */
using System.Windows;
using System.Windows.Controls;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Elaborazioni;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;


namespace ComWin2016.Dialoghi.Elaborazioni
{
    /// <summary>
    /// Logica di interazione per DlgWinModifyCodiceRipartizioni.xaml
    /// </summary>
    public partial class DlgWinModifyCodiceRipartizioni : DXWindow
    {
        //========================================================================================
        private Lavoro                                      _ptrLavoro;                     // Puntatore all'istanza per la gestione del lavoro
        /// <summary>
        /// Set to null by both closing buttons after DisposeDati, so it can be used only while the
        /// window is open.
        /// </summary>
        private GestioneDialogoModifyCodiceRipartizioni     _ptrGstDlgModifyCodiceRipartizioni;
        //========================================================================================
        public DlgWinModifyCodiceRipartizioni(Lavoro ptr)
        {
            InitializeComponent();

            //-----------------------------------------------------
            _ptrLavoro = ptr;
            //-----------------------------------------------------
            _ptrGstDlgModifyCodiceRipartizioni = new GestioneDialogoModifyCodiceRipartizioni(this, ptr);
            //-----------------------------------------------------
        }
        //----------------------------------------------------------------------------------------
        // 
        //                  G E S T I O N E   C O N T R O L L I
        //  
        //----------------------------------------------------------------------------------------
        private void DXWindow_Loaded_1(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgModifyCodiceRipartizioni.FileToForm();
        }

        private void btnUscita_Click(object sender, RoutedEventArgs e)
        {
            // Exit skips ApplicaModificheCodici, so leaving this way applies none of the code
            // changes.
            _ptrGstDlgModifyCodiceRipartizioni.DisposeDati();
            _ptrGstDlgModifyCodiceRipartizioni = null;
            Close();
        }

        private void grdElencoRegistrazioni_LostFocus(object sender, RoutedEventArgs e)
        {
            // Runs whenever the grid loses focus, passing both the event args and the grid control
            // to the handler.
            _ptrGstDlgModifyCodiceRipartizioni.AggiornaDescrizioneArticolo(e, grdElencoRegistrazioni);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The changes are applied before DisposeDati and the null assignment, because after
            // those steps the handler is no longer reachable from this window.
            _ptrGstDlgModifyCodiceRipartizioni.ApplicaModificheCodici();
            _ptrGstDlgModifyCodiceRipartizioni.DisposeDati();
            _ptrGstDlgModifyCodiceRipartizioni = null;
            Close();
        }
    }
}
