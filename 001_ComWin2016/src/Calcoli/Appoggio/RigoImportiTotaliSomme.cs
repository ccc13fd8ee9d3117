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
    #region Classe RigoImportiTotaliSomme
    /// <summary>
    /// Named amount in a totals list: a code, its description and the sum. A new row has empty
    /// strings and a zero amount, so it adds nothing when summed.
    /// </summary>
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
