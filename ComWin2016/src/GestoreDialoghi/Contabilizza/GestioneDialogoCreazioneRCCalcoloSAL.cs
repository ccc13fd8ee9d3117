/*
 * Drives a window with five pages, one each for creating and undoing RC entries, provisional SALs,
 * SAL calculation and SAL recalculation. LoadPagine creates each page, shows it in its frame and
 * keeps a reference to it; the refresh methods then use those references, so LoadPagine must run
 * before them. The refresh methods read the job's registration list or general data and push the
 * values into page vectors, grids and buttons. A new SAL is computed with AvviaCalcoloSal and
 * saved with MemorizzaDatiSal. A recalculation walks saved SALs through a cursor kept in fields
 * across button clicks. Both calculations write into one shared display vector, which the save
 * methods read back by fixed row index.
 */
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Dialoghi.Contabilizza;
using DevExpress.Xpf.Core;
using System;
using System.Data;
using ElreDex.Date;

namespace ComWin2016.GestoreDialoghi.Contabilizza
{
    #region GestioneDialogoCreazioneRCCalcoloSAL
    public class GestioneDialogoCreazioneRCCalcoloSAL
    {
        private DlgWinCreazioneRCCalcoloSAL _ptrDlgWinCreazioneRCCalcoloSAL;
        private DlgPageCreazioneRC _ptrDlgPageCreaRC;
        private DlgPageDecontabVociRC _ptrDlgPageDecontabVociRC;
        private DlgPageSalProvvisori _ptrDlgPageSalProvvisori;
        private DlgPageCalcoloSal _ptrDlgPageCalcoloSal;
        private DlgPageRicalcoloSal _ptrDlgPageRicalcoloSal;
        private Lavoro _ptrLavoro;
        /// <summary>
        /// Display rows filled by the job's CalcolaSal, shared by the calculation and recalculation
        /// pages; the save methods read rows 13 and 15 from it.
        /// </summary>
        private DatiDisplayCalcoloSal _vectDisplayCalcoloSal;

        //================================================================
        //Variabili per la rielaborazione multipla nel ricalcolo dei S.A.L
        //================================================================
        private int _nTotaleSalRicalcolo;
        /// <summary>
        /// First SAL chosen for recalculation, read from the spin editor when the recalculation
        /// starts.
        /// </summary>
        private int _nSalPartenzaRicalcolo;
        /// <summary>
        /// Cursor of the recalculation: the SAL now shown, advanced one at a time by
        /// SaltaSalRicalcolato until it passes _nTotaleSalRicalcolo.
        /// </summary>
        private int _nSalAttualeRicalcolo;
        /// <summary>
        /// Saved SALs loaded once when a recalculation starts; dates are read from it by 1-based
        /// SAL number, and it stays null until then.
        /// </summary>
        private VettoreDatiSal _vSalRicalcolo;

        /// <summary>
        /// Exposes the shared display vector; the save methods reach it back through the pages'
        /// PtrGstDlgCalcoloSal member.
        /// </summary>
        internal DatiDisplayCalcoloSal VettoreDisplayCalcoloSal
        {
            get
            {
                return _vectDisplayCalcoloSal;
            }
        }

        /// <summary>
        /// The display vector is allocated only after _ptrLavoro is assigned, because its
        /// constructor receives the job; allocated any earlier, it would get null.
        /// </summary>
        public
        GestioneDialogoCreazioneRCCalcoloSAL(DlgWinCreazioneRCCalcoloSAL ptrDlg, Lavoro ptr)
        {
            Init();

            _ptrDlgWinCreazioneRCCalcoloSAL = ptrDlg;
            _ptrLavoro = ptr;
            //Alloco il vettore per la visualizzazione dei dati del Calc.Sal
            AllocaVettoreCalcoloSal();
        }

