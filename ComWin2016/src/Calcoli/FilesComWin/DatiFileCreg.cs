/*
 * Holds one measurement registration in memory: classification, supplier, prices, quantity, book,
 * page and registration numbers, progress number, VAT and split codes, and two dates. The
 * constructor allocates the two date objects and an 11-slot list of split codes, then Init fills
 * the defaults, and MakeZero simply repeats Init. After allocation the dates are never replaced:
 * their setters and Assign copy into the owned instances through Set, so a date returned by a
 * getter stays tied to this record. IsEmpty judges the whole record only by its registration
 * number, which Init leaves at 0.
 */
using System;
using System.Collections.Generic;
using ElreDex.Date;

namespace ComWin2016.Calcoli.FilesComWin
{
    class DatiFileCreg
    {    
        private int _tLibro; //tipo libro (-1 -> libro; -2 -> variante)
        private string _clsLunga, _clsCorta; //Classe Lunga e Corta del prezziario
        private int _sudd1, _sudd2; //Subdivisioni
        private string _codForn; //Codice del fornitore
        /// <summary>
        /// Allocated once in Alloca and afterwards changed only through Set or MakeZero, never
        /// reassigned.
        /// </summary>
        private TsCsDate _dtMisura; //Data Misura
        private double _przVoce; //Prezzo Voce di misura
        private string _sch; //Schema misura
        private double _qtaCalcolata; //Quantita calcolata dallo schema per la misura
        private double _przSicurezza; //Prezzo Sicurezza del prezziario
        private double _percManoOpera; //Percentuale Mano d'Opera del prezziario       
        private double _przManoOpera; //Prezzo Mano d'opera del prezziario
        private int _nReg; //Numero di registrazione
        private int _nLibro; //Numero del libro
        private int _nPagina; //Numero della pagina
        private TsCsDate _dtRegistro; //Data Registro
        private int _nSal; //Numero di avanzamento
        private bool _salProv; //Salvato il registro del consolidato (s/n)
        private string _codIva; //Codice Iva della voce da prezziario
        /// <summary>
        /// Alloca creates this with 11 empty strings (indices 0 to 10). The CodiceRipartizione1..3
        /// properties index into it directly, so the list must exist before any of them is used.
        /// </summary>
        private List<string> _codRipa; //CodiceRipartizione della voce da prezziario
        private bool _vCongelata; //Voce non riajudicabile
        private double _auRibVoce; //Aumento del ribasso
        private double _maggOperai;  //Maggiorazione personale rapporto diretto
        private double _maggFatture; //Maggiorazione personale rapporto indiretto
        private string _chAccesso; //Chiave per l'accesso alla registrazione
                    
