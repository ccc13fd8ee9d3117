using ComWin2016.Calcoli.Gestione;
using DevExpress.Xpf.Core;

namespace ComWin2016.Calcoli.Libri
{
    /// <summary>
    /// Questa classe eredita una registrazione generica.
    /// Questa classe unisce l'insieme dei dati Dati Generali,
    /// le misure ed il prezzo di riferimento.
    /// </summary>
    internal class RegistrazioneGenerica
    {
        #region Membri privati di classe
        private Lavoro _ptrLav;
        private FilesComWin.DatiFileCreg _dtgReg;
        private ElencoMisureRegistrazione _eMisReg;
        private ElencoPrezzi.PrezzoArticolo _przArt;
        private ImportoVoce _iVoce;
        private TipoLibro _tLibro;
        #endregion

        #region Proprietà ReadOnly di classe
        /// <summary>
        /// Puntatore al Lavoro gestito.
        /// </summary>
        protected Lavoro PtrLavoro
        {
            get
            {
                return _ptrLav;
            }//get
        }

        /// <summary>
        /// Ritorna il puntatore al prezzo associato ad una
        /// voce di Comp.Meto.
        /// </summary>
        protected ElencoPrezzi.PrezzoArticolo PtrPrezzoArticolo
        {
            get
            {
                return _przArt;
            }//get
        }
        /// <summary>
        /// Definisce il tipo di libretto della registrazione.
        /// </summary>
        protected TipoLibro TipoLibretto
        {
            get
            {
                return _tLibro;
            }//get
            set
            {
                _tLibro = value;
            }//set
        }//TipoLibretto

        /// <summary>
        /// Definisce l'istanza della struttura DatiFileCreg
        /// associata a questa registrazione.
        /// </summary>
        public FilesComWin.DatiFileCreg PtrDatiGenRegistrazione
        {
            get
            {
                return _dtgReg;
            }//get
        }
        /// <summary>
        /// Ritorna il puntatore all'elenco misure di questa registrazione.
        /// </summary>
        public ElencoMisureRegistrazione PtrElencoMisureRegistrazione
        {
            get
            {
                return _eMisReg;
            }//get
        }
        /// <summary>
        /// Ritorna il puntatore all'importo totale di questa registrazione.
        /// </summary>
        public ImportoVoce ImportoTotaleVoce
        {
            get
            {
                return _iVoce;
            }//get
        }
        #endregion

        #region Costruttore di classe
        /// <summary>
        /// Costruttore di classe utilizzato per inizializzare
        /// la registrazione. (Imposta il Lavoro ed alloca la struttura
        /// interna.)
        /// </summary>
        /// <param name="ptr">Puntatore al Lavoro gestito</param>
        public RegistrazioneGenerica(Lavoro ptr)
        {
            // Init only nulls the fields and Alloca then creates them, so this order is required.
            // Without Alloca, the writes to _eMisReg and _przArt below would throw. A null ptr
            // throws at the line that reads its TipoCalcoloManoOperaScorporata.
            this.Init();
            this.Alloca();
            this._ptrLav = ptr;
            // The measurement list gets the same Lavoro so that its load and save calls reach the
            // same job files.
            this._eMisReg.PtrLavoro = ptr;
            this._przArt.TipoCalcoloMOperaScorporata = ptr.TipoCalcoloManoOperaScorporata;
            // This must run after _ptrLav is set, because it reads through PtrLavoro. It gives the
            // total amount the same number of decimals as the job's accounting price column.
            this.ImportoTotaleVoce.CifreDecimaliValuta =
                this.PtrLavoro.DecimaliValutaColonnaPrezziContabilita;
        }//RegistrazioneGenerica
        #endregion

