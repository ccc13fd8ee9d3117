using System.Collections.Generic;
using ElreDex.Date;

namespace ComWin2016.Calcoli.Stampe.Virtuale
    {
    internal class DatiOpzioniStampa
        {
        Gestione.TipoLibro _tl;
        string _nFileLavoro;            //IN: Nome del file di lavoro
        int _nPagInizio;                //IN: Numero della pagina iniziale
        bool _stFull;                   //IN: stampa di tutto il computo metrico estimativo
        string _tStampa;                //IN: Titolo Stampa
        string _intesta;                //IN: Intestazione
        Calcoli.ElencoPrezzi.ClasseArticolo _cArtIniz;       //IN: codice articolo iniziale
        Calcoli.ElencoPrezzi.ClasseArticolo _cArtFin;        //IN: codice articolo finale
        bool _stSoloDescrBreve;         //IN: Stampa solo la descrizione breve incolonnata
        bool _stDescrBreveCompleta;     //IN: Stampa la descrizione completa in formato breve incolonnata
        int _nRigheDescriz;             //IN: Numero di righe da Stampare
        bool _stPrzSicu;                //IN: Stampa i prezzi della sicurezza
        bool _stPercManoOpera;          //IN: Stampa le percentuali della manodopera
        bool _stSenzaPrz;               //IN: Stampa senza prezzi unitari: per elenco prezzi di appalto del cliente
        int _nPgIStampa;                //OUT: Pagina di inizio stampa
        int _colPrzStampa;              //OUT: Stampa i prezzi Ori, Aggiornati o Contabilizzati
        bool _stPrzLet;                 //OUT: Stampa Prezzi in lettere
        int _nLibroI;                   //IN: Numero del libro iniziale
        int _nLibroF;                   //IN: Numero del libro finale
        TsCsDate _dtI;                  //IN: Data iniziale
        TsCsDate _dtF;                  //IN: Data finale
        bool _ripaAttiva1;              //IN: E' presente la prima ripartizione per la stampa
        bool _ripaAttiva2;              //IN: E' presente la seconda ripartizione per la stampa
        bool _ripaAttiva3;              //IN: E' presente la terza ripartizione per la stampa
        string _cInizRipa1;             //IN: Codice inizio del primo livello
        string _cInizRipa2;             //IN: Codice inizio del secondo livello
        string _cInizRipa3;             //IN: Codice inizio del terzo livello
        string _cFinRipa1;              //IN: Codice finale del primo livello
        string _cFinRipa2;              //IN: Codice finale del secondo livello
        string _cFinRipa3;              //IN: Codice finale del terzo livello
        int _sPgCambioRipa;             //IN: Salto pagina cambio ripartizione
        bool _suddNum;                  //IN: Suddivisione numeriche
        bool _stOrdInput;               //IN: Stampa in ordine di inserimento
        double _percVariazPrz;          //IN: Percentuale variazione prezzi
        bool _stMOperaSoloPerc;         //IN: Stampa la carta con mano d'opera solo a percentuale
        bool _stMOperaPercEImpo;        //IN: Stampa la carta con mano d'opera a percentuale ed importo
        bool _stDpr544;                 //IN: Stampa secondo Dpr544
        string _descrTst1aPag;          //IN: Descrizione Testata per la prima pagina
        string _descrOpEcon;            //IN: Descrizione riga opere in economia
        string _descrGen;               //IN: Descrizione riga generica
        int _rgpSuLivello;              //IN: Raggruppa su livello
        bool _stSoloRegLibri;           //IN: Stampa solo le registrazioni dei libri delle misure
        bool _stSoloRegSal;             //IN: Stampa solo le registrazioni dei sal
        bool _stDettMis;                //IN: Stampa il dettaglio delle misure
        string _pQryAdd;                //IN: Parte della query aggiuntiva
        List<bool> _chkPrezzo;          //IN/OUT: Colonna dei prezzi da stampare
        //Parametri di stampa per il Stp_SAL
        bool _stDefinitiva;             //IN: Stampa la data
        bool _stVociCongelate;          //IN: Stampa le voci congelate come tali
        bool _stSomLibro;               //IN: Stampa il sommario del libro
        bool _stRiepilogoOpere;         //IN: Stampa il riepilogo delle opere
        bool _stRiepilogoVociSal;       //IN: Stampa il riepilogo delle voci del sal
        bool _stPagTraVoci;             //IN: Salto Pagina fra le voci
        bool _stFirme;                  //IN: Spazio per le firme
        bool _flgNoDescrRTF;            //IN: Non stampare le descrizioni in formato RTF
        bool _rUgualeQtaTotale;         //IN: Stampa la riga Uguale QtaTotale
        int _nSal;                      //IN: Numero del SAL da stampare
        int _nSalProv;                  //IN: Numero di SAL provvisori
        bool _sFinale;                  //IN: Stato Finale
        bool _uSal;                     //IN: Ultimo SAL
        bool _sQtaSal;                  //IN: Sommatoria Quantita SAL
        bool _stTuttiCertif;            //IN: Stampa tutti i certificati
        bool _stUSal;                   //IN: Stampa solo l'ultimo sal
        bool _escFImpre;                //IN: Esclusione stampa campo firma Impresa
        bool _escFRup;                  //IN: Esclusione stampa campo firma Rup
        bool _noStampaVociQtaZero;      //IN: Impostazione ne la quantita delle voci
        int _tStampaAllegati;           //IN: Tipo di stampa per l'allegato al SAL
        /// <summary>
        /// Shared reference to the rounding table: it is never allocated here and Init sets it back
        /// to null, so the caller must set it before printing prices.
        /// </summary>
        Files.ABase.DatiFileArrotonda02 _ptrTabArrotPrezzi; //IN: Arrotondamento Prezzi
        bool _stampaXEsp = false;       //IN: Flag di stampaPerEsportazione

        #region Property

        public int NumeroLibroIniziale { get => _nLibroI; set => _nLibroI = value; }
        public int NumeroLibroFinale { get => _nLibroF; set => _nLibroF = value; }
        /// <summary>
        /// The setter copies into the existing date object rather than replacing the reference, so
        /// _dtI must already be allocated; between Init and Alloca it is null and this setter would
        /// fail.
        /// </summary>
        public TsCsDate DataIniziale { get => _dtI; set => _dtI.Set(value); }
        /// <summary>
        /// Same rule as DataIniziale: the value is copied into _dtF with Set, so the field must
        /// hold an object first and callers keep their own instance separate from this one.
        /// </summary>
        public TsCsDate DataFinale { get => _dtF; set => _dtF.Set(value); }
        public Gestione.TipoLibro TipoLibroStampa { get => _tl; set => _tl = value; }
        public string NomeFileLavoro { get => _nFileLavoro; set => _nFileLavoro = value; }
        public int NumeroPaginaIniziale { get => _nPagInizio; set => _nPagInizio = value; }
        public bool StampaCompleta { get => _stFull; set => _stFull = value; }
        public string TitoloStampa { get => _tStampa; set => _tStampa = value; }
        public string Intestazione { get => _intesta; set => _intesta = value; }
        public Calcoli.ElencoPrezzi.ClasseArticolo ClasseArticoloIniziale { get => _cArtIniz; set => _cArtIniz = value; }
        public Calcoli.ElencoPrezzi.ClasseArticolo ClasseArticoloFinale { get => _cArtFin; set => _cArtFin = value; }
        public bool StampaSoloDescrizioneBreve { get => _stSoloDescrBreve; set => _stSoloDescrBreve = value; }
        public bool StampaDescrizioneBreveCompleta { get => _stDescrBreveCompleta; set => _stDescrBreveCompleta = value; }
        public int NumeroRigheDescrizione { get => _nRigheDescriz; set => _nRigheDescriz = value; }
        public bool StampaPrezziSicurezza { get => _stPrzSicu; set => _stPrzSicu = value; }
        public bool StampaPercentualeManoOpera { get => _stPercManoOpera; set => _stPercManoOpera = value; }
        public bool StampaSenzaPrezzi { get => _stSenzaPrz; set => _stSenzaPrz = value; }
        public bool StampaSecondoDpr544 { get => _stDpr544; set => _stDpr544 = value; }
        public int NumeroPaginaInizioStampa { get => _nPgIStampa; set => _nPgIStampa = value; }
        public int ColonnaPrezziStampa { get => _colPrzStampa; set => _colPrzStampa = value; }
        public bool StampaPrezziInLettere { get => _stPrzLet; set => _stPrzLet = value; }
        public bool RipartizioneAttiva1 { get => _ripaAttiva1; set => _ripaAttiva1 = value; }
        public bool RipartizioneAttiva2 { get => _ripaAttiva2; set => _ripaAttiva2 = value; }
        public bool RipartizioneAttiva3 { get => _ripaAttiva3; set => _ripaAttiva3 = value; }
        public string CodiceInizialeRipartizione1 { get => _cInizRipa1; set => _cInizRipa1 = value; }
        public string CodiceInizialeRipartizione2 { get => _cInizRipa2; set => _cInizRipa2 = value; }
        public string CodiceInizialeRipartizione3 { get => _cInizRipa3; set => _cInizRipa3 = value; }
        public string CodiceFinaleRipartizione1 { get => _cFinRipa1; set => _cFinRipa1 = value; }
        public string CodiceFinaleRipartizione2 { get => _cFinRipa2; set => _cFinRipa2 = value; }
        public string CodiceFinaleRipartizione3 { get => _cFinRipa3; set => _cFinRipa3 = value; }
        public int SaltoPaginaCambioRipartizione { get => _sPgCambioRipa; set => _sPgCambioRipa = value; }
        public bool SuddivisioniNumeriche { get => _suddNum; set => _suddNum = value; }
        public bool FlagNoDescrizioniRTF { get => _flgNoDescrRTF; set => _flgNoDescrRTF = value; }
        public bool RigaUgualeQtaTotale { get => _rUgualeQtaTotale; set => _rUgualeQtaTotale = value; }
        public bool StampaInOrdineInserimento { get => _stOrdInput; set => _stOrdInput = value; }
        public double PercentualeVariazionePrezzi { get => _percVariazPrz; set => _percVariazPrz = value; }
        public bool StampaManoOperaSoloPercentuale { get => _stMOperaSoloPerc; set => _stMOperaSoloPerc = value; }
        public bool StampaManoOperaPercentualeEImporto { get => _stMOperaPercEImpo; set => _stMOperaPercEImpo = value; }
        public string DescrizioneTestata1aPagina { get => _descrTst1aPag; set => _descrTst1aPag = value; }
        public string DescrizioneOpereEconomia { get => _descrOpEcon; set => _descrOpEcon = value; }
        public string DescrizioneGenerica { get => _descrGen; set => _descrGen = value; }
        public int RaggruppaSuLivello { get => _rgpSuLivello; set => _rgpSuLivello = value; }
        public bool StampaSoloRegLibri { get => _stSoloRegLibri; set => _stSoloRegLibri = value; }
        public bool StampaSoloRegSal { get => _stSoloRegSal; set => _stSoloRegSal = value; }
        public bool StampaDettaglioMisure { get => _stDettMis; set => _stDettMis = value; }
        public string ParteQueryAggiuntiva { get => _pQryAdd; set => _pQryAdd = value; }
        /// <summary>
        /// Read-only so callers can flip entries but never swap or null the list; after
        /// construction or MakeZero it always holds NUMEROPREZZI + 1 entries, all false.
        /// </summary>
        public List<bool> CheckPrezzo { get => _chkPrezzo; }      // lista non nullabile
        public bool StampaDefinitiva { get => _stDefinitiva; set => _stDefinitiva = value; }
        public bool StampaVociCongelate { get => _stVociCongelate; set => _stVociCongelate = value; }
        public bool StampaSommarioLibro { get => _stSomLibro; set => _stSomLibro = value; }
        public bool StampaRiepilogoOpere { get => _stRiepilogoOpere; set => _stRiepilogoOpere = value; }
        public bool StampaRiepilogoVociSal { get => _stRiepilogoVociSal; set => _stRiepilogoVociSal = value; }
        public bool SaltoPaginaTraVoci { get => _stPagTraVoci; set => _stPagTraVoci = value; }
        public bool StampaDelleFirme { get => _stFirme; set => _stFirme = value; }
        public int NumeroSal { get => _nSal; set => _nSal = value; }
        public int NumeroSalProvvisori { get => _nSalProv; set => _nSalProv = value; }
        public bool StatoFinale { get => _sFinale; set => _sFinale = value; }
        public bool UltimoSal { get => _uSal; set => _uSal = value; }
        public bool SommaQtaSal { get => _sQtaSal; set => _sQtaSal = value; }
        public bool StampaTuttiCertificati { get => _stTuttiCertif; set => _stTuttiCertif = value; }
        public bool StampaUltimoSal { get => _stUSal; set => _stUSal = value; }
        public bool EsclusioneFirmaImpresa { get => _escFImpre; set => _escFImpre = value; }
        public bool EsclusioneFirmaRUP { get => _escFRup; set => _escFRup = value; }
        public bool NoStampaVociQtaZero { get => _noStampaVociQtaZero; set => _noStampaVociQtaZero = value; }
        public int TipoStampaAllegati { get => _tStampaAllegati; set => _tStampaAllegati = value; }
        internal Files.ABase.DatiFileArrotonda02 PtrTabellaArrotondamentoPrezzi { get => _ptrTabArrotPrezzi; set => _ptrTabArrotPrezzi = value; }
        public bool StampaPerEsportazione { get => _stampaXEsp; set => _stampaXEsp = value; }

        #endregion

        #region Constructor
        /// <summary>
        /// COSTRUTTORE 
        /// </summary>
        public DatiOpzioniStampa ()
            {
            // Init must run before Alloca: Init sets the reference fields to null and Alloca then
            // creates fresh objects, so the reverse order would leave the dates, article classes
            // and price list null.
            Init ();
            Alloca ();
            }
        #endregion

        #region Funzioni
        /// <summary>
        /// Inizializza le variabili
        /// </summary>
        void Init ()
            {
            TipoLibroStampa = Gestione.TipoLibro.nessunLibro;
            ParteQueryAggiuntiva = "";
            NomeFileLavoro = "";
            NumeroPaginaIniziale = 0;
            StampaCompleta = false;
            TitoloStampa = "";
            Intestazione = "";
            ClasseArticoloIniziale = null;
            ClasseArticoloFinale = null;
            StampaSoloDescrizioneBreve = false;
            StampaDescrizioneBreveCompleta = false;
            NumeroRigheDescrizione = 0;
            StampaPrezziSicurezza = false;
            StampaPercentualeManoOpera = false;
            StampaSenzaPrezzi = false;
            NumeroPaginaInizioStampa = 0;
            ColonnaPrezziStampa = 0;
            StampaPrezziInLettere = false;
            RipartizioneAttiva1 = false;
            RipartizioneAttiva2 = false;
            RipartizioneAttiva3 = false;
            CodiceInizialeRipartizione1 = "";
            CodiceInizialeRipartizione2 = "";
            CodiceInizialeRipartizione3 = "";
            CodiceFinaleRipartizione1 = "";
            CodiceFinaleRipartizione2 = "";
            CodiceFinaleRipartizione3 = "";
            // Written to the field directly; the property setter would have the same effect.
            _sPgCambioRipa = 0;
            SuddivisioniNumeriche = false;
            StampaInOrdineInserimento = false;
            PercentualeVariazionePrezzi = 0.0;
            StampaManoOperaSoloPercentuale = false;
            StampaManoOperaPercentualeEImporto = false;
            StampaSecondoDpr544 = false;
            DescrizioneTestata1aPagina = "";
            DescrizioneOpereEconomia = "";
            DescrizioneGenerica = "";
            RaggruppaSuLivello = 0;
            StampaSoloRegSal = false;
            StampaSoloRegLibri = false;
            StampaDettaglioMisure = false;
            _chkPrezzo = null;
            NumeroLibroIniziale = 0;
            NumeroLibroFinale = 0;
            // The date fields are nulled through the fields, not the properties, because the
            // setters call Set on the current object and would fail on null.
            _dtI = null;
            _dtF = null;
            StampaDefinitiva = false;
            StampaVociCongelate = false;
            StampaSommarioLibro = false;
            StampaRiepilogoOpere = false;
            StampaRiepilogoVociSal = false;
            SaltoPaginaTraVoci = false;
            StampaDelleFirme = false;
            NumeroSal = 0;
            NumeroSalProvvisori = 0;
            StatoFinale = false;
            UltimoSal = false;
            SommaQtaSal = false;
            StampaTuttiCertificati = false;
            StampaUltimoSal = false;
            EsclusioneFirmaImpresa = false;
            EsclusioneFirmaRUP = false;
            FlagNoDescrizioniRTF = false;
            RigaUgualeQtaTotale = false;
            NoStampaVociQtaZero = false;
            TipoStampaAllegati = TipoStampaAllegatiMisure.NESSUNO;
            PtrTabellaArrotondamentoPrezzi = null;
            StampaPerEsportazione = false;
            }

        /// <summary>
        /// Alloca le variabili
        /// </summary>
        void Alloca ()
            {
            ClasseArticoloIniziale = new Calcoli.ElencoPrezzi.ClasseArticolo ();
            ClasseArticoloFinale = new Calcoli.ElencoPrezzi.ClasseArticolo ();
            _chkPrezzo = new List<bool> ();
            // The bound is inclusive, so the list gets NUMEROPREZZI + 1 flags; for example, a
            // value of 5 gives six entries, indexes 0 to 5.
            for (int a = 0; a <= Definizioni.DefinizioniGenerali.NUMEROPREZZI; a++)        // lista non nullabile
                {
                _chkPrezzo.Add (false);
                }
            _dtI = new TsCsDate ();
            _dtF = new TsCsDate ();
            }
        /// <summary>
        /// Verifico se ho tutte le ripartizioni attive
        /// </summary>
        public bool IsTutteRipartizioniAttive (Gestione.Lavoro ptr)
            {
            // ptr is dereferenced with no check, so a null work reference throws here.
            if (ptr.UtilizzoRipartizioni)
                {
                if (ptr.NumeroLivelliRipartizioni == 1)
                    {
                    if (RipartizioneAttiva1)
                        {
                        return true;
                        }
                    }
                else if (ptr.NumeroLivelliRipartizioni == 2)
                    {
                    if (RipartizioneAttiva1 && RipartizioneAttiva2)
                        {
                        return true;
                        }
                    }
                else if (ptr.NumeroLivelliRipartizioni == 3)
                    {
                    if (RipartizioneAttiva1 && RipartizioneAttiva2 && RipartizioneAttiva3)
                        {
                        return true;
                        }
                    }
                }
            else
                {
                // Without breakdowns in use there is no level to check, so the options are taken
                // as complete whatever the flags say.
                return true;
                }
            // Reached when a required level flag is off or the level count is outside 1 to 3.
            return false;
            }
        /// <summary>
        /// Azzera e libera ogni struttura
        /// </summary>
        public void MakeZero ()
            {
            // Init first clears the references, Alloca then replaces them; swapping the two would
            // leave the object with null dates and a null price-column list.
            Init ();
            Alloca ();
            }

        #endregion
        }
    }
