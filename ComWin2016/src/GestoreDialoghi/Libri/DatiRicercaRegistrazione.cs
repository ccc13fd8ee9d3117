/*
 * Holds the filter values for searching book entries: book type and number, a date, three
 * allocation codes, an article class, a subdivision and a price column. The constructor resets the
 * fields and then allocates the date and class objects. IsUsingNot tells whether any filter other
 * than book type and price column is set.
 */
namespace ComWin2016.GestoreDialoghi.Libri
{
    using ElreDex;
    using ElreDex.Date;

    public class DatiRicercaRegistrazione
    {
        private int _tLibro;
        private int _nLibro;
        private TsCsDate _dt;
        private string _cRipa1;
        private string _cRipa2;
        private string _cRipa3;
        private Calcoli.ElencoPrezzi.ClasseArticolo _cls;
        private int _nSudd;
        private int _cPrz;

        public int TipoLibro
        {
            get { return _tLibro; }
            set { _tLibro = value; }
        }

        public int NumeroLibro
        {
            get { return _nLibro; }
            set { _nLibro = value; }
        }

        public TsCsDate Data
        {
            get { return _dt; }
            // The setter copies into the existing date object through Set instead of replacing the
            // reference, so _dt must already be allocated.
            set { _dt.Set(value); }
        }

        public string CodiceRipartiz1
        {
            get { return _cRipa1; }
            set { _cRipa1 = value; }
        }
        public string CodiceRipartiz2
        {
            get { return _cRipa2; }
            set { _cRipa2 = value; }
        }
        public string CodiceRipartiz3
        {
            get { return _cRipa3; }
            set { _cRipa3 = value; }
        }

        internal Calcoli.ElencoPrezzi.ClasseArticolo Classe
        {
            get { return _cls; }
        }

        public int Suddivisione
        {
            get { return _nSudd; }
            set { _nSudd = value; }
        }

        public int ColonnaPrezzi
        {
            // A stored 0 means unset and is reported as column 1; any other value, negatives
            // included, is returned as stored.
            get 
            {
                if (_cPrz == 0)
                    return 1;
                return _cPrz;  
            }
            set { _cPrz = value; }
        }

        public DatiRicercaRegistrazione()
        {
            // Init must run before Alloca: Init nulls _dt and _cls, so the reverse order would
            // leave both null. Init writes _dt directly because the Data setter would call Set on
            // a null object.
            Init();

            Alloca();
        }

        private void Init()
        {
            TipoLibro = -1;
            NumeroLibro = 0;
            _dt = null;
            CodiceRipartiz1 = "";
            CodiceRipartiz2 = "";
            CodiceRipartiz3 = "";
            _cls = null;
            Suddivisione = 0;
            ColonnaPrezzi = 0;
        }

        private void Alloca()
        {
            _dt = new TsCsDate();

            _cls = new Calcoli.ElencoPrezzi.ClasseArticolo();
        }

        /// <summary>
        /// Returns true once the book number, subdivision, date or any code or class string is set;
        /// TipoLibro and ColonnaPrezzi are never checked.
        /// </summary>
        public bool IsUsingNot()
        {
            if (NumeroLibro != 0 ||
                Data.IsEmpty() == false ||
                string.IsNullOrEmpty(CodiceRipartiz1) == false ||
                string.IsNullOrEmpty(CodiceRipartiz2) == false ||
                string.IsNullOrEmpty(CodiceRipartiz3) == false ||
                string.IsNullOrEmpty(Classe.ClasseLunga) == false ||
                Suddivisione != 0)
                return true;

            return false;
        }
    }
}
