/*
 * Code-behind for the window that edits the prices of the E.P. articles; every piece of real work
 * is handed to a GestioneDlgWinModificaPrezziArticoliEP manager built from this window and the
 * Lavoro. On load, a progress dialog prepares the price columns from NUMEROPREZZI down to 2, and
 * column 1 is then prepared with the flag set to true. The radio buttons switch the active column
 * through the same InitCampiEdit call, and cell edits in the tree list go to ElaboraRigo. OK saves
 * and then closes, and closing the window always makes the manager release its data.
 */
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.Gestione;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ComWin2016.Dialoghi.EpElaborazioni
{
    /// <summary>
    ///      Modifica dei prezzi degli articoli dell'E.P.
    /// </summary>
    public partial class DlgWinModificaPrezziArticoliEP : DevExpress.Xpf.Core.DXWindow
    {
        /// <summary>
        /// Job passed to the constructor; here it only supplies the name shown in the title.
        /// </summary>
        private Lavoro _ptrLavoro = null;
        /// <summary>
        ///     Gestore della classe
        /// </summary>
        private GestoreDialoghi.EpElaborazioni.GestioneDlgWinModificaPrezziArticoliEP _gstDlgWinModificaPrezziArticoliEP = null;
        
        public DlgWinModificaPrezziArticoliEP(Lavoro ptr)
        {
            InitializeComponent();
            _ptrLavoro = ptr;
            // Built after InitializeComponent, so the named controls already exist when the
            // manager receives this window.
            _gstDlgWinModificaPrezziArticoliEP = new GestoreDialoghi.EpElaborazioni.GestioneDlgWinModificaPrezziArticoliEP(this, ptr);
            this.Title = _ptrLavoro.NomeLavoro.ToUpper() + " - Modifica prezzi degli articoli dell'E.P.";
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ElreDex.ProgressDialog.ProgressDialog.Execute(null, "Attendere : Caricamento dei prezzi in corso", bw =>
                {
                    // Steps down from NUMEROPREZZI to 2 inclusive with the flag false, leaving
                    // column 1 out so it is done last, outside the progress dialog, with the flag
                    // true.
                    for (int cntPrz = DefinizioniGenerali.NUMEROPREZZI; cntPrz >= 2; cntPrz += -1)
                    {
                        // ****** Importante : Quello con valore (1) (perciò quello centrale del programma) non deve essere nullo
                        _gstDlgWinModificaPrezziArticoliEP.InitCampiEdit(cntPrz, false);
                    }
                }, ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);

            // ****** Questo mi esegue le colonne grafiche ed i calcoli
            _gstDlgWinModificaPrezziArticoliEP.InitCampiEdit(1, true);

        }
                
        private void DXWindow_Closed(object sender, EventArgs e)
        {
            // Runs on every close, whether through OK or not.
            _gstDlgWinModificaPrezziArticoliEP.DisposeDati();
            
        }
       
        private void rdBtnColonnaPrz1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // One handler serves all six radio buttons; matching the sender by reference picks
            // column 1 to 6, and a sender matching none of them does nothing.
            if (object.ReferenceEquals(sender, rdBtnColonnaPrz1))
            {
                _gstDlgWinModificaPrezziArticoliEP.InitCampiEdit(1, true);
            }
            else if (object.ReferenceEquals(sender, rdBtnColonnaPrz2))
            {
                _gstDlgWinModificaPrezziArticoliEP.InitCampiEdit(2, true);
            }
            else if (object.ReferenceEquals(sender, rdBtnColonnaPrz3))
            {
                _gstDlgWinModificaPrezziArticoliEP.InitCampiEdit(3, true);
            }
            else if (object.ReferenceEquals(sender, rdBtnColonnaPrz4))
            {
                _gstDlgWinModificaPrezziArticoliEP.InitCampiEdit(4, true);
            }
            else if (object.ReferenceEquals(sender, rdBtnColonnaPrz5))
            {
                _gstDlgWinModificaPrezziArticoliEP.InitCampiEdit(5, true);
            }
            else if (object.ReferenceEquals(sender, rdBtnColonnaPrz6))
            {
                _gstDlgWinModificaPrezziArticoliEP.InitCampiEdit(6, true);
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Saving runs before Close, because Close raises Closed, which calls DisposeDati and
            // releases the manager's data.
            _gstDlgWinModificaPrezziArticoliEP.AvviaSalvataggio();
            Close();
        }

        private void treeListViewEArticoli_CellValueChanged_1(object sender, DevExpress.Xpf.Grid.TreeList.TreeListCellValueChangedEventArgs e)
        {
            // An edit with no row is ignored; otherwise only the edited cell is passed on.
            if (e.Row != null)
            {
                _gstDlgWinModificaPrezziArticoliEP.ElaboraRigo(e.Cell);
            }
        }
    }
}
