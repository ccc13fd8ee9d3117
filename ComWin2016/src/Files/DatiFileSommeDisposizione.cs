/*
 * Holds one row of the sums at disposal in memory: its code, row number, field code, description,
 * formula text and three double amounts. The constructor resets every field through Init. IsEquals
 * compares two rows field by field and is true only when all eight fields match.
 */
namespace ComWin2016.Files
{
    namespace ABase
    {
        /// <summary>
        /// Row of the sums at disposal: the archive (SommeDisposizione01 holds only code and
        /// description) and the job's rows (SommeDisposizione02 and its Rcl and computo tables),
        /// where NProgressivo numbers the rows from 1 and Formula refers to them as Rn.
        /// </summary>
        class DatiFileSommeDisposizione
        {
            private string _codice;
            /// <summary>
            /// Init leaves 0 here, below the first row number 1, until the row is given its number.
            /// </summary>
            private int _nProgressivo;
            private string _codiceCampo;
            private string _descrizione;
            private string _formula;
            private double _importo1;
            private double _importo2;
            private double _importo3;
            public string Codice
            {
                get { return _codice; }
                set { _codice = value; }
            }
            public int NProgressivo
            {
                get { return _nProgressivo; }
                set { _nProgressivo = value; }
            }
            public string CodiceCampo
            {
                get { return _codiceCampo; }
                set { _codiceCampo = value; }
            }
            public string Descrizione
            {
                get { return _descrizione; }
                set { _descrizione = value; }
            }
            public string Formula
            {
                get { return _formula; }
                set { _formula = value; }
            }
            public double Importo1
            {
                get { return _importo1; }
                set { _importo1 = value; }
            }
            public double Importo2
            {
                get { return _importo2; }
                set { _importo2 = value; }
            }
            public double Importo3
            {
                get { return _importo3; }
                set { _importo3 = value; }
            }
            public DatiFileSommeDisposizione()
            {
                Init();
            }
            private void Init()
            {
                Codice = "";
                NProgressivo = 0;
                CodiceCampo = "";
                Descrizione = "";
                Formula = "";
                Importo1 = 0;
                Importo2 = 0;
                Importo3 = 0;
            }
            /// <summary>
            /// Strings are compared with string.Compare, which is culture-aware and case-sensitive,
            /// so "r1" and "R1" differ; amounts are compared with ==, so 0.1 + 0.2 does not equal
            /// 0.3, and a NaN amount makes a row unequal even to itself. ptr must not be null,
            /// since its members are read directly.
            /// </summary>
            public bool IsEquals(DatiFileSommeDisposizione ptr)
            {
                return string.Compare(Codice, ptr.Codice) == 0 && NProgressivo == ptr.NProgressivo &&
                    string.Compare(CodiceCampo, ptr.CodiceCampo) == 0 && string.Compare(Descrizione, ptr.Descrizione) == 0 &&
                    string.Compare(Formula, ptr.Formula) == 0 && Importo1 == ptr.Importo1 && Importo2 == ptr.Importo2 &&
                    Importo3 == ptr.Importo3;
            }
        }
    }   //  End namespace
}       //  End namespace
