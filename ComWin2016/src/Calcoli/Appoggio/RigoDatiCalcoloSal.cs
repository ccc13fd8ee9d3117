/*
 * Holds one row of the SAL calculation: a book description and two amounts. The constructor starts
 * the description empty and both amounts at zero. MakeZeroImporti resets only the amounts, so a
 * row keeps its description when its amounts are cleared.
 */
namespace ComWin2016.Calcoli.Appoggio
{
    /// <summary>
    /// Contenitore di dati per la compilazione del calcolo del SAL 
    /// </summary>
    internal class RigoDatiCalcoloSal
    {
        #region Property
        private string  _dLibro;
        private double  _iLordo;
        private double  _i2;

        //------code------
        public string DescrizioneLibro
        {
            get { return _dLibro;  }
            set { _dLibro = value; }
        }

        public double ImportoLordo
        {
            get { return _iLordo;  }
            set { _iLordo = value; }
        }

        public double Importo2
        {
            get { return _i2;  }
            set { _i2 = value; }
        }
        #endregion

        #region Constructor
        public RigoDatiCalcoloSal()
        {
            Init();
        }
        //-------------------
        private void Init()
        {
            DescrizioneLibro    =  "";
            ImportoLordo        =  0;
            Importo2            =  0;
        }
        #endregion

        #region Metodi
        /// <summary>
        /// Leaves DescrizioneLibro unchanged, unlike Init, which also empties it.
        /// </summary>
        public void MakeZeroImporti()
        {
            ImportoLordo        =  0;
            Importo2            =  0;
        }
        #endregion
    }
}
