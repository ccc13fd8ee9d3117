/*
 * Holds two double amounts, net and safety, for a book total. The constructor zeroes both, so a
 * new instance starts from zero for each amount.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using ElreDex.Date;
using ElreDex.Arrotondamenti;
using ComWin2016.Calcoli;
using System.Diagnostics.CodeAnalysis;

namespace ComWin2016.Calcoli.Appoggio
{
    #region Classe TotaleLibroSicurezza
    class TotaleLibroSicurezza
    {
        private double _iNetto;
        public double Netto
        {
            get { return _iNetto; }
            set { _iNetto = value; }
        }
        private double _iSicu;
        public double Sicurezza
        {
            get { return _iSicu; }
            set { _iSicu = value; }
        }

        public TotaleLibroSicurezza()
        {
            Init();
        }
        private void Init()
        {
            Netto = 0;
            Sicurezza = 0;
        }
    }
    #endregion
}
