/*
 * Drives the options dialog for printing a payment certificate for a chosen progress statement
 * (SAL). On construction it reads how many SALs the work has, limits the certificate spinner to
 * 1..total, loads the SAL data and shows the chosen SAL's issue date. AvviaStampa collects the
 * options and runs StampaCertificatoPagamento behind a progress dialog. If that succeeds, it loads
 * the certificate template with two record sets and either opens it in the designer or shows it.
 * The previous report is disposed before each new one.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;

using ComWin2016.Calcoli.Stampe.RC;
using ComWin2016.Dialoghi.Stampe;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Stampe.Virtuale;
using Stimulsoft.Report;
using System.Windows.Forms;

namespace ComWin2016.GestoreDialoghi.Stampe
{
    class GestioneStampaCertificatoPagamento
    {
        #region VARIABILI PRIVATE
        private DlgOpzioniStampaCertPagamento _ptrDlgOpzStmpCertPagamento;
        private Lavoro _ptrLavoro;
        private int _nTotSal;
        /// <summary>
        /// SAL records loaded once at construction. They stay null when the work has no SALs.
        /// </summary>
        private VettoreDatiSal _vectDatiSal;
        private DatiOpzioniStampa opz;
        private StiReport _report;
        #endregion

        #region METODI PUBLICI
        /*****************************/
        public GestioneStampaCertificatoPagamento(DlgOpzioniStampaCertPagamento ptr,Lavoro ptrLav)
        {
            _ptrDlgOpzStmpCertPagamento = ptr;
            _ptrLavoro = ptrLav;
            // All setup runs from the constructor, so the dialog must already exist when this
            // object is created.
            InizializzaCampiEdit();
        }
        /*****************************/
        private void InizializzaCampiEdit()
        {
            int minSal = 1;
            _report = null;
            opz = new DatiOpzioniStampa();
            _nTotSal = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal();
            // With zero SALs, the spinner range and the print button are left as they are, and the
            // SAL records are not loaded.
            if (_nTotSal != 0)
            {
                _ptrDlgOpzStmpCertPagamento.spnEDNCertificato.MinValue = minSal;
                _ptrDlgOpzStmpCertPagamento.spnEDNCertificato.MaxValue = _nTotSal;
                // The spinner defaults to the latest SAL. For example, with 5 SALs it shows 5
                // within 1..5, and that date is displayed straight away.
                _ptrDlgOpzStmpCertPagamento.spnEDNCertificato.Value = _nTotSal;
                _vectDatiSal = new VettoreDatiSal();
                _vectDatiSal.PtrLavoro = _ptrLavoro;
                _vectDatiSal.CaricaSalDaFile();
                AggiornaDataStampa(_nTotSal);
                _ptrDlgOpzStmpCertPagamento.btnAvviaStampa.IsEnabled = true;
            }
        }
        /************************************/
        private void Print()
        {
            // The dialog's checkbox chooses between editing the report layout and viewing it in
            // the ribbon viewer.
            if (this._ptrDlgOpzStmpCertPagamento.chkBoxDesignReport.IsChecked.Value)
                _report.Design();
            else
                _report.ShowWithRibbonGUI();
        }
        /****************************************/
        public void AggiornaDataStampa(int nSal)
        {
            // The upper bound is checked against the total. VettoreSal is then indexed by the SAL
            // number itself.
            if (_ptrDlgOpzStmpCertPagamento != null && nSal <= _nTotSal)
            {
                // When no date is stored, the user is warned and the date field is cleared rather
                // than left showing the previous SAL's date.
                if (!_vectDatiSal.VettoreSal[nSal].DataCertificato.IsEmpty())
                {
                    _ptrDlgOpzStmpCertPagamento.dtEDDataEmissCert.DateTime = _vectDatiSal.VettoreSal[nSal].DataCertificato.ToDateTime;
                }
                else
                {
                    DXMessageBox.Show("Per il S.A.L. N. " + nSal.ToString() + " NON è stata definita la data del certificato di pagamento !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                    _ptrDlgOpzStmpCertPagamento.dtEDDataEmissCert.Text = "";
                }
            }
        }
        /*****************************/
        public void AvviaStampa()
        {
            // Lettura dati
            bool ret = false;
            // The chosen SAL number travels in NumeroSal. The checkbox marks the final balance
            // payment.
            opz.NumeroSal = (int)_ptrDlgOpzStmpCertPagamento.spnEDNCertificato.Value;
            opz.StatoFinale = (bool)_ptrDlgOpzStmpCertPagamento.chkBoxPagASaldo.IsChecked;
            opz.DataIniziale.Set(_ptrDlgOpzStmpCertPagamento.dtEDDataEmissCert.DateTime);
            // The city text is carried in TitoloStampa. The price column comes from the work's
            // accounting settings, not from the dialog.
            opz.TitoloStampa = this._ptrDlgOpzStmpCertPagamento.txtBoxCitta.Text;
            opz.ColonnaPrezziStampa = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetColonnaPrezziContabilita();
            // StampaCompleta is the inverse of the no-INPS/INAIL-data checkbox.
            opz.StampaCompleta = !(bool)_ptrDlgOpzStmpCertPagamento.chkBoxNoDatiInpsInail.IsChecked;
            // Stampa normale o Virtuale/WEB
            StampaCertificatoPagamento st = null;
            // An exception that reaches this catch is shown to the user. ret then stays false, so
            // no report is built.
            try
            {
                ElreDex.ProgressDialog.ProgressDialog.Execute(null, "Preparazione dei dati per la stampa", (BackgroundWorker bw) =>
                {
                    st = new StampaCertificatoPagamento();
                    st.PTRWorker = bw;
                    st.PtrLavoro = _ptrLavoro;
                    st.OpzioniStampa = opz;
                    ret = st.Stampa();
                    st.DisposeDati();
                }, ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);
            }
            catch (Exception e)
            {
                DXMessageBox.Show(e.Message, "Errore", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            try
            {
                if (ret)
                {
                    // Disposes any report left from an earlier print before a new one is created.
                    DisposeDati();
                    _report = new StiReport();
                    _report.Load(MainWindow.GlobalSettaggi.PathReport + @"RcSalSom\CertificatoPagamento.mrt");
                    // Two record sets are registered under the "DatiStampa" category: the
                    // certificates already issued and the print data.
                    _report.RegBusinessObject("DatiStampa", "Certificati", st.VectElencoCertificatiEmessi);
                    _report.RegBusinessObject("DatiStampa", "Dati", st.VectRecordsDatiStampa);
                    Print();
                }
            }
            catch(Exception e)
            {
                DXMessageBox.Show(e.Message, "Errore", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }
        /****************************/
        public void DisposeDati()
        {
            // _report is null before the first print and after each disposal, hence the check.
            if (_report != null)
                _report.Dispose();
            _report = null;
        }
        #endregion
    }
}
