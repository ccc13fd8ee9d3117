/*
 * Prints a perizia report. The options dialogs and the Lavoro are handed in through properties and
 * must be set before use, because every method uses them directly. Alloca hides or disables the
 * options that do not apply. DatiDefault fills the dialog from the Lavoro and reads the number of
 * perizie, which is kept in a field. AvviaStampaPerizia copies the dialog values into a
 * DatiOpzioniStampa, builds the data with StampaPerizia inside a progress dialog, then loads the
 * Perizia template, registers the data vectors and prints. Because the perizia count is only read
 * in DatiDefault, calling AvviaStampaPerizia first finds zero and shows a warning instead of
 * printing.
 */
using DevExpress.Xpf.Editors;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ElreDex.Date;
using ElreDex.ProgressDialog;
using Stimulsoft.Report;
using DevExpress.Xpf.Core;

using ComWin2016.Dialoghi.Stampe;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Stampe.Libri;
using ComWin2016.Calcoli.Perizia;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Calcoli.Stampe.Perizia;

namespace ComWin2016.GestoreDialoghi.Stampe
{
    class GestioneStampaPerizia
    {
        private Lavoro _ptrLav;

        private DlgOpzioniStampaPerizia _ptrDlgOpzioniStampaPerizia;
        private DlgOpzioniStampeVirtual _dOpzStampeVirtual;
        private PuntatoriControlliDialogoStampe _ptrCtrlDlgStampe;

        /// <summary>
        /// Print options handed to StampaPerizia. One instance is created in the constructor and
        /// reused for every print, so values set by an earlier call stay in it.
        /// </summary>
        DatiOpzioniStampa opz;

        /// <summary>
        /// Number of perizie read in DatiDefault. Zero means nothing to print. It is also the index
        /// of the perizia entry whose date is shown, and the value passed as NumeroSal.
        /// </summary>
        int _nTotalePerizie;
        
        public Lavoro PtrLavoro    // property
        {
            get { return _ptrLav; }   // get method
            set { _ptrLav = value; }  // set method
        }

        public DlgOpzioniStampaPerizia PtrDlgOpzioniStampaPerizia    // property
        {
            set { _ptrDlgOpzioniStampaPerizia = value; }  // set method
        }

        public DlgOpzioniStampeVirtual PtrDlgOpzioniStampeVirtual    // property
        {
            get { return _dOpzStampeVirtual; }   // get method
            set { _dOpzStampeVirtual = value; }  // set method
        }

        public GestioneStampaPerizia()
        {
            // Init sets opz to null, so the options object must be created after it. Reversing
            // these two lines would leave opz null, and AssegnaDatiComuni would throw.
            Init();
            opz = new DatiOpzioniStampa();

        }
        
        private void Init()
        {
            _ptrLav = null;
            _ptrDlgOpzioniStampaPerizia = null;
            _dOpzStampeVirtual = null;
            _ptrCtrlDlgStampe = null;
            opz = null;
            _nTotalePerizie = 0;
        }

