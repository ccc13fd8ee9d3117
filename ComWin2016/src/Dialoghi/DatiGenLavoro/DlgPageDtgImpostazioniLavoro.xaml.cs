/*
 * Settings page that pairs a GestorePaginaDtgImpostazioniLavoro, built in the constructor, with a
 * reference to its owning DlgWinDatiGeneraliLavoro. Loading, saving, disposal and the
 * ModifyTipoCalcoloManoOperaScorporata flag all go to the manager. Two checkbox handlers act
 * directly: one toggles the ripartizioni controls, and the other asks the owning window to update
 * the mano opera amounts. The constructor does not set the window reference, so
 * PtrDlgWinDatiGeneraliLavoro must be assigned before that checkbox can be clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ComWin2016.GestoreDialoghi.DtgLavoro;
using ComWin2016.Calcoli.Gestione;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Grid;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    /// <summary>
    /// Logica di interazione per DlgPageDtgImpostazioniLavoro.xaml
    /// </summary>
    public partial class DlgPageDtgImpostazioniLavoro : UserControl
    {
        GestorePaginaDtgImpostazioniLavoro ptrGestorePaginaDtgImpostazioniLavoro;

        /// <summary>
        /// Null until assigned through PtrDlgWinDatiGeneraliLavoro, and cleared again in
        /// DisposeDati.
        /// </summary>
        DlgWinDatiGeneraliLavoro _ptrWindows;
        
        public DlgWinDatiGeneraliLavoro PtrDlgWinDatiGeneraliLavoro
        {
            get { return _ptrWindows; }
            set { _ptrWindows = value; }
        }

        internal Boolean ModifyTipoCalcoloManoOperaScorporata
        {
            get
            {
                return ptrGestorePaginaDtgImpostazioniLavoro.ModifyTipoCalcoloManoOperaScorporata;
            }
        }

        public DlgPageDtgImpostazioniLavoro(Lavoro ptr)
        {
            InitializeComponent();

            ptrGestorePaginaDtgImpostazioniLavoro = new GestorePaginaDtgImpostazioniLavoro(this, ptr);
        }

        private void checkBoxUtilizzoRipartizioni_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable and Value throws when it is null, so this relies on the box
            // being in a true or false state; the same value enables all three dependent controls.
            grpBoxCambioPagina.IsEnabled = checkBoxUtilizzoRipartizioni.IsChecked.Value;
            checkBoxRipa1LivIveDiverse.IsEnabled = checkBoxUtilizzoRipartizioni.IsChecked.Value;
            grpBoxNLivelliUtilizzare.IsEnabled = checkBoxUtilizzoRipartizioni.IsChecked.Value;
        }

        private void chkBoxAuRibAstaManoOperaScorporata_Click(object sender, RoutedEventArgs e)
        {
            PtrDlgWinDatiGeneraliLavoro.AggiornaPosizioneImportiManoOpera(chkBoxAuRibAstaManoOperaScorporata.IsChecked.Value);
        }

        public void FileToForm()
        {
            ptrGestorePaginaDtgImpostazioniLavoro.FileToForm();
        }

        public void FormToFile()
        {
            ptrGestorePaginaDtgImpostazioniLavoro.FormToFile();
        }

        public void DisposeDati()
        {
            ptrGestorePaginaDtgImpostazioniLavoro.DisposeDati();
            ptrGestorePaginaDtgImpostazioniLavoro = null;
            _ptrWindows = null;
        }
    }
}
