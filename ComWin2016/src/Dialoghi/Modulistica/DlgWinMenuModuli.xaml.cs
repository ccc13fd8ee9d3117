/*
 * Window for the forms menu. The constructor takes the work selected in MainWindow and registers
 * this window with it under the name "DlgWinMenuModuli". It then hands both to a
 * GestoreDialogoMenuModulistica.
 */
using System.Windows;
using System.Windows.Controls;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Modulistica;

namespace ComWin2016.Dialoghi.Modulistica
{
    public partial class DlgWinMenuModuli : DevExpress.Xpf.Core.DXWindow
    {
        private GestoreDialogoMenuModulistica _ptrGstDlgoMenuModulistica;
        private Lavoro                        _ptrLavoro;

        #region Costruttori e distruttori
        public DlgWinMenuModuli()
        {
            InitializeComponent();

            _ptrLavoro = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato];

            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].AddPtrForm(this, "DlgWinMenuModuli");

            _ptrGstDlgoMenuModulistica = new GestoreDialogoMenuModulistica(this, _ptrLavoro);
            // The manager loads its frame first and then calls CaricaModuliMatrici.
            _ptrGstDlgoMenuModulistica.CaricaFrame();
            _ptrGstDlgoMenuModulistica.CaricaModuliMatrici();
        }
        #endregion
    }
}