        #region  METODI SET E GET
        //-------------------------------
        public int TipoLibro
        {
            get { return _tLibro; }
            set { _tLibro = value; }
        }
        //-------------------------------
        public string ClasseLunga
        {
            get { return _clsLunga; }
            set { _clsLunga = value; }
        }
        //-------------------------------
        public string ClasseCorta
        {
            get { return _clsCorta; }
            set { _clsCorta = value; }
        }
        //-------------------------------
        public int Suddivisione1
        {
            get { return _sudd1; }
            set { _sudd1 = value; }
        }
        //-------------------------------
        public int Suddivisione2
        {
            get { return _sudd2; }
            set { _sudd2 = value; }
        }
        //-------------------------------
        public string CodiceFornitore
        {
            get { return _codForn; }
            set { _codForn = value; }
        }
        //-------------------------------
        public TsCsDate DataMisura
        {
            get { return _dtMisura; }
            // Passes the value to Set on the object allocated in Alloca rather than replacing the
            // field, so the field keeps pointing at that same object.
            set {  _dtMisura.Set(value); }
        }
        //-------------------------------
        public double PrezzoVoce
        {
            get { return _przVoce; }
            set { _przVoce = value; }
        }
        //-------------------------------
        public string Schema
        {
            get { return _sch; }
            set { _sch = value; }
        }
        //-------------------------------
        public double QuantitaCalcolata
        {
            get { return _qtaCalcolata; }
            set { _qtaCalcolata = value; }
        }
        //-------------------------------
        public double PrezzoSicurezza
        {
            get { return _przSicurezza; }
            set { _przSicurezza = value; }
        }
        //-------------------------------
        public double PercentualeManoOpera
        {
            get { return _percManoOpera; }
            set { _percManoOpera = value; }
        }
        //-------------------------------
        public double PrezzoManoOpera
        {
            get { return _przManoOpera; }
            set { _przManoOpera = value; } 
        }
        //-------------------------------
        public int NumeroRegistrazione
        {
            get { return _nReg; }
            set { _nReg = value; }
        }
        //-------------------------------
        public int NumeroLibro
        {
            get { return _nLibro; }
            set { _nLibro = value; }
        }
        //-------------------------------
        public int NumeroPagina
        {
            get { return _nPagina; }
            set { _nPagina = value; }
        }
        //-------------------------------
        public TsCsDate DataRegistro
        {
            get { return _dtRegistro; }
            set { _dtRegistro.Set(value); }
        }
        //-------------------------------
        public int NumeroSal
        {
            get { return _nSal; }
            set { _nSal = value; }
        }
        //-------------------------------
        public bool SalProvvisorio
        {
            get { return _salProv; }
            set { _salProv = value; }
        }
        //-------------------------------
        public string CodiceIva
        {
            get { return _codIva; }
            set { _codIva = value; }
        }
        //-------------------------------
        public List<string> CodiceRipartizione
        {
            // Returns the list itself, not a copy. Changes made through it alter this record, and
            // Assign reads the source record's list this way.
            get { return _codRipa; }
        }
        //-------------------------------
        public string CodiceRipartizione1
        {
            // Index 1, not 0, is the first named code. Slot 0 and slots 4 to 10 have no named
            // property and are reached only through CodiceRipartizione.
            get { return _codRipa[1]; }
            set { _codRipa[1] = value; }
        }
        //-------------------------------
        public string CodiceRipartizione2
        {
            get { return _codRipa[2]; }
            set { _codRipa[2] = value; }
        }
        //-------------------------------
        public string CodiceRipartizione3
        {
            get { return _codRipa[3]; }
            set { _codRipa[3] = value; }
        }
        //-------------------------------
        public bool VoceCongelata
        {
            get { return _vCongelata; }
            set { _vCongelata = value; }
        }
        //-------------------------------
        public double AuRibVoce
        {
            get { return _auRibVoce; }
            set { _auRibVoce = value; }
        }
        //-------------------------------
        public double MaggiorazioneOperai
        {
            get { return _maggOperai; }
            set { _maggOperai = value; }
        }
        //-------------------------------
        public double MaggiorazioneFatture
        {
            get { return _maggFatture; }
            set { _maggFatture = value; }
        }
        //-------------------------------
        public string ChiaveAccesso
        {
            get { return _chAccesso; }
            set { _chAccesso = value; }
        }
        #endregion
        //-------------------------------
        public DatiFileCreg()
        {
            _dtMisura = null;
            _dtRegistro = null;
            // Alloca has to run before Init, because Init writes into the split-code list and
            // calls MakeZero on both dates, so all three must already exist.
            Alloca();
            Init();
        }
        //-------------------------------
        public void Init()
        {
            // Per the field's note, -1 marks a book entry, so a fresh record is a book rather than
            // a variant.
            TipoLibro = -1;
            ClasseLunga = "";
            ClasseCorta = "";
            Suddivisione1 = 0;
            Suddivisione2 = 0;
            CodiceFornitore = "";            
            PrezzoVoce = 0.0;
            Schema = "";
            QuantitaCalcolata = 0.0;
            PrezzoSicurezza = 0.0;
            PercentualeManoOpera = 0.0;            
            PrezzoManoOpera = 0.0;                    
            // Leaving the registration number at 0 is what makes IsEmpty report true after Init or
            // MakeZero.
            NumeroRegistrazione = 0;
            NumeroLibro = 0;
            NumeroPagina = 0;                        
            NumeroSal = 0;
            SalProvvisorio = false;
            CodiceIva = "";            
            // Only slots 1 to 3 are cleared here. Any other slot keeps whatever value it already
            // had, so after Assign or direct list edits MakeZero does not blank the whole list.
            CodiceRipartizione1 = "";
            CodiceRipartizione2 = "";
            CodiceRipartizione3 = "";
            VoceCongelata = false;
            AuRibVoce = 0.0;
            MaggiorazioneOperai = 0.0;
            MaggiorazioneFatture = 0.0;
            ChiaveAccesso = "";
            // Resets the owned dates in place instead of reallocating them.
            if (!_dtMisura.Equals(null)) _dtMisura.MakeZero();
            if (!_dtRegistro.Equals(null)) _dtRegistro.MakeZero();
        }
        //-------------------------------
        private void Alloca()
        {
            _dtMisura = new TsCsDate();
            _dtRegistro = new TsCsDate();
            _codRipa = new List<string>();
            // i runs from 0 through 10 inclusive, giving 11 entries. Assign copies by this count,
            // so the source record's list must be at least as long.
            for (int i = 0; i <= 10; i++) _codRipa.Add("");
        }
        //-------------------------------
        //azzera tutti i membri
        public void MakeZero()
        {
            // Does nothing beyond Init, so it clears the same fields and leaves the same
            // split-code slots untouched.
            Init();
        }
        //-------------------------------
        //controlla se la struttura è vuota
        //-------------------------------
        public bool IsEmpty()
        {
            // Only the registration number counts. A record with prices or codes but
            // NumeroRegistrazione 0 is still empty, and one with any non-zero number, negative
            // included, is not.
            if (NumeroRegistrazione == 0) return true;
            else return false;
        }
        //-------------------------------
        //assegna una registrazione alla registrazione corrente
        public void Assign(DatiFileCreg ptr)
        {
            // ptr must not be null. Scalar and string fields take the source values directly
            // through the properties.
            TipoLibro = ptr.TipoLibro;
            ClasseLunga = ptr.ClasseLunga;
            ClasseCorta = ptr.ClasseCorta;
            Suddivisione1 = ptr.Suddivisione1;
            Suddivisione2 = ptr.Suddivisione2;
            CodiceFornitore = ptr.CodiceFornitore;            
            PrezzoVoce = ptr.PrezzoVoce;
            Schema = ptr.Schema;
            QuantitaCalcolata = ptr.QuantitaCalcolata;
            PrezzoSicurezza = ptr.PrezzoSicurezza;
            PercentualeManoOpera = ptr.PercentualeManoOpera;            
            PrezzoManoOpera = ptr.PrezzoManoOpera;                    
            NumeroRegistrazione = ptr.NumeroRegistrazione;
            NumeroLibro = ptr.NumeroLibro;
            NumeroPagina = ptr.NumeroPagina;                        
            NumeroSal = ptr.NumeroSal;
            SalProvvisorio = ptr.SalProvvisorio;
            CodiceIva = ptr.CodiceIva;            
            // The loop runs over this record's list length, which is 11 after Alloca, and copies
            // every slot, including 0 and 4 to 10, unlike Init, which touches only 1 to 3. The
            // source list must be at least as long or indexing throws.
            for (int i = 0; i < CodiceRipartizione.Count; i++) CodiceRipartizione[i] = ptr.CodiceRipartizione[i];
            VoceCongelata = ptr.VoceCongelata;
            AuRibVoce = ptr.AuRibVoce;
            MaggiorazioneOperai = ptr.MaggiorazioneOperai;
            MaggiorazioneFatture = ptr.MaggiorazioneFatture;
            ChiaveAccesso = ptr.ChiaveAccesso;
            // An empty source date is not copied; the destination date is zeroed instead.
            if (!ptr._dtMisura.IsEmpty()) _dtMisura.Set(ptr._dtMisura); else _dtMisura.MakeZero();
            if (!ptr._dtRegistro.IsEmpty()) _dtRegistro.Set(ptr._dtRegistro); else _dtRegistro.MakeZero();
        }
        
    }
}
