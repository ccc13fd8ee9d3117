using C1.Win.C1FlexGrid;
using DevExpress.Xpf.Grid;
using System.Windows;
using ElreDex.Messaggi;
using ElreDex.Date;
using ElreDex.Op;
using ElreDex.Varie;
using ElreDex.Lingua;
using ElreDex.GenericheClassi;
using ElreDex.Arrotondamenti;
using ComWin2016.DefinizioniGen;
using ComWin2016.DefinizioniGeneraliDB;
using ComWin2016.Calcoli;
using ComWin2016.DocumentiDiTesto;
using DevExpress.XtraPrinting;
using System.Diagnostics.CodeAnalysis;
using ElreDex.LetturaSQL;

namespace ComWin2016.Calcoli.Appoggio
{
    #region Classe TotaleLibroSicurezza
    /// <summary>
    /// Book totals split into a net amount and a safety amount. Both start at 0 and are set
    /// directly, and nothing here keeps them consistent with each other.
    /// </summary>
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
