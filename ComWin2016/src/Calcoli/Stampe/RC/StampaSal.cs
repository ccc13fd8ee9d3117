/*
 * Builds the data for printing a SAL (an interim stato d'avanzamento lavori) or a stato finale
 * with Stimulsoft: a cover page, the accounting-register rows grouped by book, a summary and, for
 * a stato finale, a final page. Stampa loads the registrations for the requested SAL, merging them
 * first when SommaQtaSal is set, and returns false when there are none. It then builds the INPS
 * declaration text and the cover, and runs StampaRecordElaborati. That method walks the rows as a
 * control break and writes each closed group into VectRecordsStampa. Per-book totals collect in
 * _totaleLibro and discountable bases in _vectImpoAuRibAsta, and StampaRiepilogo and
 * StampaUltimaPagina read both. The cover, summary and final-page rows stay in fields and are read
 * back through the public properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using DevExpress.Xpf.Core;

using Stimulsoft.Report;

using ElreDex.Arrotondamenti;
using ElreDex.Date;
using ElreDex.NumeriLettere;
using ElreDex.Stringhe;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Libri;
using ComWin2016.Calcoli.Perizia;
using ComWin2016.Calcoli.Penale;
using ComWin2016.Calcoli.Stampe;
using ComWin2016.Calcoli.Stampe.Libri;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.SospRipreLavori;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Calcoli.Appoggio;

namespace ComWin2016.Calcoli.Stampe.RC
{
    
    /// <summary>
    /// Stampa del S.A.L. preso in esame.
    /// </summary>
    internal class StampaSal: StampaLibroDefinitivo
    {
        /// <summary>
        /// Descrizioni ordinali dei numeri di S.A.L.
        /// </summary>
        List<string> _vectNumeroSal;


        /// <summary>
        /// Totali per libro.
        /// </summary>
        List<TotaleLibroSicurezza> _vectTotLibroSicurezza;

        /// <summary>
        /// One entry per distinct tender percentage, filled through MemorizzaAuRibAsta both while
        /// rows are processed and when the labour or anticipazioni surcharges are printed.
        /// StampaRiepilogo reads it to work out one rounded discount or increase per percentage,
        /// and to split SOMMANO into the parts that are and are not subject to it.
        /// </summary>
        List<TotaleLibroSicurezza> _vectImpoAuRibAsta;
        
        /// <summary>
        /// Vettore dei risultati della copertina di stampa.
        /// </summary>
        List<RigoStampaStimulsoftCopertina> _vRecsCope;

        /// <summary>
        /// Vettore dei risultati del riepilogo del S.A.L.
        /// </summary>
        List<RigoStampaStimulsoftCopertina> _vRecsRiepilogo;

        /// <summary>
        /// Vettore dei risultati dell'ultima pagina del SAL.
        /// </summary>
        List<RigoStampaStimulsoftCopertina> _vRecsUltimaPagina;

        /// <summary>
        /// Collezione dei vettori di stampa della copertina.
        /// </summary>
        public List<RigoStampaStimulsoftCopertina> VectRecordsStampaCopertina
        {
            get
            {
                // Returns the field itself, so a caller sees the rows that StampaPrimaPaginaSal
                // appended during Stampa. The list is created in Alloca and is never replaced
                // afterwards.
                return _vRecsCope;
            }
        
        }
        
        /// <summary>
        /// Collezione dei vettori di stampa del riepilogo.
        /// </summary>
        public List<RigoStampaStimulsoftCopertina> VectRecordsStampaRiepilogo
        {
            get
            {
                // Returns the summary list that StampaRiepilogo fills. It stays empty when
                // StampaRecordElaborati never marks a group as printable, because the summary is
                // built only in that case.
                return _vRecsRiepilogo;
            }
        }

        /// <summary>
        /// Collezione dei vettori di stampa dell'ultima pagina.
        /// </summary>
        public List<RigoStampaStimulsoftCopertina> VectRecordsStampaUltimaPagina
        {
            get
            {
                // Returns the final-page list. StampaUltimaPagina adds rows only for a stato
                // finale, so for an interim SAL this list is empty.
                return _vRecsUltimaPagina;
            }
        }
        
        /// <summary>
        /// Totali dei libri fatture usati per il calcolo
        /// delle maggiorazioni.
        /// </summary>
        List<double> _totaleLibro;
        
        /// <summary>
        /// Prezzo dell'articolo al netto della sicurezza.
        /// </summary>
        double _przNetto;
        /// <summary>
        /// Prezzo della mano d'opera presente nell'articolo
        /// </summary>
        double _przManoOpera;

        /// <summary>
        /// Prezzo della sicurezza presente nell'articolo.
        /// </summary>
        double _przSicurezza;

        /// <summary>
        /// Impoerto della maggiorazione sulla mano d'opera.
        /// </summary>
        double _impoMaggManoOpera;
        
        /// <summary>
        /// Importo della maggiorazione sulle fatture.
        /// </summary>
        double _impoMaggFatture;

        /// <summary>
        /// Importo comprendente tutti i libri, ma in cui è stata scorporata la sicurezza
        /// ed il contributo sulla mano d'opera
        /// </summary>
        double _impoNetto;
        /// <summary>
        /// Importo comprendente tutti i libri ed il contributo sulla sicurezza.
        /// </summary>
        double _impoSicurezza;
        /// <summary>
        /// Importo comprendente tutti i libri ed il contributo sulla mano d'opera.
        /// </summary>
        double _impoManoOpera;
        /// <summary>
        /// Percentuale della mano d'opera sula registrazione.
        /// </summary>
        double _percManoOpera;
        /// <summary>
        /// Precedente classe di calcolo
        /// </summary>
        string oldClasseCalco;


        /// <summary>
        /// Descrizione inps del contratto.
        /// </summary>
        string _descrInps;

        /// <summary>
        /// Costruttore.
        /// </summary>
        public StampaSal()
            : base()
        {
            // Init sets every list to null and every amount to zero, and Alloca then creates the
            // lists. The order matters: calling Alloca first would have its lists thrown away by
            // Init.
            Init();
            Alloca();
        }
        
        


        #region Metodi privati

        /// <summary>
        /// Puts the object into a known empty state. _descrInps is not set here; Stampa builds it
        /// later through DefinizioneDescrizioneInps, before any summary row copies it.
        /// </summary>
        void Init()
        {
            _vectNumeroSal = null;

            _vectTotLibroSicurezza = null;
            
            _vRecsCope = null;

            _vRecsRiepilogo = null;


            _totaleLibro = null;

            // The amount accumulators start at zero. StampaRecordElaborati adds the first row into
            // them and resets them from the opening row of each new group.
            _impoMaggManoOpera = 0;
            _vectImpoAuRibAsta = null;
            _vRecsUltimaPagina = null;
            _przNetto = 0;
            _przManoOpera = 0;
            _przSicurezza = 0;
            _impoMaggFatture = 0;
            _impoNetto = 0;
            _impoSicurezza = 0;
            _impoManoOpera = 0;
            _percManoOpera = 0;
            oldClasseCalco = "";




        }

        /// <summary>
        /// Creates the working lists. The book-total lists get a fixed size, while the tender,
        /// cover, summary and final-page lists start empty because rows or percentage groups are
        /// appended to them as they are found.
        /// </summary>
        void Alloca()
        {
            // The ordinal table is built first so it is ready when StampaPrimaPaginaSal reads it
            // by SAL number.
            DefinizioneVettoreNumeroSal();
            
            _vectTotLibroSicurezza = new List<TotaleLibroSicurezza>();

            _vRecsCope = new List<RigoStampaStimulsoftCopertina>();
            
            _vRecsRiepilogo = new List<RigoStampaStimulsoftCopertina>();

            _totaleLibro = new List<double>();

            // Starts empty because MemorizzaAuRibAsta appends one entry the first time each
            // percentage is seen.
            _vectImpoAuRibAsta = new List<TotaleLibroSicurezza>();

            // Filled only by StampaUltimaPagina, and only when a stato finale is printed.
            _vRecsUltimaPagina = new List<RigoStampaStimulsoftCopertina>();

            // Each list gets N_OPERECORPO + 2 slots, from 0 to N_OPERECORPO + 1. Book totals are
            // indexed as tipoLibro + 1, so every book type from 1 to N_OPERECORPO needs a slot.
            // For example, if N_OPERECORPO is 9, the slots run from 0 to 10 and opere a corpo use
            // slot 10.
            for( int i=0;i<=DefinizioneTipoLibro.N_OPERECORPO + 1;i++ )
            {
                _totaleLibro.Add( 0 );
                _vectTotLibroSicurezza.Add(new TotaleLibroSicurezza());
            }

        }

        
        /// <summary>
        /// The list is positional: the text at index n is the ordinal printed for SAL number n.
        /// Entries must stay in order, because inserting or removing one would shift the wording of
        /// every later SAL.
        /// </summary>
        void DefinizioneVettoreNumeroSal()
        {
            _vectNumeroSal = new List<string>();
            // Placeholder at index 0, so that "PRIMO" sits at index 1 and the SAL number can be
            // used as the index without subtracting one.
            _vectNumeroSal.Add("");
            _vectNumeroSal.Add("PRIMO");
            _vectNumeroSal.Add("SECONDO");
            _vectNumeroSal.Add("TERZO");
            _vectNumeroSal.Add("QUARTO");
            _vectNumeroSal.Add("QUINTO");
            _vectNumeroSal.Add("SESTO");
            _vectNumeroSal.Add("SETTIMO");
            _vectNumeroSal.Add("OTTAVO");
            _vectNumeroSal.Add("NONO");
            _vectNumeroSal.Add("DECIMO");
            _vectNumeroSal.Add("UNDICESIMO");
            _vectNumeroSal.Add("DODICESIMO");
            _vectNumeroSal.Add("TREDICESIMO");
            _vectNumeroSal.Add("QUATTORDICESIMO");
            _vectNumeroSal.Add("QUINDICESIMO");
            _vectNumeroSal.Add("SEDICESIMO");
            _vectNumeroSal.Add("DICIASSETTESIMO");
            _vectNumeroSal.Add("DICIOTTESIMO");
            _vectNumeroSal.Add("DICIANNOVESIMO");
            _vectNumeroSal.Add("VENTESIMO");
            _vectNumeroSal.Add("VENTUNESIMO");
            _vectNumeroSal.Add("VENTIDUESIMO");
            _vectNumeroSal.Add("VENTITREESIMO");
            _vectNumeroSal.Add("VENTIQUATTRESIMO");
            _vectNumeroSal.Add("VENTICINQUESIMO");
            _vectNumeroSal.Add("VENTISEIESIMO");
            _vectNumeroSal.Add("VENTISETTESIMO");
            _vectNumeroSal.Add("VENTOTTESIMO");
            _vectNumeroSal.Add("VENTINOVESIMO");
            _vectNumeroSal.Add("TRENTESIMO");
            _vectNumeroSal.Add("TRENTUNESIMO");
            _vectNumeroSal.Add("TRENTADUESIMO");
            _vectNumeroSal.Add("TRENTRATREESIMO");
            _vectNumeroSal.Add("TRENTAQUATTRESIMO");
            _vectNumeroSal.Add("TRENTACINQUESIMO");
            _vectNumeroSal.Add("TRENTASEIESIMO");
            _vectNumeroSal.Add("TRENTASETTESIMO");
            _vectNumeroSal.Add("TRENTOTTESIMO");
            _vectNumeroSal.Add("TRENTANOVESIMO");
            _vectNumeroSal.Add("QUARANTESIMO");
            _vectNumeroSal.Add("QUARANTUNESIMO");
            _vectNumeroSal.Add("QUARANTADUESIMO");
            _vectNumeroSal.Add("QUARANTATREESIMO");
            _vectNumeroSal.Add("QUARANTAQUATTRESIMO");
            _vectNumeroSal.Add("QUARANTACINQUESIMO");
            _vectNumeroSal.Add("QUARANTASEESIMO");
            _vectNumeroSal.Add("QUARANTASETTESIMO");
            _vectNumeroSal.Add("QUARANTOTTESIMO");
            _vectNumeroSal.Add("QUARANTANOVESIMO");
            _vectNumeroSal.Add("CINQUANTESIMO");
            _vectNumeroSal.Add("CINQUANTUNESIMO");
            _vectNumeroSal.Add("CINQUANTADUESIMO");
            _vectNumeroSal.Add("CINQUANTATREESIMO");
            _vectNumeroSal.Add("CINQUANTAQUATTRESIMO");
            _vectNumeroSal.Add("CINQUANTACINQUESIMO");
            _vectNumeroSal.Add("CINQUANTASEESIMO");
            _vectNumeroSal.Add("CINQUANTASETTESIMO");
            _vectNumeroSal.Add("CINQUANTOTTESIMO");
            _vectNumeroSal.Add("CINQUANTANOVESIMO");
            _vectNumeroSal.Add("SESSANTESIMO");
            _vectNumeroSal.Add("SESSANTUNESIMO");
            _vectNumeroSal.Add("SESSANTADUESIMO");
            _vectNumeroSal.Add("SESSANTATREESIMO");
            _vectNumeroSal.Add("SESSANTAQUATTRESIMO");
            _vectNumeroSal.Add("SESSANTACINQUESIMO");
            _vectNumeroSal.Add("SESSANTASEESIMO");
            _vectNumeroSal.Add("SESSANTASETTESIMO");
            _vectNumeroSal.Add("SESSANTOTTESIMO");
            _vectNumeroSal.Add("SESSANTANOVESIMO");
            _vectNumeroSal.Add("SETTANTESIMO");
            _vectNumeroSal.Add("SETTANTUNESIMO");
            _vectNumeroSal.Add("SETTANTADUESIMO");
            _vectNumeroSal.Add("SETTANTATREESIMO");
            _vectNumeroSal.Add("SETTANTAQUATTRESIMO");
            _vectNumeroSal.Add("SETTANTACINQUESIMO");
            _vectNumeroSal.Add("SETTANTASEESIMO");
            _vectNumeroSal.Add("SETTANTASETTESIMO");
            _vectNumeroSal.Add("SETTANTOTTESIMO");
            _vectNumeroSal.Add("SETTANTANOVESIMO");
            _vectNumeroSal.Add("OTTANTESIMO");
            _vectNumeroSal.Add("OTTANTUNESIMO");
            _vectNumeroSal.Add("OTTANTADUESIMO");
            _vectNumeroSal.Add("OTTANTATREESIMO");
            _vectNumeroSal.Add("OTTANTAQUATTRESIMO");
            _vectNumeroSal.Add("OTTANTACINQUESIMO");
            _vectNumeroSal.Add("OTTANTASEESIMO");
            _vectNumeroSal.Add("OTTANTASETTESIMO");
            _vectNumeroSal.Add("OTTANTOTTESIMO");
            _vectNumeroSal.Add("OTTANTANOVESIMO");
            _vectNumeroSal.Add("NOVANTESIMO");
            _vectNumeroSal.Add("NOVANTUNESIMO");
            _vectNumeroSal.Add("NOVANTADUESIMO");
            _vectNumeroSal.Add("NOVANTATREESIMO");
            _vectNumeroSal.Add("NOVANTAQUATTRESIMO");
            _vectNumeroSal.Add("NOVANTACINQUESIMO");
            _vectNumeroSal.Add("NOVANTASEESIMO");
            _vectNumeroSal.Add("NOVANTASETTESIMO");
            _vectNumeroSal.Add("NOVANTOTTESIMO");
            _vectNumeroSal.Add("NOVANTANOVESIMO");
            // Index 100, used for the hundredth SAL. Each later block of a hundred entries follows
            // the same layout.
            _vectNumeroSal.Add("CENTESIMO");
            _vectNumeroSal.Add("CENTOUNESIMO");
            _vectNumeroSal.Add("CENTODUESIMO");
            _vectNumeroSal.Add("CENTOTRESIMO");
            _vectNumeroSal.Add("CENTOQUATTRESIMO");
            _vectNumeroSal.Add("CENTOQUINTESIMO");
            _vectNumeroSal.Add("CENTOSEESIMO");
            _vectNumeroSal.Add("CENTOSETTESIMO");
            _vectNumeroSal.Add("CENTOOTTESIMO");
            _vectNumeroSal.Add("CENTONOVESIMO");
            _vectNumeroSal.Add("CENTODECIMO");
            _vectNumeroSal.Add("CENTOUNDICESIMO");
            _vectNumeroSal.Add("CENTODODICESIMO");
            _vectNumeroSal.Add("CENTOTREDICESIMO");
            _vectNumeroSal.Add("CENTOQUATTORDICESIMO");
            _vectNumeroSal.Add("CENTOQUINDICESIMO");
            _vectNumeroSal.Add("CENTOSEDICESIMO");
            _vectNumeroSal.Add("CENTODICIASSETTESIMO");
            _vectNumeroSal.Add("CENTODICIOTTESIMO");
            _vectNumeroSal.Add("CENTODICIANNOVESIMO");
            _vectNumeroSal.Add("CENTOVENTESIMO");
            _vectNumeroSal.Add("CENTOVENTUNESIMO");
            _vectNumeroSal.Add("CENTOVENTIDUESIMO");
            _vectNumeroSal.Add("CENTOVENTITREESIMO");
            _vectNumeroSal.Add("CENTOVENTIQUATTRESIMO");
            _vectNumeroSal.Add("CENTOVENTICINQUESIMO");
            _vectNumeroSal.Add("CENTOVENSEIESIMO");
            _vectNumeroSal.Add("CENTOVENTISETTESIMO");
            _vectNumeroSal.Add("CENTOVENTOTTESIMO");
            _vectNumeroSal.Add("CENTOVENTINOVESIMO");
            _vectNumeroSal.Add("CENTOTRENTESIMO");
            _vectNumeroSal.Add("CENTOTRENTUNESIMO");
            _vectNumeroSal.Add("CENTOTRENTADUESIMO");
            _vectNumeroSal.Add("CENTOTRENTATREESIMO");
            _vectNumeroSal.Add("CENTOTRENTAQUATTRESIMO");
            _vectNumeroSal.Add("CENTOTRENTACINQUESIMO");
            _vectNumeroSal.Add("CENTOTRENTASEIESIMO");
            _vectNumeroSal.Add("CENTOTRENTASETTESIMO");
            _vectNumeroSal.Add("CENTOTRENTOTTESIMO");
            _vectNumeroSal.Add("CENTOTRENTANOVESIMO");
            _vectNumeroSal.Add("CENTOQUANTESIMO");
            _vectNumeroSal.Add("CENTOQUANTUNESIMO");
            _vectNumeroSal.Add("CENTOQUANTADUESIMO");
            _vectNumeroSal.Add("CENTOQUANTATREESIMO");
            _vectNumeroSal.Add("CENTOQUANTAQUATTROESIMO");
            _vectNumeroSal.Add("CENTOQUANTACINQUESIMO");
            _vectNumeroSal.Add("CENTOQUANTASEIESIMO");
            _vectNumeroSal.Add("CENTOQUANTASETTESIMO");
            _vectNumeroSal.Add("CENTOQUANTOTTESIMO");
            _vectNumeroSal.Add("CENTOQUANTANOVESIMO");
            _vectNumeroSal.Add("CENTOCINQUANTESIMO");
            _vectNumeroSal.Add("CENTOCINQUANTUNESIMO");
            _vectNumeroSal.Add("CENTOCINQUANTADUESIMO");
            _vectNumeroSal.Add("CENTOCINQUANTATREESIMO");
            _vectNumeroSal.Add("CENTOCINQUANTAQUATTRESIMO");
            _vectNumeroSal.Add("CENTOCINQUANTACINQUESIMO");
            _vectNumeroSal.Add("CENTOCINQUANTASEIESIMO");
            _vectNumeroSal.Add("CENTOCINQUANTASETTESIMO");
            _vectNumeroSal.Add("CENTOCINQUANTOTTESIMO");
            _vectNumeroSal.Add("CENTOCINQUANTANOVESIMO");
            _vectNumeroSal.Add("CENTOSESSANTESIMO");
            _vectNumeroSal.Add("CENTOSESSANTUNESIMO");
            _vectNumeroSal.Add("CENTOSESSANTADUESIMO");
            _vectNumeroSal.Add("CENTOSESSANTATRRESIMO");
            _vectNumeroSal.Add("CENTOSESSANTAQUATTRESIMO");
            _vectNumeroSal.Add("CENTOSESSANTACINQUESIMO");
            _vectNumeroSal.Add("CENTOSESSANTASSEIESIMO");
            _vectNumeroSal.Add("CENTOSESSANTASETTESIMO");
            _vectNumeroSal.Add("CENTOSESSANTOTTESIMO");
            _vectNumeroSal.Add("CENTOSESSANTANOVESIMO");
            _vectNumeroSal.Add("CENTOSETTANTESIMO");
            _vectNumeroSal.Add("CENTOSETTANTUNESIMO");
            _vectNumeroSal.Add("CENTOSETTANTADUESIMO");
            _vectNumeroSal.Add("CENTOSETTANTATREESIMO");
            _vectNumeroSal.Add("CENTOSETTANTAQUATTRESIMO");
            _vectNumeroSal.Add("CENTOSETTANTACINQUESIMO");
            _vectNumeroSal.Add("CENTOSETTANTASEIESIMO");
            _vectNumeroSal.Add("CENTOSETTANTASETTESIMO");
            _vectNumeroSal.Add("CENTOSETTANTOTTESIMO");
            _vectNumeroSal.Add("CENTOSETTANTANOVESIMO");
            _vectNumeroSal.Add("CENTOOTTANTESIMO");
            _vectNumeroSal.Add("CENTOOTTANTUNESIMO");
            _vectNumeroSal.Add("CENTOOTTANTADUESIMO");
            _vectNumeroSal.Add("CENTOOTTANTATREESIMO");
            _vectNumeroSal.Add("CENTOOTTANTAQUATTRESIMO");
            _vectNumeroSal.Add("CENTOOTTANTACINQUESIMO");
            _vectNumeroSal.Add("CENTOOTTANTASEIESIMO");
            _vectNumeroSal.Add("CENTOOTTANTASETTESIMO");
            _vectNumeroSal.Add("CENTOOTTANTAOTTESIMO");
            _vectNumeroSal.Add("CENTOOTTANTANOVESIMO");
            _vectNumeroSal.Add("CENTONOVANTESIMO");
            _vectNumeroSal.Add("CENTONOVANTAUNESIMO");
            _vectNumeroSal.Add("CENTONOVANTADUESIMO");
            _vectNumeroSal.Add("CENTONOVANTATREESIMO");
            _vectNumeroSal.Add("CENTONOVANTAQUATTRESIMO");
            _vectNumeroSal.Add("CENTONOVANTACINQUESIMO");
            _vectNumeroSal.Add("CENTONOVANTASEIESIMO");
            _vectNumeroSal.Add("CENTONOVANTASETTESIMO");
            _vectNumeroSal.Add("CENTONOVANTOTTESIMO");
            _vectNumeroSal.Add("CENTONOVANTANOVESIMO");
            // Index 200: this line is 200 entries after the placeholder, which is how the table
            // can be checked against the SAL number.
            _vectNumeroSal.Add("DUECENTESIMO");
            _vectNumeroSal.Add("DUECENTOUNESIMO");
            _vectNumeroSal.Add("DUECENTODUESIMO");
            _vectNumeroSal.Add("DUECENTOTRESIMO");
            _vectNumeroSal.Add("DUECENTOQUATTRESIMO");
            _vectNumeroSal.Add("DUECENTOQUINTESIMO");
            _vectNumeroSal.Add("DUECENTOSEESIMO");
            _vectNumeroSal.Add("DUECENTOSETTESIMO");
            _vectNumeroSal.Add("DUECENTOOTTESIMO");
            _vectNumeroSal.Add("DUECENTONOVESIMO");
            _vectNumeroSal.Add("DUECENTODECIMO");
            _vectNumeroSal.Add("DUECENTOUNDICESIMO");
            _vectNumeroSal.Add("DUECENTODODICESIMO");
            _vectNumeroSal.Add("DUECENTOTREDICESIMO");
            _vectNumeroSal.Add("DUECENTOQUATTORDICESIMO");
            _vectNumeroSal.Add("DUECENTOQUINDICESIMO");
            _vectNumeroSal.Add("DUECENTOSEDICESIMO");
            _vectNumeroSal.Add("DUECENTODICIASSETTESIMO");
            _vectNumeroSal.Add("DUECENTODICIOTTESIMO");
            _vectNumeroSal.Add("DUECENTODICIANNOVESIMO");
            _vectNumeroSal.Add("DUECENTOVENTESIMO");
            _vectNumeroSal.Add("DUECENTOVENTUNESIMO");
            _vectNumeroSal.Add("DUECENTOVENTIDUESIMO");
            _vectNumeroSal.Add("DUECENTOVENTITREESIMO");
            _vectNumeroSal.Add("DUECENTOVENTIQUATTRESIMO");
            _vectNumeroSal.Add("DUECENTOVENTICINQUESIMO");
            _vectNumeroSal.Add("DUECENTOVENSEIESIMO");
            _vectNumeroSal.Add("DUECENTOVENTISETTESIMO");
            _vectNumeroSal.Add("DUECENTOVENTOTTESIMO");
            _vectNumeroSal.Add("DUECENTOVENTINOVESIMO");
            _vectNumeroSal.Add("DUECENTOTRENTESIMO");
            _vectNumeroSal.Add("DUECENTOTRENTUNESIMO");
            _vectNumeroSal.Add("DUECENTOTRENTADUESIMO");
            _vectNumeroSal.Add("DUECENTOTRENTATREESIMO");
            _vectNumeroSal.Add("DUECENTOTRENTAQUATTRESIMO");
            _vectNumeroSal.Add("DUECENTOTRENTACINQUESIMO");
            _vectNumeroSal.Add("DUECENTOTRENTASEIESIMO");
            _vectNumeroSal.Add("DUECENTOTRENTASETTESIMO");
            _vectNumeroSal.Add("DUECENTOTRENTOTTESIMO");
            _vectNumeroSal.Add("DUECENTOTRENTANOVESIMO");
            _vectNumeroSal.Add("DUECENTOQUANTESIMO");
            _vectNumeroSal.Add("DUECENTOQUANTUNESIMO");
            _vectNumeroSal.Add("DUECENTOQUANTADUESIMO");
            _vectNumeroSal.Add("DUECENTOQUANTATREESIMO");
            _vectNumeroSal.Add("DUECENTOQUANTAQUATTROESIMO");
            _vectNumeroSal.Add("DUECENTOQUANTACINQUESIMO");
            _vectNumeroSal.Add("DUECENTOQUANTASEIESIMO");
            _vectNumeroSal.Add("DUECENTOQUANTASETTESIMO");
            _vectNumeroSal.Add("DUECENTOQUANTOTTESIMO");
            _vectNumeroSal.Add("DUECENTOQUANTANOVESIMO");
            _vectNumeroSal.Add("DUECENTOCINQUANTESIMO");
            _vectNumeroSal.Add("DUECENTOCINQUANTUNESIMO");
            _vectNumeroSal.Add("DUECENTOCINQUANTADUESIMO");
            _vectNumeroSal.Add("DUECENTOCINQUANTATREESIMO");
            _vectNumeroSal.Add("DUECENTOCINQUANTAQUATTRESIMO");
            _vectNumeroSal.Add("DUECENTOCINQUANTACINQUESIMO");
            _vectNumeroSal.Add("DUECENTOCINQUANTASEIESIMO");
            _vectNumeroSal.Add("DUECENTOCINQUANTASETTESIMO");
            _vectNumeroSal.Add("DUECENTOCINQUANTOTTESIMO");
            _vectNumeroSal.Add("DUECENTOCINQUANTANOVESIMO");
            _vectNumeroSal.Add("DUECENTOSESSANTESIMO");
            _vectNumeroSal.Add("DUECENTOSESSANTUNESIMO");
            _vectNumeroSal.Add("DUECENTOSESSANTADUESIMO");
            _vectNumeroSal.Add("DUECENTOSESSANTATRRESIMO");
            _vectNumeroSal.Add("DUECENTOSESSANTAQUATTRESIMO");
            _vectNumeroSal.Add("DUECENTOSESSANTACINQUESIMO");
            _vectNumeroSal.Add("DUECENTOSESSANTASSEIESIMO");
            _vectNumeroSal.Add("DUECENTOSESSANTASETTESIMO");
            _vectNumeroSal.Add("DUECENTOSESSANTOTTESIMO");
            _vectNumeroSal.Add("DUECENTOSESSANTANOVESIMO");
            _vectNumeroSal.Add("DUECENTOSETTANTESIMO");
            _vectNumeroSal.Add("DUECENTOSETTANTUNESIMO");
            _vectNumeroSal.Add("DUECENTOSETTANTADUESIMO");
            _vectNumeroSal.Add("DUECENTOSETTANTATREESIMO");
            _vectNumeroSal.Add("DUECENTOSETTANTAQUATTRESIMO");
            _vectNumeroSal.Add("DUECENTOSETTANTACINQUESIMO");
            _vectNumeroSal.Add("DUECENTOSETTANTASEIESIMO");
            _vectNumeroSal.Add("DUECENTOSETTANTASETTESIMO");
            _vectNumeroSal.Add("DUECENTOSETTANTOTTESIMO");
            _vectNumeroSal.Add("DUECENTOSETTANTANOVESIMO");
            _vectNumeroSal.Add("DUECENTOOTTANTESIMO");
            _vectNumeroSal.Add("DUECENTOOTTANTUNESIMO");
            _vectNumeroSal.Add("DUECENTOOTTANTADUESIMO");
            _vectNumeroSal.Add("DUECENTOOTTANTATREESIMO");
            _vectNumeroSal.Add("DUECENTOOTTANTAQUATTRESIMO");
            _vectNumeroSal.Add("DUECENTOOTTANTACINQUESIMO");
            _vectNumeroSal.Add("DUECENTOOTTANTASEIESIMO");
            _vectNumeroSal.Add("DUECENTOOTTANTASETTESIMO");
            _vectNumeroSal.Add("DUECENTOOTTANTAOTTESIMO");
            _vectNumeroSal.Add("DUECENTOOTTANTANOVESIMO");
            _vectNumeroSal.Add("DUECENTONOVANTESIMO");
            _vectNumeroSal.Add("DUECENTONOVANTAUNESIMO");
            _vectNumeroSal.Add("DUECENTONOVANTADUESIMO");
            _vectNumeroSal.Add("DUECENTONOVANTATREESIMO");
            _vectNumeroSal.Add("DUECENTONOVANTAQUATTRESIMO");
            _vectNumeroSal.Add("DUECENTONOVANTACINQUESIMO");
            _vectNumeroSal.Add("DUECENTONOVANTASEIESIMO");
            _vectNumeroSal.Add("DUECENTONOVANTASETTESIMO");
            _vectNumeroSal.Add("DUECENTONOVANTOTTESIMO");
            _vectNumeroSal.Add("DUECENTONOVANTANOVESIMO");
            // Index 300.
            _vectNumeroSal.Add("TRECENTESIMO");
            _vectNumeroSal.Add("TRECENTOUNESIMO");
            _vectNumeroSal.Add("TRECENTODUESIMO");
            _vectNumeroSal.Add("TRECENTOTRESIMO");
            _vectNumeroSal.Add("TRECENTOQUATTRESIMO");
            _vectNumeroSal.Add("TRECENTOQUINTESIMO");
            _vectNumeroSal.Add("TRECENTOSEESIMO");
            _vectNumeroSal.Add("TRECENTOSETTESIMO");
            _vectNumeroSal.Add("TRECENTOOTTESIMO");
            _vectNumeroSal.Add("TRECENTONOVESIMO");
            _vectNumeroSal.Add("TRECENTODECIMO");
            _vectNumeroSal.Add("TRECENTOUNDICESIMO");
            _vectNumeroSal.Add("TRECENTODODICESIMO");
            _vectNumeroSal.Add("TRECENTOTREDICESIMO");
            _vectNumeroSal.Add("TRECENTOQUATTORDICESIMO");
            _vectNumeroSal.Add("TRECENTOQUINDICESIMO");
            _vectNumeroSal.Add("TRECENTOSEDICESIMO");
            _vectNumeroSal.Add("TRECENTODICIASSETTESIMO");
            _vectNumeroSal.Add("TRECENTODICIOTTESIMO");
            _vectNumeroSal.Add("TRECENTODICIANNOVESIMO");
            _vectNumeroSal.Add("TRECENTOVENTESIMO");
            _vectNumeroSal.Add("TRECENTOVENTUNESIMO");
            _vectNumeroSal.Add("TRECENTOVENTIDUESIMO");
            _vectNumeroSal.Add("TRECENTOVENTITREESIMO");
            _vectNumeroSal.Add("TRECENTOVENTIQUATTRESIMO");
            _vectNumeroSal.Add("TRECENTOVENTICINQUESIMO");
            _vectNumeroSal.Add("TRECENTOVENSEIESIMO");
            _vectNumeroSal.Add("TRECENTOVENTISETTESIMO");
            _vectNumeroSal.Add("TRECENTOVENTOTTESIMO");
            _vectNumeroSal.Add("TRECENTOVENTINOVESIMO");
            _vectNumeroSal.Add("TRECENTOTRENTESIMO");
            _vectNumeroSal.Add("TRECENTOTRENTUNESIMO");
            _vectNumeroSal.Add("TRECENTOTRENTADUESIMO");
            _vectNumeroSal.Add("TRECENTOTRENTATREESIMO");
            _vectNumeroSal.Add("TRECENTOTRENTAQUATTRESIMO");
            _vectNumeroSal.Add("TRECENTOTRENTACINQUESIMO");
            _vectNumeroSal.Add("TRECENTOTRENTASEIESIMO");
            _vectNumeroSal.Add("TRECENTOTRENTASETTESIMO");
            _vectNumeroSal.Add("TRECENTOTRENTOTTESIMO");
            _vectNumeroSal.Add("TRECENTOTRENTANOVESIMO");
            _vectNumeroSal.Add("TRECENTOQUANTESIMO");
            _vectNumeroSal.Add("TRECENTOQUANTUNESIMO");
            _vectNumeroSal.Add("TRECENTOQUANTADUESIMO");
            _vectNumeroSal.Add("TRECENTOQUANTATREESIMO");
            _vectNumeroSal.Add("TRECENTOQUANTAQUATTROESIMO");
            _vectNumeroSal.Add("TRECENTOQUANTACINQUESIMO");
            _vectNumeroSal.Add("TRECENTOQUANTASEIESIMO");
            _vectNumeroSal.Add("TRECENTOQUANTASETTESIMO");
            _vectNumeroSal.Add("TRECENTOQUANTOTTESIMO");
            _vectNumeroSal.Add("TRECENTOQUANTANOVESIMO");
            _vectNumeroSal.Add("TRECENTOCINQUANTESIMO");
            _vectNumeroSal.Add("TRECENTOCINQUANTUNESIMO");
            _vectNumeroSal.Add("TRECENTOCINQUANTADUESIMO");
            _vectNumeroSal.Add("TRECENTOCINQUANTATREESIMO");
            _vectNumeroSal.Add("TRECENTOCINQUANTAQUATTRESIMO");
            _vectNumeroSal.Add("TRECENTOCINQUANTACINQUESIMO");
            _vectNumeroSal.Add("TRECENTOCINQUANTASEIESIMO");
            _vectNumeroSal.Add("TRECENTOCINQUANTASETTESIMO");
            _vectNumeroSal.Add("TRECENTOCINQUANTOTTESIMO");
            _vectNumeroSal.Add("TRECENTOCINQUANTANOVESIMO");
            _vectNumeroSal.Add("TRECENTOSESSANTESIMO");
            _vectNumeroSal.Add("TRECENTOSESSANTUNESIMO");
            _vectNumeroSal.Add("TRECENTOSESSANTADUESIMO");
            _vectNumeroSal.Add("TRECENTOSESSANTATRRESIMO");
            _vectNumeroSal.Add("TRECENTOSESSANTAQUATTRESIMO");
            _vectNumeroSal.Add("TRECENTOSESSANTACINQUESIMO");
            _vectNumeroSal.Add("TRECENTOSESSANTASSEIESIMO");
            _vectNumeroSal.Add("TRECENTOSESSANTASETTESIMO");
            _vectNumeroSal.Add("TRECENTOSESSANTOTTESIMO");
            _vectNumeroSal.Add("TRECENTOSESSANTANOVESIMO");
            _vectNumeroSal.Add("TRECENTOSETTANTESIMO");
            _vectNumeroSal.Add("TRECENTOSETTANTUNESIMO");
            _vectNumeroSal.Add("TRECENTOSETTANTADUESIMO");
            _vectNumeroSal.Add("TRECENTOSETTANTATREESIMO");
            _vectNumeroSal.Add("TRECENTOSETTANTAQUATTRESIMO");
            _vectNumeroSal.Add("TRECENTOSETTANTACINQUESIMO");
            _vectNumeroSal.Add("TRECENTOSETTANTASEIESIMO");
            _vectNumeroSal.Add("TRECENTOSETTANTASETTESIMO");
            _vectNumeroSal.Add("TRECENTOSETTANTOTTESIMO");
            _vectNumeroSal.Add("TRECENTOSETTANTANOVESIMO");
            _vectNumeroSal.Add("TRECENTOOTTANTESIMO");
            _vectNumeroSal.Add("TRECENTOOTTANTUNESIMO");
            _vectNumeroSal.Add("TRECENTOOTTANTADUESIMO");
            _vectNumeroSal.Add("TRECENTOOTTANTATREESIMO");
            _vectNumeroSal.Add("TRECENTOOTTANTAQUATTRESIMO");
            _vectNumeroSal.Add("TRECENTOOTTANTACINQUESIMO");
            _vectNumeroSal.Add("TRECENTOOTTANTASEIESIMO");
            _vectNumeroSal.Add("TRECENTOOTTANTASETTESIMO");
            _vectNumeroSal.Add("TRECENTOOTTANTAOTTESIMO");
            _vectNumeroSal.Add("TRECENTOOTTANTANOVESIMO");
            _vectNumeroSal.Add("TRECENTONOVANTESIMO");
            _vectNumeroSal.Add("TRECENTONOVANTAUNESIMO");
            _vectNumeroSal.Add("TRECENTONOVANTADUESIMO");
            _vectNumeroSal.Add("TRECENTONOVANTATREESIMO");
            _vectNumeroSal.Add("TRECENTONOVANTAQUATTRESIMO");
            _vectNumeroSal.Add("TRECENTONOVANTACINQUESIMO");
            _vectNumeroSal.Add("TRECENTONOVANTASEIESIMO");
            _vectNumeroSal.Add("TRECENTONOVANTASETTESIMO");
            _vectNumeroSal.Add("TRECENTONOVANTOTTESIMO");
            _vectNumeroSal.Add("TRECENTONOVANTANOVESIMO");
            // Index 400.
            _vectNumeroSal.Add("QUATTROCENTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOUNESIMO");
            _vectNumeroSal.Add("QUATTROCENTODUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOTRESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUATTRESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUINTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSEESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSETTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOOTTESIMO");
            _vectNumeroSal.Add("QUATTROCENTONOVESIMO");
            _vectNumeroSal.Add("QUATTROCENTODECIMO");
            _vectNumeroSal.Add("QUATTROCENTOUNDICESIMO");
            _vectNumeroSal.Add("QUATTROCENTODODICESIMO");
            _vectNumeroSal.Add("QUATTROCENTOTREDICESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUATTORDICESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUINDICESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSEDICESIMO");
            _vectNumeroSal.Add("QUATTROCENTODICIASSETTESIMO");
            _vectNumeroSal.Add("QUATTROCENTODICIOTTESIMO");
            _vectNumeroSal.Add("QUATTROCENTODICIANNOVESIMO");
            _vectNumeroSal.Add("QUATTROCENTOVENTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOVENTUNESIMO");
            _vectNumeroSal.Add("QUATTROCENTOVENTIDUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOVENTITREESIMO");
            _vectNumeroSal.Add("QUATTROCENTOVENTIQUATTRESIMO");
            _vectNumeroSal.Add("QUATTROCENTOVENTICINQUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOVENSEIESIMO");
            _vectNumeroSal.Add("QUATTROCENTOVENTISETTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOVENTOTTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOVENTINOVESIMO");
            _vectNumeroSal.Add("QUATTROCENTOTRENTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOTRENTUNESIMO");
            _vectNumeroSal.Add("QUATTROCENTOTRENTADUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOTRENTATREESIMO");
            _vectNumeroSal.Add("QUATTROCENTOTRENTAQUATTRESIMO");
            _vectNumeroSal.Add("QUATTROCENTOTRENTACINQUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOTRENTASEIESIMO");
            _vectNumeroSal.Add("QUATTROCENTOTRENTASETTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOTRENTOTTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOTRENTANOVESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUANTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUANTUNESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUANTADUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUANTATREESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUANTAQUATTROESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUANTACINQUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUANTASEIESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUANTASETTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUANTOTTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOQUANTANOVESIMO");
            _vectNumeroSal.Add("QUATTROCENTOCINQUANTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOCINQUANTUNESIMO");
            _vectNumeroSal.Add("QUATTROCENTOCINQUANTADUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOCINQUANTATREESIMO");
            _vectNumeroSal.Add("QUATTROCENTOCINQUANTAQUATTRESIMO");
            _vectNumeroSal.Add("QUATTROCENTOCINQUANTACINQUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOCINQUANTASEIESIMO");
            _vectNumeroSal.Add("QUATTROCENTOCINQUANTASETTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOCINQUANTOTTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOCINQUANTANOVESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSESSANTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSESSANTUNESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSESSANTADUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSESSANTATRRESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSESSANTAQUATTRESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSESSANTACINQUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSESSANTASSEIESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSESSANTASETTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSESSANTOTTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSESSANTANOVESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSETTANTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSETTANTUNESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSETTANTADUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSETTANTATREESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSETTANTAQUATTRESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSETTANTACINQUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSETTANTASEIESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSETTANTASETTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSETTANTOTTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOSETTANTANOVESIMO");
            _vectNumeroSal.Add("QUATTROCENTOOTTANTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOOTTANTUNESIMO");
            _vectNumeroSal.Add("QUATTROCENTOOTTANTADUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOOTTANTATREESIMO");
            _vectNumeroSal.Add("QUATTROCENTOOTTANTAQUATTRESIMO");
            _vectNumeroSal.Add("QUATTROCENTOOTTANTACINQUESIMO");
            _vectNumeroSal.Add("QUATTROCENTOOTTANTASEIESIMO");
            _vectNumeroSal.Add("QUATTROCENTOOTTANTASETTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOOTTANTAOTTESIMO");
            _vectNumeroSal.Add("QUATTROCENTOOTTANTANOVESIMO");
            _vectNumeroSal.Add("QUATTROCENTONOVANTESIMO");
            _vectNumeroSal.Add("QUATTROCENTONOVANTAUNESIMO");
            _vectNumeroSal.Add("QUATTROCENTONOVANTADUESIMO");
            _vectNumeroSal.Add("QUATTROCENTONOVANTATREESIMO");
            _vectNumeroSal.Add("QUATTROCENTONOVANTAQUATTRESIMO");
            _vectNumeroSal.Add("QUATTROCENTONOVANTACINQUESIMO");
            _vectNumeroSal.Add("QUATTROCENTONOVANTASEIESIMO");
            _vectNumeroSal.Add("QUATTROCENTONOVANTASETTESIMO");
            _vectNumeroSal.Add("QUATTROCENTONOVANTOTTESIMO");
            _vectNumeroSal.Add("QUATTROCENTONOVANTANOVESIMO");
            // Index 500.
            _vectNumeroSal.Add("CINQUECENTESIMO");
            _vectNumeroSal.Add("CINQUECENTOUNESIMO");
            _vectNumeroSal.Add("CINQUECENTODUESIMO");
            _vectNumeroSal.Add("CINQUECENTOTRESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUATTRESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUINTESIMO");
            _vectNumeroSal.Add("CINQUECENTOSEESIMO");
            _vectNumeroSal.Add("CINQUECENTOSETTESIMO");
            _vectNumeroSal.Add("CINQUECENTOOTTESIMO");
            _vectNumeroSal.Add("CINQUECENTONOVESIMO");
            _vectNumeroSal.Add("CINQUECENTODECIMO");
            _vectNumeroSal.Add("CINQUECENTOUNDICESIMO");
            _vectNumeroSal.Add("CINQUECENTODODICESIMO");
            _vectNumeroSal.Add("CINQUECENTOTREDICESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUATTORDICESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUINDICESIMO");
            _vectNumeroSal.Add("CINQUECENTOSEDICESIMO");
            _vectNumeroSal.Add("CINQUECENTODICIASSETTESIMO");
            _vectNumeroSal.Add("CINQUECENTODICIOTTESIMO");
            _vectNumeroSal.Add("CINQUECENTODICIANNOVESIMO");
            _vectNumeroSal.Add("CINQUECENTOVENTESIMO");
            _vectNumeroSal.Add("CINQUECENTOVENTUNESIMO");
            _vectNumeroSal.Add("CINQUECENTOVENTIDUESIMO");
            _vectNumeroSal.Add("CINQUECENTOVENTITREESIMO");
            _vectNumeroSal.Add("CINQUECENTOVENTIQUATTRESIMO");
            _vectNumeroSal.Add("CINQUECENTOVENTICINQUESIMO");
            _vectNumeroSal.Add("CINQUECENTOVENSEIESIMO");
            _vectNumeroSal.Add("CINQUECENTOVENTISETTESIMO");
            _vectNumeroSal.Add("CINQUECENTOVENTOTTESIMO");
            _vectNumeroSal.Add("CINQUECENTOVENTINOVESIMO");
            _vectNumeroSal.Add("CINQUECENTOTRENTESIMO");
            _vectNumeroSal.Add("CINQUECENTOTRENTUNESIMO");
            _vectNumeroSal.Add("CINQUECENTOTRENTADUESIMO");
            _vectNumeroSal.Add("CINQUECENTOTRENTATREESIMO");
            _vectNumeroSal.Add("CINQUECENTOTRENTAQUATTRESIMO");
            _vectNumeroSal.Add("CINQUECENTOTRENTACINQUESIMO");
            _vectNumeroSal.Add("CINQUECENTOTRENTASEIESIMO");
            _vectNumeroSal.Add("CINQUECENTOTRENTASETTESIMO");
            _vectNumeroSal.Add("CINQUECENTOTRENTOTTESIMO");
            _vectNumeroSal.Add("CINQUECENTOTRENTANOVESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUANTESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUANTUNESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUANTADUESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUANTATREESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUANTAQUATTROESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUANTACINQUESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUANTASEIESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUANTASETTESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUANTOTTESIMO");
            _vectNumeroSal.Add("CINQUECENTOQUANTANOVESIMO");
            _vectNumeroSal.Add("CINQUECENTOCINQUANTESIMO");
            _vectNumeroSal.Add("CINQUECENTOCINQUANTUNESIMO");
            _vectNumeroSal.Add("CINQUECENTOCINQUANTADUESIMO");
            _vectNumeroSal.Add("CINQUECENTOCINQUANTATREESIMO");
            _vectNumeroSal.Add("CINQUECENTOCINQUANTAQUATTRESIMO");
            _vectNumeroSal.Add("CINQUECENTOCINQUANTACINQUESIMO");
            _vectNumeroSal.Add("CINQUECENTOCINQUANTASEIESIMO");
            _vectNumeroSal.Add("CINQUECENTOCINQUANTASETTESIMO");
            _vectNumeroSal.Add("CINQUECENTOCINQUANTOTTESIMO");
            _vectNumeroSal.Add("CINQUECENTOCINQUANTANOVESIMO");
            _vectNumeroSal.Add("CINQUECENTOSESSANTESIMO");
            _vectNumeroSal.Add("CINQUECENTOSESSANTUNESIMO");
            _vectNumeroSal.Add("CINQUECENTOSESSANTADUESIMO");
            _vectNumeroSal.Add("CINQUECENTOSESSANTATRRESIMO");
            _vectNumeroSal.Add("CINQUECENTOSESSANTAQUATTRESIMO");
            _vectNumeroSal.Add("CINQUECENTOSESSANTACINQUESIMO");
            _vectNumeroSal.Add("CINQUECENTOSESSANTASSEIESIMO");
            _vectNumeroSal.Add("CINQUECENTOSESSANTASETTESIMO");
            _vectNumeroSal.Add("CINQUECENTOSESSANTOTTESIMO");
            _vectNumeroSal.Add("CINQUECENTOSESSANTANOVESIMO");
            _vectNumeroSal.Add("CINQUECENTOSETTANTESIMO");
            _vectNumeroSal.Add("CINQUECENTOSETTANTUNESIMO");
            _vectNumeroSal.Add("CINQUECENTOSETTANTADUESIMO");
            _vectNumeroSal.Add("CINQUECENTOSETTANTATREESIMO");
            _vectNumeroSal.Add("CINQUECENTOSETTANTAQUATTRESIMO");
            _vectNumeroSal.Add("CINQUECENTOSETTANTACINQUESIMO");
            _vectNumeroSal.Add("CINQUECENTOSETTANTASEIESIMO");
            _vectNumeroSal.Add("CINQUECENTOSETTANTASETTESIMO");
            _vectNumeroSal.Add("CINQUECENTOSETTANTOTTESIMO");
            _vectNumeroSal.Add("CINQUECENTOSETTANTANOVESIMO");
            _vectNumeroSal.Add("CINQUECENTOOTTANTESIMO");
            _vectNumeroSal.Add("CINQUECENTOOTTANTUNESIMO");
            _vectNumeroSal.Add("CINQUECENTOOTTANTADUESIMO");
            _vectNumeroSal.Add("CINQUECENTOOTTANTATREESIMO");
            _vectNumeroSal.Add("CINQUECENTOOTTANTAQUATTRESIMO");
            _vectNumeroSal.Add("CINQUECENTOOTTANTACINQUESIMO");
            _vectNumeroSal.Add("CINQUECENTOOTTANTASEIESIMO");
            _vectNumeroSal.Add("CINQUECENTOOTTANTASETTESIMO");
            _vectNumeroSal.Add("CINQUECENTOOTTANTAOTTESIMO");
            _vectNumeroSal.Add("CINQUECENTOOTTANTANOVESIMO");
            _vectNumeroSal.Add("CINQUECENTONOVANTESIMO");
            _vectNumeroSal.Add("CINQUECENTONOVANTAUNESIMO");
            _vectNumeroSal.Add("CINQUECENTONOVANTADUESIMO");
            _vectNumeroSal.Add("CINQUECENTONOVANTATREESIMO");
            _vectNumeroSal.Add("CINQUECENTONOVANTAQUATTRESIMO");
            _vectNumeroSal.Add("CINQUECENTONOVANTACINQUESIMO");
            _vectNumeroSal.Add("CINQUECENTONOVANTASEIESIMO");
            _vectNumeroSal.Add("CINQUECENTONOVANTASETTESIMO");
            _vectNumeroSal.Add("CINQUECENTONOVANTOTTESIMO");
            _vectNumeroSal.Add("CINQUECENTONOVANTANOVESIMO");
            // Index 600, the last entry, so the largest SAL number this table can name is 600.
            _vectNumeroSal.Add("SEICENTESIMO");
        }


        /// <summary>
        /// Restituisce la descrizione a partire dal file dati generali
        /// del lavoro preso in esame.
        /// </summary>
        /// <param name="ptr">File dei dati generali dell'Area di Lavoro.</param>
        /// <returns>La descrizione relativa al contratto.</returns>
        string CostruisciStringaContratto(FileDatiGeneraliLavoro ptr)
        {
            // Builds the contract line of the cover from slot 0 of the contract data. Each piece
            // is appended only when its text is not empty. Every piece after the first begins with
            // a space, so the result can start with a space. For example, with no date and
            // contract number 12 registered at some place, the result begins " N.O 12 REGISTRATO A
            // ".
            string stringa;


            StringBuilder stringaContratto = new StringBuilder();

            // The date goes through ToStringa first, so the IN DATA part is written only when the
            // date's text is not empty.
            stringa = ptr.GetDataContratto(0).ToStringa;
            if ( !String.IsNullOrEmpty( stringa ) )
            {
                stringaContratto.Append("IN DATA " + stringa);
            }

            stringa = ptr.GetNumeroContratto(0);
            if (!String.IsNullOrEmpty(stringa))
                stringaContratto.Append(" N.O " + stringa);

            stringa = ptr.GetLocRegistrContr(0);
            if (!String.IsNullOrEmpty(stringa))
                stringaContratto.Append(" REGISTRATO A " + stringa);


            stringa = ptr.GetDataRegistrContr(0).ToStringa;
            if (!String.IsNullOrEmpty(stringa))
                stringaContratto.Append(" IL " + stringa);

            stringa = ptr.GetResoEsecutivo(0);
            if (!String.IsNullOrEmpty(stringa))
                stringaContratto.Append(" RESO ESECUTIVO DA " + stringa);

            stringa = ptr.GetSerie(0);
            if (!String.IsNullOrEmpty(stringa))
                stringaContratto.Append(" SERIE " + stringa);

            stringa = ptr.GetNumero(0);
            if (!String.IsNullOrEmpty(stringa))
                stringaContratto.Append(" NUMERO " + stringa);

            stringa = ptr.GetVolume(0);
            if (!String.IsNullOrEmpty(stringa))
                stringaContratto.Append(" VOLUME " + stringa);

            // The caller copies this into the cover's Contratto field only when it is not empty,
            // so a contract with none of these pieces set leaves that field untouched.
            return stringaContratto.ToString();
        }


        /// <summary>
        /// Stampa la prima pagina del S.A.L. (copertina) e gli altri vettori
        /// di stampa.
        /// </summary>
        /// <remarks>La stampa sara' effettuata ad opera della stampa di sistema Stimulsoft.</remarks>
        void StampaPrimaPaginaSal()
        {
            // Fills _vRecsCope with the cover data. The first record carries the headings, and
            // each record after it is an amount line, a total, a date or a spacer. Which amount
            // lines appear depends on which stored amounts are nonzero, and on whether labour is
            // split out of the tender discount.
            string stringa;
            int i, n;

            string dataEmissioneSalFinale = "";
            string oldData = "";
            string dataContrattoFinale = "";

            // All the figures on the cover are read from the general data file as stored; this
            // method does not recompute them from the registrations.
            FileDatiGeneraliLavoro ptr = PtrLavoro.PtrFileDatiGeneraliLavoro;
            Files.ABase.FileSommeDisposizione02 ptrSommeDispo = PtrLavoro.PtrFileSommeDisposizioneRcl;

            // DatiSal turns the three strings read for the requested SAL into dates. DataSal is
            // the cutoff used below for counting suspensions, extensions and sottomissione acts.
            DatiSal datiSalCorrente = new DatiSal();

            // Reads the emission date, a second date and the contract date of SAL
            // OpzioniStampa.NumeroSal as strings, by ref.
            ptr.GetDatiSal( OpzioniStampa.NumeroSal, ref dataEmissioneSalFinale, ref oldData, ref dataContrattoFinale );
            datiSalCorrente.AssegnaDatiSal(dataEmissioneSalFinale, oldData, dataContrattoFinale );


            TsCsDate dataAppoggio;


            // The data file must be attached before the suspension periods are loaded, because the
            // load reads from it.
            VettoreDataSospensioneRipresaLavori vectSosRip = new VettoreDataSospensioneRipresaLavori();

            vectSosRip.PtrFileDatiGeneraliLavoro = ptr;
            vectSosRip.CaricaDateSospensioneRipresaLavori();


            // Starts from the stored contractual deadline. The three loops below move this value
            // forward by each counted period of days.
            dataAppoggio = ptr.GetDataScadenzaLavori();

            // Day counters printed on the cover. nProroghe collects both ordinary extensions and
            // perizia extensions, so the cover shows one combined extension total.
            int nSospensioni = 0;
            int nProroghe = 0;

            // The suspension, extension and perizia-extension lists are read from index 1. Only
            // entries with a date on or before the SAL date count.
            for (i = 1; i <= vectSosRip.DatiSospRipre.Count - 1; i++)
            {
                if (!vectSosRip.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && vectSosRip.DatiSospRipre[i].DataSospensioneLavori <= datiSalCorrente.DataSal)
                {
                    // The deadline moves by each counted period. For example, a deadline of 1
                    // March plus 30 suspended days and 15 extension days becomes 15 April.
                    dataAppoggio = dataAppoggio + vectSosRip.DatiSospRipre[i].NumeroGiorniSospesi;
                    nSospensioni += vectSosRip.DatiSospRipre[i].NumeroGiorniSospesi;
                }
            }


            // Ordinary extensions load the same way as suspensions, through the data file attached
            // before the load.
            VettoreProroghe vectPror = new VettoreProroghe();
            vectPror.PtrFileDatiGeneraliLavoro = ptr;
            vectPror.CaricaProroghe();

            // Same rule as for suspensions: entries are read from index 1, and only those dated on
            // or before the SAL date count.
            for (i = 1; i <= vectPror.DatiSospRipre.Count - 1; i++)
            {
                if (!vectPror.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && vectPror.DatiSospRipre[i].DataSospensioneLavori <= datiSalCorrente.DataSal)
                {
                    dataAppoggio += vectPror.DatiSospRipre[i].NumeroGiorniSospesi;
                    nProroghe += vectPror.DatiSospRipre[i].NumeroGiorniSospesi;
                }
            }


            // Perizia extensions are the third source of days. They add to the deadline and to
            // nProroghe exactly as ordinary extensions do.
            VettoreProroghePerizia vectProrePerizia = new VettoreProroghePerizia();
            vectProrePerizia.PtrFileDatiGeneraliLavoro = ptr;
            vectProrePerizia.CaricaProroghePerizia();

            for (i = 1; i <= vectProrePerizia.DatiSospRipre.Count - 1; i++)
            {
                if (!vectProrePerizia.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && vectProrePerizia.DatiSospRipre[i].DataSospensioneLavori <= datiSalCorrente.DataSal)
                {
                    dataAppoggio += vectProrePerizia.DatiSospRipre[i].NumeroGiorniSospesi;
                    nProroghe += vectProrePerizia.DatiSospRipre[i].NumeroGiorniSospesi;
                }
            }


            // This first record holds all the heading fields: comune, provincia, third line, ente,
            // description, impresa, contract and the SAL title lines.
            _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
            n = _vRecsCope.Count - 1;

            // A custom first line takes priority. When it is empty, "COMUNE DI " plus the comune
            // name is used instead, and when both are empty the Comune field gets the empty
            // result.
            stringa = PtrLavoro.PtrFileDatiGeneraliLavoro.GetRigo1Sal();
            if( String.IsNullOrEmpty( stringa ))
            {
                stringa = PtrLavoro.PtrFileDatiGeneraliLavoro.GetComuneEnteApp();
                if( !String.IsNullOrEmpty( stringa ) )
                {
                    stringa = "COMUNE DI " + stringa.TrimEnd();
                }
            }
            
            _vRecsCope[n].Comune = stringa;

            // Same fallback as the first line. The custom second line is used if present,
            // otherwise "PROVINCIA DI " plus the province, trimmed at the end.
            stringa = PtrLavoro.PtrFileDatiGeneraliLavoro.GetRigo2Sal();
            if (String.IsNullOrEmpty(stringa))
            {
                stringa = PtrLavoro.PtrFileDatiGeneraliLavoro.GetProvincia();
                if (!String.IsNullOrEmpty(stringa))
                {
                    stringa = "PROVINCIA DI " + stringa.TrimEnd();
                }
            }

            _vRecsCope[n].Provincia = stringa;

            // The third line and the ente are copied only when present, so when they are absent
            // the record keeps whatever a new RigoStampaStimulsoftCopertina holds.
            stringa = PtrLavoro.PtrFileDatiGeneraliLavoro.GetRigo3Sal();
            if (!String.IsNullOrEmpty(stringa))
            {
                _vRecsCope[n].TerzaRiga = stringa;
            }

            stringa = PtrLavoro.PtrFileDatiGeneraliLavoro.GetEnteAppaltante();
            if (!String.IsNullOrEmpty(stringa))
            {
                _vRecsCope[n].EnteAppaltante = stringa;
            }

            // The four parts of the works name are joined with no separator. Only the end of the
            // joined text is trimmed, so spacing inside or between parts stays as stored.
            stringa = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera1();
            stringa += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera2();
            stringa += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera3();
            stringa += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera4();

            if (!String.IsNullOrEmpty(stringa.TrimEnd()))
            {
                _vRecsCope[n].DescrizioneLavori = stringa.TrimEnd();
            }


            stringa = PtrLavoro.PtrFileDatiGeneraliLavoro.GetRagSocImpresa();
            if (!String.IsNullOrEmpty(stringa.TrimEnd()))
            {
                _vRecsCope[n].Impresa = stringa.TrimEnd();
            }


            // CostruisciStringaContratto reads the same general data file held in ptr.
            stringa = CostruisciStringaContratto( ptr );
            if ( !String.IsNullOrEmpty( stringa ) )
            {
                _vRecsCope[n].Contratto = stringa;
            }

            // Interim SAL: the ordinal for the SAL number plus the title, with "ED ULTIMO" added
            // for the last interim SAL. Stato finale: a fixed title that ignores the number. For
            // example, SAL 3 that is not the last gives "TERZO STATO D'AVANZAMENTO DEI LAVORI".
            if (!OpzioniStampa.StatoFinale)
            {
                // The ordinal list is indexed directly by the SAL number. Slot 0 is blank and the
                // last slot is SEICENTESIMO, so NumeroSal must be between 1 and 600 or this lookup
                // throws.
                stringa = _vectNumeroSal[OpzioniStampa.NumeroSal];

                if (!OpzioniStampa.UltimoSal)
                {
                    stringa += " STATO D'AVANZAMENTO DEI LAVORI";
                }
                else
                    stringa += " ED ULTIMO STATO D'AVANZAMENTO DEI LAVORI";
            }
            else
            {
                stringa = " STATO FINALE DEI LAVORI";
            }

            // The works-done date printed in the title lines is the SAL date read above.
            TsCsDate dataLavoriEseguiti = datiSalCorrente.DataSal;

            // This flag decides where the labour block sits. When it is true, labour is listed
            // before the discount line; when it is false, after the net amount.
            Boolean auRibSuManodopera = ptr.GetAuRibAstaManoOperaScorporata();


            // The title text goes into DescrizioneSal1; the works-done and emission lines go into
            // DescrizioneSal2 and DescrizioneSal3.
            _vRecsCope[n].DescrizioneSal1 = stringa;

            // The emission text is built here and placed below: on the third title line for an
            // interim SAL, or on the second for a stato finale.
            stringa = "EMESSO IN DATA ";
            // The stored emission date is used only for an interim SAL whose date matches the
            // requested one. Otherwise the requested date is printed.
            if (datiSalCorrente.DataEmissioneSal == OpzioniStampa.DataIniziale && !OpzioniStampa.StatoFinale)
            {
                stringa += datiSalCorrente.DataEmissioneSal.ToStringa;
            }
            else
            {
                stringa += OpzioniStampa.DataIniziale.ToStringa;
            }

            // An interim SAL gets a "works done up to" line followed by the emission line. A stato
            // finale has no works-done line, so its emission text moves up to DescrizioneSal2.
            if (!OpzioniStampa.StatoFinale)
            {

                _vRecsCope[n].DescrizioneSal2 = "ESEGUITI A TUTTO IL ";
                _vRecsCope[n].DescrizioneSal2 += dataLavoriEseguiti.ToStringa;

                _vRecsCope[n].DescrizioneSal3 = stringa;
            }
            else
            {
                _vRecsCope[n].DescrizioneSal2 = stringa;
            }



            // Calcolo e stampa degli importi
            //
            n = _vRecsCope.Count - 1;
            // n still points at the heading record, so the first amount shares that record. This
            // line is written even when the amount is zero, unlike the a corpo and economia lines,
            // which appear only when nonzero.
            _vRecsCope[n].Descrizione1 = "Importo dei Lavori a Misura";
            _vRecsCope[n].Importo2 = ptr.GetImportoLavoriAMisura();
            // Every amount record carries the decimal count of the currency column chosen by
            // ColonnaPrezziStampa, so the report formats each figure with that currency's
            // decimals.
            _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;

            // The a corpo and in economia lines are added only for nonzero amounts. Each new line
            // appends a record and moves n to it.
            if (ptr.GetImportoLavoriACorpo() != 0)
            {
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;

                _vRecsCope[n].Descrizione1 = "Importo dei Lavori a Corpo";
                _vRecsCope[n].Importo2 = ptr.GetImportoLavoriACorpo();

                _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
            }

            if (ptr.GetImportoLavoriInEconomia() != 0)
            {
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;

                _vRecsCope[n].Descrizione1 = "Importo dei Lavori in Economia";
                _vRecsCope[n].Importo2 = ptr.GetImportoLavoriInEconomia();
                _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
            }

            // The base-tender total is the sum of the three work amounts. For example, 100000 a
            // misura, 20000 a corpo and 5000 in economia give 125000, printed in Totale2.
            double imponibile = ptr.GetImportoLavoriAMisura();
            imponibile += ptr.GetImportoLavoriACorpo();
            imponibile += ptr.GetImportoLavoriInEconomia();

            if (imponibile != 0)
            {
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;
                _vRecsCope[n].DescrizioneTotale = "IMPORTO DEI LAVORI A BASE DI GARA";
                _vRecsCope[n].Totale2 = imponibile;
                _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
            }


            // When the discount is applied with labour split out, the labour figures are printed
            // before the discount line. Otherwise they follow the net amount.
            if (auRibSuManodopera)
            {
                // Each labour line for a misura, a corpo and in economia appears only when its
                // gross labour amount is nonzero.
                if (ptr.GetImportoManoOperaLordoLavoriAMisura() != 0)
                {
                    _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                    n = _vRecsCope.Count - 1;
                    _vRecsCope[n].Descrizione1 = "Importo Mano d'Opera per Lavori a Misura";
                    _vRecsCope[n].Importo2 = ptr.GetImportoManoOperaLordoLavoriAMisura();
                    _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
                }


                if (ptr.GetImportoManoOperaLordoLavoriACorpo() != 0)
                {
                    _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                    n = _vRecsCope.Count - 1;
                    _vRecsCope[n].Descrizione1 = "Importo Mano d'Opera per Lavori a Corpo";
                    _vRecsCope[n].Importo2 = ptr.GetImportoManoOperaLordoLavoriACorpo();
                    _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
                }


                if (ptr.GetImportoManoOperaLordoLavoriInEconomia() != 0)
                {
                    _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                    n = _vRecsCope.Count - 1;
                    _vRecsCope[n].Descrizione1 = "Importo Mano d'Opera per Lavori in Economia";
                    _vRecsCope[n].Importo2 = ptr.GetImportoManoOperaLordoLavoriInEconomia();
                    _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
                }

                // The labour total sums the three gross labour amounts and is printed only when it
                // is nonzero. The same block is repeated after the net amount for the other
                // setting of the flag.
                imponibile = ptr.GetImportoManoOperaLordoLavoriAMisura();
                imponibile += ptr.GetImportoManoOperaLordoLavoriACorpo();
                imponibile += ptr.GetImportoManoOperaLordoLavoriInEconomia();
                if (imponibile != 0)
                {
                    _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                    n = _vRecsCope.Count - 1;
                    _vRecsCope[n].DescrizioneTotale = "IMPORTO TOTALE MANO D'OPERA";
                    _vRecsCope[n].Totale2 = imponibile;
                    _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
                }
            }
            
            // The number formatter is shared by the percentage lines below.
            NumToString ntos = new NumToString();

            // The discount line appears only when accounting is not by unit prices and a
            // percentage is set. A negative percentage is printed as a ribasso.
            if ( !ptr.GetContabilitaPrezziUnitari() && ptr.GetPercAuRibAsta() != 0 )
            {
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;
                
                // The sign of the stored percentage chooses the label: below zero gives "Ribasso",
                // above zero gives "Aumento". Zero never reaches this point.
                if( ptr.GetPercAuRibAsta() < 0 )
                    _vRecsCope[n].Descrizione1 = "Ribasso d'Asta del ";
                else
                    _vRecsCope[n].Descrizione1 = "Aumento d'Asta del ";
                
                // The percentage is written with a mask allowing up to six decimals, followed by "
                // %". The amount beside it is the stored discount or increase, not one computed
                // here.
                _vRecsCope[n].Descrizione1 += ntos.NumeroToStringa(10, ptr.GetPercAuRibAsta(), "###.######");
                _vRecsCope[n].Descrizione1 += " %";
                
                _vRecsCope[n].Importo2 = ptr.GetImportoAuRibAsta();
                _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
            }

            // The net works amount is read as stored and printed only when nonzero.
            imponibile = ptr.GetImportoNettoLavori();
            if (imponibile != 0)
            {
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;

                _vRecsCope[n].DescrizioneTotale = "IMPORTO NETTO DEI LAVORI";

                _vRecsCope[n].Totale2 = ptr.GetImportoNettoLavori();

                _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
            }


            // This is the same labour block as above, used when labour is not split out. Exactly
            // one of the two blocks runs.
            if (!auRibSuManodopera)
            {
                if (ptr.GetImportoManoOperaLordoLavoriAMisura() != 0)
                {
                    _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                    n = _vRecsCope.Count - 1;
                    _vRecsCope[n].Descrizione1 = "Importo Mano d'Opera per Lavori a Misura";
                    _vRecsCope[n].Importo2 = ptr.GetImportoManoOperaLordoLavoriAMisura();
                    _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
                }


                if (ptr.GetImportoManoOperaLordoLavoriACorpo() != 0)
                {
                    _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                    n = _vRecsCope.Count - 1;
                    _vRecsCope[n].Descrizione1 = "Importo Mano d'Opera per Lavori a Corpo";
                    _vRecsCope[n].Importo2 = ptr.GetImportoManoOperaLordoLavoriACorpo();
                    _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
                }



                if (ptr.GetImportoManoOperaLordoLavoriInEconomia() != 0)
                {
                    _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                    n = _vRecsCope.Count - 1;
                    _vRecsCope[n].Descrizione1 = "Importo Mano d'Opera per Lavori in Economia";
                    _vRecsCope[n].Importo2 = ptr.GetImportoManoOperaLordoLavoriInEconomia();
                    _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
                }

                imponibile = ptr.GetImportoManoOperaLordoLavoriAMisura();
                imponibile += ptr.GetImportoManoOperaLordoLavoriACorpo();
                imponibile += ptr.GetImportoManoOperaLordoLavoriInEconomia();

                if (imponibile != 0)
                {
                    _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                    n = _vRecsCope.Count - 1;
                    _vRecsCope[n].DescrizioneTotale = "IMPORTO TOTALE MANO D'OPERA";
                    _vRecsCope[n].Totale2 = imponibile;
                    _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
                }
            }



            /*
             * Oneri sulla sicurezza.
             */
            if (ptr.GetImportoOneriSicurezzaLavoriAMisura() != 0)
            {
                // Each safety-cost line appears only when its own amount is nonzero. The three
                // lines are followed by their total when that total is nonzero.
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;
                _vRecsCope[n].Descrizione1 = "Oneri per la Sicurezza a Misura";
                _vRecsCope[n].Importo2 = ptr.GetImportoOneriSicurezzaLavoriAMisura();
                _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
            }


            if (ptr.GetImportoOneriSicurezzaLavoriACorpo() != 0)
            {
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;
                _vRecsCope[n].Descrizione1 = "Oneri per la Sicurezza a Corpo";
                _vRecsCope[n].Importo2 = ptr.GetImportoOneriSicurezzaLavoriACorpo();
                _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
            }


            if (ptr.GetImportoOneriSicurezzaLavoriInEconomia() != 0)
            {
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;
                _vRecsCope[n].Descrizione1 = "Oneri per la Sicurezza in Economia";
                _vRecsCope[n].Importo2 = ptr.GetImportoOneriSicurezzaLavoriInEconomia();
                _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
            }


            imponibile = ptr.GetImportoOneriSicurezzaLavoriAMisura();
            imponibile += ptr.GetImportoOneriSicurezzaLavoriACorpo();
            imponibile += ptr.GetImportoOneriSicurezzaLavoriInEconomia();

            if (imponibile != 0)
            {
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;
                _vRecsCope[n].DescrizioneTotale = "IMPORTO ONERI PER ATTUAZIONE PIANI DI SICUREZZA";
                _vRecsCope[n].Totale2 = imponibile;
                _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
            }


            // The contract amount appears in both total columns. It is also the starting value of
            // the committed sum built below.
            if (ptr.GetImportoContratto() != 0)
            {
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;
                _vRecsCope[n].DescrizioneTotale= "IMPORTO DEL CONTRATTO";
                
                _vRecsCope[n].Totale2 = ptr.GetImportoContratto();
                // The third column is the one that TOTALE SOMMA IMPEGNATA also uses, so the
                // contract figure lines up with it.
                _vRecsCope[n].Totale3 = ptr.GetImportoContratto();

                _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
            }


            // The committed sum starts from the contract amount and grows by each sottomissione
            // act dated up to the SAL, plus the somme a disposizione.
            double impoPregresso = ptr.GetImportoContratto();

            // The sottomissione section is built only when the work has at least one perizia
            // recorded.
            if (ptr.GetNumeroTotalePerizie() != 0)
            {

                // The perizia amounts are loaded from the data file and recalculated before they
                // are read, and they are released with DisposeDati when the section ends.
                VectImportiGeneraliPerizia vImporti = new VectImportiGeneraliPerizia();

                vImporti.PtrFileDatiGeneraliLavoro = ptr;
                vImporti.CaricaDatiDaFile();
                vImporti.Ricalcola();

                // This record is given no fields, so it goes into the cover as an empty row ahead
                // of the acts.
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;
                Boolean xPerizie = false;
                // Slots 1 to NUMERO_MAX_PERIZIE are read, so DatiPerizia must hold that many
                // entries after loading. Slots with an empty date are skipped.
                for (i = 1; i <= DefinizioniGenerali.NUMERO_MAX_PERIZIE; i++)
                {
                    // Only acts with a date, and dated on or before the SAL, are listed and added
                    // to the committed sum.
                    if (!vImporti.DatiPerizia[i].GetDataPerizia().IsEmpty())
                    {
                        if (vImporti.DatiPerizia[i].GetDataPerizia() <= datiSalCorrente.DataSal)
                        {
                            // The heading for the sottomissione acts is added once, before the
                            // first act included.
                            if (!xPerizie)
                            {
                                xPerizie = true;
                                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                                n = _vRecsCope.Count - 1;
                                _vRecsCope[n].Descrizione1 = "IMPORTI ATTI DI SOTTOMISSIONE";
                            }


                            _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                            n = _vRecsCope.Count - 1;

                            // Each included act prints its description and the amount of its
                            // sottomissione act.
                            _vRecsCope[n].Descrizione1 = vImporti.DatiPerizia[i].Descrizione;
                            _vRecsCope[n].Importo2 = vImporti.DatiPerizia[i].ImportoAttoSottomissione;
                            _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;

                            impoPregresso += vImporti.DatiPerizia[i].ImportoAttoSottomissione;
                        }
                    }
                }

                // The two closing totals appear only when at least one act was listed.
                if (xPerizie)
                {
                    _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                    n = _vRecsCope.Count - 1;
                    _vRecsCope[n].DescrizioneTotale = "TOTALE IMPORTO ATTI";
                    // This total comes from the general data file, not from adding up the acts
                    // printed above, and it fills both total columns.
                    _vRecsCope[n].Totale2 = ptr.GetImportoTotalePerizie();
                    _vRecsCope[n].Totale3 = ptr.GetImportoTotalePerizie();
                    _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;


                    _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                    n = _vRecsCope.Count - 1;
                    _vRecsCope[n].DescrizioneTotale = "IMPORTO NETTO DI PROGETTO E DI PERIZIA";
                    // Net project plus perizia amount, read as stored from the general data file.
                    _vRecsCope[n].Totale2 = ptr.GetLavoriPiuAttoSottomissione();
                    _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
                }

                // Releases the loaded perizia data once the section is written.
                vImporti.DisposeDati();
            }


            // The somme a disposizione section is added only when the somme file reports existing
            // entries.
            if (PtrLavoro.PtrFileSommeDisposizioneRcl.IsExistingSomme())
            {
                String titolo1="";
                String percIva = "";

                // The title read here is appended to the "SOMME A DISPOSIZIONE " heading.
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetTitoloSommeDisposizione(ref titolo1, ref percIva);


                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;
                _vRecsCope[n].Descrizione1 = "SOMME A DISPOSIZIONE ";
                _vRecsCope[n].Descrizione1 += titolo1;

                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;

                double imponibileSommeDispo = 0;

                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;

                _vRecsCope[n].Descrizione2 = "TOTALE SOMME A DISPOSIZIONE";

                _vRecsCope[n].Totale3 = imponibileSommeDispo;
                _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
                impoPregresso += imponibileSommeDispo;
            }


            // The committed sum is printed in the third column. For example, a contract of 500000
            // plus one act of 40000 dated before the SAL gives 540000, before any somme a
            // disposizione are added.
            _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
            n = _vRecsCope.Count - 1;
            _vRecsCope[n].Descrizione2 = "TOTALE SOMMA IMPEGNATA";
            _vRecsCope[n].Totale3 = impoPregresso;
            _vRecsCope[n].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;



            // Date varie
            //

            _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
            // RigaVuota is set to 2 on this row, which carries no text before the dates section.
            // The row before the final emission line uses 3.
            n = _vRecsCope.Count - 1;
            _vRecsCope[n].RigaVuota= 2;

            _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
            n = _vRecsCope.Count - 1;
            // The dates are handed to the report as DateTime values converted with ToDateTimeNew.
            _vRecsCope[n].Descrizione1 = "DATA DELLA CONSEGNA";
            _vRecsCope[n].Data = ptr.GetDataConsegnaLavori().ToDateTimeNew;

            _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
            n = _vRecsCope.Count - 1;
            _vRecsCope[n].Descrizione1 = "DATA DI INIZIO DEI LAVORI";
            _vRecsCope[n].Data = ptr.GetDataInizioLavori().ToDateTimeNew;

            _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
            n = _vRecsCope.Count - 1;
            _vRecsCope[n].Descrizione1 = "SCADENZA DEL TEMPO UTILE PER LA ULTIMAZIONE DEI LAVORI";
            // This line always shows the original deadline. The deadline after suspensions and
            // extensions appears further down, and only when days were counted.
            _vRecsCope[n].Data = ptr.GetDataScadenzaLavori().ToDateTimeNew;

            // The suspension and extension lines each appear only when their day count is above
            // zero. Both use the Sospensioni field to carry the number of days.
            if (nSospensioni > 0)
            {
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;
                _vRecsCope[n].Descrizione1 = "I LAVORI RIMASERO SOSPESI PER GIORNI";
                _vRecsCope[n].Sospensioni = nSospensioni;
            }

            if (nProroghe > 0)
            {
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;
                _vRecsCope[n].Descrizione1 = "PROROGHE PER UN TOTALE DI GIORNI";
                _vRecsCope[n].Sospensioni = nProroghe;
            }

            // The new deadline appears only when at least one suspension or extension day was
            // counted.
            if (nProroghe > 0 || nSospensioni > 0)
            {
                _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
                n = _vRecsCope.Count - 1;
                _vRecsCope[n].Descrizione1 = "PER CUI LA NUOVA SCADENZA DEL TEMPO UTILE E' IL";
                _vRecsCope[n].Data = dataAppoggio.ToDateTimeNew;
            }


            _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
            n = _vRecsCope.Count - 1;
            _vRecsCope[n].RigaVuota = 3;


            _vRecsCope.Add(new RigoStampaStimulsoftCopertina());
            n = _vRecsCope.Count - 1;
            // This last line uses the stored emission date of the SAL. It can differ from the
            // "EMESSO IN DATA" text in the title, which takes the requested date whenever the two
            // do not match or a stato finale is printed.
            _vRecsCope[n].Descrizione1 = "STATO DI AVANZAMENTO DEI LAVORI EMESSO IN DATA";
            _vRecsCope[n].Data = datiSalCorrente.DataEmissioneSal.ToDateTimeNew;
        }


        /// <summary>
        /// Stampa il titolo del libro lista.
        /// </summary>
        /// <param name="tipoLibro">Il tipo dello stesso libro.</param>
        void StampaTitoloLibroLista(int tipoLibro)
        {
            // The book type codes follow the switch below. Codes outside it give an empty title.
            String stampaStringa;

            // Code 2 has two labels: the labour list, or the weekly list when GetAccorpamentoListe
            // reports that lists are merged.
            switch (tipoLibro)
            {
                case 1:
                    stampaStringa = "OPERE A MISURA";
                    break;
                case 2:
                    if (!PtrLavoro.PtrFileDatiGeneraliLavoro.GetAccorpamentoListe())
                    {
                        stampaStringa = "LISTA DELLA MANO D'OPERA";
                    }
                    else
                    {
                        stampaStringa = "LISTA SETTIMANALE";
                    }
                    break;
                case 3:
                    stampaStringa = "LISTA DEI MEZZI D'OPERA";
                    break;
                case 4:
                    stampaStringa = "LISTA DEI MATERIALI";
                    break;
                case 5:
                    stampaStringa = "LISTA DEI FERRI";
                    break;
                case 6:
                    stampaStringa = "ANTICIPAZIONI";
                    break;
                case 7:
                    stampaStringa = "MATERIALI A PIE' D'OPERA";
                    break;
                case 9:
                    stampaStringa = "OPERE A CORPO";
                    break;
                default:
                    stampaStringa = "";
                    break;
            }

            // The title row receives the default data first, then the title.
            VectRecordsStampa.Add(new RigaStampaStimulSoft());

            Int32 pos = VectRecordsStampa.Count - 1;
            AssegnaDatiDefault(pos);

            VectRecordsStampa[pos].TitoloLibro = stampaStringa;

            // A second row with only default data follows the title, so something separates the
            // title from the rows printed under it.
            VectRecordsStampa.Add(new RigaStampaStimulSoft());
            pos = VectRecordsStampa.Count - 1;
            AssegnaDatiDefault(pos);
        }

        void StampaTotaleLibroLista(int tipoLibro, double totale, Boolean ultimoRigo=false)
        {
            String stampaStringa;


            // The labels mirror StampaTitoloLibroLista, with "TOTALE" in front. Code 8 is named
            // explicitly and gets an empty label.
            switch (tipoLibro)
            {
                case 1:
                    stampaStringa = "TOTALE OPERE A MISURA";
                    break;
                case 2:
                    if (!PtrLavoro.PtrFileDatiGeneraliLavoro.GetAccorpamentoListe())
                    {
                        stampaStringa = "TOTALE LISTA MANO D'OPERA";
                    }
                    else
                    {
                        stampaStringa = "TOTALE LISTE SETTIMANALI";
                    }
                    break;
                case 3:
                    stampaStringa = "TOTALE LISTA MEZZI D'OPERA";
                    break;
                case 4:
                    stampaStringa = "TOTALE LISTA MATERIALI";
                    break;
                case 5:
                    stampaStringa = "TOTALE LISTA DEI FERRI";
                    break;
                case 6:
                    stampaStringa = "TOTALE ANTICIPAZIONI";
                    break;
                case 7:
                    stampaStringa = "TOTALE LISTA MATERIALI A PIE' D'OPERA";
                    break;
                case 8:
                    stampaStringa = "";
                    break;
                case 9:
                    stampaStringa = "TOTALE OPERE A CORPO";
                    break;
                default:
                    stampaStringa = "";
                        break;
            }

            // Appends one row holding the label and the total. The caller passes the running book
            // total read from _totaleLibro at tipoLibro + 1.
            VectRecordsStampa.Add(new RigaStampaStimulSoft());
            
            Int32 pos = VectRecordsStampa.Count - 1;
            AssegnaDatiDefault(pos);

            VectRecordsStampa[pos].TitoloTotaleLibro = stampaStringa;
            VectRecordsStampa[pos].ImportoTotaleLibro = totale;
        }

        /// <summary>
        /// This groups discountable amounts by tender percentage. The Sicurezza field stores the
        /// percentage and Netto stores the base that percentage applies to. A percentage seen again
        /// adds to its existing entry; a new one appends an entry. For example, passing (-10, 500)
        /// and then (-10, 300) leaves one entry with -10 and 800.
        /// </summary>
        void MemorizzaAuRibAsta(Double auRib,Double totale)
        {
            int i;
            Boolean flag = false;

            // The comparison is exact on double values, so percentages that differ only by
            // rounding create separate entries.
            for (i = 0; i < _vectImpoAuRibAsta.Count; i++)
            {
                // The loop does not stop at a match. Entries are appended only when no match is
                // found, so each percentage appears once and at most one entry is updated.
                if (_vectImpoAuRibAsta[i].Sicurezza == auRib)
                {
                    _vectImpoAuRibAsta[i].Netto += totale;
                    flag = true;
                }
            }

            // A new percentage opens its own group, starting with this amount as its base.
            if (!flag)
            {
                _vectImpoAuRibAsta.Add(new TotaleLibroSicurezza());

                i=_vectImpoAuRibAsta.Count-1;
                _vectImpoAuRibAsta[i].Sicurezza = auRib;
                _vectImpoAuRibAsta[i].Netto = totale;
            }
        }

        /// <summary>
        /// Stampa della maggiorazione della mano d'opera.
        /// </summary>
        /// <param name="progre">Numero progressivo di stampa.</param>
        /// <param name="totLibro">Totali dei libri (con indicizzazione al N libro + 1)</param>
        /// <param name="oldAuRib">Percentuale di AuRibasso per la mano d'opera.</param>
        /// <param name="ultimaVoce">true se e' l'ultima voce da stampare, false se non lo e'.</param>
        void StampaMaggiorazioneManoOpera(ref int progre, List<double>totLibro,Double oldAuRib,bool ultimaVoce=false)
        {
            // Adds the utili surcharge on the labour list as a numbered article row, and stores
            // the amount in _impoMaggManoOpera for StampaRiepilogo.
            double totaleLibro;
            double percMaggiorazione;
            int i;
            int pos;

            StringBuilder stringaPerzFormat = new StringBuilder();
            string stampaStringa;

            NumToString ntos=new NumToString();

            FileDatiGeneraliLavoro ptr = PtrLavoro.PtrFileDatiGeneraliLavoro;
            // The rounding helper uses the decimals of the chosen currency column, so the
            // surcharge is stored at the same precision that is printed.
            ValoreArrotondato dva = new ValoreArrotondato();
            
            dva.SetNumeroCifreDecimali(VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali);
            // The field is cleared before the percentage is checked, so a zero percentage leaves
            // no labour surcharge for the summary.
            _impoMaggManoOpera = 0;

            // The surcharge percentage is read from the general data file.
            percMaggiorazione = ptr.GetMaggUtiliImpresa();
            // i holds the currency decimals, which position the decimal point in the amount mask
            // below.
            i = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;

            if (percMaggiorazione != 0)
            {
                // progre is passed by ref, so the caller's article counter also moves on by one.
                progre = progre + 1;

                VectRecordsStampa.Add(new RigaStampaStimulSoft());

                pos = VectRecordsStampa.Count - 1;
                AssegnaDatiDefault( pos );

                // The surcharge row carries the progressive number just incremented.
                VectRecordsStampa[pos].NumeroProgressivo = progre;

                stampaStringa = "Maggiorazione sulla mano d'opera per utili";

                totaleLibro = totLibro[DefinizioneTipoLibro.N_MANOOPERA + 1];
                // The surcharge is taken on the labour-book total and rounded to the currency
                // decimals. For example, a total of 12000 at 10% gives 1200.
                dva.Arrotonda(totaleLibro / 100 * percMaggiorazione);
                
                // The description reads the percentage, then the currency symbol and the base
                // amount. For example, with 10% on a base of 12000 the text reads "... impresa del
                // 10% su" followed by the symbol and 12000.
                stampaStringa += " impresa del ";
                stampaStringa += ntos.NumeroToStringa(7, percMaggiorazione, "###.###");
                stampaStringa += "% su ";
                stampaStringa += VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].SiglaDisplay;
                stampaStringa += " ";

                // The mask has one '|' and fifteen '#' characters. A dot is written so that the
                // currency decimals follow it. With 2 decimals the dot goes at index 16 - 2 - 1 =
                // 13, which gives "|############.##".
                stringaPerzFormat.Append("|###############");
                if (i > 0)
                    stringaPerzFormat[stringaPerzFormat.Length - VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali - 1] = '.';

                // The base printed in the text is the unrounded labour-book total; only the
                // surcharge itself is rounded.
                stampaStringa += ntos.NumeroToStringa(21, totaleLibro, stringaPerzFormat.ToString());

                // DescrizioneRTF wraps the text using the article-description font settings, so it
                // prints like an ordinary article description.
                VectRecordsStampa[pos].DescrizioneArticolo = DescrizioneRTF(stampaStringa, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, false, true);
                // Both the partial and the total amount columns show the rounded surcharge.
                VectRecordsStampa[pos].ImportoParziale = dva.ValoreArrotondatoDouble;
                
                VectRecordsStampa[pos].ImportoTotale = dva.ValoreArrotondatoDouble;

                // The surcharge joins the group for the article's tender percentage, so it is
                // discounted together with the book it belongs to.
                MemorizzaAuRibAsta(oldAuRib, dva.ValoreArrotondatoDouble);
                // The same rounded value reaches the summary, where it is added to SOMMANO.
                _impoMaggManoOpera = dva.ValoreArrotondatoDouble;
            }
        }

        /// <summary>
        /// Same structure as the labour surcharge, applied to the anticipazioni book with the
        /// GetMaggFatture percentage. The rounded amount goes into _impoMaggFatture.
        /// </summary>
        void StampaMaggiorazioneFatture(ref int progre, List<double> totLibro, Double oldAuRib, bool ultimaVoce = false)
        {
            double totaleLibro;
            double percMaggiorazione;
            int i;
            int pos;

            StringBuilder stringaPerzFormat = new StringBuilder();
            string stampaStringa;

            FileDatiGeneraliLavoro ptr = PtrLavoro.PtrFileDatiGeneraliLavoro;

            ValoreArrotondato dva = new ValoreArrotondato();
            dva.SetNumeroCifreDecimali(VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali);

            percMaggiorazione = ptr.GetMaggFatture();
            // Cleared first, so a zero percentage adds no anticipazioni surcharge to the summary.
            _impoMaggFatture = 0;
            i = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;

            if (percMaggiorazione != 0)
            {
                NumToString ntos = new NumToString();
                
                // Only a surcharge that is actually printed advances the caller's article counter.
                progre = progre + 1;

                VectRecordsStampa.Add(new RigaStampaStimulSoft());

                pos = VectRecordsStampa.Count - 1;
                AssegnaDatiDefault( pos );

                VectRecordsStampa[pos].NumeroProgressivo = progre;

                // The text built below follows the labour one: percentage, currency symbol, then
                // the unrounded base.
                stampaStringa = "Maggiorazione sulle anticipazioni";

                totaleLibro = totLibro[DefinizioneTipoLibro.N_LISTAFATTURE + 1];
                // The anticipazioni surcharge is the book total times the percentage over 100,
                // rounded. For example, 4000 at 5% gives 200.
                dva.Arrotonda(totaleLibro / 100 * percMaggiorazione);
                
                stampaStringa += " del ";
                stampaStringa += ntos.NumeroToStringa(7, percMaggiorazione, "###.###");
                stampaStringa += "% su ";
                stampaStringa += VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].SiglaDisplay;
                stampaStringa += " ";

                stringaPerzFormat.Append("|###############");
                if( i > 0 )
                {
                    // Same point placement as the labour mask: with 3 decimals the dot goes at
                    // index 16 - 3 - 1 = 12.
                    stringaPerzFormat[stringaPerzFormat.Length - i - 1] = '.';
                }

                stampaStringa += ntos.NumeroToStringa(21, totaleLibro, stringaPerzFormat.ToString());

                VectRecordsStampa[pos].DescrizioneArticolo = DescrizioneRTF(stampaStringa, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, false, true);
                VectRecordsStampa[pos].ImportoParziale = dva.ValoreArrotondatoDouble;
                
                VectRecordsStampa[pos].ImportoTotale = dva.ValoreArrotondatoDouble;

                // When oldAuRib is nonzero, this surcharge joins the discountable base for that
                // percentage, so in the summary it is discounted along with it.
                MemorizzaAuRibAsta(oldAuRib, dva.ValoreArrotondatoDouble);
                _impoMaggFatture = dva.ValoreArrotondatoDouble;
            }
        }


        /// <summary>
        /// Inserisce dei righi di stampa utili per la stampa delle ripartizioni RC
        /// </summary>
        /// <param name="voceBase">La voce di registro di contabilita' su cui eseguire le operazioni.</param>
        /// <param name="tipoL">Il tipo del libro (registrazioni) di riferimento.</param>
        /// <returns>true se e' stato aggiunto un rigo di separazione.</returns>
        Boolean StampaRipartizioni(RegistrazioneGenerica voceBase, int tipoL)
        {
            // Returns true only when a blank separator row was added. With ripartizioni turned
            // off, nothing is printed and the result is false.
            Boolean flag = false;
            

            if( PtrLavoro.UtilizzoRipartizioni )
            {
                int pos;

                // If any ripartizione code differs from the last one printed, a blank separator
                // row goes in before the new headings.
                if (String.Compare(voceBase.PtrDatiGenRegistrazione.CodiceRipartizione1,(OldCodiceRipartizione1)) != 0
                      || String.Compare(voceBase.PtrDatiGenRegistrazione.CodiceRipartizione2, OldCodiceRipartizione2) != 0 ||    String.Compare(voceBase.PtrDatiGenRegistrazione.CodiceRipartizione3, OldCodiceRipartizione3) != 0)
                {
                    VectRecordsStampa.Add(new RigaStampaStimulSoft());
                    pos = VectRecordsStampa.Count - 1;
                    
                    AssegnaDatiDefault(pos);
                    
                    flag=true;
                }


                // When a higher level changes, the lower-level codes and OldClasse are cleared.
                // The lower headings and the class heading then print again even when their codes
                // are unchanged.
                if( String.Compare(voceBase.PtrDatiGenRegistrazione.CodiceRipartizione1, OldCodiceRipartizione1) != 0)
                {
                    // StampaRipartizione prints the level heading, and the value it returns is
                    // kept as the last-printed level-1 code.
                    OldCodiceRipartizione1 = StampaRipartizione(1, null, voceBase.PtrDatiGenRegistrazione.CodiceRipartizione1);
                    
                    // Lower levels are blanked, so levels 2 and 3 differ from the current codes
                    // and their headings print again under the new level 1.
                    OldCodiceRipartizione3 = OldCodiceRipartizione2 = OldClasse = "";
                }


                if (String.Compare(voceBase.PtrDatiGenRegistrazione.CodiceRipartizione2, OldCodiceRipartizione2) != 0)
                {
                    // A level-2 change re-prints level 2 and forces level 3 and the class heading
                    // to print again.
                    OldCodiceRipartizione2 = StampaRipartizione(2, null, voceBase.PtrDatiGenRegistrazione.CodiceRipartizione2);


                    OldCodiceRipartizione3 = OldClasse = "";
                }


                if (String.Compare(voceBase.PtrDatiGenRegistrazione.CodiceRipartizione3, OldCodiceRipartizione3) != 0)
                {
                    // A level-3 change re-prints only that level and clears OldClasse, so the next
                    // article heading prints even if its class repeats.
                    OldCodiceRipartizione3 = StampaRipartizione(3, null, voceBase.PtrDatiGenRegistrazione.CodiceRipartizione3);

                    OldClasse = "";
                }
            }


            return flag;
        }

        /// <summary>
        /// This writes the book row for a closed group, plus the optional net, labour and safety
        /// breakdown rows. It also adds the group total into totLibro at index tipoLibro + 1.
        /// </summary>
        void StampaRegistrazione(int tipoLibro, string uMisura, double przUnitario, double przN, double przSicu, double qta, double totale, List<double> totLibro, ref int nTotFat, double przManoOpera, double impoManoOpera, double percManoOpera)
        {
            Int32 decimaliMisura;
            Int32 pos;

            // The row filled here is the last one already in VectRecordsStampa, so the article
            // heading must have been added before this call.
            pos = VectRecordsStampa.Count - 1;
            AssegnaDatiDefault(pos);

            // Anticipazioni have no quantity, unit or unit price; only the amount is set for them.
            if (tipoLibro != DefinizioneTipoLibro.N_LISTAFATTURE)
            {
                // The number of decimals for the quantity comes from the unit of measure's setting
                // in the magazzino.
                decimaliMisura = PtrLavoro.PtrMagazzino.DecimaliUnitaMisura(uMisura);

                VectRecordsStampa[pos].FlagStampaRigoTotale = true;
                VectRecordsStampa[pos].RigoTotale.QtaTotale = qta;
                VectRecordsStampa[pos].RigoTotale.DecimaliMisura = decimaliMisura;
                
            }

            // The group amount is set for every book type.
            VectRecordsStampa[pos].RigoTotale.ImportoParziale = totale;

            if (tipoLibro != DefinizioneTipoLibro.N_LISTAFATTURE)
            {
                // The unit and unit price are set here; the two checks below then adjust the unit
                // for opere a corpo and materials on site.
                VectRecordsStampa[pos].RigoTotale.UnitaMisura = uMisura;
                VectRecordsStampa[pos].RigoTotale.Prezzo = przUnitario;
            }

            // Opere a corpo measure in percentage of the lump sum, so "/%" is appended to the
            // unit.
            if (tipoLibro == DefinizioneTipoLibro.N_OPERECORPO)
            {
                VectRecordsStampa[pos].RigoTotale.UnitaMisura += "/%";
            }

            // Materials on site count at half the quantity, which is why the unit shows a "1/2 *"
            // prefix.
            if (tipoLibro == DefinizioneTipoLibro.N_MATERIALIPIEOPERA)
            {
                VectRecordsStampa[pos].RigoTotale.UnitaMisura = "1/2 *    ";
                VectRecordsStampa[pos].RigoTotale.UnitaMisura += uMisura;
            }

            if (tipoLibro == DefinizioneTipoLibro.N_LISTAFATTURE)
            {
                // A group of anticipazioni always reports at least one register, which keeps the
                // singular or plural wording correct.
                if (nTotFat == 0)
                {
                    nTotFat = 1;
                }

                VectRecordsStampa[pos].DescrizioneArticolo = "Risultanti da n. ";
                VectRecordsStampa[pos].DescrizioneArticolo += nTotFat.ToString();
                // With one register the text reads "Risultanti da n. 1 registro delle fatture
                // ...", and with more it uses "registri". nTotFat is passed by ref, so raising it
                // to 1 is also seen by the caller.
                if (nTotFat == 1)
                {
                    VectRecordsStampa[pos].DescrizioneArticolo += " registro";
                }
                else 
                {
                    VectRecordsStampa[pos].DescrizioneArticolo += " registri";
                }

                VectRecordsStampa[pos].DescrizioneArticolo += " delle fatture ";
                VectRecordsStampa[pos].DescrizioneArticolo += "liquidate e quietanziate in ";


                // The text is wrapped with the article font and then stored back into the same
                // field.
                VectRecordsStampa[pos].DescrizioneArticolo = DescrizioneRTF(VectRecordsStampa[pos].DescrizioneArticolo, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, false, true);
                VectRecordsStampa[pos].RigoTotale.ImportoParziale = totale;

            }

            // The decimals for the unit price come from UtilityDialoghiVari, given the row's price
            // and the currency decimals.
            VectRecordsStampa[pos].RigoTotale.DecimaliPrezzo = UtilityDialoghiVari.DecimaliValutaPrezzoUnitario(VectRecordsStampa[pos].Prezzo, VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali);


            // The net, labour and safety breakdown appears only when StampaPrezziSicurezza is set
            // and the book is not anticipazioni.
            if (OpzioniStampa.StampaPrezziSicurezza && tipoLibro != DefinizioneTipoLibro.N_LISTAFATTURE)
            {
                if (przN != 0)
                {
                    // No row has been added since the book row, so this still points at the same
                    // record. The net, labour and safety parts all land on the record that holds
                    // the book row.
                    pos = VectRecordsStampa.Count - 1;
                    AssegnaDatiDefault(pos);

                    VectRecordsStampa[pos].FlagStampaRigoNetto = true;
                    VectRecordsStampa[pos].RigoTotaleNetto.UnitaMisura = "(N)";
                    // Net unit price here is the article price less safety and less labour. For
                    // example, 100 with 10 safety and 30 labour gives 90 - 30 = 60.
                    VectRecordsStampa[pos].RigoTotaleNetto.Prezzo = przN - przManoOpera;

                    // The breakdown amounts come from the group accumulators held in fields, not
                    // from the parameters passed in.
                    VectRecordsStampa[pos].RigoTotaleNetto.ImportoNetto = _impoNetto;

                    VectRecordsStampa[pos].RigoTotaleNetto.DecimaliPrezzo = UtilityDialoghiVari.DecimaliValutaPrezzoUnitario(VectRecordsStampa[pos].Prezzo, VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali);
                    // A net unit price of zero once labour is removed hides the net row.
                    if( VectRecordsStampa[pos].RigoTotaleNetto.Prezzo==0)
                    {
                        VectRecordsStampa[pos].FlagStampaRigoNetto = false;
                    }

                }


                // The labour part appears only when the article has a labour price. It shows the
                // labour percentage, the labour unit price and the group's labour amount.
                if (przManoOpera != 0)
                {
                    pos = VectRecordsStampa.Count - 1;
                    AssegnaDatiDefault(pos);

                    VectRecordsStampa[pos].FlagStampaRigoMOpera = true;
                    VectRecordsStampa[pos].RigoTotaleMOpera.UnitaMisura = "(M)";
                    VectRecordsStampa[pos].RigoTotaleMOpera.PercentualeManoOpera = percManoOpera;
                    VectRecordsStampa[pos].RigoTotaleMOpera.Prezzo = przManoOpera;

                    VectRecordsStampa[pos].RigoTotaleMOpera.ImportoManoOpera = _impoManoOpera;

                    VectRecordsStampa[pos].RigoTotaleMOpera.DecimaliPrezzo = UtilityDialoghiVari.DecimaliValutaPrezzoUnitario(VectRecordsStampa[pos].Prezzo, VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali);
                }

                // The safety part appears only for a nonzero safety price, paired with the group's
                // safety amount.
                if( przSicu != 0 )
                {
                    pos = VectRecordsStampa.Count -1;
                    AssegnaDatiDefault(pos) ;

                    VectRecordsStampa[pos].FlagStampaRigoSicurezza = true;
                    VectRecordsStampa[pos].RigoTotaleSicurezza.UnitaMisura = "(S)";
                    VectRecordsStampa[pos].RigoTotaleSicurezza.Prezzo = przSicu;

                    VectRecordsStampa[pos].RigoTotaleSicurezza.ImportoSicurezza = _impoSicurezza;
                    VectRecordsStampa[pos].RigoTotaleSicurezza.DecimaliPrezzo = UtilityDialoghiVari.DecimaliValutaPrezzoUnitario(VectRecordsStampa[pos].Prezzo, VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali);
                }


            }
            
            // The book total is indexed as tipoLibro + 1. For example, opere a misura (type 1)
            // accumulate in slot 2, and StampaTotaleLibroLista and StampaRiepilogo read them from
            // there.
            totLibro[tipoLibro + 1] += totale;

        }

        /// <summary>
        /// This builds the summary. It lists each book total that is not excluded and adds the
        /// surcharges to give SOMMANO. It then applies each tender percentage to its own base, adds
        /// back the labour and anticipazioni amounts that are not discounted, and returns the
        /// TOTALE NETTO.
        /// </summary>
        double StampaRiepilogo(List<double> totLibro, Boolean flagMaggOpera)
        {
            int iconta;

            int pos;
            
            StringBuilder stringaPerzFormat = new StringBuilder();
            string stringa;


            double valTotal;
            double valTotaleSa;
            Int32 decimaliStampa;

            NumToString ntos=new NumToString();
            
            // The rounding helper is set to the currency decimals, so each percentage group's
            // discount is rounded once, at print precision.
            ValoreArrotondato valoreAppoggio = new ValoreArrotondato();
            valoreAppoggio.SetNumeroCifreDecimali(VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali);

            

            // The decimal count is computed once and copied into every amount row of the summary.
            decimaliStampa = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;

            valTotal=0;

            valTotaleSa=0;
            for (iconta = 1; iconta <= DefinizioneTipoLibro.N_OPERECORPO; iconta++)
            {
                // Anticipazioni are never listed in the first block. The labour list appears there
                // only when it is subject to the discount; otherwise it is listed below, outside
                // the discount.
                if (  totLibro[iconta + 1] != 0 && iconta != DefinizioneTipoLibro.N_LISTAFATTURE )
                {
                    // Labour (N_MANOOPERA) is listed here only when flagMaggOpera is true, which
                    // the caller sets from GetAuRibSuManoOpera. Every other book type with a
                    // nonzero total is listed whenever it is not anticipazioni.
                    if (iconta != DefinizioneTipoLibro.N_MANOOPERA || (iconta == DefinizioneTipoLibro.N_MANOOPERA & flagMaggOpera))
                    {
                        _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
                        pos = _vRecsRiepilogo.Count - 1;

                        switch (iconta)
                        {
                            case 1:
                                stringa = "OPERE A MISURA";
                                break;
                            case 2:
                                stringa = "LISTA DELLA MANO D'OPERA";
                                break;
                            case 3:
                                stringa = "LISTA DEI MEZZI D'OPERA";
                                break;
                            case 4:
                                stringa = "LISTA DEI MATERIALI";
                                break;
                            case 5:
                                stringa = "LISTA DEI FERRI";
                                break;
                            case 6:
                                stringa = "LISTA DELLE ANTICIPAZIONI";
                                break;
                            case 7:
                                stringa = "MATERIALI A PIE' D'OPERA";
                                break;
                            case 9:
                                stringa = "OPERE A CORPO";
                                break;

                            default:
                                stringa = "";
                                break;
                        }

                        // AssegnaDatiDefaultRiepilogo fills the shared header, signature and
                        // currency fields and leaves the descriptions and amounts alone, so those
                        // can be set before or after it.
                        AssegnaDatiDefaultRiepilogo(pos);
                        _vRecsRiepilogo[pos].Descrizione1 = stringa;
                        _vRecsRiepilogo[pos].Importo1 = totLibro[iconta + 1];
                        _vRecsRiepilogo[pos].DecimaliValuta = decimaliStampa;
                        valTotal += totLibro[iconta + 1];
                    }

                }
            }

            // The surcharges are listed after the books and added into SOMMANO. The caller records
            // them in _vectImpoAuRibAsta as well, under the percentage of the article they
            // followed.
            if( _impoMaggManoOpera!=0 )
            {
                _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
                pos = _vRecsRiepilogo.Count - 1;

                AssegnaDatiDefaultRiepilogo(pos);

                _vRecsRiepilogo[pos].Descrizione1 = "MAGGIORAZIONE SULLA MANO D'OPERA";
                _vRecsRiepilogo[pos].Importo1 = _impoMaggManoOpera;
                _vRecsRiepilogo[pos].DecimaliValuta = decimaliStampa;
                valTotal += _impoMaggManoOpera;
            }

            if( _impoMaggFatture!=0 )
            {
                _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
                pos = _vRecsRiepilogo.Count - 1;
                AssegnaDatiDefaultRiepilogo(pos);

                _vRecsRiepilogo[pos].Descrizione1 = "MAGGIORAZIONE SULLE ANTICIPAZIONI";
                _vRecsRiepilogo[pos].Importo1 = _impoMaggFatture;
                _vRecsRiepilogo[pos].DecimaliValuta = decimaliStampa;
                valTotal += _impoMaggFatture;
            }


            // SOMMANO is the sum of the books listed above plus both surcharges. It leaves out
            // anticipazioni, and labour when labour is outside the discount.
            _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
            pos = _vRecsRiepilogo.Count -1 ;
            AssegnaDatiDefaultRiepilogo(pos);
            _vRecsRiepilogo[pos].Descrizione2 = "SOMMANO";
            _vRecsRiepilogo[pos].Totale1 = valTotal;
            _vRecsRiepilogo[pos].DecimaliValuta = decimaliStampa;

            valTotaleSa = 0;
            // This adds up only the bases of groups with a nonzero percentage. The difference from
            // valTotal is the part not subject to the discount.
            for(iconta=0;iconta<_vectImpoAuRibAsta.Count;iconta++) 
            {
                if( _vectImpoAuRibAsta[iconta].Sicurezza!=0)
                {
                    valTotaleSa += _vectImpoAuRibAsta[iconta].Netto;   
                }
            }

            // The "DI CUI" breakdown appears only when part of SOMMANO is not subject to the
            // discount.
            if (valTotaleSa != valTotal)
            {
                // For example, with SOMMANO 100000 of which 80000 is in groups with a nonzero
                // percentage, the rows show 20000 not subject, 80000 subject, and a TOTALE of
                // 100000.
                _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
                pos = _vRecsRiepilogo.Count - 1;
                // The description is set before the defaults call, and it survives because that
                // call does not touch Descrizione1.
                _vRecsRiepilogo[pos].Descrizione1 = "DI CUI:";
                AssegnaDatiDefaultRiepilogo(pos);

                if (valTotal - valTotaleSa != 0)
                {
                    _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
                    pos = _vRecsRiepilogo.Count - 1;
                    _vRecsRiepilogo[pos].Descrizione1 = "Somme non soggette ad aumento/ribasso d'asta";
                    _vRecsRiepilogo[pos].Importo1 = valTotal - valTotaleSa;
                    AssegnaDatiDefaultRiepilogo(pos);

                }

                if (valTotaleSa != 0)
                {
                    _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
                    pos = _vRecsRiepilogo.Count - 1;
                    AssegnaDatiDefaultRiepilogo(pos);
                    _vRecsRiepilogo[pos].Descrizione1 = "Somme soggette ad aumento/ribasso d'asta";
                    _vRecsRiepilogo[pos].Importo1 = valTotaleSa;
                    AssegnaDatiDefaultRiepilogo(pos);
                }


                // This TOTALE repeats SOMMANO in two columns, closing the DI CUI breakdown.
                _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
                pos = _vRecsRiepilogo.Count - 1;
                AssegnaDatiDefaultRiepilogo(pos);
                _vRecsRiepilogo[pos].Descrizione2 = "TOTALE";
                _vRecsRiepilogo[pos].Totale1 = valTotal;
                _vRecsRiepilogo[pos].Totale2 = valTotal;
            }

            // impoSa collects the signed discount or increase of every percentage group. The lists
            // kept out of SOMMANO are added to it below, and it is finally added to SOMMANO.
            double impoSa;

            impoSa = 0;
            // One line per group with a nonzero percentage; groups at zero only counted toward
            // SOMMANO.
            foreach( TotaleLibroSicurezza sal in _vectImpoAuRibAsta)
            {
                if ( sal.Sicurezza != 0)
                {
                    _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
                    pos = _vRecsRiepilogo.Count - 1;
                    AssegnaDatiDefaultRiepilogo(pos);

                    _vRecsRiepilogo[pos].DecimaliValuta = decimaliStampa;
                    // A negative percentage is worded as a deduction and a positive one as an
                    // addition. The signed amount is used either way.
                    if (sal.Sicurezza < 0)
                    {
                        _vRecsRiepilogo[pos].Descrizione1 = "a dedurre il ribasso d'asta del ";

                    }
                    else
                    {
                        _vRecsRiepilogo[pos].Descrizione1 = "a sommare l'aumento d'asta del ";
                    }

                    // The percentage is written with a mask of up to three decimals, followed by
                    // the currency symbol and the group's base.
                    _vRecsRiepilogo[pos].Descrizione1 += ntos.NumeroToStringa(24, sal.Sicurezza, "####.###");                    
                    _vRecsRiepilogo[pos].Descrizione1 += "% su ";                     
                    _vRecsRiepilogo[pos].Descrizione1 += VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].SiglaDisplay;                    
                    _vRecsRiepilogo[pos].Descrizione1 += " ";

                    // The builder is reused for each group, so it is cleared before the mask is
                    // rebuilt. Otherwise the mask would grow by another sixteen characters on
                    // every pass.
                    stringaPerzFormat.Clear();
                    stringaPerzFormat.Append("|###############");
                    
                    if (decimaliStampa > 0)
                        stringaPerzFormat[stringaPerzFormat.Length - decimaliStampa - 1] = '.';
                    
                    _vRecsRiepilogo[pos].Descrizione1 += ntos.NumeroToStringa( 21, sal.Netto, stringaPerzFormat.ToString());
                    // The discount or increase is rounded for each percentage group. For example,
                    // a base of 50000 at -12.5 gives -6250, which goes into Totale2 and into
                    // impoSa.
                    valoreAppoggio.Arrotonda(sal.Netto / 100 * sal.Sicurezza);
                    _vRecsRiepilogo[pos].Totale2 = valoreAppoggio.ValoreArrotondatoDouble;
                    impoSa += valoreAppoggio.ValoreArrotondatoDouble;
                }
            }

            // A heading row for the sums outside the discount, added when labour is outside the
            // discount with a nonzero total, or when there are anticipazioni.
            if ((!flagMaggOpera & totLibro[DefinizioneTipoLibro.N_MANOOPERA + 1] != 0)|| totLibro[DefinizioneTipoLibro.N_LISTAFATTURE + 1]!=0)
            {
                _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
                pos = _vRecsRiepilogo.Count - 1;
                AssegnaDatiDefaultRiepilogo(pos);
                _vRecsRiepilogo[pos].Descrizione1 = "Altre somme non soggette ad aumento/ribasso d'asta";
            }


            // The labour list is not discounted, so its full total goes straight into the net
            // amount.
            if( totLibro[DefinizioneTipoLibro.N_MANOOPERA + 1] != 0 & !flagMaggOpera )
            {
                _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
                pos = _vRecsRiepilogo.Count - 1;
                AssegnaDatiDefaultRiepilogo(pos);
                _vRecsRiepilogo[pos].DecimaliValuta = decimaliStampa;
                _vRecsRiepilogo[pos].Descrizione1 = "LISTA DELLA MANO D'OPERA";
                _vRecsRiepilogo[pos].Importo2 = totLibro[DefinizioneTipoLibro.N_MANOOPERA + 1];
                impoSa += totLibro[DefinizioneTipoLibro.N_MANOOPERA + 1];

            }

            // Anticipazioni are always outside the discount and SOMMANO, so their whole book total
            // is added to the net amount here.
            if( totLibro[DefinizioneTipoLibro.N_LISTAFATTURE + 1]!=0 )
            {
                _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
                pos = _vRecsRiepilogo.Count - 1;
                AssegnaDatiDefaultRiepilogo(pos);
                _vRecsRiepilogo[pos].DecimaliValuta = decimaliStampa;
                _vRecsRiepilogo[pos].Descrizione1 = "LISTA DELLE ANTICIPAZIONI";
                _vRecsRiepilogo[pos].Importo2 = totLibro[DefinizioneTipoLibro.N_LISTAFATTURE + 1];
                impoSa += totLibro[DefinizioneTipoLibro.N_LISTAFATTURE + 1];
            }




            // The last summary row carries TOTALE NETTO in the third column.
            _vRecsRiepilogo.Add(new RigoStampaStimulsoftCopertina());
            pos = _vRecsRiepilogo.Count - 1;
            AssegnaDatiDefaultRiepilogo(pos);
            _vRecsRiepilogo[pos].DecimaliValuta = decimaliStampa;
            _vRecsRiepilogo[pos].Descrizione2 = "TOTALE NETTO";

            // Worked example: SOMMANO 100000, a discount of -10000 and anticipazioni of 3000 give
            // a TOTALE NETTO of 93000.
            _vRecsRiepilogo[pos].Totale3 = impoSa + valTotal;

            // The returned value is the same one printed as TOTALE NETTO; StampaRecordElaborati
            // passes it to StampaUltimaPagina.
            return impoSa + valTotal;
        }

        /// <summary>
        /// This builds the final page of the stato finale. It shows the net works amount, the
        /// advance payment and the earlier certificates, the balance, any delay penalty, and the
        /// balance in words. Nothing is built when flagSalFinale is false.
        /// </summary>
        void StampaUltimaPagina(FileDatiGeneraliLavoro ptr, double totNetto, bool flagSalFinale)
        {
            StringBuilder stringaPerzFormat = new StringBuilder();
            
            int i;
            int stampaDecimali;
            int iconta;
            string stringa;
            
            // Rounding helper, formatter and penalty calculator are created up front but used only
            // inside the stato finale branch.
            ValoreArrotondato valoreApp = new ValoreArrotondato();
            NumToString ntos = new NumToString();
            CalcoloPenale ptrPenale = new CalcoloPenale();

            // Every amount row on this page carries the currency decimals of the chosen price
            // column.
            stampaDecimali = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;

            valoreApp.SetNumeroCifreDecimali(stampaDecimali);

            // The SAL history needs the work reference. It is loaded from file only inside the
            // stato finale branch.
            VettoreDatiSal vDatiSal = new VettoreDatiSal();
            vDatiSal.PtrLavoro = PtrLavoro;
            
            if (flagSalFinale)
            {
                TsCsDate dataApp = new TsCsDate();
                // The advance-payment date decides whether an advance row is printed. An empty
                // date means no advance was paid and nothing is deducted for it.
                dataApp = ptr.GetDataPagAnticipazione();

                double valoreApp1, valoreApp2;

                // Unless every certificate is to be printed, the certificate of the current number
                // is left out of the list of payments already made.
                int npp = OpzioniStampa.NumeroSal;

                if (!OpzioniStampa.StampaTuttiCertificati)
                {
                    npp = npp - 1;
                }


                // Loads the issued certificates, which the loop below reads by SAL number.
                vDatiSal.CaricaSalDaFile();

                // Rows that set only NumeroPaginaIniziale carry no text and act as spacing between
                // the blocks of the page.
                _vRecsUltimaPagina.Add( new RigoStampaStimulsoftCopertina() );
                i = _vRecsUltimaPagina.Count - 1;
                _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;

                _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                i = _vRecsUltimaPagina.Count  - 1;
                _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                // The net works amount is the TOTALE NETTO computed by StampaRiepilogo.
                _vRecsUltimaPagina[i].Descrizione1 = "IMPORTO NETTO DI LAVORI";
                _vRecsUltimaPagina[i].Netto = totNetto;

                _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                i = _vRecsUltimaPagina.Count  - 1;
                _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;

                _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                i = _vRecsUltimaPagina.Count -1 ;
                _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                _vRecsUltimaPagina[i].Descrizione3 = "PAGAMENTI";

                _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                i = _vRecsUltimaPagina.Count -1 ;
                _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;

                _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                i = _vRecsUltimaPagina.Count - 1 ;
                _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                _vRecsUltimaPagina[i].Descrizione1 = "Da cui detraendo l'importo dei certificati di pagamento emessi:";
                // valoreApp1 is the running total of payments: the advance plus each listed
                // certificate.
                valoreApp1 = 0;
                valoreApp2 = 0;

                // When an advance was paid, its amount is printed with its payment date and
                // counted as a payment.
                if (!dataApp.IsEmpty())
                {
                    double acconto = ptr.GetImpoAnticipazione();

                    _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                    i = _vRecsUltimaPagina.Count - 1 ;
                    _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                    _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                    _vRecsUltimaPagina[i].Descrizione1 = "Acconto pagato in data ";
                    _vRecsUltimaPagina[i].Descrizione1 += dataApp.ToStringa;
                    _vRecsUltimaPagina[i].Importo1 = acconto;
                    valoreApp1 += acconto;
                }

                // This reads VettoreSal from index 1 to npp, so the loaded data must hold at least
                // npp certificates.
                for (iconta = 1; iconta <= npp; iconta++)
                {
                    _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                    i = _vRecsUltimaPagina.Count - 1 ;
                    _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                    _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;

                    // Each certificate row reads "n) in data <date> per <currency>" with the
                    // certificate amount beside it. For example, NumeroSal 5 without
                    // StampaTuttiCertificati lists certificates 1 to 4.
                    _vRecsUltimaPagina[i].Descrizione1 = iconta.ToString();
                    _vRecsUltimaPagina[i].Descrizione1 += ") in data ";
                    _vRecsUltimaPagina[i].Descrizione1 += vDatiSal.VettoreSal[iconta].DataCertificato.ToStringa;
                    _vRecsUltimaPagina[i].Descrizione1 += " per ";
                    _vRecsUltimaPagina[i].Descrizione1 += VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].SiglaDisplay;
                    _vRecsUltimaPagina[i].Importo1 = vDatiSal.VettoreSal[iconta].ImportoCertificato;
                    valoreApp1 += vDatiSal.VettoreSal[iconta].ImportoCertificato;
                }

                // The payments total appears in two columns.
                _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                i = _vRecsUltimaPagina.Count - 1 ;
                _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                _vRecsUltimaPagina[i].Descrizione2 = "Sommano i pagamenti";
                _vRecsUltimaPagina[i].Totale1 = valoreApp1;
                _vRecsUltimaPagina[i].Totale2 = valoreApp1;

                _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                i = _vRecsUltimaPagina.Count - 1 ;
                _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;

                _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                i = _vRecsUltimaPagina.Count -1 ;
                _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                _vRecsUltimaPagina[i].Descrizione1 = "Risulta l'ammontare netto dell'avere dell'Impresa di ";
                _vRecsUltimaPagina[i].Descrizione1 +=  VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].SiglaDisplay;
                // Worked example: a net amount of 93000 with 80000 already paid leaves 13000 owed
                // to the impresa.
                _vRecsUltimaPagina[i].Importo2 = totNetto - valoreApp1;


                // The calculator needs the currency decimals and the data file before Calcola,
                // which produces the delay days, the penalty figures and the total penalty read
                // below.
                ptrPenale.NumeroCifreDecimaliValuta = stampaDecimali;
                ptrPenale.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
                
                ptrPenale.Calcola();

                // The delay and penalty text is written only when the total penalty is nonzero;
                // otherwise the page goes straight to the amount in words.
                if (ptrPenale.ImportoTotalePenale != 0)
                {
                    _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                    _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                    i = _vRecsUltimaPagina.Count - 1 ;
                    _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                    _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                    i = _vRecsUltimaPagina.Count - 1 ;
                    _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                    _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                    _vRecsUltimaPagina[i].Descrizione1 = ".";
                    // The line states the delay in days as computed by the penalty calculator.
                    _vRecsUltimaPagina[i].Descrizione1 = "Risulta che i lavori sono terminati con un ritardo di ";
                    _vRecsUltimaPagina[i].Descrizione1 += ptrPenale.NumeroGiorniRitardo.ToString();
                    _vRecsUltimaPagina[i].Descrizione1 += " giorni sul termine contrattuale.";

                    _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                    i = _vRecsUltimaPagina.Count  - 1 ;
                    _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                    _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                    // Two wordings. With a zero penalty percentage, the text gives only the daily
                    // amount. Otherwise it gives the daily amount and then the percentage of the
                    // contract amount on a further row. Either way the sentence ends with the
                    // total penalty in Importo2.
                    if (ptrPenale.PercentualePenale == 0)
                    {
                        _vRecsUltimaPagina[i].Descrizione1 = ".";

                        _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                        i = _vRecsUltimaPagina.Count  - 1 ;
                        _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                        _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                        _vRecsUltimaPagina[i].Descrizione1 = "L'importo della penale è di ";
                        _vRecsUltimaPagina[i].Descrizione1 += VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].SiglaDisplay;
                        _vRecsUltimaPagina[i].Descrizione1 += " ";

                        
                        // The mask builder is appended to only once in this method, since just one
                        // of the two branches runs, so it does not need clearing first.
                        stringaPerzFormat.Append("|###############");
                        if (stampaDecimali > 0)
                        {
                            stringaPerzFormat[stringaPerzFormat.Length - stampaDecimali - 1] = '.';
                        }

                        _vRecsUltimaPagina[i].Descrizione1 += ntos.NumeroToStringa(21, ptrPenale.ImportoPenale, stringaPerzFormat.ToString());

                        _vRecsUltimaPagina[i].Descrizione1 += " per ogni giorno di ritardo, quindi di ";
                    }
                    else
                    {
                        _vRecsUltimaPagina[i].Descrizione1 = ".";

                        _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                        i = _vRecsUltimaPagina.Count -1 ;
                        _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                        _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                        _vRecsUltimaPagina[i].Descrizione1 = "L'importo della penale è di ";
                        _vRecsUltimaPagina[i].Descrizione1 += VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].SiglaDisplay;
                        _vRecsUltimaPagina[i].Descrizione1 += " ";

                        stringaPerzFormat.Append("|###############");
                        if (stampaDecimali > 0)
                            stringaPerzFormat[stringaPerzFormat.Length - stampaDecimali - 1] = '.';
                        _vRecsUltimaPagina[i].Descrizione1 += ntos.NumeroToStringa(21, ptrPenale.ImportoPenale, stringaPerzFormat.ToString());
                        _vRecsUltimaPagina[i].Descrizione1 += " per ogni giorno di ritardo, ";

                        _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                        i = _vRecsUltimaPagina.Count -1 ;
                        _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                        _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                        // The percentage is written with up to three decimals and followed by the
                        // words about the contract amount.
                        _vRecsUltimaPagina[i].Descrizione1 = " in base al ";
                        _vRecsUltimaPagina[i].Descrizione1 += ntos.NumeroToStringa(10, ptrPenale.PercentualePenale, "###.###");
                        _vRecsUltimaPagina[i].Descrizione1 += "% sull'importo di contratto, ";
                        _vRecsUltimaPagina[i].Descrizione1 += "quindi di ";

                    }
                        

                    // The row that ends the penalty sentence gets the currency symbol and, in
                    // Importo2, the total penalty.
                    _vRecsUltimaPagina[i].Descrizione1 += VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].SiglaDisplay;
                    _vRecsUltimaPagina[i].Importo2 = ptrPenale.ImportoTotalePenale;

                    _vRecsUltimaPagina[i].Descrizione1 += ".";


                    _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                    i = _vRecsUltimaPagina.Count -1 ;
                    _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                    _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                    _vRecsUltimaPagina[i].Descrizione1 = ".";

                    _vRecsUltimaPagina[i].Descrizione1 = ".";

                    _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                    _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                    _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                    i = _vRecsUltimaPagina.Count - 1;

                    // A result of zero or less is printed as the impresa's debt instead of its
                    // credit.
                    if (totNetto - valoreApp1 - ptrPenale.ImportoTotalePenale > 0)
                    {
                        _vRecsUltimaPagina[i].Descrizione1 = "Il nuovo ammontare netto dell'avere dell'Impresa di ";
                    }
                    else
                    {
                        _vRecsUltimaPagina[i].Descrizione1 = "Il Debito dell'Impresa è di ";

                    }

                    _vRecsUltimaPagina[i].Descrizione1 += VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].SiglaDisplay;                    
                    _vRecsUltimaPagina[i].Importo2 = totNetto - valoreApp1 - ptrPenale.ImportoTotalePenale;

                    _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                    i = _vRecsUltimaPagina.Count  - 1 ;
                    _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                    _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                    _vRecsUltimaPagina[i].Descrizione1 = ".";
                }

                // The amount in words follows whether or not a penalty was printed.
                _vRecsUltimaPagina.Add(new RigoStampaStimulsoftCopertina());
                i = _vRecsUltimaPagina.Count - 1 ;
                _vRecsUltimaPagina[i].NumeroPaginaIniziale = 1;
                _vRecsUltimaPagina[i].DecimaliValuta = stampaDecimali;
                // The words row opens with "(diconsi", the currency symbol and a space; the words
                // and the closing bracket are appended below.
                _vRecsUltimaPagina[i].Descrizione1 = "(diconsi ";
                _vRecsUltimaPagina[i].Descrizione1 += VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].SiglaDisplay;                    
                _vRecsUltimaPagina[i].Descrizione1 += " ";

                // The amount in words is computed after the penalty. When no penalty applies,
                // ImportoTotalePenale is expected to be zero, so the amount is just the balance.
                valoreApp2 = totNetto - valoreApp1 - ptrPenale.ImportoTotalePenale;

                // The converter is given the absolute value, so a debt is written out in words
                // without a sign.
                if (valoreApp2 < 0)
                {
                    valoreApp2 *= -1;
                }

                // The absolute balance is rounded to the currency decimals before being turned
                // into words.
                valoreApp.Arrotonda(valoreApp2);
                valoreApp2 = valoreApp.ValoreArrotondatoDouble;


                // The currency symbol chooses the converter below.
                String siglaValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].SiglaDisplay;

                TsLetnri ptrLetn = null;


                // Any currency symbol other than the euro forms listed here uses the generic
                // converter. The euro forms use the euro converter.
                if (siglaValuta!="€" && siglaValuta != "e" && siglaValuta != "E" && siglaValuta != "Euro" && siglaValuta != "EURO")
                {
                    ptrLetn = new TsLetnri();
                }
                else
                {
                    ptrLetn = new TsLetnriEuro();
                }


                // The words are produced by the converter chosen above, from the rounded absolute
                // balance.
                stringa = ptrLetn.Converti(valoreApp2, false);
                    
                _vRecsUltimaPagina[i].Descrizione1 += stringa;
                _vRecsUltimaPagina[i].Descrizione1 += ")";
                
                // The stored net amount due to the impresa is taken before the penalty is
                // deducted.
                ptr.SetImportoNettoImpresa(totNetto - valoreApp1);

            }
        }

        /// <summary>
        /// Builds the INPS/INAIL declaration that AssegnaDatiDefaultRiepilogo copies into every
        /// summary row. Stampa calls it before any summary row is created.
        /// </summary>
        void DefinizioneDescrizioneInps()
        {
            string INAIL = PtrLavoro.PtrFileDatiGeneraliLavoro.GetSedeInail();
            string INPS = PtrLavoro.PtrFileDatiGeneraliLavoro.GetSedeInps();

            // When the INAIL and INPS offices match, one shared sentence is written. Otherwise the
            // two offices are named separately.
            _descrInps = "Si dichiara che l'Impresa " + PtrLavoro.PtrFileDatiGeneraliLavoro.GetRagSocImpresa().Trim();
            // The two office names are compared exactly as stored, without trimming, so offices
            // that differ only in trailing spaces are named separately.
            if (string.Compare(INAIL, INPS) == 0)
            {
                _descrInps = _descrInps + " ha assicurato i propri operai presso l'INAIL e l'INPS di " + PtrLavoro.PtrFileDatiGeneraliLavoro.GetSedeInail().Trim();
                _descrInps = _descrInps + ", INAIL N.o " + PtrLavoro.PtrFileDatiGeneraliLavoro.GetPosInailImpresa().Trim();
                _descrInps = _descrInps + ", INPS  N.o " + PtrLavoro.PtrFileDatiGeneraliLavoro.GetPosInpsImpresa().Trim();
            }
            else
            {
                _descrInps = _descrInps + " ha assicurato i propri operai presso l'INAIL di " + PtrLavoro.PtrFileDatiGeneraliLavoro.GetSedeInail().Trim();
                _descrInps = _descrInps + " e l'INPS di " + PtrLavoro.PtrFileDatiGeneraliLavoro.GetSedeInps().Trim();
                _descrInps = _descrInps + ", INAIL N.o " + PtrLavoro.PtrFileDatiGeneraliLavoro.GetPosInailImpresa().Trim();
                _descrInps = _descrInps + ", INPS  N.o " + PtrLavoro.PtrFileDatiGeneraliLavoro.GetPosInpsImpresa().Trim();
            }
            // Two spaces close the first part, and the line break plus two spaces indent the
            // place-and-date line. With matching offices the result reads "Si dichiara che
            // l'Impresa ... ha assicurato i propri operai presso l'INAIL e l'INPS di ..., INAIL
            // N.o ..., INPS  N.o ..." followed by the new line.
            _descrInps += "  ";

            // The CR LF pair starts a new line for the place and date.
            _descrInps += "\r";
            _descrInps += "\n";
            _descrInps += "  ";
            
            // The place and date end with the requested print date, the same date the cover uses.
            _descrInps = _descrInps + PtrLavoro.PtrFileDatiGeneraliLavoro.GetLocalitaLavori().Trim() + ", lì ";
            _descrInps += OpzioniStampa.DataIniziale.ToStringa;
        }


        /// <summary>
        /// Vedi omonimo metodo della classe base.
        /// <A>StampaLibriDefinitivi.AssegnaDatiDefault</A>
        /// </summary>
        /// <param name="pos">La posizione del vettore dati da inizializzare con i dati di default.</param>
        protected override void AssegnaDatiDefault(int pos)
        {
            // A position of -1 means the list is empty, and the call does nothing.
            if (pos == -1)
            {
                return;
            }

            // The base class fills the shared fields first, and the signatures and title set here
            // are written on top of them.
            base.AssegnaDatiDefault(pos);

            
            // The first signature is always set. The second and third are not assigned here when
            // the RUP or impresa signature is excluded.
            VectRecordsStampa[pos].Firma1Libro = PtrFFirme.Firma1Rc;
            if (!OpzioniStampa.EsclusioneFirmaRUP)
            {
                VectRecordsStampa[pos].Firma2Libro = PtrFFirme.Firma2Rc;
            }

            if (!OpzioniStampa.EsclusioneFirmaImpresa)
            {
                VectRecordsStampa[pos].Firma3Libro = PtrFFirme.Firma3Rc;
            }

            // The print title comes from the options. For example, a title T on SAL 4 becomes "T
            // n. 4".
            VectRecordsStampa[pos].TitoloStampa = OpzioniStampa.TitoloStampa;

            if ( !OpzioniStampa.StatoFinale )
            {
                // Interim SALs carry their number in the title; the stato finale title does not.
                VectRecordsStampa[pos].TitoloStampa += " n. " + OpzioniStampa.NumeroSal;
            }
        }

        /// <summary>
        /// Assegna ai vettori di stampa attinenti al riepilogo dei dati di stampa.
        /// </summary>
        /// <param name="pos">
        /// La posizione del vettore fd assegnare i risultati
        /// della stampa.
        /// </param>
        void AssegnaDatiDefaultRiepilogo(int pos)
        {
            // Plays the same role for summary rows as AssegnaDatiDefault does for book rows:
            // header data, signatures and the numbered title.
            _vRecsRiepilogo[pos].RagioneSocialeDitta = RagioneSocialeDitta;
            _vRecsRiepilogo[pos].NomeFileLavoro = OpzioniStampa.NomeFileLavoro;
            _vRecsRiepilogo[pos].DescrizioneLavoro = DescrizioneLavoro;
            // Summary rows start their page numbering from the option value.
            _vRecsRiepilogo[pos].NumeroPaginaIniziale = OpzioniStampa.NumeroPaginaIniziale;

            _vRecsRiepilogo[pos].Firma1Libro = PtrFFirme.Firma1Rc;
            if (!OpzioniStampa.EsclusioneFirmaRUP)
            {
                _vRecsRiepilogo[pos].Firma2Libro = PtrFFirme.Firma2Rc;
            }

            if (!OpzioniStampa.EsclusioneFirmaImpresa)
            {
                _vRecsRiepilogo[pos].Firma3Libro = PtrFFirme.Firma3Rc;
            }

            _vRecsRiepilogo[pos].TitoloStampa = OpzioniStampa.TitoloStampa;

            if ( !OpzioniStampa.StatoFinale )
            {
                _vRecsRiepilogo[pos].TitoloStampa += " n. " + OpzioniStampa.NumeroSal;
            }

            // This copies the declaration that DefinizioneDescrizioneInps built, so that method
            // must have run before any summary row is filled.
            _vRecsRiepilogo[pos].Inps = _descrInps;
            // DecimaliValuta is overwritten with the currency decimals, which is the same value
            // callers set on amount rows.
            _vRecsRiepilogo[pos].DecimaliValuta = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;
        }
        
        /// <summary>
        /// Somma le quantita' delle registrazioni con stessa classe, suddivisione,
        /// tipo di libro e ripartizioni, ed elimina quelle rimaste a zero.
        /// </summary>
        protected override void AccorpaRegistrazioni()
        {
            // This sums QtaCalcolata into the first row of each matching key and zeroes the
            // others, then deletes every row left at zero. The key is ClasseLunga, Suddivisione1,
            // TipoLibro and, when in use, as many ripartizione levels as are configured.
            AllocaRecordStampa();
            
            // Loads the registrations for the SAL into RecordsStampa, which the merge below then
            // changes in place.
            PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampareSAL(OpzioniStampa, RecordsStampa);
            
            int i;
            // The outer loop stops one row early because the last row has nothing after it to
            // merge. Rows already zeroed are skipped on both sides.
            for (i = 0; i < RecordsStampa.Rows.Count - 1; i++)
            {
                int j;
                double impoAppoggio;
                Boolean memo;

                // Any later row with the same key merges into this one, not only the row next to
                // it, so equal keys spread through the table still end up on their first
                // occurrence.
                DataRow dr1 = RecordsStampa.Rows[i] ;
                
                // A row already set to zero was merged into an earlier one and is skipped as a
                // target.
                if (Convert.ToDouble(dr1["QtaCalcolata"]) != 0)
                {
                    for (j = i + 1; j < RecordsStampa.Rows.Count; j++)
                    {
                        DataRow dr2 = RecordsStampa.Rows[j];

                        if (Convert.ToDouble(dr2["QtaCalcolata"]) != 0)
                        {
                            memo = true;
                            
                            // Ripartizioni are compared only when they are in use. Level 2 is
                            // compared from two configured levels up, and level 3 only at exactly
                            // three.
                            if (PtrLavoro.UtilizzoRipartizioni)
                            {
                                if (string.Compare(dr2["Ripartizione1"].ToString(), dr1["Ripartizione1"].ToString()) != 0)
                                {
                                    memo = false;
                                }
                                if (memo && PtrLavoro.NumeroLivelliRipartizioni >= 2)
                                {
                                    if (string.Compare(dr2["Ripartizione2"].ToString(), dr1["Ripartizione2"].ToString()) != 0)
                                    {
                                        memo = false;
                                    }
                                }

                                if (memo && PtrLavoro.NumeroLivelliRipartizioni == 3)
                                {
                                    if (string.Compare(dr2["Ripartizione3"].ToString(), dr1["Ripartizione3"].ToString()) != 0)
                                    {
                                        memo = false;
                                    }
                                }
                            }


                            // The match also needs equal ClasseLunga, Suddivisione1 and TipoLibro,
                            // compared as text and integers.
                            if ( String.Compare( dr2["ClasseLunga"].ToString(), dr1["ClasseLunga"].ToString() ) == 0 && 
                                Convert.ToInt32( dr2["Suddivisione1"] ) == Convert.ToInt32( dr1["Suddivisione1"] )
                                 &&
                                Convert.ToInt32(dr2["TipoLibro"]) == Convert.ToInt32(dr1["TipoLibro"]) && memo )
                            {
                                impoAppoggio = Convert.ToDouble( dr1["QtaCalcolata"] );

                                // Example: rows with quantities 3, 2 and 5 and the same key become
                                // 10, 0 and 0.
                                dr1["QtaCalcolata"] =  impoAppoggio + Convert.ToDouble( dr2["QtaCalcolata"] ) ;

                                dr2["QtaCalcolata"] =  0;
                                
                            }
                        }
                    }
                }
                


            }

            i = -1;

            // After a deletion, i is stepped back so the same index is checked again.
            while( i < RecordsStampa.Rows.Count - 1)
            {
                i = i + 1;
                
                if( Convert.ToDouble( RecordsStampa.Rows[i]["QtaCalcolata"] ) == 0 )
                {
                    RecordsStampa.Rows[i].Delete();
                    i = i - 1;
                }
            }
        }

        /// <summary>
        /// Elabora le registrazioni da stampare, raggruppandole per libro, classe e prezzo,
        /// e compone i righi di stampa, il riepilogo e l'ultima pagina del S.A.L.
        /// </summary>
        /// <param name="recordDaStampare">Tabella dati da stampare.</param>
        /// <param name="calcoloSoloTotali"></param>
        protected override void StampaRecordElaborati(DataTable recordDaStampare, bool calcoloSoloTotali = true)
        {
            int tipolibro;

            int suddivisione1;
            int suddivisione2;
            int i;
            Boolean memo;

            string uMisura;

            double przUnitario;
            double oldAuRib;

            double totaleNettoGenerale;

            // True when the labour list is subject to the tender discount. It controls whether
            // labour rows feed the tender groups, and whether StampaRiepilogo lists labour inside
            // SOMMANO.
            Boolean flagMaggiorazioneOpera = true;

            String descrizioneLocale;
            Boolean flagPrimaRegistrazione = false;

            ClasseArticolo classeApp = new ClasseArticolo();

           
            // The SAL number is read here, but every numbered title uses OpzioniStampa.NumeroSal
            // directly.
            int nSal = OpzioniStampa.NumeroSal;
            FileDatiGeneraliLavoro ptr = PtrLavoro.PtrFileDatiGeneraliLavoro;

            int decimali = VettoreSigleValute[Convert.ToInt32(OpzioniStampa.ColonnaPrezziStampa)].Decimali;

            Int32 numeroSalProvvisori = ptr.GetNumeroSalProvvisori();
            flagMaggiorazioneOpera = ptr.GetAuRibSuManoOpera();


            // When true, labour is not taken out of the discountable base; only safety is. When
            // false, both are taken out.
            Boolean auRibManoOperaScorporata = ptr.GetAuRibAstaManoOperaScorporata();

            // regOld holds the row being read. regScan mirrors it and is what prints the final
            // group after the loop.
            RegistrazioneGenerica regOld=null;
            RegistrazioneGenerica regScan=null;

            // This reads row 0 without checking the row count. It relies on Stampa returning
            // before this point when RecordsStampa is empty.
            tipolibro = Convert.ToInt32(RecordsStampa.Rows[0]["TipoLibro"]);
            // Both objects take the class for row 0's book. For book 2, the class depends on
            // whether labour is subject to the discount.
            switch (tipolibro)
            {
                case 1:
                    regOld = new RegistrazioneLibrettoMisure(PtrLavoro);
                    regScan = new RegistrazioneLibrettoMisure(PtrLavoro);
                    break;
                case 2:
                    if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetAuRibSuManoOpera())
                    {
                        regOld = new RegistrazioneManoOperaComeLM(PtrLavoro);
                        regScan = new RegistrazioneManoOperaComeLM(PtrLavoro);
                    }
                    else
                    {
                        regOld = new RegistrazioneManoOperaStandard(PtrLavoro);
                        regScan = new RegistrazioneManoOperaStandard(PtrLavoro);
                    }
                    break;
                case 3:
                    regOld=new RegistrazioneMezziOpera(PtrLavoro);
                    regScan = new RegistrazioneMezziOpera(PtrLavoro);
                    break;
                case 4:
                    regOld = new RegistrazioneMateriali(PtrLavoro);
                    regScan = new RegistrazioneMateriali(PtrLavoro);
                    break;
                case 5:
                    regOld = new RegistrazioneFerri(PtrLavoro);
                    regScan = new RegistrazioneFerri( PtrLavoro);
                    break;
                case 6:
                    regOld = new RegistrazioneFatture(PtrLavoro);
                    regScan = new RegistrazioneFatture(PtrLavoro);
                    break;
                case 7:
                    regOld = new RegistrazioneMaterialiPieOpera(PtrLavoro);
                    regScan = new RegistrazioneMaterialiPieOpera(PtrLavoro);
                    break;
                case 8:
                    regOld = new RegistrazioneRiserveImpresa(PtrLavoro);
                    regScan = new RegistrazioneRiserveImpresa(PtrLavoro);
                    break;
                case 9:
                    regOld = new RegistrazioneOpereCorpo(PtrLavoro);
                    regScan = new RegistrazioneOpereCorpo(PtrLavoro);
                    break;
            }

            // Row 0 is read here only to set the starting keys. The loop reads it again, and that
            // second read is what adds its quantity, starting from zero accumulators.
            regOld.CaricaRegistrazione(RecordsStampa.Rows[0]);
            regScan.CaricaRegistrazione(RecordsStampa.Rows[0]);




            if (regOld != null)
            {
                // The key fields and unit prices of the first group come from row 0.
                regOld.CalcolaImportoTotaleRegistrazione();


                tipolibro = regOld.PtrDatiGenRegistrazione.TipoLibro;
                oldClasseCalco = regOld.PtrDatiGenRegistrazione.ClasseLunga;
                suddivisione1 = regOld.PtrDatiGenRegistrazione.Suddivisione1;
                suddivisione2 = regOld.PtrDatiGenRegistrazione.Suddivisione2;
                
                OldCodiceRipartizione1 = regOld.PtrDatiGenRegistrazione.CodiceRipartizione1;
                OldCodiceRipartizione2 = regOld.PtrDatiGenRegistrazione.CodiceRipartizione2;
                OldCodiceRipartizione3 = regOld.PtrDatiGenRegistrazione.CodiceRipartizione3;


                przUnitario = regOld.PtrDatiGenRegistrazione.PrezzoVoce;
                oldAuRib = regOld.PtrDatiGenRegistrazione.AuRibVoce;
                _przNetto = regOld.PtrDatiGenRegistrazione.PrezzoVoce - regOld.PtrDatiGenRegistrazione.PrezzoSicurezza;
                _przManoOpera = regOld.PtrDatiGenRegistrazione.PrezzoManoOpera;
                _percManoOpera = regOld.PtrDatiGenRegistrazione.PercentualeManoOpera;
                _przSicurezza = regOld.PtrDatiGenRegistrazione.PrezzoSicurezza;

            }
            else
            {
                tipolibro = 0;
                oldClasseCalco ="";
                suddivisione1 = 0;
                suddivisione2 = 0;
                OldCodiceRipartizione1 = "";
                OldCodiceRipartizione2 = "";
                OldCodiceRipartizione3 = "";
                przUnitario = 0;
                oldAuRib = 0;
                _przNetto = 0;
                _przManoOpera = 0;
                _percManoOpera =0;
                _przSicurezza = 0;
            }
                

            // The group accumulators start empty. valQta and valTotale hold the quantity and
            // amount of the group being built.
            uMisura = "";

            double valQta = 0;
            double valTotale = 0;
            
            i = 0;
            
            
            // Counts the anticipazioni registrations in the current group, for the "Risultanti da
            // n." text.
            int nTotFat=0;

            
            
            memo = false;
            
            // Set once any group is marked printable or skipped at zero. It gates the closing
            // block and the warning at the end.
            Boolean auRibManoOperaInManoOpera = false;

            Boolean primaVolta = false;
            
            if (primaVolta == false)
            {
                // The first book title is printed before any row.
                StampaTitoloLibroLista(tipolibro);
                // The Old codes are blanked so that StampaRipartizioni prints every ripartizione
                // heading for the first row.
                OldCodiceRipartizione1 = OldCodiceRipartizione2 = OldCodiceRipartizione3 = "";

                if (regOld != null)
                {
                    StampaRipartizioni(regOld, Convert.ToInt32(RecordsStampa.Rows[0]["TipoLibro"]));
                }
            }

            // The keys are set again from row 0 because StampaRipartizioni replaced the Old codes
            // with the values it printed. This restores them to row 0's codes.
            if (regOld != null)
            {
                regOld.CalcolaImportoTotaleRegistrazione();
                tipolibro = regOld.PtrDatiGenRegistrazione.TipoLibro;
                oldClasseCalco = regOld.PtrDatiGenRegistrazione.ClasseLunga;
                suddivisione1 = regOld.PtrDatiGenRegistrazione.Suddivisione1;
                suddivisione2 = regOld.PtrDatiGenRegistrazione.Suddivisione2;
                
                OldCodiceRipartizione1 = regOld.PtrDatiGenRegistrazione.CodiceRipartizione1;
                OldCodiceRipartizione2 = regOld.PtrDatiGenRegistrazione.CodiceRipartizione2;
                OldCodiceRipartizione3 = regOld.PtrDatiGenRegistrazione.CodiceRipartizione3;


                przUnitario = regOld.PtrDatiGenRegistrazione.PrezzoVoce;
                oldAuRib = regOld.PtrDatiGenRegistrazione.AuRibVoce;
                _przNetto = regOld.PtrDatiGenRegistrazione.PrezzoVoce - regOld.PtrDatiGenRegistrazione.PrezzoSicurezza;
                _przManoOpera = regOld.PtrDatiGenRegistrazione.PrezzoManoOpera;
                _percManoOpera = regOld.PtrDatiGenRegistrazione.PercentualeManoOpera;
                _przSicurezza = regOld.PtrDatiGenRegistrazione.PrezzoSicurezza;

            }
            else
            {
                tipolibro = 0;
                oldClasseCalco = "";
                suddivisione1 = 0;
                suddivisione2 = 0;
                OldCodiceRipartizione1 = "";
                OldCodiceRipartizione2 = "";
                OldCodiceRipartizione3 = "";
                przUnitario = 0;
                oldAuRib = 0;
                _przNetto = 0;
                _przManoOpera = 0;
                _percManoOpera = 0;
                _przSicurezza = 0;
            }


            
            Boolean calcolato;
            
            // calcolato becomes true on the row where the key changes. That row belongs to the
            // next group, and the group before it gets printed.
            calcolato = false;
            
            

            // This loop is a control break over rows that arrive grouped. A group is one run with
            // the same ripartizioni, book type, ClasseLunga, both suddivisioni and unit price.
            // Quantities and amounts build up while the key stays the same. When the key changes,
            // the previous group is printed and the accumulators restart from the current row.
            foreach( DataRow dr in RecordsStampa.Rows )
            {
                /*
                 * Per ogni registrazione del registro di contabilita' determino il tipo
                 * di libro e nello stesso tempo creo il record
                 * relativo da elaborare (opere registrazioni, opere registri fatture, ecc.)
                 * a seconda del tipo di libro che si sta elaborando.
                 * Se c'e' un cambiamento del tipo di libro, allora eseguo un cambiamento anche
                 * nel contenuto dello stesso record.
                 * 
                 */
                if (tipolibro != Convert.ToInt32(dr["TipoLibro"]))
                {
                    // A book change makes a fresh regOld of the right class, and flags that
                    // regScan must be rebuilt to match after this row is loaded.
                    flagPrimaRegistrazione = true;
                    tipolibro = Convert.ToInt32(dr["TipoLibro"]);
                    if (regOld != null)
                    {
                        regOld = null;
                    }

                    switch (tipolibro)
                    {
                        case 1:
                            regOld = new RegistrazioneLibrettoMisure(PtrLavoro);
                            break;
                        case 2:
                            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetAuRibSuManoOpera())
                                regOld = new RegistrazioneManoOperaComeLM(PtrLavoro);
                            else
                                regOld = new RegistrazioneManoOperaStandard(PtrLavoro);
                            break;
                        case 3:
                            regOld = new RegistrazioneMezziOpera(PtrLavoro);
                            break;
                        case 4:
                            regOld = new RegistrazioneMateriali(PtrLavoro);
                            break;
                        case 5:
                            regOld = new RegistrazioneFerri(PtrLavoro);
                            break;
                        case 6:
                            regOld = new RegistrazioneFatture(PtrLavoro);
                            break;
                        case 7:
                            regOld = new RegistrazioneMaterialiPieOpera(PtrLavoro);
                            break;
                        case 8:
                            regOld=new RegistrazioneRiserveImpresa(PtrLavoro);
                            break;
                        case 9:
                            regOld = new RegistrazioneOpereCorpo(PtrLavoro);
                            break;
                    }

                }

                // A book code with no matching class leaves regOld null, and processing stops
                // here.
                if (regOld == null)
                    break;


                // Progress message naming the short class of the row being read.
                MessaggioElaborazione("Lettura della registrazione con classe [ " + dr["ClasseBreve"].ToString());
                
                regOld.CaricaRegistrazione(dr);
                
                // Riserve dell'impresa rows never enter the totals or the printed rows.
                if (regOld.PtrDatiGenRegistrazione.TipoLibro == DefinizioneTipoLibro.N_RISERVEIMPRESA)
                {
                    continue;
                }

                // regScan is rebuilt only on the first row after a book change, so it always
                // matches the book type of the last row read. After the loop it is used to print
                // the final group.
                if (flagPrimaRegistrazione)
                {
                    flagPrimaRegistrazione = false;
                    if (regScan != null)
                    {
                        regScan = null;
                    }

                    switch (tipolibro)
                    {
                        case 1:
                            regScan = new RegistrazioneLibrettoMisure(PtrLavoro);
                            break;
                        case 2:
                            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetAuRibSuManoOpera())
                            {
                                regScan = new RegistrazioneManoOperaComeLM(PtrLavoro);
                            }
                            else
                            {
                                regScan = new RegistrazioneManoOperaStandard(PtrLavoro);
                            }
                            break;
                        case 3:
                            regScan = new RegistrazioneMezziOpera(PtrLavoro);
                            break;
                        case 4:
                            regScan = new RegistrazioneMateriali(PtrLavoro);
                            break;
                        case 5:
                            regScan = new RegistrazioneFerri(PtrLavoro);
                            break;
                        case 6:
                            regScan = new RegistrazioneFatture(PtrLavoro);
                            break;
                        case 7:
                            regScan = new RegistrazioneMaterialiPieOpera(PtrLavoro);
                            break;
                        case 8:
                            regScan=new RegistrazioneRiserveImpresa(PtrLavoro);
                            break;
                        case 9:
                            regScan = new RegistrazioneOpereCorpo(PtrLavoro);
                            break;
                    }
                }

                // regScan is reloaded on every row, so when the loop ends it holds the last
                // registration read.
                regScan.CaricaRegistrazione(dr);


                // Both objects compute their amounts, so ImportoTotaleVoce is ready for the
                // accumulators and, after the loop, for the final group.
                regOld.CalcolaImportoTotaleRegistrazione();
                regScan.CalcolaImportoTotaleRegistrazione();

                
                // Labour-list rows feed the tender grouping only when GetAuRibSuManoOpera is set.
                // Anticipazioni never feed it. Rows left out here reach the summary as sums not
                // subject to the discount.
                if (flagMaggiorazioneOpera  || regOld.PtrDatiGenRegistrazione.TipoLibro!=DefinizioneTipoLibro.N_MANOOPERA )
                {
                    if (regOld.PtrDatiGenRegistrazione.TipoLibro != DefinizioneTipoLibro.N_LISTAFATTURE)
                    {
                        // When labour is not split out, the discountable base excludes both the
                        // safety and the labour share. For example, 1000 gross with 50 safety and
                        // 200 labour gives a base of 750. When labour is split out, only safety is
                        // excluded, which gives 950.
                        if (!auRibManoOperaScorporata)
                            MemorizzaAuRibAsta(regOld.PtrDatiGenRegistrazione.AuRibVoce,
                                        (double)regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDecimal -
                                        (double)regOld.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDecimal -
                                        (double)regOld.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDecimal);
                        else
                            MemorizzaAuRibAsta(regOld.PtrDatiGenRegistrazione.AuRibVoce,
                            (double)regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDecimal -
                                (double)regOld.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDecimal);
                    }
                }
                
                // With ripartizioni in use, memo is true only when all three codes match the
                // last-printed ones. Without them, memo is always true.
                memo = false;
                if( PtrLavoro.UtilizzoRipartizioni)
                {
                    if (String.Compare(OldCodiceRipartizione1, regOld.PtrDatiGenRegistrazione.CodiceRipartizione1) == 0 && String.Compare(OldCodiceRipartizione2, regOld.PtrDatiGenRegistrazione.CodiceRipartizione2) == 0 && String.Compare(OldCodiceRipartizione3, regOld.PtrDatiGenRegistrazione.CodiceRipartizione3) == 0)
                    {
                        memo = true;
                    }
                }
                else
                {
                    memo = true;
                }

                // Any difference in ripartizione, book, class, suddivisione or unit price closes
                // the current group. The same article at two prices therefore prints as two rows.
                if (memo && tipolibro == regOld.PtrDatiGenRegistrazione.TipoLibro &&
                     String.Compare(oldClasseCalco, regOld.PtrDatiGenRegistrazione.ClasseLunga ) == 0 &&
                     suddivisione1 == regOld.PtrDatiGenRegistrazione.Suddivisione1 &&
                     suddivisione2 == regOld.PtrDatiGenRegistrazione.Suddivisione2 &&
                     przUnitario == regOld.PtrDatiGenRegistrazione.PrezzoVoce )
                {
                    calcolato = false;
                    // Same group: the quantity adds up. Example: three rows of 2, 3 and 5 with one
                    // key give valQta 10 before the group closes.
                    valQta += regOld.PtrDatiGenRegistrazione.QuantitaCalcolata;


                    if (regOld.PtrDatiGenRegistrazione.TipoLibro == DefinizioneTipoLibro.N_LISTAFATTURE)
                    {
                        // Anticipazioni totals leave out the surcharge, because the surcharge is
                        // printed as a separate line after the book total.
                        valTotale += (double)regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDecimal -
                                    (double)regOld.ImportoTotaleVoce.ImportoLordoMaggiorazione.ValoreArrotondatoDecimal;
                    }
                    else if (regOld.PtrDatiGenRegistrazione.TipoLibro == DefinizioneTipoLibro.N_MANOOPERA)
                    {
                        valTotale += regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
                    }
                    else
                    {
                        valTotale += regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
                    }

                    if (!auRibManoOperaScorporata)
                        _impoNetto += (double)regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDecimal -
                                        (double)regOld.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDecimal -
                                        (double)regOld.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDecimal;
                    else
                        _impoNetto += (double)regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDecimal -
                                      (double)regOld.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDecimal;
                    // The safety and labour amounts of the group add up here, and
                    // StampaRegistrazione prints them as the (S) and (M) parts.
                    _impoSicurezza += regOld.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDouble;
                    _impoManoOpera += regOld.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDouble;

                    if (regOld.PtrDatiGenRegistrazione.TipoLibro == DefinizioneTipoLibro.N_LISTAFATTURE)
                    {
                        // Only anticipazioni rows raise the register count.
                        nTotFat += 1;
                    }

                    
                    // Any nonzero quantity in a continuing group marks that there is something to
                    // print, which suppresses the warning at the end.
                    if (valQta != 0)
                    {
                        auRibManoOperaInManoOpera = true;
                    }
                }
                else
                {
                    calcolato = true;
                }

                if ( calcolato )
                {
                    // When NoStampaVociQtaZero is set, a group whose quantity adds up to zero is
                    // not printed. It then falls through to the block below, which only resets the
                    // accumulators.
                    if (!OpzioniStampa.NoStampaVociQtaZero || (OpzioniStampa.NoStampaVociQtaZero && valQta != 0))
                    {
                        auRibManoOperaInManoOpera = true;
                        // i is the progressive article number for the row about to be printed. The
                        // surcharge methods may advance it further.
                        i++;
                        // The unit of measure belongs to the group that is closing, looked up by
                        // its class and suddivisioni.
                        uMisura = PtrLavoro.PtrMagazzino.GetUnitaMisura(oldClasseCalco, suddivisione1, suddivisione2);
                        classeApp.Assign(oldClasseCalco, 0, 0);

                        // Anticipazioni print no article heading; only OldClasse is updated.
                        if ( tipolibro == DefinizioneTipoLibro.N_LISTAFATTURE )
                        {
                            OldClasse = classeApp.ClasseCorta;
                        }
                        else
                        {
                            // StampaArticoloEp is expected to add the article heading row that
                            // StampaRegistrazione then fills.
                            StampaArticoloEp(i, null, out descrizioneLocale, classeApp.ClasseCorta, suddivisione1);
                        }

                        // The book's net and safety subtotals are taken before the accumulators
                        // are overwritten further down.
                        _vectTotLibroSicurezza[tipolibro + 1].Netto += _impoNetto;
                        _vectTotLibroSicurezza[tipolibro + 1].Sicurezza += _impoSicurezza;

                        // Prints the closed group using its accumulators and its prices, which
                        // belong to the previous rows and not to the current one.
                        StampaRegistrazione(tipolibro, uMisura, przUnitario, _przNetto, _przSicurezza, valQta, valTotale, _totaleLibro, ref nTotFat, _przManoOpera, _impoManoOpera, _percManoOpera);

                        //Totalizzazione
                        if (tipolibro != regOld.PtrDatiGenRegistrazione.TipoLibro)
                        {
                            // On a book change, the previous book's total is printed next, then
                            // its surcharge if it is labour or anticipazioni, then the new title
                            // and ripartizioni.
                            StampaTotaleLibroLista(tipolibro, _totaleLibro[tipolibro+1]);

                            if( tipolibro == DefinizioneTipoLibro.N_MANOOPERA )
                            {
                                StampaMaggiorazioneManoOpera(ref i, _totaleLibro, oldAuRib);
                            }
                            else if (tipolibro == DefinizioneTipoLibro.N_LISTAFATTURE)
                            {
                                StampaMaggiorazioneFatture(ref i, _totaleLibro, oldAuRib);
                            }

                            // The new book's title takes its type from the current row.
                            StampaTitoloLibroLista(regOld.PtrDatiGenRegistrazione.TipoLibro);

                            // Blank codes differ from any real code, so StampaRipartizioni prints
                            // every ripartizione heading again under the new book title.
                            OldCodiceRipartizione1 = OldCodiceRipartizione2 = OldCodiceRipartizione3 = "        ";

                            StampaRipartizioni(regOld, regOld.PtrDatiGenRegistrazione.TipoLibro);
                        }

                        //Assegnazione di defaults
                        tipolibro = regOld.PtrDatiGenRegistrazione.TipoLibro;
                        oldClasseCalco = regOld.PtrDatiGenRegistrazione.ClasseLunga;
                        suddivisione1 = regOld.PtrDatiGenRegistrazione.Suddivisione1;
                        suddivisione2 = regOld.PtrDatiGenRegistrazione.Suddivisione2;


                        // A row with default data goes in before the ripartizione check, so
                        // headings for a changed ripartizione follow a spacer.
                        VectRecordsStampa.Add(new RigaStampaStimulSoft());
                        AssegnaDatiDefault(VectRecordsStampa.Count - 1);
                        StampaRipartizioni(regOld, regOld.PtrDatiGenRegistrazione.TipoLibro);

                        // The Old codes match the current row after the headings have been
                        // printed, so the next row compares against it.
                        if (PtrLavoro.UtilizzoRipartizioni)
                        {
                            OldCodiceRipartizione1 = regOld.PtrDatiGenRegistrazione.CodiceRipartizione1;
                            OldCodiceRipartizione2 = regOld.PtrDatiGenRegistrazione.CodiceRipartizione2;
                            OldCodiceRipartizione3 = regOld.PtrDatiGenRegistrazione.CodiceRipartizione3;
                        }
                        else
                        {
                            OldCodiceRipartizione1 = OldCodiceRipartizione2 = OldCodiceRipartizione3 = "";
                        }

                        // The prices of the new group come from its first row.
                        przUnitario = regOld.PtrDatiGenRegistrazione.PrezzoVoce;
                        oldAuRib = regOld.PtrDatiGenRegistrazione.AuRibVoce;
                        _przNetto = regOld.PtrDatiGenRegistrazione.PrezzoVoce - regOld.PtrDatiGenRegistrazione.PrezzoSicurezza;
                        _przSicurezza = regOld.PtrDatiGenRegistrazione.PrezzoSicurezza;
                        _przManoOpera = regOld.PtrDatiGenRegistrazione.PrezzoManoOpera;
                        _percManoOpera = regOld.PtrDatiGenRegistrazione.PercentualeManoOpera;

                        // The accumulators restart from the current row, which opens the next
                        // group.
                        valQta = regOld.PtrDatiGenRegistrazione.QuantitaCalcolata;

                        // For anticipazioni the new group's amount leaves out the surcharge, as
                        // the running total does.
                        if (tipolibro == DefinizioneTipoLibro.N_LISTAFATTURE)
                        {
                            valTotale = (double)regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDecimal -
                                (double)regOld.ImportoTotaleVoce.ImportoLordoMaggiorazione.ValoreArrotondatoDecimal;
                        }
                        else if (tipolibro == DefinizioneTipoLibro.N_MANOOPERA)
                        {
                            valTotale = regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
                        }
                        else
                        {
                            valTotale = regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
                        }

                        // The net accumulator restarts with the same rule used while accumulating:
                        // safety always out, labour out only when labour is not split out.
                        if (!auRibManoOperaScorporata)
                            _impoNetto = (double)regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDecimal -
                                         (double)regOld.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDecimal -
                                         (double)regOld.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDecimal;
                        else
                            _impoNetto = (double)regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDecimal -
                                         (double)regOld.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDecimal;
                        _impoSicurezza = regOld.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDouble;
                        _impoManoOpera = regOld.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDouble;

                        // This skips the zero-quantity reset below, which repeats the same reset.
                        continue;
                    }
                }

                // A group that closes with a zero quantity is not printed. The book change and the
                // resets still happen so the next group starts clean.
                if (calcolato & valQta == 0)
                {
                    // Setting the flag here lets the final group, summary and final page still be
                    // produced, and keeps the warning from showing, even though this group prints
                    // nothing.
                    auRibManoOperaInManoOpera = true;

                    uMisura = PtrLavoro.PtrMagazzino.GetUnitaMisura(oldClasseCalco, suddivisione1, suddivisione2);

                    // The book change is handled just as for a printed group, so totals,
                    // surcharges and titles still appear.
                    if (tipolibro != regOld.PtrDatiGenRegistrazione.TipoLibro)
                    {
                        StampaTotaleLibroLista(tipolibro,_totaleLibro[tipolibro+1]);

                        if (tipolibro == DefinizioneTipoLibro.N_MANOOPERA)
                        {
                            StampaMaggiorazioneManoOpera(ref i, _totaleLibro,oldAuRib);
                        }
                        else if (tipolibro == DefinizioneTipoLibro.N_LISTAFATTURE)
                        {
                            StampaMaggiorazioneFatture(ref i, _totaleLibro, oldAuRib);
                        }

                        StampaTitoloLibroLista(regOld.PtrDatiGenRegistrazione.TipoLibro);


                        OldCodiceRipartizione1 = OldCodiceRipartizione2 = OldCodiceRipartizione3 = "        ";
                        StampaRipartizioni(regOld, regOld.PtrDatiGenRegistrazione.TipoLibro);
                    }


                    //Assegnazione di defaults
                    tipolibro = regOld.PtrDatiGenRegistrazione.TipoLibro;
                    oldClasseCalco =regOld.PtrDatiGenRegistrazione.ClasseLunga;
                    suddivisione1 = regOld.PtrDatiGenRegistrazione.Suddivisione1;
                    suddivisione2 = regOld.PtrDatiGenRegistrazione.Suddivisione2;

                    // Ripartizione headings for the current row are checked before the Old codes
                    // are updated to it.
                    StampaRipartizioni(regOld, regOld.PtrDatiGenRegistrazione.TipoLibro);
                    if (PtrLavoro.UtilizzoRipartizioni)
                    {
                        OldCodiceRipartizione1 = regOld.PtrDatiGenRegistrazione.CodiceRipartizione1;
                        OldCodiceRipartizione2 = regOld.PtrDatiGenRegistrazione.CodiceRipartizione2;
                        OldCodiceRipartizione3 = regOld.PtrDatiGenRegistrazione.CodiceRipartizione3;
                    }
                    else
                    {
                        OldCodiceRipartizione1 = OldCodiceRipartizione2 = OldCodiceRipartizione3 = "";
                    }

                    przUnitario = regOld.PtrDatiGenRegistrazione.PrezzoVoce;
                    oldAuRib = regOld.PtrDatiGenRegistrazione.AuRibVoce;
                    _przNetto = regOld.PtrDatiGenRegistrazione.PrezzoVoce - regOld.PtrDatiGenRegistrazione.PrezzoSicurezza;
                    _przSicurezza = regOld.PtrDatiGenRegistrazione.PrezzoSicurezza;


                    // The accumulators restart from the current row, as in the printed branch.
                    valQta = regOld.PtrDatiGenRegistrazione.QuantitaCalcolata;


                    if (tipolibro == DefinizioneTipoLibro.N_LISTAFATTURE)
                    {
                        valTotale = regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble - regOld.ImportoTotaleVoce.ImportoLordoMaggiorazione.ValoreArrotondatoDouble;
                    }
                    else if (tipolibro == DefinizioneTipoLibro.N_MANOOPERA)
                    {
                        valTotale = regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
                    }
                    else
                    {
                        valTotale = regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
                    }

                    if (!auRibManoOperaScorporata)
                        _impoNetto = (double)regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDecimal -
                                     (double)regOld.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDecimal -
                                     (double)regOld.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDecimal;
                    else
                        _impoNetto = (double)regOld.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDecimal -
                                     (double)regOld.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDecimal;
                    _impoSicurezza = regOld.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDouble;
                    _impoManoOpera = regOld.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDouble;
                }
            }

            /*
             * Ultima registrazione
             */
            if ( regScan != null & auRibManoOperaInManoOpera )
            {
                // The headings for the last row's ripartizioni are printed before its article, if
                // its codes differ from the last ones printed.
                StampaRipartizioni(regScan, regScan.PtrDatiGenRegistrazione.TipoLibro);
            }

            // This keeps the progressive article number in step with the rows printed inside the
            // loop.
            i++;

            if ( regScan != null & auRibManoOperaInManoOpera )
            {
                // The final group's class, suddivisioni and prices come from regScan, the last row
                // read. Its quantity and amount come from the accumulators.
                classeApp.Assign(regScan.PtrDatiGenRegistrazione.ClasseLunga, 0, 0 );

                if (tipolibro == DefinizioneTipoLibro.N_LISTAFATTURE)
                {
                    OldClasse = classeApp.ClasseCorta;
                }
                else
                {
                    StampaArticoloEp(i, null, out descrizioneLocale, classeApp.ClasseCorta, regScan.PtrDatiGenRegistrazione.Suddivisione1);
                }


                uMisura = PtrLavoro.PtrMagazzino.GetUnitaMisura(regScan.PtrDatiGenRegistrazione.ClasseLunga, regScan.PtrDatiGenRegistrazione.Suddivisione1, regScan.PtrDatiGenRegistrazione.Suddivisione2);


                // The final group's net and safety amounts go into the book subtotals for the last
                // book type.
                _vectTotLibroSicurezza[regScan.PtrDatiGenRegistrazione.TipoLibro + 1].Netto += _impoNetto;
                _vectTotLibroSicurezza[regScan.PtrDatiGenRegistrazione.TipoLibro + 1].Sicurezza += _impoSicurezza;

                // The final group counts one more anticipazioni register than its accumulated
                // rows.
                if ( regScan.PtrDatiGenRegistrazione.TipoLibro == DefinizioneTipoLibro.N_LISTAFATTURE)
                {
                    nTotFat += 1;
                }

                // The final group is printed with the last row's prices and the accumulated
                // quantity and amount, which also adds it to _totaleLibro.
                StampaRegistrazione(regScan.PtrDatiGenRegistrazione.TipoLibro, uMisura, regScan.PtrDatiGenRegistrazione.PrezzoVoce, regScan.PtrDatiGenRegistrazione.PrezzoVoce - regScan.PtrDatiGenRegistrazione.PrezzoSicurezza, regScan.PtrDatiGenRegistrazione.PrezzoSicurezza, valQta, valTotale, _totaleLibro, ref nTotFat, regScan.PtrDatiGenRegistrazione.PrezzoManoOpera, regScan.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDouble, regScan.PtrDatiGenRegistrazione.PercentualeManoOpera);

                // When neither surcharge percentage is set, or when the last book is not labour or
                // anticipazioni, the book total is flagged as the last row.
                if (ptr.GetMaggUtiliImpresa() != 0 || ptr.GetMaggFatture() != 0)
                {
                    if (tipolibro == DefinizioneTipoLibro.N_MANOOPERA || tipolibro == DefinizioneTipoLibro.N_LISTAFATTURE)
                    {
                        StampaTotaleLibroLista(tipolibro, _totaleLibro[tipolibro+1]);

                    }
                    else
                    {
                        StampaTotaleLibroLista(tipolibro,_totaleLibro[tipolibro+1],true);
                    }


                }
                else
                {
                    StampaTotaleLibroLista(tipolibro, _totaleLibro[tipolibro + 1], true);
                }


                // A labour or anticipazioni last book also gets its surcharge, added after the
                // closing total.
                if (tipolibro == DefinizioneTipoLibro.N_MANOOPERA)
                {
                    StampaMaggiorazioneManoOpera(ref i, _totaleLibro, oldAuRib, true );
                }
                else if (tipolibro == DefinizioneTipoLibro.N_LISTAFATTURE)
                {
                    StampaMaggiorazioneFatture(ref i, _totaleLibro, oldAuRib, true);
                }

                // The summary and the final page are built only when the loop printed something.
                // Their data therefore depends on the totals collected above.
                totaleNettoGenerale = StampaRiepilogo(_totaleLibro, flagMaggiorazioneOpera );
                
                // The stato finale option tells the final page whether to build anything.
                StampaUltimaPagina(PtrLavoro.PtrFileDatiGeneraliLavoro, totaleNettoGenerale, OpzioniStampa.StatoFinale);
            }

            // No group was ever marked printable. Either every row lay past the requested date or
            // every row belonged to a provisional SAL, so the user is warned.
            if (!auRibManoOperaInManoOpera)
            {
                DXMessageBox.Show("Registrazioni con data superiore a quella richiesta, oppure, registrazioni all'interno di un S.A.L. provvisorio !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
            return;

        }

        #endregion Metodi privati

        #region Metodi pubblici

        /// <summary>
        /// Stampa del S.A.L.
        /// </summary>
        /// <returns> True se la stampa ha avuto esito positivo, false altrimenti.</returns>
        public override Boolean Stampa()
        {
            AllocaRecordStampa();
            

            // Rows are either read as they are or first merged by key, depending on SommaQtaSal.
            if (!OpzioniStampa.SommaQtaSal)
            {
                // Without SommaQtaSal the registrations are used just as the register lists them
                // for this SAL.
                PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampareSAL(OpzioniStampa, RecordsStampa);
            }
            else
            {
                AccorpaRegistrazioni();
            }

            
            // With no rows nothing is built, and the method returns false.
            if (RecordsStampa.Rows.Count == 0 )
            {
                // An empty selection ends the print before any cover or summary is built.
                return false;
            }
            

            // The INPS text must be built before any summary row is filled, because
            // AssegnaDatiDefaultRiepilogo copies it into every row.
            DefinizioneDescrizioneInps();

            // The cover page is built before the rows are processed, and it does not depend on
            // them.
            StampaPrimaPaginaSal();

            // The records are processed after the cover. This fills the book rows, the summary and
            // the final page.
            StampaRecordElaborati(RecordsStampa, false);

            
            // The working registrations are released once processed. The cover, summary and
            // final-page lists are fields, so they stay readable through the properties.
            DeAllocaRecordsStampa();
            

            // True means rows were found and processed, even when the warning about dates or
            // provisional SALs was shown.
            return true;
        }

        #endregion Metodi pubblici

    }
}
