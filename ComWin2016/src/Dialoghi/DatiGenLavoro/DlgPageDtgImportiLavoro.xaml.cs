/*
 * A page control that holds no logic of its own: the constructor builds a
 * GestorePaginaDlgPageDtgImportiLavoro from this page and the Lavoro, and every public method and
 * button handler forwards to it. FileToForm and FormToFile move data between the Lavoro and the
 * controls through that manager, and DisposeDati ends the page's life.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ComWin2016.GestoreDialoghi.DtgLavoro;
using ComWin2016.Calcoli.Gestione;
using DevExpress.Xpf.Core;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    public partial class DlgPageDtgImportiLavoro : UserControl
    {
        GestorePaginaDlgPageDtgImportiLavoro ptrGestorePaginaDlgPageDtgImportiLavoro;

        public DlgPageDtgImportiLavoro(Lavoro ptr)
        {
            InitializeComponent();

            ptrGestorePaginaDlgPageDtgImportiLavoro = new GestorePaginaDlgPageDtgImportiLavoro(this, ptr);
        }

        private void btnAggiornaImpoLavori_Click(object sender, RoutedEventArgs e)
        {
            ptrGestorePaginaDlgPageDtgImportiLavoro.AggiornaImportiLavoro();
        }

        public void FileToForm()
        {
            ptrGestorePaginaDlgPageDtgImportiLavoro.FileToForm();
        }

        public void FormToFile()
        {
            ptrGestorePaginaDlgPageDtgImportiLavoro.FormToFile();
        }

        public void AggiornaPosizioneImportiManoOpera(Boolean flag)
        {
            ptrGestorePaginaDlgPageDtgImportiLavoro.AggiornaPosizioneImportiManoOpera(flag);
        }

        public void DisposeDati()
        {
            ptrGestorePaginaDlgPageDtgImportiLavoro.DisposeDati();
            // Dropping the reference means any member called after DisposeDati hits a null
            // manager, so DisposeDati must be the last call.
            ptrGestorePaginaDlgPageDtgImportiLavoro = null;
        }

        private void btnSaveComputoAppalto_Click(object sender, RoutedEventArgs e)
        {
            ptrGestorePaginaDlgPageDtgImportiLavoro.SalvaComputoAppalto();
            // The notice appears only after SalvaComputoAppalto returns; if that call throws, no
            // message is shown.
            DevExpress.Xpf.Core.DXMessageBox.Show("Salvataggio computo di appalto terminato !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
    }
}
