/*
 * Holds one currency in memory; Init, run by the constructor, leaves the code, nation and display
 * symbol empty and the decimals at zero.
 */
namespace ComWin2016.Files.ABase
{
    /// <summary>
    /// Currency (table ArchivioValute): code, nation, symbol shown in prints and decimals.
    /// </summary>
    class DatiFileValute
    {
        private string _codice;
        private string _nazione;
        private string _siglaDisplay;
        private int _decimali;
        public string Codice
        {
            get { return _codice; }
            set { _codice = value; }
        }
        public string Nazione
        {
            get { return _nazione; }
            set { _nazione = value; }
        }
        public string SiglaDisplay
        {
            get { return _siglaDisplay; }
            set { _siglaDisplay = value; }
        }
        /// <summary>
        /// The number of decimals is stored as given; nothing here limits its range, so a negative
        /// value is kept unchanged.
        /// </summary>
        public int Decimali
        {
            get { return _decimali; }
            set { _decimali = value; }
        }
        public DatiFileValute()
        {
            Init();
        }
        private void Init()
        {
            Codice = "";
            Nazione = "";
            SiglaDisplay = "";
            Decimali = 0;
        }
    }
}
