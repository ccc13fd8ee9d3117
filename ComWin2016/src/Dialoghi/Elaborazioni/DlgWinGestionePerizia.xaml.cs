/*
 * Code-behind for a DXWindow that builds a GestioneDialogoGestionePerizia handler from this window
 * and the Lavoro, then forwards every button click to it. The buttons create or delete a perizia,
 * save the form with FormToFile, and move backward or forward with FileToFormPrev and
 * FileToFormNext. No Loaded or exit handler is defined in this class, so nothing here fills the
 * form when the window opens or disposes the handler.
 */
using System.Windows;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Elaborazioni;


namespace ComWin2016.Dialoghi.Elaborazioni
{
    /// <summary>
    /// Logica di interazione per DlgWinGestionePerizia.xaml
    /// </summary>
    public partial class DlgWinGestionePerizia : DevExpress.Xpf.Core.DXWindow
    {
        //========================================================================================
        private Lavoro                                  _ptrLavoro;                 // Puntatore all'istanza per la gestione del lavoro
        /// <summary>
        /// Built in the constructor and never reassigned, so each click handler uses it without a
        /// null check.
        /// </summary>
        private GestioneDialogoGestionePerizia          _ptrGstDlgGestionePerizia;
        //========================================================================================
        public DlgWinGestionePerizia(Lavoro ptr)
        {
            // Runs first so the controls exist before this window is passed to the handler.
            InitializeComponent();

            //-----------------------------------------------------
            _ptrLavoro = ptr;
            //-----------------------------------------------------
            _ptrGstDlgGestionePerizia = new GestioneDialogoGestionePerizia(this, ptr);
        }
      
        //----------------------------------------------------------------------------------------
        // 
        //                  G E S T I O N E   C O N T R O L L I
        //  
        //----------------------------------------------------------------------------------------
 
        private void btnCreaNuovaPerizia_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgGestionePerizia.GeneraNuovaPerizia();
        }

        private void btnEliminaPerizia_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgGestionePerizia.EliminaPerizia();
        }
     
        private void btnSalvaDatiNewContr_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgGestionePerizia.FormToFile();
        }

        private void btnDatiNewContrPrev_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgGestionePerizia.FileToFormPrev();
        }

        private void btnDatiNewContrNext_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgGestionePerizia.FileToFormNext();
        }
    }
}
