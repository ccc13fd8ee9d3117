/*
 * Holds a font's name, size and bold and italic flags, which the constructor resets and callers
 * then set freely through the properties.
 */
namespace ComWin2016.Calcoli.Stampe.Virtuale {
    internal class FontPerStampe {
        #region Parametri di classe

        string _nFont;
        int _dim;
        bool _gra;
        bool _cors;
        
        public string NomeFont {
            get { return _nFont; }
            set { _nFont = value; }
        }

        /// <summary>
        /// Accepts any int, including zero or negative values, because no range is checked here.
        /// </summary>
        public int Dimensione {
            get { return _dim; }
            set { _dim = value; }
        }

        public bool Grassetto {
            get { return _gra; }
            set { _gra = value; }
        }

        public bool Corsivo {
            get { return _cors; }
            set { _cors = value; }
        }

        #endregion

        #region Costruttori

        public FontPerStampe() {
            Init();
        }
        #endregion

        #region Metodi

        /// <summary>
        /// Sets an empty name, size zero and both flags off.
        /// </summary>
        void Init() {
            NomeFont = "";
            Dimensione = 0;
            Grassetto = false;
            Corsivo = false;
        }
        #endregion
    }
}
