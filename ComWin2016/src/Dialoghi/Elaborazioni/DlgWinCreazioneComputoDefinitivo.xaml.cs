/*
 * A confirmation dialog. OK has GestioneDialogoCreazioneComputoDefinitivo, built from this window
 * and the job, create the final estimate and then closes the window. Uscita closes without
 * creating anything. Both handlers clear the manager reference before Close.
 */
using System.Windows;
using DevExpress.Xpf.Core;

namespace ComWin2016.Dialoghi.Elaborazioni
{
    /// <summary>
    /// Logica di interazione per DlgWinCreazioneComputoDefinitivo.xaml
    /// </summary>
    public partial class DlgWinCreazioneComputoDefinitivo : DXWindow
    {
        ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoro;
        ComWin2016.GestoreDialoghi.Elaborazioni.GestioneDialogoCreazioneComputoDefinitivo _ptrGstDlgCreazioneComputoDefinitivo;

        public DlgWinCreazioneComputoDefinitivo(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        {
            InitializeComponent();
            this._ptrLavoro = ptr;
            this._ptrGstDlgCreazioneComputoDefinitivo = new ComWin2016.GestoreDialoghi.Elaborazioni.GestioneDialogoCreazioneComputoDefinitivo(this, ptr);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // This runs on the UI thread, so the window stays open until creation returns.
            _ptrGstDlgCreazioneComputoDefinitivo.CreaComputoDefinitivo();
            _ptrGstDlgCreazioneComputoDefinitivo = null;
            this.Close();
        }

        private void btnUscita_Click(object sender, RoutedEventArgs e)
        {
            _ptrGstDlgCreazioneComputoDefinitivo = null;
            this.Close();
        }
    }
}
