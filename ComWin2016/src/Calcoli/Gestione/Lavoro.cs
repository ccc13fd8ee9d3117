using System;
using System.Collections.Generic;
using ComWin2016.Calcoli.Database;
using ComWin2016.Calcoli.Libri;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Files.ABase;
using ComWin2016.GestoreDialoghi.Libri;
using ElreDex.Date;
using System.IO;
using System.Windows;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Dialoghi.Utility;

namespace ComWin2016.Calcoli.Gestione
{
    /// <summary>
    /// One public-works job. It holds the job's SQLite archive wrappers, the price store
    /// (Magazzino) and the list of books. The constructors allocate the objects, but no table is
    /// bound to a connection until AllocaLavoro runs.
    /// </summary>
    public class Lavoro : GestioneDatabase
    {
        /// <summary>
        ///  Gestione del lavoro come generalizzazione dei libri
        ///  inserita la classe database per utilizzarne le funzionalità
        /// </summary>

        #region Variabili di classe

        //Dati del nome
        private DatiCreazioneNuovoLavoro _dtCreaNewLavoro;
        //Magazzino
        private Magazzino _mgz;
        //Estensione della tabelle del database
        private string _extTabelleDB;

        #region Puntatori alle classi degli archivi sqlite

        //Dati generali del lavoro
        private FileDatiGeneraliLavoro _fDatiGeneraliLavoro;
        //Tabella delle ripartizioni
        private FileRipartizioni _fRipartizioni;
        //Archivio delle firme per le stampe
        private FileFirmeStampe _fFirmeStampe;
        //archivio sommeDisposizioneComputo
        private FileSommeDisposizione02 _fSommeDisposizCmp;
        //archivio delle sommeDisposizioneSAL
        private FileSommeDisposizione02 _fSommeDisposizRcl;
        //Classe misure registrazione
        private FileCdes _fCdes;
        //Classe delle registrazioni inserite
        private FileCreg _fCreg;
        //Elenco degli allegati alle registrazioni
        private FileAllegatiRegistrazione _fAllegaReg;
        //Classe degli incarichi (solo utilzzate per moduli)
        private FileElencoIncarichi _fElencoIncarichi;
        //Classe dei subbappalti (solo utilzzate per moduli)
        private FileElencoSubappalti _fElencoSubappalti;
        //classe dei dati per la verbalizzazione dei nuovi prezzi
        private FileDatiVerbaliNewPrezzi _fDatiVerbaliNewPrezzi;

        #endregion

        #region Puntatori ai vari libri

        //Definisce la collezione dei libri con il relativo tipo
        private List<LibroGenerico> _vectLibri;

        #endregion

        //Dati generali lavoro
        private int _colPrzComputo;                 //Colonna dei prezzi del Computo
        private string _sColPrzComputo;             //Sigla della colonna Prezzi Computo
        private int _dColPrzComputo;                //Decimali usati nei prezzi della colonna computo
        private int _colPrzContab;                  //Colonna dei prezzi delle contabilità
        private string _sColPrzContab;              //Sigla della colonna Prezzi Contabilità
        private int _dColPrzContab;                 //Decimali usati nei prezzi della colonna contabilità
        private bool _uRipa;						//flag di utilizzo ripartizioni
        private int _nLivRipa;						//numero di livelli delle ripartizioni
        private int _tSicu;							//Tipo di sicurezza utilizzata
        private bool _sOneriSicu;					//Flag di somma decimali incidenza sicurezza
        private bool _auRibAstaMOpe;				//Flag di applicarei aumenti/ribassi asta sulla mano d'opera
        private bool _auRibAstaMOpeScorporata;		//Aumento ribasso asta sulla mano d'opera scorporata
        private bool _mOperaComeLM;					//Mano d'opera tenatto conto nel L.M.
        private bool _contPrzUnit;					//flag di contabilità prezzi unitari
        private int _tipoCalcoloManoOperaScorporata;//flag di calcolo della mano d'opera scorporata
        private int _nProgrAllegatoComputo;         //Progressivo univoco del lavoro utilizzato per il codice interno degli aletati
                                                    //Se un allegato viene incollato in lavaoro diverso ricalcola il codice interno
        private int _nProgrAllegatoContabilita;     //Progressivo di allego per la contabilità
        #endregion

        #region Metodi di classe

        #region Proprietà

        /// <summary>
        /// Definisce i dati per la creazione del  lavoro selezionato
        /// </summary>
        internal DatiCreazioneNuovoLavoro DatiPathLavoro
        {
            get
            {
                return _dtCreaNewLavoro;
            }
            set
            {
                // The setter stores a new DatiCreazioneNuovoLavoro built from the value passed in,
                // not the caller's reference. Changing the caller's object afterwards does not
                // affect this job, and the value is built even when null is assigned.
                _dtCreaNewLavoro = new DatiCreazioneNuovoLavoro(value);
            }
        }
        /// <summary>
        /// Restituisce il nome del lavaoro
        /// </summary>
        internal string NomeLavoro
        {
            // DatiPathLavoro is null until it is assigned, so reading this before then throws
            // NullReferenceException.
            get { return DatiPathLavoro.NomeLavoro; }
        }
        /// <summary>
        /// Restituisce il ptr al magazzino
        /// </summary>
        internal Magazzino PtrMagazzino
        {
            get { return _mgz; }
        }
        /// <summary>
        /// Indica l'estensione aggiunta al nome della tabella standard dei vari database
        /// </summary>
        internal string EstensioneTabelleDB
        {
            get { return _extTabelleDB; }
            set { _extTabelleDB = value; }
        }
        /// <summary>
        /// Restituisce il puntatore al lavoro
        /// </summary>
        internal Lavoro PtrLavoro
        {
            // Returns the instance itself. PtrLavoroAttuale is set from it in both constructors.
            get { return this; }
        }
        /// <summary>
        /// Restituisce il nome del lavoro Completo
        /// </summary>
        internal string NomeLavoroCompleto
        {
            get { return PtrLavoro.DatiPathLavoro.NomeLavoroCompleto; }
        }

        #region Proprietà collegate agli archivi dbf

        /// <summary>
        /// Restituisce il puntatore al file dei Dati Generali del Lavoro
        /// </summary>
        internal FileDatiGeneraliLavoro PtrFileDatiGeneraliLavoro
        {
            get { return _fDatiGeneraliLavoro; }
        }
        /// <summary>
        /// Restituisce il puntatore al file delle Ripartizioni
        /// </summary>
        internal FileRipartizioni PtrFileRipartizioni
        {
            get { return _fRipartizioni; }
        }
        /// <summary>
        /// Restituisce il puntatore al file delle Firme delle stampe
        /// </summary>
        internal FileFirmeStampe PtrFileFirmeStampe
        {
            get { return _fFirmeStampe; }
        }
        /// <summary>
        /// Restituisce il puntatore al file delle sommeDispoVariabili Computo
        /// </summary>
        internal FileSommeDisposizione02 PtrFileSommeDisposizioneComputo
        {
            get { return _fSommeDisposizCmp; }
        }
        /// <summary>
        /// Restituisce il puntatore al file delle sommeDispoVariabili 1a pagina Computo
        /// </summary>
        internal FileSommeDisposizione02 PtrFileSommeDisposizioneRcl
        {
            get { return _fSommeDisposizRcl; }
        }
        /// <summary>
        /// Restituisce il puntatore al file delle Misure registrazioni
        /// </summary>
        internal FileCdes PtrFileCdes
        {
            get { return _fCdes; }
        }
        /// <summary>
        /// Restituisce il puntatore al file delle registrazioni
        /// </summary>
        internal FileCreg PtrFileCreg
        {
            get { return _fCreg; }
        }
        /// <summary>
        /// Restituisce il puntatore al file Allegati Registrazioni
        /// </summary>
        internal FileAllegatiRegistrazione PtrFileAllegatiRegistrazione
        {
            get { return _fAllegaReg; }
        }
        /// <summary>
        /// Restituisce il puntatore al file EleencoIncarichi
        /// </summary>
        internal FileElencoIncarichi PtrFileElencoIncarichi
        {
            get { return _fElencoIncarichi; }
        }
        /// <summary>
        /// Restituisce il puntatore al file ElencoSubappalti
        /// </summary>
        internal FileElencoSubappalti PtrFileElencoSubappalti
        {
            get { return _fElencoSubappalti; }
        }
        /// <summary>
        /// Restituisce il puntatore al file delle dati Verbali nuovi prezzi
        /// </summary>
        internal FileDatiVerbaliNewPrezzi PtrFileDatiVerbaliNewPrezzi
        {
            get { return _fDatiVerbaliNewPrezzi; }
        }
        #endregion

