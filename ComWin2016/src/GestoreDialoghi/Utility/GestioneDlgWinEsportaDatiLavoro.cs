/*
 * Builds export options from a dialog and exports a Lavoro to an Excel file or to a Primus .Pwe
 * file. Alloca puts two DlgPageOpzioniStampaRegistrazioni pages in the dialog's frames, DA for the
 * start of the range and A for its end, and DatiDefault fills the controls from the Lavoro. An
 * export copies the controls of both dialogs into the shared opz and runs a StampaStimaLavori or
 * StampaComputoMetricoEstimativo print in the background to build the records. It then passes
 * those records, with the same opz, to an exporter picked by tipo and by the Office setting.
 * DisposeDati closes the spreadsheet viewer if one was made.
 */
using System;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf;
using DevExpress.Xpf.Core;

using ComWin2016.GestoreDialoghi.Stampe;

using ComWin2016.Dialoghi.Stampe;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.Esportazioni.Acca;

namespace ComWin2016.GestoreDialoghi.Utility
{
    class GestioneDlgWinEsportaDatiLavoro
    {
        /// <summary>
        /// Lavoro being exported; it supplies the name, the default price column, the rounding
        /// table and the ripartizione settings.
        /// </summary>
        Lavoro _ptrLavoro;

        Dialoghi.Utility.DlgWinEsportaDatiLavoro _gstDlgWinEsportaDatiLavoro;
        /// <summary>
        /// Shared print-options panel; its check boxes, start page, price list and title feed opz.
        /// </summary>
        DlgOpzioniStampeVirtual _ptrDlgOpzioniStampeVirtual;

        /// <summary>
        /// Start-of-range page, made by Alloca only when the DA frame exists; while it is null,
        /// AssegnaDatiComuni sets no range codes.
        /// </summary>
        DlgPageOpzioniStampaRegistrazioni _dPgOpzStampaRegistrazioniDA;
        /// <summary>
        /// End-of-range page, always made in the same step as the DA page.
        /// </summary>
        DlgPageOpzioniStampaRegistrazioni _dPgOpzStampaRegistrazioniA;

        /// <summary>
        /// One options object reused across exports and handed to both the print and the exporter,
        /// so both work from the same settings.
        /// </summary>
        DatiOpzioniStampa opz;

        /// <summary>
        /// Handed to the DA page when it is made, then filled by Alloca with references to the A
        /// page's controls.
        /// </summary>
        PuntatoriControlliDialogoStampe _ptrCtrlDlgStampe;

        /// <summary>
        /// Built-in spreadsheet viewer, created only when Office is not in use; it shows the
        /// exported file on request.
        /// </summary>
        TsTabellaExcelNet46x86.Dialoghi.TsTabellaExcel xls;

        /// <summary>
        /// Frame that hosts the DA page; Alloca skips building both pages when it is null.
        /// </summary>
        public Frame PtrFrameDA
        {
            get
            {
                return _gstDlgWinEsportaDatiLavoro.frameDA;
            }
        }

        public Frame PtrFrameA
        {
            get
            {
                return _gstDlgWinEsportaDatiLavoro.frameA;
            }
        }

        public GestioneDlgWinEsportaDatiLavoro(Dialoghi.Utility.DlgWinEsportaDatiLavoro ptrDlg, Lavoro ptr,
                                               DlgOpzioniStampeVirtual ptrVirtual)
        {
            _ptrLavoro = ptr;
            // Loads the warehouse unit-of-measure list once, when the controller is built.
            _ptrLavoro.PtrMagazzino.CaricaElencoUnitaMisura();

            _gstDlgWinEsportaDatiLavoro = ptrDlg;

            _ptrDlgOpzioniStampeVirtual = ptrVirtual;

            opz = new DatiOpzioniStampa();

            // The viewer exists exactly when UtilizzoMsOffice was false at construction, and the
            // open-file step picks the viewer under the same condition.
            if ( !MainWindow.GlobalSettaggi.UtilizzoMsOffice)
                xls = new TsTabellaExcelNet46x86.Dialoghi.TsTabellaExcel();
        }

