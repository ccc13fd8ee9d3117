/*
 * Holds one precomputed formula in memory: code, description, three partial formula strings and
 * the final formula. The reset is the public MakeZero, which the constructor calls and which can
 * be called again to clear an instance for reuse, setting every field back to an empty string.
 */
namespace ComWin2016.Files.ABase
{
    /// <summary>
    /// Precomputed formula (table FormulaPrecalcolata1): three partial formulas and the final one;
    /// its variables are in DatiFileFormulePrecalcolate02.
    /// </summary>
    class DatiFileFormulePrecalcolate01
    {
        private string _codice;
        private string _descrizione;
        private string _formulaPrecalcolata1;
        private string _formulaPrecalcolata2;
        private string _formulaPrecalcolata3;
        private string _formula;
        public string Codice
        {
            get { return _codice; }
            set { _codice = value; }
        }
        public string Descrizione
        {
            get { return _descrizione; }
            set { _descrizione = value; }
        }
        public string FormulaPrecalcolata1
        {
            get { return _formulaPrecalcolata1; }
            set { _formulaPrecalcolata1 = value; }
        }
        public string FormulaPrecalcolata2
        {
            get { return _formulaPrecalcolata2; }
            set { _formulaPrecalcolata2 = value; }
        }
        public string FormulaPrecalcolata3
        {
            get { return _formulaPrecalcolata3; }
            set { _formulaPrecalcolata3 = value; }
        }
        public string Formula
        {
            get { return _formula; }
            set { _formula = value; }
        }
        public DatiFileFormulePrecalcolate01()
        {
            MakeZero();
        }
        /// <summary>
        /// Clears all six strings to "" rather than null, so code reading a reset record can
        /// compare or join them without null checks.
        /// </summary>
        public void MakeZero()
        {
            Codice = "";
            Descrizione = "";
            FormulaPrecalcolata1 = "";
            FormulaPrecalcolata2 = "";
            FormulaPrecalcolata3 = "";
            Formula = "";
        }
    }
}
