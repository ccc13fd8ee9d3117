/*
 * Prints the summary of the accounting register for one chosen SAL. The constructor reads the SAL
 * count, limits the SAL spin edit to the range from 1 to that count with the last SAL preselected,
 * loads the SAL data and enables the print controls. With zero SALs those controls are left as
 * they are. AvviaStampa fills a DatiOpzioniStampa from the dialog, builds the records in a
 * progress dialog with the plain or ripartizioni print class, loads the SommarioRC template and
 * passes its records to it. Print then opens either the designer or the viewer.
 */
using DevExpress.Xpf.Editors;
using System.ComponentModel;
using System.Windows;
using ElreDex.ProgressDialog;
using ComWin2016.Dialoghi.Stampe;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Stampe;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Calcoli.Stampe.RC;
using Stimulsoft.Report;

namespace ComWin2016.GestoreDialoghi.Stampe
{
    class GestioneStampaSommarioRC
    {
        DlgOpzioniStampaSOM _ptrDlgOpzioniStampaSOM;
        Lavoro _ptrLavoro;
        int _nTotSal; //number Total SAL

        private VettoreDatiSal _vectDatiSal;

        DatiOpzioniStampa opz;

        private StiReport _report;

        public GestioneStampaSommarioRC(DlgOpzioniStampaSOM ptr, Lavoro ptrLav)
        {
            _ptrDlgOpzioniStampaSOM = ptr;
            _ptrLavoro = ptrLav;

            InizializzaCampiEdit();
        }

        /// <summary>
        /// With 5 SALs the spin edit accepts 1 to 5 and starts at 5. The ripartizioni option is
        /// enabled only when the work uses ripartizioni.
        /// </summary>
        private void InizializzaCampiEdit()
        {
            int _nSallInziale = 1;
            
            _report = null;
            opz = new DatiOpzioniStampa();

            _nTotSal = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal();

            if( _nTotSal != 0)
            {
                _ptrDlgOpzioniStampaSOM.spnEDNSal.MinValue = _nSallInziale;
                _ptrDlgOpzioniStampaSOM.spnEDNSal.MaxValue = _nTotSal;
                _ptrDlgOpzioniStampaSOM.spnEDNSal.Value = (decimal)_nTotSal;

                _vectDatiSal = new VettoreDatiSal();
                _vectDatiSal.PtrLavoro = _ptrLavoro;
                _vectDatiSal.CaricaSalDaFile();

                _ptrDlgOpzioniStampaSOM.chkBoxRipartizioni.IsEnabled = _ptrLavoro.PtrFileDatiGeneraliLavoro.UtilizzoRipartizioni();
                _ptrDlgOpzioniStampaSOM.btnAvviaStampa.IsEnabled = true;
            }
        }

        /// <summary>
        /// Uses _report, which is only created by AvviaStampa just before this call.
        /// </summary>
        private void Print()
        {
            if (_ptrDlgOpzioniStampaSOM.chkBoxDesignReport.IsChecked.Value == true)
            {
                 _report.Design();
            }
            else
            {
                _report.ShowWithRibbonGUI();
            }
        }

        public void AvviaStampa()
        {
            bool ret = false;
 
            // The decimal spin value is cast to int, which drops any fraction.
            opz.NumeroSal = (int)_ptrDlgOpzioniStampaSOM.spnEDNSal.Value;
            opz.StatoFinale = _ptrDlgOpzioniStampaSOM.chkBoxDettaglioVoci.IsChecked.Value;
            opz.RipartizioneAttiva1 = _ptrDlgOpzioniStampaSOM.chkBoxRipartizioni.IsChecked.Value;
            opz.ColonnaPrezziStampa = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetColonnaPrezziContabilita();
            // Choosing SAL 3, for example, gives a title ending in "n.o 3".
            opz.TitoloStampa = "Sommario Registro Contabilità - S.a.l. n.o " + opz.NumeroSal.ToString();

            // Page start and description rows are fixed here rather than taken from the dialog.
            opz.NumeroPaginaIniziale = 1;
            opz.NumeroRigheDescrizione = 2;

            StampaSommarioRC st = null;

            ProgressDialog.Execute(null, "Preparazione dei dati per la stampa", (BackgroundWorker bw) =>
            {
                // The ripartizioni checkbox picks the print class. StampaSommarioRCRipartizioni is
                // assigned to a StampaSommarioRC variable, so it derives from it.
                if (!opz.RipartizioneAttiva1)   // senza struttura di ripartizione
                {
                    st = new StampaSommarioRC();
                }
                else // con struttura di ripartizione
                {
                    st = new StampaSommarioRCRipartizioni();
                }
                    
                st.PTRWorker = bw;
                st.PtrLavoro = _ptrLavoro;
                st.OpzioniStampa = opz;
                

                ret = st.Stampa();

                st.DisposeDati();
            }, ProgressDialogSettings.WithSubLabel);

            if (ret)
            {
                // Releases any earlier report before the new one is loaded.
                DisposeDati();
                _report = new StiReport();
                _report.Load(MainWindow.GlobalSettaggi.PathReport + @"RcSalSom\SommarioRC.mrt");
                // The "Dati" name in the "DatiStampa" category is how the template finds its
                // records.
                _report.RegBusinessObject("DatiStampa", "Dati", st.VectElencoRecordsStampa);

                Print();
            }
        }

        /// <summary>
        /// Disposes the report if one exists and always clears the field, so calling it twice is
        /// harmless.
        /// </summary>
        public void DisposeDati()
        {
            if (_report != null)
            {
                _report.Dispose();
            }

            _report = null;

        }
    }
}