        #region Metodi privati di classe
        /// <summary>
        /// Inizializza tutti i membri di classe.
        /// </summary>
        private void Init()
        {
            this._ptrLav = null;
            this._dtgReg = null;
            this._eMisReg = null;
            this._iVoce = null;
            this._przArt = null;
            // Every entry starts with no book type. Derived classes are expected to set
            // TipoLibretto.
            this.TipoLibretto = TipoLibro.nessunLibro;
        }//Init
        /// <summary>
        /// Alloca tutta la struttura interna.
        /// </summary>
        private void Alloca()
        {
            this._dtgReg = new FilesComWin.DatiFileCreg();
            this._eMisReg = new ElencoMisureRegistrazione();
            this._przArt = new ElencoPrezzi.PrezzoArticolo(0);
            this._iVoce = new ImportoVoce();
        }//Alloca
        #endregion

        #region Metodi pubblici di classe

        #region Metodo CaricaRegistrazione virtual
        /// <summary>
        /// Analizza l'ultimo record di creg, cercando il tipo libro
        /// e la relativa registrazione.
        /// </summary>
        /// <param name="dtQryReg">Indica i dati da cercare</param>
        /// <returns>true se il record esiste,false altrimenti</returns>
        public virtual bool CaricaRegistrazione(GestoreDialoghi.Libri.DatiRicercaRegistrazione dtQryReg)
        {
            //Pulisco le misure
            this.PtrElencoMisureRegistrazione.ClearMisure();
            //A questo punto procedo alla ricerca del record e quindi del
            //tipoLibro/numeroRegistrazione.
            bool esito = this.PtrLavoro.PtrFileCreg.LeggiRecord(
                dtQryReg,
                this.PtrDatiGenRegistrazione);
            // Measurements are loaded only when the record was found, and they are keyed by the
            // NumeroRegistrazione just read. On a miss the list stays empty because it was cleared
            // above, so no rows from the previous entry remain.
            if (esito)
            {
                //Se il record esiste, carico le misure della registrazione
                this.PtrElencoMisureRegistrazione.CaricaMisure(
                    this.PtrDatiGenRegistrazione.NumeroRegistrazione);
            }//if
            return esito;
        }//CaricaRegistrazione
        #endregion

        #region Metodo CaricaRegistrazione virtual
        /// <summary>
        /// Carica i dati generali della registrazione dalla riga indicata.
        /// </summary>
        /// <param name="row">La riga da usare da cui caricare le DTG</param>
        public virtual void CaricaRegistrazione(System.Data.DataRow row)
        {
            //Pulisco le misure
            this.PtrElencoMisureRegistrazione.ClearMisure();
            // This overload fills only the general data from the row. The measurements are cleared
            // but not reloaded, so the list stays empty until RicaricaRegistrazione or
            // CaricaMisure is called.
            this.PtrLavoro.PtrFileCreg.LeggiRecordNOTransaction(this.PtrDatiGenRegistrazione, row);
            
        }//CaricaRegistrazione
        /// <summary>
        /// Carica solo le dtg
        /// </summary>
        /// <param name="row"></param>
        public virtual void CaricaRegistrazioneSoloDTG(System.Data.DataRow row)
        {
            // Unlike the overload above, this does not clear the measurements. Rows already in the
            // list are kept alongside the new general data.
            _ptrLav.PtrFileCreg.LeggiRecordNOTransaction(_dtgReg, row);
        }
        #endregion

        #region Metodo SetPrezzoArticolo
        /// <summary>
        /// Con CaricaRegistrazione è stata caricata una struttura dati
        /// FilesComWin.DatiFileCreg. Il prezzo associato a questo dato deve
        /// essere inizializzato perchè contenuto in un file di elenco prezzi.
        /// Imposta i dati di questo metodo come prezzo di riferimento per la
        /// registrazione gestita.
        /// Qualunque metodo di inizializzazione del prezzo dovrà
        /// appoggiarsi a questo metodo al fine di
        /// ottenere la stessa controllabilità del prezzo!
        /// </summary>
        public virtual void SetPrezzoArticolo(ElencoPrezzi.PrezzoArticolo ptr)
        {
            // The price is copied, not just referenced. Its figures are also written into the
            // general data, so the stored record carries the same price as PtrPrezzoArticolo.
            this.PtrPrezzoArticolo.Assign(ptr);
            this.PtrDatiGenRegistrazione.PrezzoVoce = ptr.PrezzoTotale;
            this.PtrDatiGenRegistrazione.PrezzoSicurezza = ptr.PrezzoSicurezza;
            this.PtrDatiGenRegistrazione.PrezzoManoOpera = ptr.PrezzoManoOpera;
            this.PtrDatiGenRegistrazione.PercentualeManoOpera = ptr.PercentualeManoOpera;
        }//SetPrezzoArticolo
        #endregion

