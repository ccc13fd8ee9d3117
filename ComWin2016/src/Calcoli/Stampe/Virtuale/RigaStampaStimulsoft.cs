/*
 * Holds every value needed to print one row of a report: header, first-page header, book data,
 * item detail, allocation breakdown, totals and flags. Each value is a private field behind a
 * plain get/set property. The constructor creates the measurement list, the five total-row
 * objects, the issued-certificate row and the allocation-description list once, and then calls
 * Init. Init returns every value to empty or zero and resets those objects in place. MakeZero
 * calls the same Init, so one instance can be reused for the next row instead of building a new
 * one.
 */
using System;
using System.Collections.Generic;

namespace ComWin2016.Calcoli.Stampe.Virtuale
{
    /// <summary>
    /// No property setter validates or converts anything, so every value keeps exactly what the
    /// caller assigned until Init or MakeZero runs again.
    /// </summary>
    class RigaStampaStimulSoft
    {
        // dati di testata
        private int _grp;
        private string _nFileLavoro;
        private string _descrLavoro;
        private int _nPagInizio;
        private string _tStampa;
        private string _ragSocDitta;
        private string _intesta;

        // dati particolari di testata di 1° pagina
        private string _descrTst1aPag;

        // dati specifici per i libri
        string _titTotLibro;
        /// <summary>
        /// Amount that goes with the book-total title in _titTotLibro; Init clears both together
        /// through ImportoTotaleLibro and TitoloTotaleLibro.
        /// </summary>
        double _iTotLibro;
        string _tLibro;
        string _rifLibro;
        string _f1Libro;
        string _f2Libro;
        string _f3Libro;
        string _sch;
        /// <summary>
        /// Init never assigns this date, so a fresh instance holds DateTime.MinValue and MakeZero
        /// keeps whatever date was last set.
        /// </summary>
        DateTime _dtMisura;
        string _sExport;
        /// <summary>
        /// Four independent switches; Init sets all of them to false through their properties.
        /// </summary>
        bool _stFirme, _stCertifEmesso, _stSalProvvisori, _stAnticipazione;
        int _nCertificato;
        double _iCertificato;
        DateTime _dtCertif;
        string _descCertif;

        // dati di dettaglio
        private string _cArticolo;
        private string _sArticolo;
        private string _dSuddArticolo;
        private string _dArticoloBreve;
        private string _dArticolo;
        private string _uMisura;
        /// <summary>
        /// The price is stored at full double precision, and the decimal counts beside it are only
        /// passed along; nothing in this class rounds with them.
        /// </summary>
        private double _prz;
        private int _decPrz;
        private int _decValu;
        private string _sValuta;
        private bool _stmp;
        private string _przLet;
        private string _frm;
        private double _qParz;
        private double _qTot;
        private double _qMis;
        private int _decMis;
        private int _nProgr;

        // dati di dettaglio per la ripartizione
        string _descrOpEcon;
        string _descrGen;
        string _iLet;
        /// <summary>
        /// These three strings are stored apart from the _dRipaRtf list, so
        /// DescrizioneRipartizione1RTF and DescrizioneRipartizioneRTF1 are two separate values, and
        /// setting one leaves the other unchanged.
        /// </summary>
        private string _descrRipa1RTF, _descrRipa2RTF, _descrRipa3RTF;
        private string _cRipa1, _cRipa2, _cRipa3;
        /// <summary>
        /// Each group has a value for allocation levels 1, 2 and 3, in parallel with _cRipa1..3 and
        /// _descrRipa1RTF..3RTF; Init sets all fifteen to zero.
        /// </summary>
        private double _iLordoRipa1, _iLordoRipa2, _iLordoRipa3,
                       _iNettoRipa1, _iNettoRipa2, _iNettoRipa3,
                       _iMOperaRipa1, _iMOperaRipa2, _iMOperaRipa3,
                       _iSicuRipa1, _iSicuRipa2, _iSicuRipa3,
                       _percIncRipa1, _percIncRipa2, _percIncRipa3;
        /// <summary>
        /// Integer level markers for the three allocation titles, reset to 0 by Init.
        /// </summary>
        private int _titRipa1Liv, _titRipa2Liv, _titRipa3Liv;

        // indica se si deve forzare il salto pagina
        private bool _fSaltoPg;

