/*
 * Holds a rounding table for one code as four parallel lists: at index i, ValoreIniziale[i] and
 * ValoreFinale[i] bound a value range, and Arrotondamento[i] and TipoArrotondamento[i] give the
 * amount and type that apply in it. The constructor resets the fields and then allocates empty
 * lists, so the lists are not null unless a setter replaces them. GetTipoArrotondamento and
 * GetArrotondamento scan the ranges in order and take the first one whose inclusive bounds contain
 * the value. Callers must keep the four lists the same length, because both lookups read the other
 * lists at positions counted over ValoreIniziale.
 */
using System.Collections.Generic;

namespace ComWin2016.Files.ABase
{
    class DatiFileArrotonda02
    {
        private string _codice;
        private int _progressivo;
        private List<double> _valoreIniziale;
        private List<double> _valoreFinale;
        private List<double> _arrotondamento;
        private List<string> _tipoArrotondamento;
        public string Codice
        {
            get { return _codice; }
            set { _codice = value; }
        }
        public int Progressivo
        {
            get { return _progressivo; }
            set { _progressivo = value; }
        }
        public List<double> ValoreIniziale
        {
            get { return _valoreIniziale; }
            set { _valoreIniziale = value; }
        }
        public List<double> ValoreFinale
        {
            get { return _valoreFinale; }
            set { _valoreFinale = value; }
        }
        public List<double> Arrotondamento
        {
            get { return _arrotondamento; }
            set { _arrotondamento = value; }
        }
        public List<string> TipoArrotondamento
        {
            get { return _tipoArrotondamento; }
            set { _tipoArrotondamento = value; }
        }
        /// <summary>
        /// Init first sets every list to null, and Alloca then gives each one a new empty list.
        /// </summary>
        public DatiFileArrotonda02()
        {
            Init();
            Alloca();
        }
        private void Init()
        {
            Codice = null;
            Progressivo = 0;
            ValoreIniziale = null;
            ValoreFinale = null;
            Arrotondamento = null;
            TipoArrotondamento = null;
        }
        private void Alloca()
        {
            ValoreIniziale = new List<double>();
            ValoreFinale = new List<double>();
            Arrotondamento = new List<double>();
            TipoArrotondamento = new List<string>();
        }
        /// <summary>
        /// Clears the data but leaves Codice as it was, and keeps the same list objects.
        /// </summary>
        internal void MakeZero()
        {
            Progressivo = 0;
            ValoreIniziale.Clear();
            ValoreFinale.Clear();
            Arrotondamento.Clear();
            TipoArrotondamento.Clear();
        }
        /// <summary>
        /// Copies element by element into this object's own lists, so later changes to the lists of
        /// s do not show up here.
        /// </summary>
        internal void Assign(DatiFileArrotonda02 s)
        {
            Codice = s.Codice;
            Progressivo = s.Progressivo;
            ValoreIniziale.Clear();
            foreach (var v in s.ValoreIniziale)
            {
                ValoreIniziale.Add(v);
            }
            ValoreFinale.Clear();
            foreach (var v in s.ValoreFinale)
            {
                ValoreFinale.Add(v);
            }
            Arrotondamento.Clear();
            foreach (var v in s.Arrotondamento)
            {
                Arrotondamento.Add(v);
            }
            TipoArrotondamento.Clear();
            foreach (var v in s.TipoArrotondamento)
            {
                TipoArrotondamento.Add(v);
            }
        }
        /// <summary>
        /// Both bounds are inclusive, and with overlapping ranges the earlier index wins. Example:
        /// with ranges [0,10] typed "A" and [10,20] typed "B", the value 10 gives "A". A value with
        /// no matching range, or a match whose type is null or empty, falls back to "M".
        /// </summary>
        internal string GetTipoArrotondamento(double v)
        {
            string s = "";
            for (int i = 0; i < ValoreIniziale.Count; i++)
            {
                if (v >= ValoreIniziale[i] && v <= ValoreFinale[i])
                {
                    s = TipoArrotondamento[i];
                    break;
                }
            }
            if (string.IsNullOrEmpty(s))
            {
                s = "M";
            }
            return s;
        }
        /// <summary>
        /// Uses the same range scan as GetTipoArrotondamento. A matching row whose amount is 0
        /// cannot be told apart from no match, and both return -1.
        /// </summary>
        internal double GetArrotondamento(double v)
        {
            double s = 0;
            for (int i = 0; i < ValoreIniziale.Count; i++)
            {
                if (v >= ValoreIniziale[i] && v <= ValoreFinale[i])
                {
                    s = Arrotondamento[i];
                    break;
                }
            }
            if (s == 0)
            {
                s = -1;
            }
            return s;
        }
    }
}
