/*
 * Code-behind for a DevExpress window that edits data of the selected Lavoro through a
 * GestoreDialogoDatiVerbaliNewPrezzi. The constructor registers the window with that Lavoro under
 * its class name, then has the manager load the controls with FileToForm. Ok stores the values
 * with FormToFile and does not close the window. Uscita asks the selected Lavoro to close it under
 * the same registered name.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using ComWin2016.GestoreDialoghi.Modulistica;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.Modulistica
{
    public partial class DlgWinDatiVerbaliNuoviPrezzi : DXWindow
    {
        GestoreDialogoDatiVerbaliNewPrezzi _ptrGstDlgDatiVerbaliNewPrezzi;

        Lavoro _ptrLavoro;

        public DlgWinDatiVerbaliNuoviPrezzi()
        {
            InitializeComponent();
            this._ptrLavoro = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato];
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].AddPtrForm(this, "DlgWinDatiVerbaliNuoviPrezzi");
            this._ptrGstDlgDatiVerbaliNewPrezzi = new GestoreDialogoDatiVerbaliNewPrezzi(this, _ptrLavoro);
            _ptrGstDlgDatiVerbaliNewPrezzi.FileToForm();

        }

        // ============================================ //
        // ***** Bottone "Ok" ******* //
        // ============================================ //
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this._ptrGstDlgDatiVerbaliNewPrezzi.FormToFile();
        }

        // ============================================ //
        // ***** Bottone "Uscita" ******* //
        // ============================================ //
        private void btnUscita_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].CloseWindowMDI(this, "DlgWinDatiVerbaliNuoviPrezzi");
        }
    }
}