        /// <summary>
        /// Copies the current dialog state into opz just before printing. Convert.ToInt32 throws a
        /// FormatException if a spin edit's text is not a whole number.
        /// </summary>
        private void AssegnaDatiComuni()
        {
            opz.TipoLibroStampa = TipoLibro.COMPUTO;
            opz.NumeroPaginaIniziale = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text);
            opz.StampaSoloDescrizioneBreve = PtrDlgOpzioniStampeVirtual.chkBoxSoloDescrBreve.IsChecked.Value;
            opz.StampaDescrizioneBreveCompleta = PtrDlgOpzioniStampeVirtual.chkBoxDescrBreveCompleta.IsChecked.Value;
            opz.NumeroRigheDescrizione = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNRigheArticolo.Text);
            opz.StampaPrezziSicurezza = PtrDlgOpzioniStampeVirtual.chkBoxPrzSicurezza.IsChecked.Value;
            opz.StampaPercentualeManoOpera = PtrDlgOpzioniStampeVirtual.chkBoxPercManoOpera.IsChecked.Value;
            opz.StampaSenzaPrezzi = PtrDlgOpzioniStampeVirtual.chkBoxSenzaPrz.IsChecked.Value;
            opz.StampaCompleta = PtrDlgOpzioniStampeVirtual.chkBoxStampaCompleta.IsChecked.Value;
            // Both page fields take the same spin edit value.
            opz.NumeroPaginaInizioStampa = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text);
            // The list is zero-based while price columns start at 1, so selection 0 gives column
            // 1. DatiDefault applies the reverse.
            opz.ColonnaPrezziStampa = PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex + 1;
            opz.TitoloStampa = PtrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text;
            opz.NomeFileLavoro = PtrLavoro.NomeLavoro;

            opz.DataIniziale.Set(_ptrDlgOpzioniStampaPerizia.dtEdDataStampa.DateTime);

            // Flags are only ever set to true, never cleared. With 2 levels, flags 1 and 2 are
            // set. With 3 levels, all three are set. With 1 level, only flag 1 is set.
            if (PtrLavoro.UtilizzoRipartizioni)
            {
                opz.RipartizioneAttiva1 = true;

                if (PtrLavoro.NumeroLivelliRipartizioni >= 2)
                {
                    opz.RipartizioneAttiva2 = true;
                }

                if (PtrLavoro.NumeroLivelliRipartizioni == 3)
                {
                    opz.RipartizioneAttiva3 = true;
                }
            }

            // The radio buttons are tested in order and the first checked one adds its suffix. For
            // example, a title "Perizia" with the supplementary option becomes "Perizia
            // Suppletiva". With none checked, the typed title is kept.
            if (_ptrDlgOpzioniStampaPerizia.rdBtnVariante.IsChecked.Value)
            {
                opz.TitoloStampa = opz.TitoloStampa + " di Variante";
            }
            else
            {
                if (_ptrDlgOpzioniStampaPerizia.rdBtnSuppletiva.IsChecked.Value)
                {
                    opz.TitoloStampa = opz.TitoloStampa + " Suppletiva";
                }
                else
                {
                    if (_ptrDlgOpzioniStampaPerizia.rdBtnVarianteSupp.IsChecked.Value)
                    {
                        opz.TitoloStampa = opz.TitoloStampa + " Variante e Suppletiva";
                    }
                }
            }

            opz.StampaUltimoSal = _ptrDlgOpzioniStampaPerizia.chkBoxStTabOri.IsChecked.Value;
            
            opz.NumeroSal = _nTotalePerizie;
        }

        /// <summary>
        /// Must run after the perizia dialog is set, since it reaches the embedded virtual options
        /// dialog through it.
        /// </summary>
        public void Alloca()
        {
            _ptrCtrlDlgStampe = new PuntatoriControlliDialogoStampe();

            _ptrDlgOpzioniStampaPerizia.dlgOpzStampeVirtuali.chkBoxPercManoOpera.Visibility = Visibility.Hidden;
            _ptrDlgOpzioniStampaPerizia.dlgOpzStampeVirtuali.chkBoxPrzSicurezza.Visibility = Visibility.Hidden;
            _ptrDlgOpzioniStampaPerizia.dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsEnabled = false;
            _ptrDlgOpzioniStampaPerizia.dlgOpzStampeVirtuali.chkBoxSenzaPrz.IsEnabled = false;
        }

        /// <summary>
        /// tStampa becomes the default title. The price column defaults to the work's computo
        /// column, so column 1 selects list index 0.
        /// </summary>
        public void DatiDefault(string tStampa)
        {
            PtrDlgOpzioniStampeVirtual.DatiDefault(PtrLavoro);
            PtrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text = tStampa;
            PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex = PtrLavoro.ColonnaPrezziComputoMetrico - 1;
            
            // Sets the shared perizia count that AvviaStampaPerizia and AssegnaDatiComuni rely on.
            _nTotalePerizie = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie();
            _ptrDlgOpzioniStampaPerizia.txtBlockTitolo.Text = "Opzioni Stampa Perizia N. " + (_nTotalePerizie).ToString();
            
            if (_nTotalePerizie != 0)
            {
                VectImportiGeneraliPerizia _vImpGenPer = new VectImportiGeneraliPerizia();

                _vImpGenPer.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;

                _vImpGenPer.CaricaDatiDaFile();

                // The entry is read at the index equal to the count. A count of 2 needs at least 3
                // loaded entries, and smaller lists skip the date.
                if (_vImpGenPer.DatiPerizia.Count > _nTotalePerizie)
                {
                    TsCsDate _tsCsDate = new TsCsDate();

                    _tsCsDate = _vImpGenPer.DatiPerizia[_nTotalePerizie].GetDataPerizia();

                    // An empty stored date leaves the dialog's date as it was.
                    if (!_tsCsDate.IsEmpty())
                    {
                        UtilityDialoghiVari.AssegnaDataDXDateEdit(
                            _ptrDlgOpzioniStampaPerizia.dtEdDataStampa,
                            _tsCsDate);
                    }
                }
            }
        }
        
        /// <summary>
        /// Does nothing but warn when no perizie were counted.
        /// </summary>
        public void AvviaStampaPerizia()
        {
            if (_nTotalePerizie != 0)
            {
                AssegnaDatiComuni();

                bool ret = false;
                StampaLibriVirtuale st = null;

                // ret and st are assigned inside the worker lambda and read after Execute returns;
                // ret stays false if Stampa reports failure.
                ProgressDialog.Execute(null, "Preparazione dei dati per la stampa", (BackgroundWorker bw) =>
                {
                    st = new StampaPerizia();

                    st.PTRWorker = bw;
                    st.PtrLavoro = PtrLavoro;
                    st.OpzioniStampa = opz;

                    ret = st.Stampa();

                    st.DisposeDati();
                }, ProgressDialogSettings.WithSubLabel);

                if (ret)
                {
                    // Releases any report from a previous print before a new one is created.
                    DisposeDati();
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();

                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(
                        MainWindow.GlobalSettaggi.PathReport + @"Perizia\Perizia.mrt");

                    // The category and names registered here are how the Perizia.mrt template
                    // finds its data, so they must stay in step with that template.
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Perizia", st.VectRecordsStampa);
                    // st is declared as the base print type, so it is cast back to StampaPerizia
                    // to reach the page-total vectors.
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Tot201Pagina", ((StampaPerizia)st).VectTotaliNetti);
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Tot202Pagina", ((StampaPerizia)st).VectImportiStanziamenti);
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Tot301Pagina", ((StampaPerizia)st).VectImporti3aPagina1);
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Tot302Pagina", ((StampaPerizia)st).VectImporti3aPagina2);
                    
                    PtrDlgOpzioniStampeVirtual.Print();
                }
            }
            else
            {
                DXMessageBox.Show("Attenzione : Non vi à alcuna perizia da stampare !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Disposes the report held by the virtual options dialog, clears the reference and forces
        /// memory release. When no report exists it does nothing, so repeated calls are harmless.
        /// </summary>
        public void DisposeDati()
        {
            if (PtrDlgOpzioniStampeVirtual.PtrReportStimulSw != null)
            {
                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Dispose();
                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = null;
                MainWindow.ForzaLiberaMemoria();
            }
        }
    }
}
