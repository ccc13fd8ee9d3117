/*
 * Code-behind for a DevExpress window that a GestoreDialogoDatiPerStatoFinale fills from, and
 * writes back to, the selected Lavoro. Construction follows a fixed order: look up the Lavoro,
 * register the window under its class name, create the manager, then call FileToForm. Ok saves and
 * leaves the window open. Uscita closes it under the name it was registered with.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using ComWin2016.GestoreDialoghi.Modulistica;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.Modulistica
{
    public partial class DlgWinDatiPerStatoFinale : DXWindow
    {
        GestoreDialogoDatiPerStatoFinale _ptrGestoreDialogoDatiPerStatoFinale;

        Lavoro _ptrLavoro;

        public DlgWinDatiPerStatoFinale()
        {
            InitializeComponent();
            this._ptrLavoro = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato];
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].AddPtrForm(this, "DlgWinDatiPerStatoFinale");
            this._ptrGestoreDialogoDatiPerStatoFinale = new GestoreDialogoDatiPerStatoFinale(this, _ptrLavoro);
            _ptrGestoreDialogoDatiPerStatoFinale.FileToForm();
        }


        // ============================================ //
        // ***** Bottone "Ok" ******* //
        // ============================================ //
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this._ptrGestoreDialogoDatiPerStatoFinale.FormToFile();
        }

        // ============================================ //
        // ***** Bottone "Uscita" ******* //
        // ============================================ //
        private void btnUscita_Click(object sender, RoutedEventArgs e)
        {
            // The Lavoro is found again by the current selection index instead of through
            // _ptrLavoro.
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].CloseWindowMDI(this, "DlgWinDatiPerStatoFinale");
        }
    }
}