        /// <summary>
        /// Resets the recalculation cursor to zero and drops any loaded SAL list, so no
        /// recalculation is in progress.
        /// </summary>
        private void
        Init()
        {
            _vSalRicalcolo = null;

            _nTotaleSalRicalcolo = 0;
            _nSalPartenzaRicalcolo = 0;
            _nSalAttualeRicalcolo = 0;
        }
        //--------------------------------------------------------------------
        // Alloco il vettore per la visualizzazione dei dati del C.al.Sal
        //--------------------------------------------------------------------
        private void 
        AllocaVettoreCalcoloSal() 
        {
          _vectDisplayCalcoloSal = new DatiDisplayCalcoloSal(_ptrLavoro);
        }

        /// <summary>
        /// Each page is created inside the Navigate argument and stored in its field at the same
        /// time. The decontab, calculation and recalculation pages also get this object, so they
        /// can call back into it.
        /// </summary>
        public void 
        LoadPagine() 
        {
            _ptrDlgWinCreazioneRCCalcoloSAL.frameContabilizzaVoci.Navigate(_ptrDlgPageCreaRC = new DlgPageCreazioneRC(_ptrLavoro));
            _ptrDlgWinCreazioneRCCalcoloSAL.frameDeContabilizzaVoci.Navigate(_ptrDlgPageDecontabVociRC = new DlgPageDecontabVociRC(this, _ptrLavoro));
            _ptrDlgWinCreazioneRCCalcoloSAL.frameSalProvvisorio.Navigate(_ptrDlgPageSalProvvisori = new DlgPageSalProvvisori(_ptrLavoro));
            _ptrDlgWinCreazioneRCCalcoloSAL.frameCalcoloSal.Navigate(_ptrDlgPageCalcoloSal = new DlgPageCalcoloSal(_ptrLavoro, this));
            _ptrDlgWinCreazioneRCCalcoloSAL.frameRicalcoloSal.Navigate(_ptrDlgPageRicalcoloSal = new DlgPageRicalcoloSal(_ptrLavoro, this));
        }
        //==============================================================================================================
        /// <summary>
        /// La routine si occupa di preimpostare le date di ripartizione di ciascun libro
        /// </summary>
        //==============================================================================================================
        public void
        LeggiDateInputStampaLibri() 
        {
            //Instanzio la struttura share x gestire le opzioni di stampa libri
            //In questo modo non devo creare un nuovo file 
            DatiOpzioniStampa pOpzioniStampa = new DatiOpzioniStampa()
            {
                TipoLibroStampa = TipoLibro.nessunLibro,
                StampaCompleta = true
            };
            // All three distributions active with complete printing and no specific book, so
            // ElencoRegistrazioniDaStampare fills dt with the registrations of every book.
            pOpzioniStampa.RipartizioneAttiva1 = pOpzioniStampa.RipartizioneAttiva2 = pOpzioniStampa.RipartizioneAttiva3 = true;
            DataTable dt = new DataTable();
            int nTipoLibro;
            TsCsDate _date = new TsCsDate();
            bool bValido = false;
            _ptrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(pOpzioniStampa, dt, null);
            //Istanzio il vettore x accogliere i Record dei libri prestabiliti
            _date = new TsCsDate();
            //Ciclo la struttura x memorizzare date presettate x ripartizioni libri
            foreach (DataRow dr in dt.Rows)
            {
                // Book types are 1-based: type n goes into VettoreDate[n - 1]. Rows of type
                // N_COMPUTO and rows without a measure date are skipped.
                nTipoLibro = Convert.ToInt32(dr["TipoLibro"]);
                //Verifico solo i libri di contabilità
                if (nTipoLibro != DefinizioneTipoLibro.N_COMPUTO && !dr.IsNull("DataMisura"))
                {
                    _date.Set(Convert.ToDateTime(dr["DataMisura"]));
                    int prog = Convert.ToInt32(dr["NumeroPagina"]);
                    
                    //Essendo il vettore ordinato x data inserisco sempre la data Misura
                    if(_ptrDlgPageCreaRC.VettoreDate[nTipoLibro - 1].DataMisura < _date)
                    {
                        _ptrDlgPageCreaRC.VettoreDate[nTipoLibro - 1].DataMisura = _date;
                        _ptrDlgPageCreaRC.VettoreDate[nTipoLibro - 1].CodiceRipa2 = _date.ToStringa;
                    }
                    if (prog!=0)
                    {
                        if (_ptrDlgPageCreaRC.VettoreDate[nTipoLibro - 1].OldDataMisura < _date)
                        {
                            _ptrDlgPageCreaRC.VettoreDate[nTipoLibro - 1].OldDataMisura = _date;
                            _ptrDlgPageCreaRC.VettoreDate[nTipoLibro - 1].CodiceRipa1 = _date.ToStringa;
                        }

                    }
                }
            }
            _ptrDlgPageCreaRC.grdCtrlSituazLibri.ItemsSource = _ptrDlgPageCreaRC.VettoreDate;

            //==========================================================================
            // Se mancia la data di stampa definitiva di almeno un libro disabilito tutto
            //==========================================================================
            dt.Dispose();
            dt = null;

            // bValido becomes true as soon as any book has a non-empty OldDataMisura. Only when no
            // book has one are the create button and the four other tabs disabled and the warning
            // shown.
            foreach (RigoDatiModificaCodiceRipartizioni pRipa1 in _ptrDlgPageCreaRC.VettoreDate)
            {
                if (!pRipa1.OldDataMisura.IsEmpty())
                {
                    bValido = true;
                    break;
                }
            }

            if (!bValido)
            {
                _ptrDlgPageCreaRC.btnCreaRC.IsEnabled = false;
                _ptrDlgWinCreazioneRCCalcoloSAL.tbItemDecontabVoci.IsEnabled = false;
                _ptrDlgWinCreazioneRCCalcoloSAL.tbItemCalcoloSal.IsEnabled = false;
                _ptrDlgWinCreazioneRCCalcoloSAL.tbItemRicalcoloSal.IsEnabled = false;
                _ptrDlgWinCreazioneRCCalcoloSAL.tblItemSalProvvisorio.IsEnabled = false;
                DXMessageBox.Show("Non è possibile contabilizzare le voci in quanto \r\n dovete fare le stampe definitive dei libri !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }
        //==============================================================================================================
        /// <summary>
        /// La routine si occupa di aggiornare la data decontabilizzazione con l'ultima regStru di contabilità
        /// </summary>
        //==============================================================================================================
        public void
        AggiornaDialogoDecontabilizzazioneVoci()
        {
            // _date1 holds the latest registration date seen so far; _date is reused for each row.
            TsCsDate _date1 = new TsCsDate();
            TsCsDate _date = new TsCsDate();
            DataTable dt = new DataTable();
            DatiOpzioniStampa pOpzioniStampa = new DatiOpzioniStampa()
            {
                TipoLibroStampa = TipoLibro.nessunLibro,
                StampaCompleta = true
            };
            pOpzioniStampa.RipartizioneAttiva1 = pOpzioniStampa.RipartizioneAttiva2 = pOpzioniStampa.RipartizioneAttiva3 = true;
            _ptrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(pOpzioniStampa, dt, null);
            //Calcolo l'ultima data libro contabilità
            foreach (DataRow dr in dt.Rows)
            {
                // Only non-computo rows that have a DataRegistro take part in the maximum.
                if (Convert.ToInt32(dr["TipoLibro"]) != DefinizioneTipoLibro.N_COMPUTO && !dr.IsNull("DataRegistro"))
                {
                    _date.Set(Convert.ToDateTime(dr["DataRegistro"]));
                    if (_date1 < _date)
                    {
                        _date1.Set(_date);
                    }
                }
            }
            // Row 0 shows the latest registration date, or is cleared when no row qualified. Row 1
            // shows the total SAL count and row 2 the date of the last SAL, both from the job's
            // general data.
            if (!_date1.IsEmpty())
            {
                _ptrDlgPageDecontabVociRC.VettoreDate[0].CodiceRipa1 = _date1.ToStringa;
                _ptrDlgPageDecontabVociRC.VettoreDate[0].DataMisura.Set(_date1);
            }
            else
            {
                _ptrDlgPageDecontabVociRC.VettoreDate[0].CodiceRipa1 = "";
                _ptrDlgPageDecontabVociRC.VettoreDate[0].DataMisura.MakeZero();
            }
            _ptrDlgPageDecontabVociRC.VettoreDate[1].CodiceRipa1 = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal().ToString();
            _ptrDlgPageDecontabVociRC.VettoreDate[2].CodiceRipa1 = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimoSal().ToStringa;
            _ptrDlgPageDecontabVociRC.grdCtrlSituazioneRC.ItemsSource = _ptrDlgPageDecontabVociRC.VettoreDate;
            // RefreshData is needed because ItemsSource may already point to the same vector, so
            // only its contents changed.
            _ptrDlgPageDecontabVociRC.grdCtrlSituazioneRC.RefreshData();
        }
        //==============================================================================================================
        /// <summary>
        /// La routine si occupa di caricare il vettore degli elenchi Sal Provvisori
        /// </summary>
        //==============================================================================================================
        public void 
        AggiornaDialogoElencoSalProvvisori() 
        {
            int i, nNumSal;
            // Saved SALs are loaded from file into a local vector, whose VettoreSal is indexed by
            // SAL number starting from 1.
            VettoreDatiSal _vSalProvvisori = new VettoreDatiSal();
            _vSalProvvisori.PtrLavoro = _ptrLavoro;
            _vSalProvvisori.CaricaSalDaFile();

            nNumSal = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal();
            //Azzero il vettore dati sal
            _ptrDlgPageSalProvvisori.VettoreDatiSal.Clear();
            // Copies SALs 1 through the total count into the page list, renumbering each copy.
            // Example: a total of 3 copies VettoreSal[1..3] into list positions 0..2 with
            // NumeroSal 1, 2, 3. A total of 0 leaves the list empty.
            for (i = 1; i <= nNumSal; i++)
            {
                _ptrDlgPageSalProvvisori.VettoreDatiSal.Add(new DatiSal());
                _ptrDlgPageSalProvvisori.VettoreDatiSal[_ptrDlgPageSalProvvisori.VettoreDatiSal.Count - 1].Assign(_vSalProvvisori.VettoreSal[i]);
                _ptrDlgPageSalProvvisori.VettoreDatiSal[_ptrDlgPageSalProvvisori.VettoreDatiSal.Count - 1].NumeroSal = i;
            }
            _ptrDlgPageSalProvvisori.grdCtrlElencoSal.ItemsSource = _ptrDlgPageSalProvvisori.VettoreDatiSal;
            _ptrDlgPageSalProvvisori.grdCtrlElencoSal.RefreshData();
        }
        //==============================================================================================================
        /// <summary>
        /// La routine si occupa di caricare la prima pagina del calcolo sal quella dei dati generali
        /// </summary>
        //==============================================================================================================
        public void 
        AggiornaDialogoCalcoloSal() 
        {
            TsCsDate _date = new TsCsDate();
            // The last accounting registration date decides whether a SAL can be calculated at
            // all.
            _date.Set(_ptrLavoro.PtrFileCreg.DataUltimaRegistrazioneContabilita());

            // Both buttons start disabled. Start is enabled only when there is a registration
            // date, and confirm only after AvviaCalcoloSal has produced figures.
            _ptrDlgPageCalcoloSal.btnAvviaCalcoloSal.IsEnabled = false;
            _ptrDlgPageCalcoloSal.btnConfermaCalcoloSal.IsEnabled = false;

            if (!_date.IsEmpty())
            {
                // Proposes the next number after the saved total, e.g. 4 saved SALs give 5. The
                // SAL date and the emission date both default to the last registration date.
                _ptrDlgPageCalcoloSal.txtBlockNumeroSal.Text = (_ptrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal() + 1).ToString();
                _ptrDlgPageCalcoloSal.dtEditDataSal.DateTime = _date.ToDateTimeDateEdit;
                //Ripulisco la maschera di visualizzazione del registro di stampa;
                _ptrDlgPageCalcoloSal.grdCtrlImportiSal.ItemsSource = null;
                _ptrDlgPageCalcoloSal.txtEDImpoCertPaga.Text = "0,0";
                _ptrDlgPageCalcoloSal.dtEDDataEmissioneSal.DateTime = _date.ToDateTimeDateEdit;
                _ptrDlgPageCalcoloSal.dtEDDataCertPaga.Text = "";
                _ptrDlgPageCalcoloSal.btnAvviaCalcoloSal.IsEnabled = true;
            }
            else
            {
                DXMessageBox.Show("Non è possibile calcolare il S.a.l. \n in quanto NON sono state contabilizzate le voci dei Libretti/Liste !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }
        public void
        AggiornaDialogoRiCalcoloSal()
        {
            int nTotSal, nPrimoSal=1;
            TsCsDate _date = new TsCsDate();
            _date.Set(_ptrLavoro.PtrFileCreg.DataUltimaRegistrazioneContabilita());

            // Start, confirm and skip are disabled until a registration date is found. Confirm and
            // skip are enabled only by RicalcolaSal.
            _ptrDlgPageRicalcoloSal.btnAvviaRiCalcoloSal.IsEnabled = false;
            _ptrDlgPageRicalcoloSal.btnConfermaCalcoloSal.IsEnabled = false;
            _ptrDlgPageRicalcoloSal.btnSaltaCalcoloSal.IsEnabled = false;

            if (!_date.IsEmpty())
            {
                nTotSal = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal();
                _ptrDlgPageRicalcoloSal.txtBlkNTotSal.Text = nTotSal.ToString();
                _ptrDlgPageRicalcoloSal.txtBlkDataUSal.Text = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimoSal().ToStringa;
                //Imposto il range di selezione del S.a.l da ricalcolare
                _ptrDlgPageRicalcoloSal.spnEDNSalRicalco.Value = nTotSal;
                _ptrDlgPageRicalcoloSal.spnEDNSalRicalco.MinValue = nPrimoSal;
                _ptrDlgPageRicalcoloSal.spnEDNSalRicalco.MaxValue = nTotSal; 

                //Ripulisco la maschera di visualizzazione del registro di stampa;
                _ptrDlgPageRicalcoloSal.grdCtrlImportiSal.ItemsSource = null;
                _ptrDlgPageRicalcoloSal.txtEDImpoCertPaga.Text = "0,0";
                _ptrDlgPageRicalcoloSal.dtEDDataEmissioneSal.Text = "";
                _ptrDlgPageRicalcoloSal.dtEDDataCertPaga.Text = "";
                _ptrDlgPageRicalcoloSal.btnAvviaRiCalcoloSal.IsEnabled = true;
            }
            else
            {
                DXMessageBox.Show("Non è possibile calcolare il S.a.l. \n in quanto NON sono state contabilizzate le voci dei Libretti/Liste !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                // Without accounting registrations the spin range collapses to 0..0, and the start
                // button stays disabled.
                _ptrDlgPageRicalcoloSal.txtBlkNTotSal.Text = "0";
                _ptrDlgPageRicalcoloSal.spnEDNSalRicalco.Value = 0;
                _ptrDlgPageRicalcoloSal.spnEDNSalRicalco.MinValue = 0;
                _ptrDlgPageRicalcoloSal.spnEDNSalRicalco.MaxValue = 0;
            }
        }
        //--------------------------------------------------------------------
        // Avvio il calcolo del S.A.L.
        //--------------------------------------------------------------------
        public void AvviaCalcoloSal()
        {
            // Only the text of the date editor is checked; an empty text stops the calculation
            // with a warning.
            if (!string.IsNullOrEmpty(_ptrDlgPageCalcoloSal.dtEditDataSal.Text))
            {
                // The shared vector is zeroed first so CalcolaSal fills fresh rows. CalcolaSal
                // returns the certificate amount shown in the text box.
                _vectDisplayCalcoloSal.MakeZero();
                TsCsDate _date = new TsCsDate();
                _date.Set(_ptrDlgPageCalcoloSal.dtEditDataSal.DateTime);

                // The SAL number is parsed back from the text block set by
                // AggiornaDialogoCalcoloSal. The last-SAL flag comes from the check box, whose
                // IsChecked.Value needs a non-null state.
                double dImpoRitDaCert = _ptrLavoro.CalcolaSal(System.Convert.ToInt32(_ptrDlgPageCalcoloSal.txtBlockNumeroSal.Text), _ptrDlgPageCalcoloSal.chkBoxUSal.IsChecked.Value, _date, _vectDisplayCalcoloSal);
                _ptrDlgPageCalcoloSal.grdCtrlImportiSal.ItemsSource = _vectDisplayCalcoloSal.VettoreDisplayCalcoloSal;
                _ptrDlgPageCalcoloSal.grdCtrlImportiSal.RefreshData();
                _ptrDlgPageCalcoloSal.txtEDImpoCertPaga.Text = dImpoRitDaCert.ToString();
                // Confirm becomes available only now, so MemorizzaDatiSal reads display rows that
                // this calculation has filled.
                _ptrDlgPageCalcoloSal.btnConfermaCalcoloSal.IsEnabled = true;
            }
            else
            {
                DXMessageBox.Show("Dovete definire la data del calcolo del S.a.l. !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }
        public void
        AvviaRiCalcoloSal()
        {
            _ptrDlgPageRicalcoloSal.spnEDNSalRicalco.IsEnabled = true;
            _ptrDlgPageRicalcoloSal.btnAvviaRiCalcoloSal.IsEnabled = true;
            //Ripulisco il vettore della visualizzazione dati Sal
            _vectDisplayCalcoloSal.MakeZero();

            // Captures the saved total as the upper bound of the walk. It is not re-read while
            // stepping, even though each save updates the stored total.
            _nTotaleSalRicalcolo = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal();
            // The walk starts from the SAL chosen in the spin editor; start and current are the
            // same at first.
            _nSalPartenzaRicalcolo = (int)_ptrDlgPageRicalcoloSal.spnEDNSalRicalco.Value;
            _nSalAttualeRicalcolo = _nSalPartenzaRicalcolo;

            // Saved SALs are loaded once here, and RicalcolaSal and MemorizzaDatiRicalcoloSal read
            // dates from this list for the rest of the walk.
            _vSalRicalcolo = new VettoreDatiSal();
            _vSalRicalcolo.PtrLavoro = _ptrLavoro;
            _vSalRicalcolo.CaricaSalDaFile();

            RicalcolaSal(_nSalAttualeRicalcolo);
        }
        private void 
        RicalcolaSal(int nSal) 
        {
            TsCsDate _date = new TsCsDate();
            // The SAL date comes from the saved SAL nSal. The emission and certificate dates below
            // are read through _nSalAttualeRicalcolo, which both callers set equal to nSal.
            _date.Set(_vSalRicalcolo.VettoreSal[nSal].DataSal);
            // Reuses the shared display vector without zeroing it here; AvviaRiCalcoloSal zeroes
            // it once at the start of the walk.
            double dImpoRitDaCert = _ptrLavoro.CalcolaSal(nSal, _ptrDlgPageRicalcoloSal.chkBoxUltimoSal.IsChecked.Value, _date, _vectDisplayCalcoloSal);
            _ptrDlgPageRicalcoloSal.grdCtrlImportiSal.ItemsSource = _vectDisplayCalcoloSal.VettoreDisplayCalcoloSal;
            _ptrDlgPageRicalcoloSal.grdCtrlImportiSal.RefreshData();
            _ptrDlgPageRicalcoloSal.txtEDImpoCertPaga.Text = dImpoRitDaCert.ToString();
            _ptrDlgPageRicalcoloSal.dtEDDataEmissioneSal.DateTime = _vSalRicalcolo.VettoreSal[_nSalAttualeRicalcolo].DataEmissioneSal.ToDateTime;
            _ptrDlgPageRicalcoloSal.dtEDDataCertPaga.DateTime = _vSalRicalcolo.VettoreSal[_nSalAttualeRicalcolo].DataCertificato.ToDateTimeNew;
            _ptrDlgPageRicalcoloSal.btnConfermaCalcoloSal.IsEnabled = true;
            _ptrDlgPageRicalcoloSal.btnSaltaCalcoloSal.IsEnabled = true;

        }
        public void
        SaltaSalRicalcolato()
        {
            // Moves the cursor to the next SAL. Example: total 5, start 3 computes 3, 4 and 5,
            // then reaches 6 and stops with the message.
            _nSalAttualeRicalcolo++;
            if (_nSalAttualeRicalcolo > _nTotaleSalRicalcolo)
            {
                _ptrDlgPageRicalcoloSal.btnConfermaCalcoloSal.IsEnabled = false;
                _ptrDlgPageRicalcoloSal.btnSaltaCalcoloSal.IsEnabled = false;
                DXMessageBox.Show("Non vi sono altri S.A.L. da ricalcolare !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            }
            else
            {
                // The spin editor is kept in step with the cursor, because
                // MemorizzaDatiRicalcoloSal takes the SAL number from its value.
                _ptrDlgPageRicalcoloSal.spnEDNSalRicalco.Value =_nSalAttualeRicalcolo;
                RicalcolaSal(_nSalAttualeRicalcolo);
            }
        }
        //--------------------------------------------------------------------
        // Memorizzo il nuovo S.A.L.
        //--------------------------------------------------------------------
        public void MemorizzaDatiSal()
        {
            DatiSal _newDatiSal = new DatiSal();
            // The number and certificate amount are parsed from the page's text, so the amount
            // text must be a number in the current culture's format.
            _newDatiSal.NumeroSal = System.Convert.ToInt32(_ptrDlgPageCalcoloSal.txtBlockNumeroSal.Text);
            _newDatiSal.ImportoCertificato =System.Convert.ToDouble(_ptrDlgPageCalcoloSal.txtEDImpoCertPaga.Text);
            // Rows 13 and 15 of the display vector, column Importo2, are stored as gross and net
            // SAL amounts. These fixed positions depend on the row layout CalcolaSal produces.
            _newDatiSal.ImportoLordoSal = _ptrDlgPageCalcoloSal.PtrGstDlgCalcoloSal.VettoreDisplayCalcoloSal.VettoreDisplayCalcoloSal[13].Importo2;
            _newDatiSal.ImportoNettoSal = _ptrDlgPageCalcoloSal.PtrGstDlgCalcoloSal.VettoreDisplayCalcoloSal.VettoreDisplayCalcoloSal[15].Importo2;
            _newDatiSal.DataSal.Set(_ptrDlgPageCalcoloSal.dtEditDataSal.DateTime);
            _newDatiSal.DataEmissioneSal.Set(_ptrDlgPageCalcoloSal.dtEDDataEmissioneSal.DateTime);
            // The certificate date is set only when its editor has text; otherwise DataCertificato
            // keeps its default.
            if (!string.IsNullOrEmpty(_ptrDlgPageCalcoloSal.dtEDDataCertPaga.Text))
            {
                _newDatiSal.DataCertificato.Set(_ptrDlgPageCalcoloSal.dtEDDataCertPaga.DateTime);
            }
            string sProDettaglioAccessori = "", sProDettaglioSicurezza = "", sProDettaglilavorazioni = "";
            // CreaStringhePerFile fills the three detail strings through ref, and RegistraDatiSal
            // writes them under the SAL number.
            _newDatiSal.CreaStringhePerFile(ref sProDettaglilavorazioni, ref sProDettaglioAccessori, ref sProDettaglioSicurezza);
            _ptrLavoro.PtrFileDatiGeneraliLavoro.RegistraDatiSal(_newDatiSal.NumeroSal, sProDettaglilavorazioni, sProDettaglioAccessori, sProDettaglioSicurezza);
            //Vado ad aggiornare il numero totale dei S.A.L e quindi imposto il nuovo S.A.L quale ultimo
            _ptrLavoro.PtrFileDatiGeneraliLavoro.AggiornaNumeroTotaleSal(_newDatiSal.NumeroSal);
            DXMessageBox.Show("I dati del S.A.L. n. " + _newDatiSal.NumeroSal.ToString() + " sono stati memorizzati !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        }
        public void MemorizzaDatiRicalcoloSal()
        {
            DatiSal _newDatiSal = new DatiSal();
            // The number comes from the spin editor, which SaltaSalRicalcolato keeps equal to the
            // cursor.
            _newDatiSal.NumeroSal = (int)_ptrDlgPageRicalcoloSal.spnEDNSalRicalco.Value;
            _newDatiSal.ImportoCertificato = System.Convert.ToDouble(_ptrDlgPageRicalcoloSal.txtEDImpoCertPaga.Text);
            _newDatiSal.ImportoLordoSal = _ptrDlgPageRicalcoloSal.PtrGstDlgCalcoloSal.VettoreDisplayCalcoloSal.VettoreDisplayCalcoloSal[13].Importo2;
            _newDatiSal.ImportoNettoSal = _ptrDlgPageRicalcoloSal.PtrGstDlgCalcoloSal.VettoreDisplayCalcoloSal.VettoreDisplayCalcoloSal[15].Importo2;
            // The SAL date is kept from the saved SAL. The emission and certificate dates come
            // from the page editors, so user edits replace the saved ones.
            _newDatiSal.DataSal.Set(_vSalRicalcolo.VettoreSal[_nSalAttualeRicalcolo].DataSal);
            _newDatiSal.DataEmissioneSal.Set(_ptrDlgPageRicalcoloSal.dtEDDataEmissioneSal.DateTime);
            if (!string.IsNullOrEmpty(_ptrDlgPageRicalcoloSal.dtEDDataCertPaga.Text))
            {
                _newDatiSal.DataCertificato.Set(_ptrDlgPageRicalcoloSal.dtEDDataCertPaga.DateTime);
            }
            string sProDettaglilavorazioni = "", sProDettaglioAccessori = "", sProDettaglioSicurezza = "";
            _newDatiSal.CreaStringhePerFile(ref sProDettaglilavorazioni, ref sProDettaglioAccessori, ref sProDettaglioSicurezza);
            _ptrLavoro.PtrFileDatiGeneraliLavoro.RegistraDatiSal(_newDatiSal.NumeroSal, sProDettaglilavorazioni, sProDettaglioAccessori, sProDettaglioSicurezza);
            //Vado ad aggiornare il numero totale dei S.A.L e quindi imposto il nuovo S.A.L quale ultimo
            _ptrLavoro.PtrFileDatiGeneraliLavoro.AggiornaNumeroTotaleSal(_newDatiSal.NumeroSal);
            DXMessageBox.Show("I dati del S.A.L. n. " + _newDatiSal.NumeroSal.ToString() + " sono stati memorizzati !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            //Vado a passare al S.A.L successivo
            SaltaSalRicalcolato();
        }
        //--------------------------------------------------------------------
        // Metodo di de-allocazione dei vettori
        //--------------------------------------------------------------------
        public void DisposeDati() 
        {
            // Navigating every frame to null removes the pages. Clearing the fields afterwards
            // means the refresh methods need LoadPagine again before they can run.
            _ptrDlgWinCreazioneRCCalcoloSAL.frameContabilizzaVoci.Navigate(null);
            _ptrDlgWinCreazioneRCCalcoloSAL.frameDeContabilizzaVoci.Navigate(null);
            _ptrDlgWinCreazioneRCCalcoloSAL.frameSalProvvisorio.Navigate(null);
            _ptrDlgWinCreazioneRCCalcoloSAL.frameCalcoloSal.Navigate(null);
            _ptrDlgWinCreazioneRCCalcoloSAL.frameRicalcoloSal.Navigate(null);
            _ptrDlgPageCreaRC = null;
            _ptrDlgPageDecontabVociRC = null;
            _ptrDlgPageSalProvvisori = null;
            _ptrDlgPageCalcoloSal = null;
            _ptrDlgPageRicalcoloSal = null;

            MainWindow.ForzaLiberaMemoria();
        }
    }
    #endregion
}