        // dati di totalizzazione
        private double _iParz, _iTot, _iIniParz, _iIniTot;
        private double _iManoOpera, _iNetto, _iSicu;
        private double _iTotNetto, _iTotMOpera, _iTotSicu;
        private double _iIniTotNetto, _iIniTotMOpera, _iIniTotSicu;
        private double _przNetto, _przSicurezza, _percManoOpera, _przManoOpera;
        /// <summary>
        /// Created once in the constructor and never replaced, because the
        /// DescrizioneRipartizioneRTF property has only a getter; Init refills it so that it holds
        /// exactly three entries.
        /// </summary>
        private List<string> _dRipaRtf;

        /// <summary>
        /// An int page marker that is kept apart from the bool _fSaltoPg; Init sets it to 0 through
        /// NuovaPagina.
        /// </summary>
        int _newPage;

        // dati di ordinamento delle suddivisioni
        int _nOrd;

        // dati per il vattore delle misure 
        List<ComWin2016.Calcoli.FilesComWin.DatiFileCdes> _vectMisure;

        // dati per i totali
        RigoTotaliStimulSoft _rTotale, _rTotaleNetto, _rTotaleSicurezza, _rTotaleManoOpera, _rTotaleRiporto;

        // dati per i certificati emessi
        RigoDatiCertificatiPrecedentiStimulsoft _rCertificatoEmesso;

        // flags
        private bool _flagStampaRigoNetto;      // indica se va stampato il rigo del NETTO
        private bool _flagStampaRigoSicurezza;  // indica se va stampato il rigo della SICUREZZA
        private bool _flagStampaRigoMOpera;     // indica se va stampato il rigo della MANO d'OPERA
        private bool _flagStRTot;     // indica se va stampato il rigo del Totale del sal Attuale
        private bool _flagStRTotRiporto;     // indica se va stampato il rigo del Totale di riporto
        /// <summary>
        /// Exposed as FlagRigaChiusura and reset to false by Init, like the other flags.
        /// </summary>
        private bool _rChiusura;

