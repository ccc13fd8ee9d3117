/*
 * Code-behind for a DevExpress window whose controls are loaded from, and saved back to, the
 * selected Lavoro by a GestoreDialogoDateSospensioniRipreseLavori. The constructor takes the
 * Lavoro at the selected index and registers the window with it under its class name. It then
 * builds the manager and fills the controls through FileToForm.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using ComWin2016.GestoreDialoghi.Modulistica;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.Modulistica
{
    public partial class DlgWinDateSospensioneRipresaLavori : DXWindow
    {
        GestoreDialogoDateSospensioniRipreseLavori _ptrGstDlgDateSospRipreseLavori;

        Lavoro _ptrLavoro;

        public DlgWinDateSospensioneRipresaLavori()
        {
            InitializeComponent();
            this._ptrLavoro = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato];
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].AddPtrForm(this, "DlgWinDateSospensioneRipresaLavori");
            this._ptrGstDlgDateSospRipreseLavori = new GestoreDialogoDateSospensioniRipreseLavori(this, _ptrLavoro);
            _ptrGstDlgDateSospRipreseLavori.FileToForm();
        }

        // ============================================ //
        // ***** Bottone "Uscita" ******* //
        // ============================================ //
        private void btnUscita_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window through the Lavoro at the current selection, using the same name
            // the constructor used to register it.
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].CloseWindowMDI(this, "DlgWinDateSospensioneRipresaLavori");
        }

        // ============================================ //
        // ***** Bottone "Ok" ******* //
        // ============================================ //
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Writes the controls back through the manager and leaves the window open.
            this._ptrGstDlgDateSospRipreseLavori.FormToFile();
        }

    }
}