        #region Metodo CalcolaImportoTotaleRegistrazione virtual
        /// <summary>
        /// Calcola l'importo in valuta previsto dalla registrazione.
        /// </summary>
        public virtual void CalcolaImportoTotaleRegistrazione() { }
        #endregion

        #region Metodo CalcolaImportoTotaleRegistrazioneFile virtual
        /// <summary>
        /// Calcola l'importo in valuta previsto dalla registrazione
        /// aggiorna il file creg!
        /// </summary>
        public virtual void CalcolaImportoTotaleRegistrazioneFile() { }
        #endregion

        #region Metodo QuantitaTotale virtual
        /// <summary>
        /// Dopo aver calcolato le misure, permette di conoscere la
        /// quantità totale della registrazione gestita.
        /// </summary>
        /// <returns>Quantità totale di una voce, 0 se non calcolata</returns>
        public virtual double QuantitaTotale()
        {
            // The base class has no measurement rule, so it always reports 0. Derived classes
            // override this after computing their measurements.
            return 0.0;
        }//QuantitaTotale
        #endregion

        #region Metodo RicaricaRegistrazione
        /// <summary>
        /// Ricarica dal file le misure della registrazione.
        /// </summary>
        public virtual void RicaricaRegistrazione()
        {
            // This rereads the rows for the NumeroRegistrazione currently held. If that number was
            // zeroed, for example after EliminaRegistrazione, it reloads for number zero.
            this.PtrElencoMisureRegistrazione.CaricaMisure(
                this.PtrDatiGenRegistrazione.NumeroRegistrazione);
        }//RicaricaRegistrazione
        #endregion

        #region Metodo CongelaRegistrazione virtual
        /// <summary>
        /// Congela la registrazione caricata.
        /// </summary>
        /// <param name="flag">true per congelare,false altrimenti</param>
        public virtual void CongelaRegistrazione(bool flag)
        {
            // This sets the flag in memory only. Nothing is written to file here.
            this.PtrDatiGenRegistrazione.VoceCongelata = flag;
        }//CongelaRegistrazione
        #endregion

        #region Metodo EliminaRegistrazione virtual
        /// <summary>
        /// Elimina la registrazione caricata.
        /// </summary>
        public virtual void EliminaRegistrazione()
        {
            string cmdSql;

            //Creg
            cmdSql = this.PtrLavoro.PtrFileCreg.StringaQueryEliminaRegistrazione(this.PtrDatiGenRegistrazione);
            // The main record is deleted first, then the measurement rows in Cdes, then the
            // attachments. Each is a separate call with no shared transaction, so a
            // failure midway can leave the later parts in place.
            this.PtrLavoro.PtrFileCreg.Delete(cmdSql);
            //Cdes
            cmdSql = this.PtrLavoro.PtrFileCdes.StringaQueryEliminaRegistrazione(this.PtrDatiGenRegistrazione);
            this.PtrLavoro.PtrFileCdes.Delete(cmdSql);
            // gli allegati collegati alla registrazione
            cmdSql=this.PtrLavoro.PtrFileAllegatiRegistrazione.StringaQueryEliminaAllegati(this.PtrDatiGenRegistrazione);
            this.PtrLavoro.PtrFileAllegatiRegistrazione.Delete(cmdSql);

            //Pulisco le strutture
            int tipoL = this.PtrDatiGenRegistrazione.TipoLibro;
            int numeroL = this.PtrDatiGenRegistrazione.NumeroLibro;
            this.PtrDatiGenRegistrazione.MakeZero();
            this.PtrElencoMisureRegistrazione.ClearMisure();
            this.PtrDatiGenRegistrazione.TipoLibro = tipoL;
            this.PtrDatiGenRegistrazione.NumeroLibro = numeroL;
        }//EliminaRegistrazione
        #endregion