        #region Proprietà del preziario

        /// <summary>
        /// Restituisce la suddivisione numerica o da stringa
        /// </summary>
        internal bool SuddivisioniNumeriche
        {
            get { return PtrMagazzino.SuddivisioniNumeriche; }
        }
        #endregion

        /// <summary>
        /// Restituisce il puntatore alla collezione dei libri come generalizzazione
        /// </summary>
        internal List<LibroGenerico> ElencoLibri
        {
            get { return _vectLibri; }
        }
        internal int ColonnaPrezziComputoMetrico
        {
            get { return _colPrzComputo; }
            set { _colPrzComputo = value; }
        }
        internal string SiglaValutaColonnaPrezziComputoMetrico
        {
            get { return _sColPrzComputo; }
            set { _sColPrzComputo = value; }
        }
        internal int DecimaliValutaColonnaPrezziComputoMetrico
        {
            get { return _dColPrzComputo; }
            set { _dColPrzComputo = value; }
        }
        internal int ColonnaPrezziContabilita
        {
            get { return _colPrzContab; }
            set { _colPrzContab = value; }
        }
        internal string SiglaValutaColonnaPrezziContabilita
        {
            get { return _sColPrzContab; }
            set { _sColPrzContab = value; }
        }
        internal int DecimaliValutaColonnaPrezziContabilita
        {
            get { return _dColPrzContab; }
            set { _dColPrzContab = value; }
        }
        internal bool UtilizzoRipartizioni
        {
            get { return _uRipa; }
            set { _uRipa = value; }
        }
        internal int NumeroLivelliRipartizioni
        {
            get { return _nLivRipa; }
            set { _nLivRipa = value; }
        }
        internal int TipoSicurezza
        {
            get { return _tSicu; }
            set { _tSicu = value; }
        }
        internal bool SommaOneriSicurezza
        {
            get { return _sOneriSicu; }
            set { _sOneriSicu = value; }
        }
        internal bool AumentoRibassoAstaMOpera
        {
            get { return _auRibAstaMOpe; }
            set { _auRibAstaMOpe = value; }
        }
        internal bool AumentoRibassoAstaMOperaScorporata
        {
            get { return _auRibAstaMOpeScorporata; }
            set { _auRibAstaMOpeScorporata = value; }
        }
        internal bool ManoOperaComeLibrettoMisure
        {
            get { return _mOperaComeLM; }
            set { _mOperaComeLM = value; }
        }
        internal int TipoCalcoloManoOperaScorporata
        {
            get { return _tipoCalcoloManoOperaScorporata; }
            set { _tipoCalcoloManoOperaScorporata = value; }
        }
        internal bool ContabilitaAPrezziUnitari
        {
            get { return _contPrzUnit; }
            set { _contPrzUnit = value; }
        }
        /// <summary>
        /// Gestione del progressivo di allegato registrazione
        /// </summary>
        internal int NumeroProgressivoAllegatoComputo
        {
            get { return _nProgrAllegatoComputo; }
            set { _nProgrAllegatoComputo = value; }
        }
        internal int NumeroProgressivoAllegatoContabilita
        {
            get { return _nProgrAllegatoContabilita; }
            set { _nProgrAllegatoContabilita = value; }
        }
        #endregion

        #region Costruttori e Distruttori
        /// <summary>
        /// Inizlizzazione del lavoro
        /// </summary>
        internal Lavoro()
        {
            // The order matters. Init resets EstensioneTabelleDB to empty, Alloca passes that
            // extension to the archive constructors, and AllocaLibri hands this job to each book.
            // Calling Alloca before Init would build the archives with a null extension.
            Init();
            Alloca();
            AllocaLibri();
            this.PtrLavoroAttuale = this.PtrLavoro;
        }
        /// <summary>
        /// Inizlizzazione del lavoro con estensione del database
        /// utilizzato per moduli e perizie
        /// </summary>
        public Lavoro(string extTabDB)
        {
            // The extension must be set after Init, which clears it, and before Alloca, which
            // builds the table names from it.
            Init();
            this.EstensioneTabelleDB = extTabDB;
            Alloca();
            AllocaLibri();
            this.PtrLavoroAttuale = this.PtrLavoro;
        }
        /// <summary>
        /// Inizializza
        /// </summary>
        private void Init()
        {
            // The base tables use an empty extension. Perizia and origin tables get a suffix later
            // through RiassegnaEstensioneTabelle.
            EstensioneTabelleDB = "";

            _dtCreaNewLavoro = null;
            _mgz = null;

            _fDatiGeneraliLavoro = null;
            _fRipartizioni = null;
            _fFirmeStampe = null;
            _fSommeDisposizCmp = null;
            _fSommeDisposizRcl = null;
            _fCdes = null;
            _fElencoSubappalti = null;
            _fDatiVerbaliNewPrezzi = null;
            _vectLibri = null;
            ColonnaPrezziComputoMetrico = 0;
            SiglaValutaColonnaPrezziComputoMetrico = "";
            DecimaliValutaColonnaPrezziComputoMetrico = 0;
            ColonnaPrezziContabilita = 0;
            SiglaValutaColonnaPrezziContabilita = "";
            DecimaliValutaColonnaPrezziContabilita = 0;
            UtilizzoRipartizioni = false;
            NumeroLivelliRipartizioni = 0;
            TipoSicurezza = 0;
            SommaOneriSicurezza = false;
            AumentoRibassoAstaMOpera = false;
            AumentoRibassoAstaMOperaScorporata = false;
            ManoOperaComeLibrettoMisure = false;
            ContabilitaAPrezziUnitari = false;
            // The calculation type for separated labour starts at 1, not 0.
            // CaricaDatiGeneraliLavoro then replaces it with the stored value.
            TipoCalcoloManoOperaScorporata = 1;
            NumeroProgressivoAllegatoComputo = 0;
            NumeroProgressivoAllegatoContabilita = 0;
        }
        /// <summary>
        /// Allocazione degli archivi e dei magazzini
        /// </summary>
        private void Alloca()
        {
            // Only some archives take the table extension: general data, both sums-at-disposal
            // files, CDES, CREG and registration attachments. The others always use their standard
            // table names.
            _mgz = new Magazzino(0);
            _fDatiGeneraliLavoro = new FileDatiGeneraliLavoro(EstensioneTabelleDB);
            _fRipartizioni = new FileRipartizioni();
            _fFirmeStampe = new FileFirmeStampe();
            // The same class serves two tables. Selector 1 is the sums at disposal of the
            // estimate, selector 2 those of the first page of the progress payment.
            _fSommeDisposizCmp = new FileSommeDisposizione02(1, EstensioneTabelleDB);
            _fSommeDisposizRcl = new FileSommeDisposizione02(2, EstensioneTabelleDB);
            _fCdes = new FileCdes(EstensioneTabelleDB);
            _fCreg = new FileCreg(EstensioneTabelleDB);
            _fAllegaReg = new FileAllegatiRegistrazione(EstensioneTabelleDB);
            _fElencoIncarichi = new FileElencoIncarichi();
            _fElencoSubappalti = new FileElencoSubappalti();
            _fDatiVerbaliNewPrezzi = new FileDatiVerbaliNewPrezzi();
        }
        /// <summary>
        /// Allocazione dei vari libri , Computo, LDM, manoopera ecc ecc
        /// </summary>
        private void AllocaLibri()
        {
            // The list order must follow the DefinizioneTipoLibro numbers.
            // AggiornaPrezziUnitariForzatoRegistrazioni, AggiornaAumentoRibassoAsta and
            // AggiornaSicurezza index _vectLibri by those numbers, and they treat index 0 as the
            // estimate book.
            _vectLibri = new List<LibroGenerico>();
            _vectLibri.Add(new LibroComputoMetrico(this));
            _vectLibri.Add(new LibroLibrettoMisure(this));
            _vectLibri.Add(new LibroManoOpera(this));
            _vectLibri.Add(new LibroMezziOpera(this));
            _vectLibri.Add(new LibroMateriali(this));
            _vectLibri.Add(new LibroFerri(this));
            _vectLibri.Add(new LibroFatture(this));
            _vectLibri.Add(new LibroMaterialiPieOpera(this));
            _vectLibri.Add(new LibroRiserveImpresa(this));
            _vectLibri.Add(new LibroOpereCorpo(this));
        }