        void AssegnaDatiComuni()
        {
            opz.TipoLibroStampa = TipoLibro.COMPUTO;

            // IsChecked is a nullable bool, so .Value needs each check box to be true or false; an
            // indeterminate box throws InvalidOperationException.
            opz.StampaPrezziSicurezza = _ptrDlgOpzioniStampeVirtual.chkBoxPrzSicurezza.IsChecked.Value;
            opz.StampaPercentualeManoOpera = _ptrDlgOpzioniStampeVirtual.chkBoxPercManoOpera.IsChecked.Value;

            opz.StampaSenzaPrezzi = _ptrDlgOpzioniStampeVirtual.chkBoxSenzaPrz.IsChecked.Value;

            opz.StampaCompleta = _ptrDlgOpzioniStampeVirtual.chkBoxStampaCompleta.IsChecked.Value;

            // Convert.ToInt32 throws FormatException if the spin edit text is not a whole number.
            opz.NumeroPaginaInizioStampa = Convert.ToInt32(_ptrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text);
            // The list index is 0-based and price columns are 1-based: index 0 gives column 1,
            // index 2 gives column 3.
            opz.ColonnaPrezziStampa = _ptrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex + 1;
            opz.TitoloStampa = _ptrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text;

            opz.NomeFileLavoro = _ptrLavoro.NomeLavoro;

            opz.StampaInOrdineInserimento = _gstDlgWinEsportaDatiLavoro.chkBoxStOrdInput.IsChecked.Value;

            opz.RipartizioneAttiva1 = _gstDlgWinEsportaDatiLavoro.chkBoxRipa1Livello.IsChecked.Value;
            opz.RipartizioneAttiva2 = _gstDlgWinEsportaDatiLavoro.chkBoxRipa2Livello.IsChecked.Value;
            opz.RipartizioneAttiva3 = _gstDlgWinEsportaDatiLavoro.chkBoxRipa3Livello.IsChecked.Value;

            // Alloca makes both range pages together, so a non-null DA page means the A page
            // exists too.
            if (_dPgOpzStampaRegistrazioniDA != null)
            {

                // An inactive level gets an empty code on both bounds; with only level 1 checked,
                // codes 2 and 3 become empty strings.
                opz.CodiceInizialeRipartizione1 = opz.RipartizioneAttiva1 == true ? _dPgOpzStampaRegistrazioniDA.CodiceRipartizione1 : "";
                opz.CodiceInizialeRipartizione2 = opz.RipartizioneAttiva2 == true ? _dPgOpzStampaRegistrazioniDA.CodiceRipartizione2 : "";
                opz.CodiceInizialeRipartizione3 = opz.RipartizioneAttiva3 == true ? _dPgOpzStampaRegistrazioniDA.CodiceRipartizione3 : "";

                opz.ClasseArticoloIniziale.Assign(_dPgOpzStampaRegistrazioniDA.txtEditClasseRegistrazione.Text, 0, 0);

                opz.CodiceFinaleRipartizione1 = opz.RipartizioneAttiva1 == true ? _dPgOpzStampaRegistrazioniA.CodiceRipartizione1 : "";
                opz.CodiceFinaleRipartizione2 = opz.RipartizioneAttiva2 == true ? _dPgOpzStampaRegistrazioniA.CodiceRipartizione2 : "";
                opz.CodiceFinaleRipartizione3 = opz.RipartizioneAttiva3 == true ? _dPgOpzStampaRegistrazioniA.CodiceRipartizione3 : "";

                opz.ClasseArticoloFinale.Assign(_dPgOpzStampaRegistrazioniA.txtEditClasseRegistrazione.Text, 0, 0);
            }

            opz.SaltoPaginaCambioRipartizione = TipoSaltoPagina.NESSUNO;

            // RigaUgualeQtaTotale is true whenever the StampaStimaLavori radio button is not
            // checked.
            opz.RigaUgualeQtaTotale = !_gstDlgWinEsportaDatiLavoro.rdBtnTStampaStimaLavori.IsChecked.Value;

            opz.FlagNoDescrizioniRTF = true;
        }