        // PROPERTY
        public int Gruppo { get => _grp; set => _grp = value; }
        public string NomeFileLavoro { get => _nFileLavoro; set => _nFileLavoro = value; }
        public string DescrizioneLavoro { get => _descrLavoro; set => _descrLavoro = value; }
        public int NumeroPaginaIniziale { get => _nPagInizio; set => _nPagInizio = value; }
        public string RagioneSocialeDitta { get => _ragSocDitta; set => _ragSocDitta = value; }
        public string TitoloStampa { get => _tStampa; set => _tStampa = value; }
        public string Intestazione { get => _intesta; set => _intesta = value; }
        public string ClasseArticolo { get => _cArticolo; set => _cArticolo = value; }
        public string SuddivisioneArticolo { get => _sArticolo; set => _sArticolo = value; }
        public string DescrizioneSuddivisioneArticolo { get => _dSuddArticolo; set => _dSuddArticolo = value; }
        public string DescrizioneArticoloBreve { get => _dArticoloBreve; set => _dArticoloBreve = value; }
        public string DescrizioneArticolo { get => _dArticolo; set => _dArticolo = value; }
        public string UnitaMisura { get => _uMisura; set => _uMisura = value; }
        public double Prezzo { get => _prz; set => _prz = value; }
        public int DecimaliPrezzo { get => _decPrz; set => _decPrz = value; }
        public int DecimaliValuta { get => _decValu; set => _decValu = value; }
        public string SiglaValuta { get => _sValuta; set => _sValuta = value; }
        public string PrezzoInLettere { get => _przLet; set => _przLet = value; }
        public string ImportoInLettere { get => _iLet; set => _iLet = value; }
        public bool Stampa { get => _stmp; set => _stmp = value; }
        public double PrezzoNetto { get => _przNetto; set => _przNetto = value; }
        public double PrezzoSicurezza { get => _przSicurezza; set => _przSicurezza = value; }
        public double PercentualeManoOpera { get => _percManoOpera; set => _percManoOpera = value; }
        public double PrezzoManoOpera { get => _przManoOpera; set => _przManoOpera = value; }
        public double ImportoManoOpera { get => _iManoOpera; set => _iManoOpera = value; }
        public double ImportoNetto { get => _iNetto; set => _iNetto = value; }
        public double ImportoSicurezza { get => _iSicu; set => _iSicu = value; }
        /// <summary>
        /// Callers can change the list's contents but cannot swap the list itself; a Clear made
        /// from outside without adding entries back leaves the three indexed properties below
        /// without their slots.
        /// </summary>
        public List<string> DescrizioneRipartizioneRTF { get => _dRipaRtf; }
        /// <summary>
        /// Reads and writes slot 0, and the next two use slots 1 and 2. With fewer than three
        /// entries the list indexer throws ArgumentOutOfRangeException, so these work after Init,
        /// which always leaves three empty strings.
        /// </summary>
        public string DescrizioneRipartizioneRTF1 { get => _dRipaRtf[0]; set => _dRipaRtf[0] = value; }
        public string DescrizioneRipartizioneRTF2 { get => _dRipaRtf[1]; set => _dRipaRtf[1] = value; }
        public string DescrizioneRipartizioneRTF3 { get => _dRipaRtf[2]; set => _dRipaRtf[2] = value; }
        public string CodiceRipartizioneStampa1 { get => _cRipa1; set => _cRipa1 = value; }
        public string CodiceRipartizioneStampa2 { get => _cRipa2; set => _cRipa2 = value; }
        public string CodiceRipartizioneStampa3 { get => _cRipa3; set => _cRipa3 = value; }
        public bool ForzaSaltoPagina { get => _fSaltoPg; set => _fSaltoPg = value; }
        public int NumeroProgressivo { get => _nProgr; set => _nProgr = value; }
        public string Formula { get => _frm; set => _frm = value; }
        public double QtaParziale { get => _qParz; set => _qParz = value; }
        public double QtaTotale { get => _qTot; set => _qTot = value; }
        public double QtaMisurata { get => _qMis; set => _qMis = value; }
        public int DecimaliMisura { get => _decMis; set => _decMis = value; }
        public double ImportoParziale { get => _iParz; set => _iParz = value; }
        public double ImportoTotale { get => _iTot; set => _iTot = value; }
        public double ImportoTotaleNetto { get => _iTotNetto; set => _iTotNetto = value; }
        public double ImportoTotaleManoOpera { get => _iTotMOpera; set => _iTotMOpera = value; }
        public double ImportoTotaleSicurezza { get => _iTotSicu; set => _iTotSicu = value; }
        public double ImportoInizialeParziale { get => _iIniParz; set => _iIniParz = value; }
        public double ImportoInizialeTotale { get => _iIniTot; set => _iIniTot = value; }
        public double ImportoInizialeNetto { get => _iIniTotNetto; set => _iIniTotNetto = value; }
        public double ImportoInizialeManoOpera { get => _iIniTotMOpera; set => _iIniTotMOpera = value; }
        public double ImportoInizialeSicurezza { get => _iIniTotSicu; set => _iIniTotSicu = value; }
        public string DescrizioneTestata1aPagina { get => _descrTst1aPag; set => _descrTst1aPag = value; }
        public string DescrizioneOpereEconomia { get => _descrOpEcon; set => _descrOpEcon = value; }
        public string DescrizioneGenerica { get => _descrGen; set => _descrGen = value; }
        public string DescrizioneRipartizione1RTF { get => _descrRipa1RTF; set => _descrRipa1RTF = value; }
        public string DescrizioneRipartizione2RTF { get => _descrRipa2RTF; set => _descrRipa2RTF = value; }
        public string DescrizioneRipartizione3RTF { get => _descrRipa3RTF; set => _descrRipa3RTF = value; }
        public double ImportoLordoRipartizione1 { get => _iLordoRipa1; set => _iLordoRipa1 = value; }
        public double ImportoLordoRipartizione2 { get => _iLordoRipa2; set => _iLordoRipa2 = value; }
        public double ImportoLordoRipartizione3 { get => _iLordoRipa3; set => _iLordoRipa3 = value; }
        public double ImportoNettoRipartizione1 { get => _iNettoRipa1; set => _iNettoRipa1 = value; }
        public double ImportoNettoRipartizione2 { get => _iNettoRipa2; set => _iNettoRipa2 = value; }
        public double ImportoNettoRipartizione3 { get => _iNettoRipa3; set => _iNettoRipa3 = value; }
        public double ImportoMOperaRipartizione1 { get => _iMOperaRipa1; set => _iMOperaRipa1 = value; }
        public double ImportoMOperaRipartizione2 { get => _iMOperaRipa2; set => _iMOperaRipa2 = value; }
        public double ImportoMOperaRipartizione3 { get => _iMOperaRipa3; set => _iMOperaRipa3 = value; }
        public double ImportoSicurezzaRipartizione1 { get => _iSicuRipa1; set => _iSicuRipa1 = value; }
        public double ImportoSicurezzaRipartizione2 { get => _iSicuRipa2; set => _iSicuRipa2 = value; }
        public double ImportoSicurezzaRipartizione3 { get => _iSicuRipa3; set => _iSicuRipa3 = value; }
        public double PercentualeIncidenzaRipartizione1 { get => _percIncRipa1; set => _percIncRipa1 = value; }
        public double PercentualeIncidenzaRipartizione2 { get => _percIncRipa2; set => _percIncRipa2 = value; }
        public double PercentualeIncidenzaRipartizione3 { get => _percIncRipa3; set => _percIncRipa3 = value; }
        public string TitoloLibro { get => _tLibro; set => _tLibro = value; }
        public bool StampaDelleFirme { get => _stFirme; set => _stFirme = value; }
        public string Firma1Libro { get => _f1Libro; set => _f1Libro = value; }
        public string Firma2Libro { get => _f2Libro; set => _f2Libro = value; }
        public string Firma3Libro { get => _f3Libro; set => _f3Libro = value; }
        public string Schema { get => _sch; set => _sch = value; }
        /// <summary>
        /// Not reset by Init, unlike almost every other property.
        /// </summary>
        public DateTime DataMisura { get => _dtMisura; set => _dtMisura = value; }
        public string StringaEsporta { get => _sExport; set => _sExport = value; }
        public bool StampaCertificatoEmesso { get => _stCertifEmesso; set => _stCertifEmesso = value; }
        /// <summary>
        /// Like DataMisura, Init does not touch this date, so MakeZero keeps the last certificate
        /// date.
        /// </summary>
        public DateTime DataCertificato { get => _dtCertif; set => _dtCertif = value; }
        public string DescrizioneCertificato { get => _descCertif; set => _descCertif = value; }
        public double ImportoCertificato { get => _iCertificato; set => _iCertificato = value; }
        public bool StampaSalProvvisori { get => _stSalProvvisori; set => _stSalProvvisori = value; }
        public string TitoloTotaleLibro { get => _titTotLibro; set => _titTotLibro = value; }
        public double ImportoTotaleLibro { get => _iTotLibro; set => _iTotLibro = value; }
        public bool StampaAnticipazione { get => _stAnticipazione; set => _stAnticipazione = value; }
        public int NumeroCertificato { get => _nCertificato; set => _nCertificato = value; }
        public string RiferimentoLibro { get => _rifLibro; set => _rifLibro = value; }
        public int TitoloRipaPrimoLivello { get => _titRipa1Liv; set => _titRipa1Liv = value; }
        public int TitoloRipaSecondoLivello { get => _titRipa2Liv; set => _titRipa2Liv = value; }
        public int TitoloRipaTerzoLivello { get => _titRipa3Liv; set => _titRipa3Liv = value; }
        /// <summary>
        /// An int, not a bool, so the value is stored as given; ForzaSaltoPagina is the separate
        /// bool page-break switch.
        /// </summary>
        public int NuovaPagina { get => _newPage; set => _newPage = value; }
        public int NumeroOrdine { get => _nOrd; set => _nOrd = value; }
        /// <summary>
        /// The setter replaces the list reference. Init later calls Clear on whatever list is
        /// current, so a list handed in here is emptied in place, and that also empties it for any
        /// other code holding the same list.
        /// </summary>
        public List<ComWin2016.Calcoli.FilesComWin.DatiFileCdes> VettoreMisure { get => _vectMisure; set => _vectMisure = value; }
        /// <summary>
        /// The five total-row setters replace the objects made in the constructor. Init calls
        /// MakeZero on whatever is assigned, so a value set here must not be null before Init or
        /// MakeZero runs.
        /// </summary>
        public RigoTotaliStimulSoft RigoTotale { get => _rTotale; set => _rTotale = value; }
        public RigoTotaliStimulSoft RigoTotaleNetto { get => _rTotaleNetto; set => _rTotaleNetto = value; }
        public RigoTotaliStimulSoft RigoTotaleSicurezza { get => _rTotaleSicurezza; set => _rTotaleSicurezza = value; }
        public RigoTotaliStimulSoft RigoTotaleMOpera { get => _rTotaleManoOpera; set => _rTotaleManoOpera = value; }
        public RigoTotaliStimulSoft RigoTotaleRiporto { get => _rTotaleRiporto; set => _rTotaleRiporto = value; }
        /// <summary>
        /// Init calls MakeZero on this object too, so the same non-null requirement applies to
        /// anything assigned here.
        /// </summary>
        public RigoDatiCertificatiPrecedentiStimulsoft RigoCertificatoEmesso { get => _rCertificatoEmesso; set => _rCertificatoEmesso = value; }
        /// <summary>
        /// Backed by _rChiusura.
        /// </summary>
        public bool FlagRigaChiusura { get => _rChiusura; set => _rChiusura = value; }
        public bool FlagStampaRigoNetto { get => _flagStampaRigoNetto; set => _flagStampaRigoNetto = value; }
        public bool FlagStampaRigoSicurezza { get => _flagStampaRigoSicurezza; set => _flagStampaRigoSicurezza = value; }
        public bool FlagStampaRigoMOpera { get => _flagStampaRigoMOpera; set => _flagStampaRigoMOpera = value; }
        public bool FlagStampaRigoTotale { get => _flagStRTot; set => _flagStRTot = value; }
        public bool FlagStampaRigoTotaleRiporto { get => _flagStRTotRiporto; set => _flagStRTotRiporto = value; }