        #endregion

        #region Allocazione database

        /// <summary>
        /// Definizione dei puntatori per i vari archivi utilizzati
        /// </summary>
        /// <param name="creaTabelleMancanti"></param>
        private void AllocaDataBase(bool creaTabelleMancanti)
        {
            // The path is plain concatenation with no separator added, so PathLavoro must already
            // end with one. For example "C:\Lavori\" + "Scuola" gives "C:\Lavori\Scuola".
            AllocaDataBaseLavoro(DatiPathLavoro.PathLavoro + DatiPathLavoro.NomeLavoro);
            //Allocazione del magazzino
            PtrMagazzino.PtrAllocaDBSQLite = PtrAllocaDB;
            PtrMagazzino.SettaPuntatoriConnessione();
            PtrMagazzino.VerificaEsistenzaTabelle();

            // Every job archive shares connection 0 of this allocator. Opening or closing that
            // connection affects all of them together.
            _fDatiGeneraliLavoro.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            _fRipartizioni.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            _fFirmeStampe.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrFileSommeDisposizioneComputo.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrFileSommeDisposizioneRcl.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrFileCdes.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrFileCreg.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrFileAllegatiRegistrazione.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrFileElencoIncarichi.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrFileElencoSubappalti.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrFileDatiVerbaliNewPrezzi.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            //Verifica l'esistenza delle tabelle di base
            if (creaTabelleMancanti)
            {
                // Tables are checked before the general data is read, so that reading does not run
                // against missing tables. When creaTabelleMancanti is false, the settings keep
                // their Init values until CaricaDatiGeneraliLavoro is called.
                VerificaEsistenzaTabelle();
                CaricaDatiGeneraliLavoro();
            }
        }
        /// <summary>
        /// Esegue la verifica di esistenza della tabelle collegate al lavoro
        /// </summary>
        private void VerificaEsistenzaTabelle()
        {
            // The database stays open across the whole sequence. Each archive builds its default
            // query, then is opened and closed in turn, and the database is closed only at the
            // end.
            OpenDataBase();
            //Dati generali dei vari lavori
            _fDatiGeneraliLavoro.QueryDefault();
            _fDatiGeneraliLavoro.Open();
            _fDatiGeneraliLavoro.Close();
            //Ripartizioni
            _fRipartizioni.QueryDefault();
            _fRipartizioni.Open();
            _fRipartizioni.Close();
            //Firme utilizzate nelle varie stampe
            _fFirmeStampe.QueryDefault();
            _fFirmeStampe.Open();
            _fFirmeStampe.Close();
            //Archivio sommeDisposComp (sulla 2.a)
            PtrFileSommeDisposizioneComputo.QueryDefault();
            PtrFileSommeDisposizioneComputo.Open();
            PtrFileSommeDisposizioneComputo.Close();
            //Archivio sommeDisposRclSAL (sulla 1.a)
            PtrFileSommeDisposizioneRcl.QueryDefault();
            PtrFileSommeDisposizioneRcl.Open();
            PtrFileSommeDisposizioneRcl.Close();
            //Archivio misure registrazioni
            PtrFileCdes.QueryDefault();
            PtrFileCdes.Open();
            PtrFileCdes.Close();
            //Archivio registrazioni
            PtrFileCreg.QueryDefault();
            PtrFileCreg.Open();
            PtrFileCreg.Close();
            //Archivio allegati registrazioni
            PtrFileAllegatiRegistrazione.QueryDefault();
            PtrFileAllegatiRegistrazione.Open();
            PtrFileAllegatiRegistrazione.Close();
            //Archivio incarichi
            PtrFileElencoIncarichi.QueryDefault();
            PtrFileElencoIncarichi.Open();
            PtrFileElencoIncarichi.Close();
            //Archivio subappalti
            PtrFileElencoSubappalti.QueryDefault();
            PtrFileElencoSubappalti.Open();
            PtrFileElencoSubappalti.Close();
            //Verbali nuovi prezzi
            PtrFileDatiVerbaliNewPrezzi.QueryDefault();
            PtrFileDatiVerbaliNewPrezzi.Open();
            PtrFileDatiVerbaliNewPrezzi.Close();
            // CloseDataBase goes through the store. It runs only if no step above throws.
            CloseDataBase();
        }
        /// <summary>
        /// Esegue l'allocazione del database e dei puntatori
        /// </summary>
        /// <param name="creaTabelleMancanti"></param>
        internal void AllocaLavoro(bool creaTabelleMancanti)
        {
            //Allocazione dei dati del database
            AllocaDataBase(creaTabelleMancanti);
        }
        /// <summary>
        /// Esegue la OpenDataBaese di base
        /// </summary>
        internal void OpenDataBase()
        {
            // Opening and closing the job database are delegated to the store, which holds the
            // same allocator.
            PtrMagazzino.OpenDataBase();
        }
        /// <summary>
        /// Esegue la CloseDataBase di base
        /// </summary>
        internal void CloseDataBase()
        {
            PtrMagazzino.CloseDataBase();
        }
        internal void VerifyOpen(int pos)
        {
            // pos selects a connection of the allocator. All archives in this class use position
            // 0.
            PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(pos).VerifyOpen();
        }
        internal void VerifyClose(int pos)
        {
            PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(pos).VerifyClose();
        }
        /// <summary>
        /// Esegue il caricamento dei dati Generali lavoro
        /// </summary>
        internal void CaricaDatiGeneraliLavoro()
        {
            //Caricamento dei dati generali
            ColonnaPrezziComputoMetrico = PtrFileDatiGeneraliLavoro.GetColonnaPrezziComputoMetrico();
            // The estimate and the accounting books can use different price columns. Each gets its
            // own currency code and decimal count below.
            ColonnaPrezziContabilita = PtrFileDatiGeneraliLavoro.GetColonnaPrezziContabilita();
            //Ricava le cifre decimali per le sigle
            PtrMagazzino.PtrFileNrd.RicavaSiglaDecimaliValuta(ColonnaPrezziComputoMetrico,out int dec, out string sig);
            SiglaValutaColonnaPrezziComputoMetrico = sig;
            DecimaliValutaColonnaPrezziComputoMetrico = dec;

            PtrMagazzino.PtrFileNrd.RicavaSiglaDecimaliValuta(ColonnaPrezziContabilita, out int decc, out string sigc);
            SiglaValutaColonnaPrezziContabilita = sigc;
            DecimaliValutaColonnaPrezziContabilita = decc;
            //Utilizzo ripartizioni
            UtilizzoRipartizioni = PtrFileDatiGeneraliLavoro.UtilizzoRipartizioni();
            NumeroLivelliRipartizioni = PtrFileDatiGeneraliLavoro.NumeroLivelliRipartizioni();
            //Sicurezza
            TipoSicurezza = PtrFileDatiGeneraliLavoro.GetDeterminazioneCostiSicurezza();
            SommaOneriSicurezza = PtrFileDatiGeneraliLavoro.GetSommaOneriSicurezza();
            //Manodopera
            AumentoRibassoAstaMOpera = PtrFileDatiGeneraliLavoro.GetAuRibSuManoOpera();
            AumentoRibassoAstaMOperaScorporata = PtrFileDatiGeneraliLavoro.GetAuRibAstaManoOperaScorporata(); ;
            TipoCalcoloManoOperaScorporata = PtrFileDatiGeneraliLavoro.GetTipoCalcoloManoOperaScorporata();
            // The store keeps its own copy of the separated-labour calculation type. It must be
            // updated whenever the job value changes, or prices computed by the store would use
            // the old type.
            _mgz.TipoCalcoloMOpera = this.TipoCalcoloManoOperaScorporata;
            ManoOperaComeLibrettoMisure = PtrFileDatiGeneraliLavoro.GetAuRibSuManoOpera();
            //Tipo di contabilità
            ContabilitaAPrezziUnitari = PtrFileDatiGeneraliLavoro.GetContabilitaPrezziUnitari();
            //Totale allegati Registrazioni
            CaricaNumeroTotaliAllegatiRegistrazioni();
        }
        /// <summary>
        /// Carica i numeri totali di allegati alle registrazioni
        /// </summary>
        internal void CaricaNumeroTotaliAllegatiRegistrazioni()
        {
            // These counters are only read here. Anything that adds an attachment must store the
            // new count before the next reload, or the number will be handed out again.
            NumeroProgressivoAllegatoComputo = PtrFileDatiGeneraliLavoro.GetNumeroAllegatiComputo();
            NumeroProgressivoAllegatoContabilita = PtrFileDatiGeneraliLavoro.GetNumeroAllegatiContabilita();
        }
        /// <summary>
        /// Ricava il punto corrispondente elementare da passare ad A.P.
        /// se ha modificato le classi e le suddivisioni
        /// </summary>
        /// <param name="clsLunga">codice della classe elementare</param>
        /// <param name="nSudd">codice della suddivisione(nSuddivisione o SuddNew)</param>
        /// <param name="vElementare">se è true il punto è già elementare non bisgona cercare il corrispondente</param>
        /// <returns></returns>
        internal void GetSuddivisioneTabellaAp(string clsLunga, int nSudd, bool vElementare, out string codSuddTabAP)
        {
            // When no access key is found, the result is an empty string rather than null.
            codSuddTabAP = "";
            string chiaveAccesso = PtrMagazzino.GetChiaveAccesso(clsLunga, nSudd, vElementare);
            if (chiaveAccesso.Length > 0)
            {
                DatiFileCategorieArticoli vu = new DatiFileCategorieArticoli();
                PtrMagazzino.PtrFileCategorieArticoli.CategoriaArticolo(chiaveAccesso, vu);
                codSuddTabAP = vu.CodiceElementoAP;
            }
        }
        /// <summary>
        /// Esegue la ricerca della tabella di arrotondamento Prezzi
        /// </summary>
        /// <param name="colonna"></param>
        /// <returns></returns>
        internal DatiFileArrotonda02 GetTabellaArrotondamentoPrezzi(int colonna)
        {
            return PtrMagazzino.GetTabellaArrotondamentoPrezzi(colonna);
        }
        #region Metodi di supporto