        public void AvviaStampaStimaLavoriComputoMetricoEstimativo(int tipo)
        {
            bool ret = false;

            // Common options go in first, and the export-specific ones below are added on top of
            // them.
            AssegnaDatiComuni();

            // If the price-variation field is not a number, the user is told and nothing is exported.
            double percVarPrz;
            if (!double.TryParse(_gstDlgWinEsportaDatiLavoro.txtEditPercVarPrz.Text, out percVarPrz))
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Percentuale di variazione prezzi non valida !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            opz.PercentualeVariazionePrezzi = percVarPrz;
            // The rounding table is taken for the same 1-based price column as
            // ColonnaPrezziStampa.
            opz.PtrTabellaArrotondamentoPrezzi = _ptrLavoro.GetTabellaArrotondamentoPrezzi(_ptrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex + 1);

            opz.StampaManoOperaSoloPercentuale = _gstDlgWinEsportaDatiLavoro.rdBtnSolaPercIncidenza.IsChecked.Value;
            opz.StampaManoOperaPercentualeEImporto = _gstDlgWinEsportaDatiLavoro.rdBtnPercIncidPrzUnitari.IsChecked.Value;


            opz.StampaPerEsportazione = true;

            // Declared outside the lambda so that its records stay reachable for the exporter
            // after the print.
            ComWin2016.Calcoli.Stampe.Libri.StampaLibriVirtuale st = null;

            // Read here, outside the worker lambda, so the lambda uses a plain bool instead of a
            // WPF control, which may only be read on its owning thread.
            bool bStampaStimaLavori = _gstDlgWinEsportaDatiLavoro.rdBtnTStampaStimaLavori.IsChecked.Value;

            // The lambda sets ret and st, and the code after this call reads what it left there.
            ElreDex.ProgressDialog.ProgressDialog.Execute(null, "Preparazione dei dati per l'esportazione",

                (BackgroundWorker bw) =>
                {
                    if (bStampaStimaLavori)
                    {
                        st = new ComWin2016.Calcoli.Stampe.Libri.StampaStimaLavori();
                    }
                    else
                    {
                        st = new ComWin2016.Calcoli.Stampe.Libri.StampaComputoMetricoEstimativo();
                    }

                    // Worker, Lavoro and opz are all set before Stampa runs.
                    st.PTRWorker = bw;

                    st.PtrLavoro = this._ptrLavoro;

                    st.OpzioniStampa = this.opz;

                    // ret tells whether the print succeeded; an export is attempted only when it
                    // is true.
                    ret = st.Stampa();

                    st.DisposeDati();

                    return;
                }
                , ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);


            // tipo 1 exports to Excel; every other value, for example 2, exports to .Pwe.
            if (ret == true)
            {
                if (tipo == 1)
                {
                    // ESPORTAZIONE IN EXCEL
                    System.Windows.Forms.SaveFileDialog d = new System.Windows.Forms.SaveFileDialog();
                    d.Filter = "File Excel|*.Xls";
                    d.Title = "Salvataggio file in Microsodt Excel";


                    // The dialog result is ignored: a cancelled dialog leaves FileName empty, and
                    // the test below then skips the export.
                    d.ShowDialog();

                    // Trim makes a name made only of spaces count as no choice.
                    if (!string.IsNullOrEmpty(d.FileName.Trim()))
                    {
                        // The name is copied to a local, so the lambda captures a string and not
                        // the dialog.
                        string nFile = d.FileName;

                        // Reset so that the success prompt reflects only the export, not the
                        // earlier print.
                        ret = false;

                        // With Office, the export runs under the progress dialog's worker;
                        // otherwise the internal exporter runs directly and a plain progress
                        // window is shown around it.
                        if (MainWindow.GlobalSettaggi.UtilizzoMsOffice)
                        {

                            ElreDex.ProgressDialog.ProgressDialog.Execute(null,
                                "Attendere : Creazione del file Excel",

                            (BackgroundWorker bw) =>
                            {
                                var e = new ComWin2016.Calcoli.Esportazioni.Excel.EsportaLavoroToExcel();

                                e.PTRWorker = bw;

                                e.PtrLavoro = this._ptrLavoro;

                                e.VectRecordsStampa = st.VectRecordsStampa;

                                e.OpzioniStampa = this.opz;

                                e.NomeFileXls = nFile;

                                ret = e.Esporta();

                                return;
                            }
                            , ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);
                        }
                        else
                        {
                            // Modeless window shown while the internal export runs and closed
                            // right after it.
                            Window wind = new ElreDex.ProgressDialog.ProgressDialog("Attendere : Creazione del file di Excel");
                            wind.Show();

                            var e = new ComWin2016.Calcoli.Esportazioni.Excel.EsportaLavoroToExcelInterno();

                            e.PtrLavoro = this._ptrLavoro;

                            e.VectRecordsStampa = st.VectRecordsStampa;

                            e.OpzioniStampa = this.opz;

                            e.NomeFileXls = nFile;

                            // Called directly on the calling thread, so the UI waits until the
                            // file is written.
                            ret = e.Esporta();

                            wind.Close();
                        }

                        if (ret == true)
                        {
                            if (DevExpress.Xpf.Core.DXMessageBox.Show("Esportazione terminata, desiderate aprire il file ?", "Avviso/Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                if (MainWindow.GlobalSettaggi.UtilizzoMsOffice)
                                {
                                    // Opens the file with whatever program the shell associates
                                    // with it.
                                    ElreDex.ExecuteCommand.TsWindowsCommand.ShellExecute(d.FileName, "open");
                                }
                                else
                                {
                                    // Uses the viewer that the constructor made under the same
                                    // UtilizzoMsOffice condition.
                                    xls.LoadDocumento(d.FileName);
                                    xls.Show();
                                }
                            }
                        }
                    }

                    // Disposed on both the saved and the cancelled paths.
                    d.Dispose();
                    d = null;
                }
                else
                {
                    // ESPORTAZIONE IN PRIMUS .PWE
                    System.Windows.Forms.SaveFileDialog d = new System.Windows.Forms.SaveFileDialog();
                    // Same flow as the Excel path, but always exported through the background
                    // worker, ending with an info message instead of an open prompt.
                    d.Filter = "File Primus Pwe|*.Pwe";
                    d.Title = "Salvataggio file in Primus Pwe";

                    d.ShowDialog();

                    if (!string.IsNullOrEmpty(d.FileName.Trim()))
                    {

                        string nFile = d.FileName;

                        ret = false;

                        ElreDex.ProgressDialog.ProgressDialog.Execute(null,
                            "Creazione del file .Pwe",

                        (BackgroundWorker bw) =>
                        {
                            var e = new ComWin2016.Calcoli.Esportazioni.Acca.EsportaLavoroToPrimusPwe();

                            e.PTRWorker = bw;

                            e.PtrLavoro = this._ptrLavoro;

                            e.VectRecordsStampa = st.VectRecordsStampa;

                            e.OpzioniStampa = this.opz;

                            e.NomeFilePwe = nFile;

                            ret = e.Esporta();

                            return;
                        }
                        , ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);

                        if (ret == true)
                        {
                            DevExpress.Xpf.Core.DXMessageBox.Show("Esportazione terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }

                    d.Dispose();
                    d = null;
                }


            }
        }

        public void InitCampiEdit()
        {

        }

        /// <summary>
        /// Closes the viewer and drops it; the null makes later calls do nothing.
        /// </summary>
        public void DisposeDati()
        {
            if ( xls != null )
            {
                xls.Close();

                xls = null;
            }
        }

        /// <summary>
        /// Needs Alloca to have made both pages; with either page null, this throws
        /// NullReferenceException.
        /// </summary>
        public void EnabledOpzioniEstremiRegistrazioni( bool enable)
        {
            _dPgOpzStampaRegistrazioniDA.grpBoxTitolo.IsEnabled = enable;
            _dPgOpzStampaRegistrazioniA.grpBoxTitolo.IsEnabled = enable;

        }

        public void Alloca()
        {
            // Created before the pages, because the DA page receives it in its constructor.
            _ptrCtrlDlgStampe = new PuntatoriControlliDialogoStampe();

            if (PtrFrameDA != null)
            {
                // DA gets the control holder and A gets null; the holder is then filled with A's
                // controls, so the DA page ends up with references to the A page's controls.
                PtrFrameDA.Navigate(_dPgOpzStampaRegistrazioniDA = new DlgPageOpzioniStampaRegistrazioni(_ptrLavoro, _ptrCtrlDlgStampe));

                PtrFrameA.Navigate(_dPgOpzStampaRegistrazioniA = new DlgPageOpzioniStampaRegistrazioni(_ptrLavoro, null));

                // Hidden still reserves layout space, so Height is also set to 0 to collapse the
                // book-number and book-date boxes.
                _dPgOpzStampaRegistrazioniDA.grpBoxNLibro.Visibility = System.Windows.Visibility.Hidden;
                _dPgOpzStampaRegistrazioniDA.grpBoxNLibro.Height = 0;

                _dPgOpzStampaRegistrazioniDA.grpBoxDataLibro.Visibility = System.Windows.Visibility.Hidden;
                _dPgOpzStampaRegistrazioniDA.grpBoxDataLibro.Height = 0;

                _dPgOpzStampaRegistrazioniA.grpBoxNLibro.Visibility = System.Windows.Visibility.Hidden;
                _dPgOpzStampaRegistrazioniA.grpBoxNLibro.Height = 0;

                _dPgOpzStampaRegistrazioniA.grpBoxDataLibro.Visibility = System.Windows.Visibility.Hidden;
                _dPgOpzStampaRegistrazioniA.grpBoxDataLibro.Height = 0;


                _ptrCtrlDlgStampe.PtrSpEDNumeroLibro = _dPgOpzStampaRegistrazioniA.spEDNumeroLibro;
                _ptrCtrlDlgStampe.PtrComboBoxRipa1 = _dPgOpzStampaRegistrazioniA.cmbBoxRipa1;
                _ptrCtrlDlgStampe.PtrComboBoxRipa2 = _dPgOpzStampaRegistrazioniA.cmbBoxRipa2;
                _ptrCtrlDlgStampe.PtrComboBoxRipa3 = _dPgOpzStampaRegistrazioniA.cmbBoxRipa3;
                _ptrCtrlDlgStampe.PtrLkEditDataLibro = _dPgOpzStampaRegistrazioniA.lkEditDataLibro;
                _ptrCtrlDlgStampe.PtrTextBlockClasse = _dPgOpzStampaRegistrazioniA.txtEditClasseRegistrazione;

                _dPgOpzStampaRegistrazioniDA.grpBoxTitolo.Header = "DA";
                _dPgOpzStampaRegistrazioniA.grpBoxTitolo.Header = "A";

                _dPgOpzStampaRegistrazioniDA.RiempiComboBoxRipartizioni();
                _dPgOpzStampaRegistrazioniA.RiempiComboBoxRipartizioni();

                // The range fields start disabled.
                EnabledOpzioniEstremiRegistrazioni(false);
            }

            // These two changes run whether or not the frames exist: the labour-percentage box is
            // hidden and the safety box is relabelled.
            _gstDlgWinEsportaDatiLavoro.dlgOpzStampeVirtuali.chkBoxPercManoOpera.Visibility = System.Windows.Visibility.Hidden;
            _gstDlgWinEsportaDatiLavoro.dlgOpzStampeVirtuali.chkBoxPrzSicurezza.Content = "Prezzi Sicurezza / Mano d'Opera";
        }

        public void DatiDefault()
        {
            _ptrDlgOpzioniStampeVirtual.DatiDefault(_ptrLavoro);
            // Inverse of the +1 in AssegnaDatiComuni: column 1 selects index 0.
            _ptrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex = _ptrLavoro.ColonnaPrezziComputoMetrico - 1;

            _gstDlgWinEsportaDatiLavoro.chkBoxRipa1Livello.IsChecked = _ptrLavoro.UtilizzoRipartizioni;
            // Level 2 is checked when ripartizioni are used and the level count is not 1, level 3
            // when the count is at least 3; with 2 levels, only boxes 1 and 2 are checked.
            _gstDlgWinEsportaDatiLavoro.chkBoxRipa2Livello.IsChecked = _ptrLavoro.UtilizzoRipartizioni && _ptrLavoro.NumeroLivelliRipartizioni != 1;
            _gstDlgWinEsportaDatiLavoro.chkBoxRipa3Livello.IsChecked = _ptrLavoro.UtilizzoRipartizioni && _ptrLavoro.NumeroLivelliRipartizioni >= 3;

            // All three boxes are enabled or disabled together, whatever the level count.
            _gstDlgWinEsportaDatiLavoro.chkBoxRipa1Livello.IsEnabled = _ptrLavoro.UtilizzoRipartizioni;
            _gstDlgWinEsportaDatiLavoro.chkBoxRipa2Livello.IsEnabled = _ptrLavoro.UtilizzoRipartizioni;
            _gstDlgWinEsportaDatiLavoro.chkBoxRipa3Livello.IsEnabled = _ptrLavoro.UtilizzoRipartizioni;

            _gstDlgWinEsportaDatiLavoro.chkBoxDividiStLavOpeSicu.Visibility = System.Windows.Visibility.Hidden;

            _ptrDlgOpzioniStampeVirtual.grpBoxRigheDescr.IsEnabled = false;
        }

        /// <summary>
        /// Public entry point: tipo 1 means Excel, and any other value means .Pwe.
        /// </summary>
        public void AvviaEsportazioneDati(int tipo)
        {
            AvviaStampaStimaLavoriComputoMetricoEstimativo(tipo);
        }
        
    }
}
