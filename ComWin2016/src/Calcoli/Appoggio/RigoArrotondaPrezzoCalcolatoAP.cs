/*
 * Holds one row pairing an upper bound with a code string. The constructor sets the bound to zero
 * and the code to an empty string, so a new row never exposes a null code.
 */
using System.Diagnostics.CodeAnalysis;

namespace ComWin2016.Calcoli.Appoggio
{
    #region Classe RigoArrotondaPrezzoCalcolatoAP
    class RigoArrotondaPrezzoCalcolatoAP
    {
        private double _finoA;
        private string _codArrot;

        public double FinoA
        {
            get { return _finoA; }
            set { _finoA = value; }
        }
        public string CodiceTabArrotonda
        {
            get { return _codArrot; }
            set { _codArrot = value; }
        }
        public RigoArrotondaPrezzoCalcolatoAP()
        {
            Init();
        }
        private void Init()
        {
            FinoA = 0;
            CodiceTabArrotonda = "";
        }
    }
    #endregion
}
