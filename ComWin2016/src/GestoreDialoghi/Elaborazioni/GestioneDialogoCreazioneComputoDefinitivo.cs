/*
 * Asks for confirmation and then builds the definitive computo for the current job, using
 * CreaComputoDefinitivoOpereACorpo or CreaComputoDefinitivoSicurezza depending on a radio button.
 * The dialog's options are read first and passed to the chosen builder, whose Elabora runs inside
 * a progress dialog.
 */
using DevExpress.Xpf.Core;
using System.Windows;
using ComWin2016.Calcoli.ComputoDefinitivo;
using ComWin2016.Dialoghi.Elaborazioni;
using ElreDex.ProgressDialog;

namespace ComWin2016.GestoreDialoghi.Elaborazioni
{
    class GestioneDialogoCreazioneComputoDefinitivo
    {
        private ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoro;
        private DlgWinCreazioneComputoDefinitivo _ptrDlgWinCreazioneComputoDefinitivo;
        
        public GestioneDialogoCreazioneComputoDefinitivo(DlgWinCreazioneComputoDefinitivo ptrW,
            ComWin2016.Calcoli.Gestione.Lavoro ptr)
        {
            Init();
            _ptrLavoro = ptr;
            _ptrDlgWinCreazioneComputoDefinitivo = ptrW;
        }

        private void Init()
        {
            _ptrDlgWinCreazioneComputoDefinitivo = null;
        }
        
        //-----------------------------------------------------------
        public void CreaComputoDefinitivo()
        {
            if (DXMessageBox.Show("Desiderate continuare con la creazione del computo definitivo ?", "Conferma", 
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Options are read before Execute so the lambda touches no controls. tElab is 1
                // unless the merge button is checked, in which case it is 0.
                bool opereACorpo = _ptrDlgWinCreazioneComputoDefinitivo.rdBtnCreaOpereCorpo.IsChecked.Value;
                string pref = _ptrDlgWinCreazioneComputoDefinitivo.txtEDPrefisso.Text;
                int tElab = 1;
                if (_ptrDlgWinCreazioneComputoDefinitivo.rbBtnMerge.IsChecked.Value == true)
                    tElab = 0;
                CreaComputoDefinitivo crea = null;
                ProgressDialog.Execute(null, "Attendere - Creazione del computo definitivo", bw =>
                {
                    if (opereACorpo == true)
                    {
                        crea = new CreaComputoDefinitivoOpereACorpo();
                    }
                    else
                    {
                        crea = new CreaComputoDefinitivoSicurezza();
                    }
                    
                    crea.PtrLavoro = _ptrLavoro;
                    crea.PrefissoClasse = pref;
                    crea.TipoElaborazione = tElab;
                    crea.Elabora();
                }, ProgressDialogSettings.WithSubLabel);
                // Shown after Execute returns on every confirmed run. Answering No skips both the
                // creation and this message.
                DXMessageBox.Show("Creazione del computo definitivo terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
    }
}
