/*
 * Carries a code, a description and an amount for one line of totals. The constructor sets both
 * strings to empty and the amount to zero, so a new row can be read without null checks before it
 * is filled.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using ElreDex.Date;
using ElreDex.Arrotondamenti;
using ComWin2016.Calcoli;
using System.Diagnostics.CodeAnalysis;



namespace ComWin2016.Calcoli.Appoggio
{
    #region Classe RigoImportiTotaliSomme
    class RigoImportiTotaliSomme
    {
        private string _codice;
        private string _descrizione;
        private double _importo;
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
        public double Importo
        {
            get { return _importo; }
            set { _importo = value; }
        }

        public RigoImportiTotaliSomme()
        {
            Init();
        }
        private void Init()
        {
            Codice = "";
            Descrizione = "";
            Importo = 0;
        }
    }
    #endregion
}
