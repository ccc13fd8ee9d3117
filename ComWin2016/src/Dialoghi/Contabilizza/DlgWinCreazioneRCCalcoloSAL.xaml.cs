/*
 * Dialog for a work's accounting steps, organized in tabs, whose logic lives in a separate manager
 * object. The constructor binds to the currently selected work and registers itself with it. It
 * then creates the manager and has it load its pages and read the date inputs. Switching tabs asks
 * the manager to refresh the page just shown, and DisposeDati passes disposal on to the manager.
 */
#region Using directives

using ComWin2016.Calcoli.Gestione;
using DevExpress.Xpf.Core;

using System.Windows;
using System.Windows.Controls;

#endregion

namespace ComWin2016.Dialoghi.Contabilizza
    {
    public partial class DlgWinCreazioneRCCalcoloSAL : DXWindow
        {
        private GestoreDialoghi.Contabilizza.GestioneDialogoCreazioneRCCalcoloSAL _ptrGstDlgCreazioneRCCalcoloSAL;
        private Calcoli.Gestione.Lavoro                                            _ptrLavoro;
        //==============================================================

        public DlgWinCreazioneRCCalcoloSAL()
            {
            InitializeComponent();
            Init();
            // Must be set before Alloca, which hands this work to the manager.
            _ptrLavoro = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato];
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].AddPtrForm(this, "DlgWinCreazioneRCCalcoloSAL");
            Alloca();
            // Both calls need the manager that Alloca has just created; pages are loaded before
            // the date inputs are read.
            _ptrGstDlgCreazioneRCCalcoloSAL.LoadPagine();
            _ptrGstDlgCreazioneRCCalcoloSAL.LeggiDateInputStampaLibri();
            } // DlgWinCreazioneRCCalcoloSAL
        //==============================================================

        private void Init()
            {
            _ptrGstDlgCreazioneRCCalcoloSAL = null;
            _ptrLavoro = null;
            } // Init
        //==============================================================

        private void Alloca()
            {
            _ptrGstDlgCreazioneRCCalcoloSAL = new GestoreDialoghi.Contabilizza.GestioneDialogoCreazioneRCCalcoloSAL(this, _ptrLavoro);
            } // Alloca
        //==============================================================

        private void DXTabControl_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
            {
            // Tab index 0 triggers no refresh; indexes 1 to 4 each refresh their own page only
            // when that tab is selected.
            if ( e.NewSelectedIndex == 1 )
                _ptrGstDlgCreazioneRCCalcoloSAL.AggiornaDialogoDecontabilizzazioneVoci();

            if ( e.NewSelectedIndex == 2 )
                _ptrGstDlgCreazioneRCCalcoloSAL.AggiornaDialogoCalcoloSal();

            if ( e.NewSelectedIndex == 3 )
                _ptrGstDlgCreazioneRCCalcoloSAL.AggiornaDialogoRiCalcoloSal();

            if ( e.NewSelectedIndex == 4 )
                _ptrGstDlgCreazioneRCCalcoloSAL.AggiornaDialogoElencoSalProvvisori();
            }
        //==============================================================

        public void DisposeDati()
            {
            // Disposal is delegated entirely to the manager, which exists once the constructor has
            // completed.
            _ptrGstDlgCreazioneRCCalcoloSAL.DisposeDati();
            } // DisposeDati
        }
    }