        #region Metodo SalvaRegistrazione virtual
        /// <summary>
        /// Salva la registrazione.
        /// </summary>
        /// <returns>true se la registrazione viene salvata,
        /// false altrimenti</returns>
        public virtual bool SalvaRegistrazione()
        {
            // Only the measurement rows are saved here, under the current book type and entry
            // number. The general data and frozen flag are not written by this method. The return
            // value is whatever SalvaMisure reports.
            return this.PtrElencoMisureRegistrazione.SalvaMisure(
                this.PtrDatiGenRegistrazione.TipoLibro,
                this.PtrDatiGenRegistrazione.NumeroRegistrazione);
        }//SalvaRegistrazione
        #endregion

        #region Metodo IsExistsMisureRegistrazione
        /// <summary>
        /// Determina se esistono delle misure nella registrazione.
        /// </summary>
        /// <returns>true se esistono misure</returns>
        public bool IsExistsMisureRegistrazione()
        {
            return this.PtrElencoMisureRegistrazione.IsExistsMisure();
        }//IsExistsMisureRegistrazione
        #endregion

        #region ElencoMisureRegistrazione
        /// <summary>
        /// Elimina le righe selezionate dall'elenco misure
        /// </summary>
        /// <param name="rowsSelected">righe selezionate</param>
        public virtual void EliminaRigheMisure(ObservableCollectionCore<object> rowsSelected)
        {
            // The selected grid rows are passed through unchanged. Which ones are removed, and
            // what happens on an empty selection, is decided by ElencoMisureRegistrazione.
            this.PtrElencoMisureRegistrazione.EliminaRigheMisure(rowsSelected);
        }

        /// <summary>
        /// Aggiunge una nuova riga (commento") prima(o dopo+sopra) di quella selezionata
        /// </summary>
        /// <param name="rowsSelected"></param>
        /// <param name="rigaSopra"></param>
        public virtual void AggiungiNuovaRigaMisura(ObservableCollectionCore<object> rowsSelected, bool rigaSopra)
        {
            this.PtrElencoMisureRegistrazione.AggiungiNuovaRigaMisura(rowsSelected, rigaSopra);
        }
        /// <summary>
        /// This overload places the new row relative to a row index instead of a grid selection.
        /// </summary>
        public virtual void AggiungiNuovaRigaMisura(int rigaPartenza, bool rigaSopra)
        {
            this.PtrElencoMisureRegistrazione.AggiungiNuovaRigaMisura(rigaPartenza, rigaSopra);
        }

        /// <summary>
        /// Incolla le misure appena copiate passate sotto forma di lista a partenza dalla prima riga selezionata
        /// </summary>
        /// <param name="rowsSelected">righe selezionate</param>
        /// <param name="vectMisure">misure da incollare</param>
        /// <param name="append">se true aggiunge le misure dopo la riga peer riga</param>
        public virtual void IncollaMisureSelezionate(ObservableCollectionCore<object> rowsSelected, System.Collections.Generic.List<FilesComWin.DatiFileCdes> vectMisure, bool append)
        {
            // With append true, the copied rows are added after the selection instead of
            // overwriting from the first selected row.
            this.PtrElencoMisureRegistrazione.IncollaMisureSelezionate(rowsSelected, vectMisure,append);
        }

        /// <summary>
        /// Incolla le misure apartire da excel da cliupbopard passando per append
        /// </summary>
        /// <param name="rowsSelected">la prima riga selezioata</param>
        /// <param name="nCifreDec">le cifre decimali</param>
        /// <param name="append">se true somma le misure alle righe già presenti</param>
        public virtual void IncollaMisureDaExcel(ObservableCollectionCore<object> rowsSelected, int nCifreDec, bool append)
        {
            // The measurements come from the clipboard and are rounded to nCifreDec decimals. With
            // append true, they are added to the existing rows instead of replacing them.
            this.PtrElencoMisureRegistrazione.IncollaMisureDaExcel(rowsSelected, nCifreDec, append);
        }
        #endregion
        #endregion
    }//RegistrazioneGenerica
}//Libri
