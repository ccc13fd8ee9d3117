/*
 * A window for entering a precalculated formula, with a GestioneDialogoInputFormulaPrecalcolata
 * built from the nDec count. Loaded has the manager load its data. Picking a code in the lookup
 * copies it into the code box and focuses the box. Leaving the box asks the manager to display
 * that formula. OK runs CalcolaFormula and then closes, and Formula reads the result back from the
 * manager.
 */
using ComWin2016.GestoreDialoghi.Libri;
using DevExpress.Xpf.Core;
using System;
using System.Windows;

namespace ComWin2016.Dialoghi.Libri
{
    /// <summary>
    /// Logica di interazione per DlgWinInputFormulaPrecalcolata.xaml
    /// </summary>
    public partial class DlgWinInputFormulaPrecalcolata : DXWindow
    {
        private GestioneDialogoInputFormulaPrecalcolata _gstDlgInputFPrecalco;

        public string Formula
        {
            get { return _gstDlgInputFPrecalco.Formula; }
        }

        public DlgWinInputFormulaPrecalcolata(int nDec)
        {
            InitializeComponent();
            _gstDlgInputFPrecalco = new GestioneDialogoInputFormulaPrecalcolata(this, nDec);
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _gstDlgInputFPrecalco.CaricaDati();
        }

        private void lookUpEditCodice_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // The code text box, not the lookup, is what DisplayFormula reads. Focusing the box
            // means a later LostFocus triggers the display.
            textEditCodice.Text = lookUpEditCodice.Text;
            textEditCodice.Focus();
        }


        private void textEditCodice_LostFocus(object sender, RoutedEventArgs e)
        {
            _gstDlgInputFPrecalco.DisplayFormula(textEditCodice.Text);
        }

        private void DXWindow_Closed(object sender, EventArgs e)
        {
            _gstDlgInputFPrecalco.DisposeDati();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Closing always follows the calculation; the window sets no DialogResult.
            _gstDlgInputFPrecalco.CalcolaFormula();
            this.Close();
        }

    }
}