        /// <summary>
        /// Allocates every reference-type member before calling Init. Init calls Clear and MakeZero
        /// on these objects and indexes the description list, so the allocations have to come
        /// first.
        /// </summary>
        public RigaStampaStimulSoft()
        {
            // Without this allocation, the _vectMisure.Clear() call in Init would throw
            // NullReferenceException.
            _vectMisure = new List<FilesComWin.DatiFileCdes>();
            _rTotale = new RigoTotaliStimulSoft();
            _rTotaleManoOpera = new RigoTotaliStimulSoft();
            _rTotaleNetto = new RigoTotaliStimulSoft();
            _rTotaleSicurezza = new RigoTotaliStimulSoft();
            _rTotaleRiporto = new RigoTotaliStimulSoft();
            _rCertificatoEmesso = new RigoDatiCertificatiPrecedentiStimulsoft();
            // Left empty here; Init fills in the three slots that the indexed properties need.
            _dRipaRtf = new List<string>();

            // The same reset that MakeZero runs, so a new instance and a reset instance start from
            // the same values.
            Init();
        }

        /// <summary>
        /// Resets the values through the properties rather than the fields, so any property logic
        /// added later also runs on reset. Reference members are cleared in place, not reallocated,
        /// so outside code that holds them sees them emptied.
        /// </summary>
        private void Init()
        {

            // Every print flag starts false, so a total, net, safety, labour or carry-over row is
            // printed only when a caller switches it on for this row.
            FlagRigaChiusura = false;
            FlagStampaRigoNetto = false;
            FlagStampaRigoMOpera = false;
            FlagStampaRigoSicurezza = false;
            FlagStampaRigoTotale = false;
            FlagStampaRigoTotaleRiporto = false;

            TitoloLibro = "";

            // dati di testata
            Gruppo = 0;
            // Strings are reset to "" rather than null, so callers can concatenate or measure them
            // without a null check.
            NomeFileLavoro = "";
            DescrizioneLavoro = "";
            NumeroPaginaIniziale = 0;
            RagioneSocialeDitta = "";
            TitoloStampa = "";
            Intestazione = "";

            // dati di dettaglio
            ClasseArticolo = "";
            SuddivisioneArticolo = "";
            DescrizioneSuddivisioneArticolo = "";
            DescrizioneArticoloBreve = "";
            DescrizioneArticolo = "";
            UnitaMisura = "";
            // Numeric detail values go back to 0, including the decimal counts, so a reused row
            // keeps no precision from the previous one.
            Prezzo = 0;
            DecimaliPrezzo = 0;
            DecimaliValuta = 0;
            SiglaValuta = "";
            Stampa = false;
            PrezzoInLettere = "";
            PrezzoNetto = 0;
            PrezzoSicurezza = 0;
            PercentualeManoOpera = 0;
            PrezzoManoOpera = 0;
            Formula = "";
            QtaParziale = 0;
            QtaTotale = 0;
            QtaMisurata = 0;
            DecimaliMisura = 0;
            NumeroProgressivo = 0;

            // The list is cleared and then filled again, not only filled, so repeated MakeZero
            // calls keep it at exactly three entries. For example, a second reset goes from 3 to 0
            // to 3 entries, not to 6.
            DescrizioneRipartizioneRTF.Clear();
            // 3 volte perche' la prima e' per la descrizione iniziale e le altre rapp. le ripartizioni
            for (int a = 1; a <= 3; a++)
                DescrizioneRipartizioneRTF.Add("");

            // ForzaSaltoPagina is reset here; NuovaPagina is reset further down, separately.
            ForzaSaltoPagina = false;

            // dati di totalizzazione
            ImportoParziale = 0;
            // Running totals and their starting values are reset together, so a reused row carries
            // no amount into the next one.
            ImportoTotale = 0;
            ImportoInizialeParziale = 0;
            ImportoInizialeTotale = 0;
            ImportoManoOpera = 0;
            ImportoNetto = 0;
            ImportoSicurezza = 0;
            ImportoTotaleNetto = 0;
            ImportoTotaleManoOpera = 0;
            ImportoTotaleSicurezza = 0;
            ImportoInizialeNetto = 0;
            ImportoInizialeManoOpera = 0;
            ImportoInizialeSicurezza = 0;

            // Descriptive texts and the amount in words go back to empty strings.
            DescrizioneTestata1aPagina = "";
            DescrizioneOpereEconomia = "";
            DescrizioneGenerica = "";
            ImportoInLettere = "";

            // dati di dettaglio per la ripartizione
            DescrizioneRipartizione1RTF = "";
            // These are the separate per-level RTF fields, cleared in addition to the list entries
            // above.
            DescrizioneRipartizione2RTF = "";
            DescrizioneRipartizione3RTF = "";

            // All fifteen per-level amounts and percentages are set to zero.
            ImportoLordoRipartizione1 = 0;
            ImportoLordoRipartizione2 = 0;
            ImportoLordoRipartizione3 = 0;
            ImportoNettoRipartizione1 = 0;
            ImportoNettoRipartizione2 = 0;
            ImportoNettoRipartizione3 = 0;
            ImportoMOperaRipartizione1 = 0;
            ImportoMOperaRipartizione2 = 0;
            ImportoMOperaRipartizione3 = 0;
            ImportoSicurezzaRipartizione1 = 0;
            ImportoSicurezzaRipartizione2 = 0;
            ImportoSicurezzaRipartizione3 = 0;
            PercentualeIncidenzaRipartizione1 = 0;
            PercentualeIncidenzaRipartizione2 = 0;
            PercentualeIncidenzaRipartizione3 = 0;

            // dati specifici per il libro
            StampaDelleFirme = false;
            // Signature lines, schema and export string go back to empty; StampaDelleFirme above
            // is already false.
            Firma1Libro = "";
            Firma2Libro = "";
            Firma3Libro = "";
            Schema = "";
            StringaEsporta = "";

            // Certificate values are reset, but DataCertificato is not assigned here.
            StampaCertificatoEmesso = false;
            DescrizioneCertificato = "";
            ImportoCertificato = 0;

            // The provisional-progress switch is reset together with the book-total title and
            // amount.
            StampaSalProvvisori = false;
            TitoloTotaleLibro = "";
            ImportoTotaleLibro = 0;

            // The advance-payment switch and the certificate number are reset.
            StampaAnticipazione = false;
            NumeroCertificato = 0;

            RiferimentoLibro = "";

            // The three title levels, the page marker and the order number go back to 0, and the
            // three allocation codes go back to "".
            TitoloRipaPrimoLivello = 0;
            TitoloRipaSecondoLivello = 0;
            TitoloRipaTerzoLivello = 0;
            NuovaPagina = 0;
            NumeroOrdine = 0;
            CodiceRipartizioneStampa1 = "";
            CodiceRipartizioneStampa2 = "";
            CodiceRipartizioneStampa3 = "";

            // vector a zero
            _vectMisure.Clear();
            
            // rigo totale a zero
            _rTotale.MakeZero();
            // Each total-row object is zeroed in place with its own MakeZero, so references held
            // elsewhere stay valid and see the zeroed values.
            _rTotaleManoOpera.MakeZero();
            _rTotaleNetto.MakeZero();
            _rTotaleSicurezza.MakeZero();
            _rTotaleRiporto.MakeZero();

            // rigo certificato precedente emesso a zero
            this.RigoCertificatoEmesso.MakeZero();

        }

        /// <summary>
        /// A public name for the full reset. It does exactly what the constructor does after
        /// allocation, except that the existing objects are kept and reused.
        /// </summary>
        public void MakeZero()
        {
            // Delegates to Init, so Init is the single place to update when a field is added.
            Init();
        }


    }
}