        /// <summary>
        /// True se è possibile eliminare l'articolo
        /// </summary>
        /// <param name="clsCorta"></param>
        /// <returns></returns>
        internal bool IsPossibileDeleteArticolo(string clsCorta)
        {
            return PtrFileCreg.IsPossibileDeleteArticolo(clsCorta);
        }
        /// <summary>
        /// Esegue lo spostamento il cambio della classe dell'articolo in esame
        /// nel lavoro corrente
        /// </summary>
        /// <param name="clsCorta">classe corta articolo in modifica</param>
        /// <param name="newClsCorta">classe corta da assegnare</param>
        /// <param name="flagAp"></param>
        internal void CambiaClasseArticolo(string clsCorta, string newClsCorta, bool flagAp)
        {
            PtrMagazzino.CambiaClasseArticolo(clsCorta, newClsCorta, flagAp);
            // When flagAp is true, only the store's class is changed and the registrations are
            // left alone. When it is false, the registrations that reference the short class are
            // renamed too, inside their own open/close of the database.
            if (!flagAp)
            {
                OpenDataBase();
                PtrFileCreg.CambiaClasseArticolo(clsCorta, newClsCorta);
                CloseDataBase();
            }
        }
        /// <summary>
        /// Assegna le sigle delle valute nella collezione di valute in uscita
        /// </summary>
        /// <param name="vect"></param>
        internal void SigleDisplayValute(List<DatiFileValute> vect)
        {
            PtrMagazzino.SigleDisplayValute(vect);
        }
        /// <summary>
        /// Esegue la verifica per cambiare la suddivisione
        /// </summary>
        /// <param name="clsCorta"></param>
        /// <param name="nSuddSelez"></param>
        /// <returns></returns>
        internal bool IsPossibileDeleteSuddivisione(string clsCorta, int nSuddSelez)
        {
            return PtrFileCreg.IsPossibileDeleteSuddivisione(clsCorta, nSuddSelez);
        }
        /// <summary>
        /// Esegue il cambio dei dettagli dei dati generali della registrazione
        /// </summary>
        /// <param name="dtg"></param>
        internal void CambiaDatiGeneraliLavoro(List<DatiRicercaRegistrazione> dtg)
        {
            // dtg must hold at least two items. dtg[0] describes the entry as it stands now and is
            // always read as the source of the measures. dtg[1] describes the new book, number and
            // key data, and decides the branch.
            string query = "";

            //estrare il numero di cifre decimali utilizzate per arrotondare gli importi
            int nNCifreDecimali = DecimaliValutaColonnaPrezziComputoMetrico;
            // Quantities follow the decimals of the target book's price column. The estimate uses
            // the estimate decimals, and every other book uses the accounting decimals.
            if (dtg[1].TipoLibro != DefinizioneTipoLibro.N_COMPUTO)
            {
                nNCifreDecimali = DecimaliValutaColonnaPrezziContabilita;
            }
            ElreDex.Arrotondamenti.ValoreArrotondato val = new ElreDex.Arrotondamenti.ValoreArrotondato();
            //carica la variabile per l'individuazione del tipo di arrotondamento
            val.SetNumeroCifreDecimali(nNCifreDecimali);
            //se il libro di destinazione è uguale a quello di origine
            if (PtrFileCreg.IsExistRegistrazione(dtg[1])) {
                #region Spostamento all'interno del libro
                //carica la regsitrazione che sarà eliminata
                DatiFileCreg vu = new DatiFileCreg();
                PtrFileCreg.LeggiRecord(dtg[1], vu);
                // caricare le misure della registrazione di origine
                //modifica alla registrazione di origine
                List<DatiFileCdes> mis = new List<DatiFileCdes>();
                // The list first gets the measures of the existing target registration, then those
                // of the entry being moved. The new progressives keep that order.
                PtrFileCdes.CaricaMisure(vu.NumeroRegistrazione, mis);
                //carica la registrazione dati per il salvataggio
                //gestione del salvataggio
                //carica il numero di registrazione di destinazione
                PtrFileCreg.RicavaNumeroRegistrazione(dtg[0].TipoLibro, dtg[0].NumeroLibro,
                dtg[0].Data, dtg[0].Classe.ClasseLunga, dtg[0].Suddivisione,
                dtg[0].CodiceRipartiz1, dtg[0].CodiceRipartiz2, dtg[0].CodiceRipartiz3, out int nRgDest);
                PtrFileCdes.CaricaMisure(nRgDest, mis);
                // Each quantity is rounded before it is added, so the total is the sum of rounded
                // values, not a rounded sum. With 2 decimals, every Qta is cut to 2 places first
                // and the stored QuantitaCalcolata matches the printed measures.
                double t = 0;
                foreach(DatiFileCdes ptr in mis){
                    val.Arrotonda(ptr.Qta);
                    ptr.Qta = val.ValoreArrotondatoDouble;
                    t += ptr.Qta;
                }
                vu.QuantitaCalcolata = t;
                //Aggiorna le registrazioni cancellando i riferimento
                //ai precedenti libro, numero
                query = PtrFileCreg.StringaQueryEliminaRegistrazione(vu);
                PtrFileCreg.ScriviRecordUpDate(vu, query);
                //cancella i riferimenti alla registrazione di destinazione
                //per poterli riscrivere
                query = PtrFileCreg.StringaQueryEliminaRegistrazione(dtg[0]);
                PtrFileCreg.Delete(query);
                //Cancella le misure della musura di destinazione
                query = PtrFileCdes.StringaQueryEliminaRegistrazione(nRgDest);
                PtrFileCdes.Delete(query);
                //salva le misure della registrazione di origine
                for (int i = 0; i < mis.Count; i++)
                {
                    // Measures are renumbered 1..n under the surviving registration. Each row is
                    // updated if it already exists and appended otherwise, so the original rows of
                    // the target are overwritten in place.
                    query = "NRegistrazione=" + vu.NumeroRegistrazione + " And NProgrMisura=" + (i + 1).ToString();
                    mis[i].TipoLibro = vu.TipoLibro;
                    mis[i].NumeroRegistrazione = vu.NumeroRegistrazione;
                    mis[i].Progressivo = (i + 1);
                    if(!PtrFileCdes.ScriviRecordUpDate(mis[i], query))
                        PtrFileCdes.ScriviRecordAppend(mis[i]);
                }
                #endregion
            }
            else
            {
                #region Spostament da libro a libro
                //caricare le misure della registrazione corrente
                int nRigResult = 0;
                List<DatiFileCdes> misRes = new List<DatiFileCdes>();
                // The registration number is resolved from the current key before
                // CambiaDatiGeneraliRegistrazione changes that key. After the change the lookup
                // would no longer find it.
                if (dtg[1].TipoLibro != DefinizioneTipoLibro.N_COMPUTO)
                {
                    PtrFileCreg.RicavaNumeroRegistrazione(dtg[0].TipoLibro, dtg[0].NumeroLibro,
                    dtg[0].Data, dtg[0].Classe.ClasseLunga, dtg[0].Suddivisione,
                    dtg[0].CodiceRipartiz1, dtg[0].CodiceRipartiz2, dtg[0].CodiceRipartiz3, out nRigResult);
                    PtrFileCdes.CaricaMisure(nRigResult, misRes);
                }
                //modifica alla registrazione di destinazione
                PtrFileCreg.CambiaDatiGeneraliRegistrazione(dtg[0], dtg[1]);

                //Aggiorna il prezzo unitario utilizzando il prezzo dell'articolo valdo per quel libro
                if (dtg[1].TipoLibro != DefinizioneTipoLibro.N_COMPUTO)
                {
                    // The unit price is recomputed from the article price of the target book.
                    // Inside this branch the book is never the estimate, so the accounting column
                    // is the one used, with the tender increase or discount applied.
                    PrezzoArticolo przu = new PrezzoArticolo(this.TipoCalcoloManoOperaScorporata);
                    PtrMagazzino.PtrFileDt5Cla.RicavaPrezzoUnitario(dtg[1], przu,
                        dtg[1].TipoLibro == DefinizioneTipoLibro.N_COMPUTO ? ColonnaPrezziComputoMetrico : ColonnaPrezziContabilita);
                    PtrFileCreg.AggiornaPrezzoUnitario(przu, dtg[1], PtrFileDatiGeneraliLavoro.GetPercAuRibAsta());
                    //cancella le misure della registrazione di origine
                    query = PtrFileCdes.StringaQueryEliminaRegistrazione(nRigResult);
                    PtrFileCdes.Delete(query);
                    //Aggiunge le misure della registrazione di origine a quella di destinazione
                    for (int i = 0; i < misRes.Count; i++)
                    {
                        query = "NRegistrazione=" + nRigResult + " And NProgrMisura=" + (i + 1).ToString();
                        misRes[i].TipoLibro = dtg[1].TipoLibro;
                        misRes[i].NumeroRegistrazione = nRigResult;
                        misRes[i].Progressivo = (i + 1);
                        if(!PtrFileCdes.ScriviRecordUpDate(misRes[i], query))  //Se non riesce aggiorna allora scrive
                            PtrFileCdes.ScriviRecordAppend(misRes[i]);
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Esegue il riassegna il nome della chiave delle tabelle.
        /// lavoro corrente
        /// </summary>
        /// <param name="nPeriz"></param>
        internal void RiassegnaEstensioneTabelle(int nPeriz)
        {
            // -1 selects the base tables with no suffix. 0 selects the origin estimate, "_" +
            // EXT_CMPORIGINE. A positive n selects a perizia, "_" + EXT_PERIZIA plus two digits,
            // so 3 gives "...03". The comparison on the later branch is always true once the first
            // two have failed, so any other value falls there.
            if (nPeriz == -1)
            {
                EstensioneTabelleDB = "";
            }
            else if (nPeriz == 0)
            {
                //Archivio alla prima perizia
                EstensioneTabelleDB = "_" + EstensioneNomeTabella.EXT_CMPORIGINE;
            }
            else if (nPeriz != 0)
            {
                //Archivi delle perizie 01..06
                EstensioneTabelleDB = "_" + EstensioneNomeTabella.EXT_PERIZIA + nPeriz.ToString("D2");

            }
            // Only these five archives are renamed. Ripartizioni, signatures, attachments,
            // assignments, subcontracts and price reports keep their tables whatever the
            // extension.
            PtrFileDatiGeneraliLavoro.RiassegnaNomeTabella(EstensioneTabelleDB);
            PtrFileSommeDisposizioneComputo.RiassegnaNomeTabella(EstensioneTabelleDB);
            PtrFileSommeDisposizioneRcl.RiassegnaNomeTabella(EstensioneTabelleDB);
            PtrFileCdes.RiassegnaNomeTabella(EstensioneTabelleDB);
            PtrFileCreg.RiassegnaNomeTabella(EstensioneTabelleDB);
        }

        #endregion

        #region Operazioni su Registrazioni
        /// <summary>
        /// Esegue la compattazione delle registrazioni in un solo libro
        /// </summary>
        internal void CompattaVociLavoro(bool ricalcola)
        {
            // The ricalcola argument is not used here. Every book compacts its own registrations,
            // and null entries are skipped.
            foreach (LibroGenerico libro in _vectLibri)
            {
                if (libro != null)
                {
                    libro.CompattaRegistrazioni();
                }
            }
        }
        /// <summary>
        /// Esegue la contabilizzazione delle voci nelle tabelle
        /// </summary>
        /// <param name="dataContab"></param>
        /// <param name="dataTrasf"></param>
        internal void ContabilizzazioniVoci(TsCsDate dataContab, TsCsDate dataTrasf)
        {
            foreach (LibroGenerico libro in _vectLibri)
            {
                libro.ContabilizzazioniVoci(dataContab, dataTrasf);
            }
        }
        /// <summary>
        /// Esegue la decontabilizzazione di tutti i sal fittizi
        /// e la data sia minore della data di contabilizzazione
        /// </summary>
        /// <param name="dtDeContabVoci"></param>
        internal void DeContabilizzazioniVoci(TsCsDate dtDeContabVoci)
        {
            // 999 is the "not set" value that each book may lower or replace through ref. Any
            // value other than 0 or 999 is taken as the number of the progress payment to delete.
            int nSalConDecontabilizzazione = 999;
            int nTotSalProvvisori = 999;
            foreach (LibroGenerico libro in _vectLibri)
            {
                libro.DeContabilizzazioniVoci(dtDeContabVoci, ref nSalConDecontabilizzazione, ref nTotSalProvvisori);
            }
            switch (nSalConDecontabilizzazione)
            {
                case 0:
                    //Nessuna decontabilizzazione
                    break;
                case 999:
                    //Valore di inizializazione nessuna decontabilizzazione
                    break;
                default:
                    //Cancella il sal
                    PtrLavoro.PtrFileDatiGeneraliLavoro.CancellaSal(nSalConDecontabilizzazione);
                    break;
            }
            // The provisional total is rewritten only if some book changed it. It is decreased by
            // one for the undone payment, but never below 0.
            if (nTotSalProvvisori != 999)
            {
                //Esiste almeno un record da decontabilizzare
                //sottraggo uno al totale provvisori data la decontabilizzazione
                if (nTotSalProvvisori != 0)
                    nTotSalProvvisori -= 1;
                PtrLavoro.PtrFileDatiGeneraliLavoro.SetNumeroSalProvvisori(nTotSalProvvisori);
            }
        }
        /// <summary>
        /// Esegue la funzione di calcolo Sal
        /// </summary>
        /// <param name="nSal"></param>
        /// <param name="ultimoSal"></param>
        /// <param name="dtCalcolo"></param>
        /// <returns></returns>
        internal double CalcolaSal(int nSal, bool ultimoSal, TsCsDate dtCalcolo, DatiDisplayCalcoloSal _vectDisplay)
        {
            // The display is zeroed first because each book adds its totals into it. The steps
            // after the loop must stay in this order. The tender adjustment uses the summed
            // amounts, the previous certificates and retentions depend on nSal, and the contractor
            // amount is worked out last from all of them.
            _vectDisplay.MakeZero();
            foreach (LibroGenerico libro in _vectLibri)
            {
                libro.CalcolaSal(nSal, ultimoSal, dtCalcolo, _vectDisplay);
            }
            _vectDisplay.CalcoloAumentoRibassoAsta();
            _vectDisplay.CertificatiPrecedenti(nSal);
            _vectDisplay.CalcolaTrattenute(nSal);
            _vectDisplay.CalcolaAnticipazione(nSal);
            return _vectDisplay.CalcolaImportoImpresa();
        }
        /// <summary>
        /// Restituisce True se esistono registrazioni nel lavoro
        /// </summary>
        /// <returns></returns>
        internal bool IsExistRegistrazioni()
        {
            return PtrFileCreg.IsExistRegistrazioni();
        }
        #endregion

        /// <summary>
        /// Esegue la ricerca nella directory degli archivi principali di un lavoro
        /// per la creazione della lista degli elementi di base
        /// </summary>
        /// <param name="vect"></param>
        internal void ElencoArchivioSommeDisposizione(ref List<string> vect)
        {
            // A separate database object is used to read the general base archives. Its connection
            // is opened and closed here, and it is disposed before returning, so the job's own
            // connection is never touched.
            GestioneDatabase gdb = new GestioneDatabase();
            gdb.AllocaDataBaseArchiviDiBaseGenerali();

            FileSommeDisposizione01 fsm = new FileSommeDisposizione01()
            {
                PtrConnessioneSQLiteNet4CSharp = gdb.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0)
            };
            fsm.QueryDefault();
            gdb.PtrAllocaDB.Open(0);
            fsm.ElencoArchivioSommeDisposizione(ref vect);
            fsm.DisposeDati();
            gdb.PtrAllocaDB.Close(0);
            gdb.DisposeDati();
            gdb = null;
        }
        /// <summary>
        /// Restituisce il ptr al file creg del numero di perizia specificato
        /// </summary>
        /// <param name="nPeriz"></param>
        /// <returns></returns>
        internal FileCreg GetPtrFileCreg(int nPeriz)
        {
            // For 0, or any value below -1, the job's own CREG instance is returned with its
            // current extension. For n > 0 a new perizia instance is returned, and for -1 the
            // origin instance. This numbering differs from RiassegnaEstensioneTabelle, where -1
            // means base and 0 means origin.
            FileCreg ptr = this.PtrFileCreg;
            if (nPeriz > 0)
            {
                ptr = new FileCreg("_" + EstensioneNomeTabella.EXT_PERIZIA + nPeriz.ToString("D2"));
                // The new instance shares connection 0 and does not open it. The caller must open
                // the database before using it.
                ptr.PtrConnessioneSQLiteNet4CSharp = this.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            }
            else if (nPeriz == -1)
            {
                ptr = new FileCreg("_" + EstensioneNomeTabella.EXT_CMPORIGINE);
                ptr.PtrConnessioneSQLiteNet4CSharp = this.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            }
            return ptr;
        }
        #endregion
        /// <summary>
        /// Esegue la ricerca nelle tabelle dalla tabella datigene del preziario
        /// </summary>
        /// <returns></returns>
        internal bool IsExistsTabelle()
        {
            // The general data is loaded only when its table exists, and always while the database
            // is open. The result shows whether the folder already holds a job.
            OpenDataBase();
            bool flag = _fDatiGeneraliLavoro.EsistenzaTabella();
            if(flag)
                CaricaDatiGeneraliLavoro();
            CloseDataBase();
            return flag;
        }

        #region Funzioni di salvataggio dell'Appalto

        internal void SalvataggioComputoAppalto()
        {
            // The save runs inside a progress dialog. The worker is passed on so the saver can
            // report progress, and this job is handed over as the source of the data.
            ElreDex.ProgressDialog.ProgressDialog.Execute(null, "Salvataggio del computo di appalto ", (bw) =>
            {
                SalvataggioComputoAppalto salva = new SalvataggioComputoAppalto();
                salva.PTRWorker = bw;
                salva.PtrLavoro = this;
                salva.Salva();
            }, ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);
        }
        #endregion
        /// <summary>
        /// Esegue il ricerca e crea un puntatore al file delle somme disposizioni delle perizie
        /// </summary>
        /// <param name="nPeriz"></param>
        /// <returns></returns>
        internal FileSommeDisposizione02 GetPtrFileSommeDisposizioneComputo(int nPeriz)
        {
            // This uses the same numbering as GetPtrFileCreg: 0 or below -1 gives the shared
            // instance, n > 0 a perizia, -1 the origin. Selector 1 always picks the estimate
            // table.
            FileSommeDisposizione02 ptr = this.PtrFileSommeDisposizioneComputo;
            if (nPeriz > 0)
            {
                ptr = new FileSommeDisposizione02(1, "_" + EstensioneNomeTabella.EXT_PERIZIA + nPeriz.ToString("D2"));
                ptr.PtrConnessioneSQLiteNet4CSharp = this.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            }
            else if (nPeriz == -1)
            {
                ptr = new FileSommeDisposizione02(1, "_" + EstensioneNomeTabella.EXT_CMPORIGINE);
                ptr.PtrConnessioneSQLiteNet4CSharp = this.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            }
            return ptr;
        }
        #region Funzioni utilizzate per l'aggiormento dei dati nella struttura

        /// <summary>
        /// Esegue l'aggiornamento dei prezzi unitari delle registrazioni in collegameno al lavoro corrente
        /// </summary>
        internal void AggiornaPrezziUnitariForzatoRegistrazioni(bool przManoOpera)
        {
            //Si Aggiornano tutte le registrazioni innquanto può capitare di avere percentuali di sicurezzadiverse
            //per manodopera scorporata, e quindi ogni registrazione può avere un prezzo diverso
            for (int i = 0; i <= DefinizioneTipoLibro.N_OPERECORPO; i++)
            {

                // All books are refreshed because separated labour can carry different safety
                // percentages, so the same article can have different prices in different entries.
                // The labour book is included only when przManoOpera is true.
                if (!(i == DefinizioneTipoLibro.N_MANOOPERA) || przManoOpera)
                {
                    // Index 0 is the estimate book and uses the estimate price column. Every other
                    // book uses the accounting column.
                    if (i == 0)
                        _vectLibri[i].AssegnaPrezziUnitari(ColonnaPrezziComputoMetrico,true, false);
                    else
                        _vectLibri[i].AssegnaPrezziUnitari(ColonnaPrezziContabilita, true, false);
                }
            }
        }
        
        /// <summary>
        /// Esegue l'aggiornamento dell'aumento ribasso asta nei libri M.D.O, M.O.F, M.O.O,
        /// </summary>
        internal void AggiornaAumentoRibassoAsta(bool vociContab)
        {
            //Verifica se ci sono aumenti o ribassi
            int i;
            // The same flag decides whether the tender increase or discount also reaches the
            // labour book.
            bool flg = PtrFileDatiGeneraliLavoro.GetAuRibSuManoOpera();
            double perc = PtrFileDatiGeneraliLavoro.GetPercAuRibAsta();
            // The loop starts at 1, so the estimate book never receives the tender increase or
            // discount.
            for (i = 1; i <= DefinizioneTipoLibro.N_OPERECORPO; i++)
            {
                if (!(i == DefinizioneTipoLibro.N_MANOOPERA) || flg)
                    _vectLibri[i].AggiornaAumentoRibassoAsta(perc, vociContab);
            }
        }
        /// <summary>
        /// Esegue l'aggiornamento dei prezzi unitari collegati alla sicurezza
        /// </summary>
        internal void AggiornaSicurezza(bool vociContab)
        {
            // The last argument, true, makes the books reassign prices for the safety part.
            // vociContab is passed through as given.
            for (int i = 0; i <= DefinizioneTipoLibro.N_OPERECORPO; i++)
            {
                if (i == 0)
                    _vectLibri[i].AssegnaPrezziUnitari(ColonnaPrezziComputoMetrico, vociContab, true);
                else
                    _vectLibri[i].AssegnaPrezziUnitari(ColonnaPrezziContabilita, vociContab, true);
            }
        }
        /// <summary>
        /// Esegue l'aggiornamento delle registrazioni dei sal provvisori
        /// controllando che quelle esistenti siano distrutte da 1 a 10
        /// </summary>
        internal void AggiornaRegistrazioniSalProvvisori(int nNewTotSalProvvisori)
        {
            foreach (LibroGenerico libro in _vectLibri)
            {
                libro.AggiornaRegistrazioniSalProvvisori(nNewTotSalProvvisori);
            }
        }
        #endregion
        /// <summary>
        /// Restitutisce la descrizione delle varie colonne di prezzi
        /// </summary>
        /// <param name="vect"></param>
        internal void ElencoDescrizioniColonnePrezzi(ref List<string> vect)
        {
            // The list is filled by the store. The ref on the parameter is not needed for that.
            PtrMagazzino.ElencoDescrizioniColonnePrezzi(vect);
        }
        /// <summary>
        /// Esgue la ricerca della descrizione della tabela richiesta
        /// </summary>
        /// <param name="nTab"></param>
        internal string DescrizioneTabella(string nTab)
        {
            // The tables are created as "Creg", "DatiGene"..., so the name is matched in upper case.
            // Any name not listed, including other perizia numbers, returns an empty string.
            nTab = nTab.ToUpper();
            if (string.Compare(nTab, "ACCORDOBONARIO") == 0)
                return "Elenco accordi bonari per la modulistica";
            else if (string.Compare(nTab, "ARCHIVIOVALUTE") == 0)
                return "Archivio valute lavoro";
            else if (string.Compare(nTab, "ARROTONDA01") == 0)
                return "Archivio descrizioni tipo arrotondamenti";
            else if (string.Compare(nTab, "ARROTONDA02") == 0)
                return "Archivio tabelle arrotondamenti";
            else if (string.Compare(nTab, "CAMBIOVALUTE") == 0)
                return "Archivio cambio valute";
            else if (string.Compare(nTab, "CATEGORIE") == 0)
                return "Elenco categorie lavoro per E.P.";
            else if (string.Compare(nTab, "CDES") == 0)
                return "Elenco delle misure inserite nelle varie registrazioni";
            else if (string.Compare(nTab, "CDES_ORIGINE") == 0)
                return "Elenco delle misure inserite nelle varie registrazioni ORIGINE";
            else if (string.Compare(nTab, "CDES_PERIZ01") == 0)
                return "Elenco delle misure inserite nelle varie registrazioni Perizia 1";
            else if (string.Compare(nTab, "CDES_PERIZ02") == 0)
                return "Elenco delle misure inserite nelle varie registrazioni Perizia 2";
            else if (string.Compare(nTab, "CDES_PERIZ03") == 0)
                return "Elenco delle misure inserite nelle varie registrazioni Perizia 3";
            else if (string.Compare(nTab, "CDES_PERIZ04") == 0)
                return "Elenco delle misure inserite nelle varie registrazioni Perizia 4";
            else if (string.Compare(nTab, "CDES_PERIZ05") == 0)
                return "Elenco delle misure inserite nelle varie registrazioni Perizia 5";
            else if (string.Compare(nTab, "CDES_PERIZ06") == 0)
                return "Elenco delle misure inserite nelle varie registrazioni Perizia 6";
            else if (string.Compare(nTab, "CREG") == 0)
                return "Elenco registrazioni inserite";
            else if (string.Compare(nTab, "CREG_ORIGINE") == 0)
                return "Elenco registrazioni inserite ORIGINE";
            else if (string.Compare(nTab, "CREG_PERIZ01") == 0)
                return "Elenco registrazioni inserite Perizia 1";
            else if (string.Compare(nTab, "CREG_PERIZ02") == 0)
                return "Elenco registrazioni inserite Perizia 2";
            else if (string.Compare(nTab, "CREG_PERIZ03") == 0)
                return "Elenco registrazioni inserite Perizia 3";
            else if (string.Compare(nTab, "CREG_PERIZ04") == 0)
                return "Elenco registrazioni inserite Perizia 4";
            else if (string.Compare(nTab, "CREG_PERIZ05") == 0)
                return "Elenco registrazioni inserite Perizia 5";
            else if (string.Compare(nTab, "CREG_PERIZ06") == 0)
                return "Elenco registrazioni inserite Perizia 6";
            else if (string.Compare(nTab, "DATIGENE") == 0)
                return "Elenco dei vari dati generali del lavoro";
            else if (string.Compare(nTab, "DATIGENE_ORIGINE") == 0)
                return "Elenco dei vari dati generali del lavoro ORIGINE";
            else if (string.Compare(nTab, "DATIGENE_PERIZ01") == 0)
                return "Elenco dei vari dati generali del lavoro Perizia 1";
            else if (string.Compare(nTab, "DATIGENE_PERIZ02") == 0)
                return "Elenco dei vari dati generali del lavoro Perizia 2";
            else if (string.Compare(nTab, "DATIGENE_PERIZ03") == 0)
                return "Elenco dei vari dati generali del lavoro Perizia 3";
            else if (string.Compare(nTab, "DATIGENE_PERIZ04") == 0)
                return "Elenco dei vari dati generali del lavoro Perizia 4";
            else if (string.Compare(nTab, "DATIGENE_PERIZ05") == 0)
                return "Elenco dei vari dati generali del lavoro Perizia 5";
            else if (string.Compare(nTab, "DATIGENE_PERIZ06") == 0)
                return "Elenco dei vari dati generali del lavoro Perizia 6";
            else if (string.Compare(nTab, "DANNIFORZAMAGGIORE") == 0)
                return "Elenco dei danni di forza maggiore per la modulistica";
            else if (string.Compare(nTab, "DATIVERBALINEWPREZZI") == 0)
                return "Elenco dei dati per il verbale dei nuovi prezzi";
            else if (string.Compare(nTab, "DT5CLA") == 0)
                return "Elenco delle classi e dei prezzi dell'E.P.";
            else if (string.Compare(nTab, "DT5CLAAP") == 0)
                return "Elenco delle classi e dei prezzi delle voci elementari per l'A.P.";
            else if (string.Compare(nTab, "DT5CLAAPIMG") == 0)
                return "NON USATO";
            else if (string.Compare(nTab, "DT5CLAIMG") == 0)
                return "NON USATO";
            else if (string.Compare(nTab, "DT5DES") == 0)
                return "Elenco delle descrizioni dell'E.P.";
            else if (string.Compare(nTab, "DT5DESAP") == 0)
                return "Elenco delle descrizioni delle voci elementari per l'A.P.";
            else if (string.Compare(nTab, "ELENCOINCARICHI") == 0)
                return "Elenco degli incarichi professionali per la modulistica";
            else if (string.Compare(nTab, "ELENCOSUBAPPALTI") == 0)
                return "Elenco dei subbappalti per la modulistica";
            else if (string.Compare(nTab, "FIRMESTAMPE") == 0)
                return "Firme da utilizzare nelle vaie stampe";
            else if (string.Compare(nTab, "IMPORIPARTIZIONI") == 0)
                return "NON USATO";
            else if (string.Compare(nTab, "NRD") == 0)
                return "Dati generali dell'E.P.";
            else if (string.Compare(nTab, "QTARIPARTIZIONI") == 0)
                return "NON USATO";
            else if (string.Compare(nTab, "RIPARTIZIONI") == 0)
                return "Archivio delle ripartizioni";
            else if (string.Compare(nTab, "SMDISPCOMPUTO") == 0)
                return "Somme a disposizione utilizzate nel computo";
            else if (string.Compare(nTab, "SMDISPCOMPUTO_ORIGINE") == 0)
                return "Somme a disposizione utilizzate nel computo ORIGINE";
            else if (string.Compare(nTab, "SMDISPCOMPUTO_PERIZ01") == 0)
                return "Somme a disposizione utilizzate nel computo Perizia 1";
            else if (string.Compare(nTab, "SMDISPCOMPUTO_PERIZ02") == 0)
                return "Somme a disposizione utilizzate nel computo Perizia 2";
            else if (string.Compare(nTab, "SMDISPCOMPUTO_PERIZ03") == 0)
                return "Somme a disposizione utilizzate nel computo Perizia 3";
            else if (string.Compare(nTab, "SMDISPCOMPUTO_PERIZ04") == 0)
                return "Somme a disposizione utilizzate nel computo Perizia 4";
            else if (string.Compare(nTab, "SMDISPCOMPUTO_PERIZ05") == 0)
                return "Somme a disposizione utilizzate nel computo Perizia 5";
            else if (string.Compare(nTab, "SMDISPCOMPUTO_PERIZ06") == 0)
                return "Somme a disposizione utilizzate nel computo Perizia 6";
            else if (string.Compare(nTab, "SMDISPRCL") == 0)
                return "Somme a disposizione utilizzate nella 1.a pagina del S.A.L.";
            else if (string.Compare(nTab, "SMDISPRCL_ORIGINE") == 0)
                return "Somme a disposizione utilizzate nella 1.a pagina del S.A.L. ORIGINE";
            else if (string.Compare(nTab, "SMDISPRCL_PERIZ01") == 0)
                return "Somme a disposizione utilizzate nella 1.a pagina del S.A.L. Perizia 1";
            else if (string.Compare(nTab, "SMDISPRCL_PERIZ02") == 0)
                return "Somme a disposizione utilizzate nella 1.a pagina del S.A.L. Perizia 2";
            else if (string.Compare(nTab, "SMDISPRCL_PERIZ03") == 0)
                return "Somme a disposizione utilizzate nella 1.a pagina del S.A.L. Perizia 3";
            else if (string.Compare(nTab, "SMDISPRCL_PERIZ04") == 0)
                return "Somme a disposizione utilizzate nella 1.a pagina del S.A.L. Perizia 4";
            else if (string.Compare(nTab, "SMDISPRCL_PERIZ05") == 0)
                return "Somme a disposizione utilizzate nella 1.a pagina del S.A.L. Perizia 5";
            else if (string.Compare(nTab, "SMDISPRCL_PERIZ06") == 0)
                return "Somme a disposizione utilizzate nella 1.a pagina del S.A.L. Perizia 6";
            else if (string.Compare(nTab, "TABELLEAP") == 0)
                return "Elenco delle tabelle di A.P.";
            else if (string.Compare(nTab, "UNITAMISURA") == 0)
                return "Archivio delle U.M.";

            return "";
        }

        #region Funzionalita di creazine di un nuovo lavoro e impostazione di dati di default.
        /// <summary>
        /// Esegue la creazine di un nuovo lavoro
        /// </summary>
        /// <param name="forzaCopiaDB"></param>
        /// <returns></returns>
        internal bool CreaNuovoLavoro(bool forzaCopiaDB = false)
        {
            //Crea il nuovo path del nuovo lavoro da edificare
            string path = DatiPathLavoro.PathLavoro + DatiPathLavoro.NomeLavoro;
            // The method returns true when the folder is new or when forzaCopiaDB is set. Only a
            // new folder is created here, so a forced call expects the folder to exist already. It
            // returns false when the folder exists and copying is not forced.
            if (!Directory.Exists(path) || forzaCopiaDB)
            {
                if(!forzaCopiaDB)
                    Directory.CreateDirectory(path);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Inizializza il nuovo lavoro non avendo una datgene
        /// </summary>
        internal void InizializzaDatiGenElencoPrezzi()
        {
            // AllocaDataBase(true) binds and checks the tables and loads the general data before
            // the store fills in the price-list defaults.
            AllocaDataBase(true);
            PtrMagazzino.InizializzaDatiGenElencoPrezzi();
        }
        /// <summary>
        /// Esegue la copia della datigene lavoro dell'archivio di base
        /// verso quello del lavoro
        /// </summary>
        internal void InizializzaDatiGeneraliLavoro()
        {
            // The tables are checked first, then the general data table is generated and filled
            // with defaults, all while connection 0 stays open.
            AllocaDataBase(true);
            _fDatiGeneraliLavoro.QueryDefault();
            VerifyOpen(0);
            _fDatiGeneraliLavoro.GeneraTabella();
            _fDatiGeneraliLavoro.InizializzaLavoro();
            VerifyClose(0);
        }
        /// <summary>
        /// Funzione che esegue la copia di alcuni archivi di base
        /// </summary>
        internal void CopiaArchiviDiBase()
        {
            //Copia archivi E.P.
            PtrMagazzino.CopiaArchiviDiBase();
            // The store copies its archives before connection 0 is opened. The three copies below
            // run with connection 0 open, and VerifyClose closes it afterwards.
            VerifyOpen(0);
            //Copia archivio delle ripartizioni
            CopiaArchivioRipartizioni();
            //Copia Categorie principali
            CopiaArchivioCategorie();
            //Copia delle firme utilizzate nelle varie stampe
            CopiaFirmeStampe();
            VerifyClose(0);
        }
        /// <summary>
        /// Esegue la copia dell'archivio della tabella delle ripartizione
        /// </summary>
        private void CopiaArchivioRipartizioni()
        {
            // The archive is rebound to connection 0 and its table is generated before copying, so
            // the target exists even when no source is set.
            PtrFileRipartizioni.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrFileRipartizioni.QueryDefault();
            PtrFileRipartizioni.GeneraTabella();

            // An empty or blank source leaves the table generated but empty. "GENERALI" means the
            // general base archives, and any other value is the folder name of another job in the
            // jobs' folder.
            if (!string.IsNullOrEmpty(DatiPathLavoro.CopiaRipartizioniDa.Trim()))
            {
                GestioneDatabase gdb = new GestioneDatabase();
                if(string.Compare(DatiPathLavoro.CopiaRipartizioniDa,"GENERALI")==0)
                    gdb.AllocaDataBaseArchiviDiBaseGenerali();
                else
                    gdb.AllocaDataBaseLavoro(DatiPathLavoro.PathLavoro + DatiPathLavoro.CopiaRipartizioniDa);
                PtrFileRipartizioni.CopiaArchivio(gdb.PtrAllocaDB);
                // The source database object is disposed once the copy is done. Only the target
                // stays bound.
                gdb.DisposeDati();
                gdb = null;
            }
        }
        /// <summary>
        /// Esegue la copia dell'archivio delle categorie principali
        /// </summary>
        private void CopiaArchivioCategorie()
        {
            PtrMagazzino.PtrFileCategorieArticoli.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrMagazzino.PtrFileCategorieArticoli.QueryDefault();
            PtrMagazzino.PtrFileCategorieArticoli.GeneraTabella();

            // The same rules as for the ripartizioni: blank skips the copy, "GENERALI" reads the
            // general base archives, and anything else is a job's folder name.
            if (!string.IsNullOrEmpty(DatiPathLavoro.CopiaCategorieDa.Trim()))
            {
                GestioneDatabase gdb = new GestioneDatabase();
                if (string.Compare(DatiPathLavoro.CopiaCategorieDa, "GENERALI") == 0)
                    gdb.AllocaDataBaseArchiviDiBaseGenerali();
                else
                    gdb.AllocaDataBaseLavoro(DatiPathLavoro.PathLavoro + DatiPathLavoro.CopiaCategorieDa);
                PtrMagazzino.PtrFileCategorieArticoli.CopiaArchivio(gdb.PtrAllocaDB);
                gdb.DisposeDati();
                gdb = null;
            }
        }
        /// <summary>
        /// Esegue la copia delle firme utilizzate nelle varie stampe
        /// </summary>
        private void CopiaFirmeStampe()
        {
            PtrFileFirmeStampe.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrFileFirmeStampe.QueryDefault();
            PtrFileFirmeStampe.GeneraTabella();

            // Signatures are always copied from the general base archives. The job data gives no
            // choice of source here.
            GestioneDatabase gdb = new GestioneDatabase();
            gdb.AllocaDataBaseArchiviDiBaseGenerali();
            PtrFileFirmeStampe.CopiaArchivio(gdb.PtrAllocaDB);
            gdb.DisposeDati();
            gdb = null;
        }

        /// <summary>
        /// Copies an attachment into the job's "Allegati" folder and returns the path relative to
        /// the job, "Allegati\" + file name. The returned value is the same in every branch.
        /// </summary>
        internal string CopiaAllegatoRegistrazioneInLocale(string fileSource)
        {
            //Gestione del trasferimento nelle cartelle locali di eventuali 
            //allegati per riferimento esterni
            string path1 = NomeLavoroCompleto + "\\" + "Allegati";
            // The folder is created on first use.
            if (!Directory.Exists(path1))
                Directory.CreateDirectory(path1);
            //ricava il nome della stringa con directory e file
            string strFile = path1 + "\\" + System.IO.Path.GetFileName(fileSource);
            string strRetFile = "Allegati" + "\\" + System.IO.Path.GetFileName(fileSource);
            // The comparison ignores case. When the source already is the file inside the job
            // folder, nothing is copied.
            if ((string.Compare(fileSource.ToUpper(), strFile.ToUpper()) != 0) && File.Exists(strFile))
            {
                DlgWinAvvisoAllegatoPresente dlg = new DlgWinAvvisoAllegatoPresente(fileSource, strFile);
                // ShowDialog returns a nullable bool, and the cast assumes it has a value. When
                // the dialog returns false, the existing file is overwritten. When it returns
                // true, the file already in the folder is kept and its name is returned.
                if (!(bool)dlg.ShowDialog())
                {
                    //Dialogo con mantiene
                    File.Copy(fileSource, strFile, true);
                    return strRetFile;
                }
            }
            else if (string.Compare(fileSource.ToUpper(), strFile.ToUpper()) != 0)
            {
                // A file with the same name that is not in the folder is copied in. When no such
                // file exists, overwriting has no effect.
                File.Copy(fileSource, strFile, true);
            }
            return strRetFile;
        }

        #endregion
        #endregion
    }
}
