/*
 * Holds one exchange rate in memory: the two nation codes, the rate as a double and the update
 * date. The constructor resets it through Init, so a new record starts with empty codes, a zero
 * rate and a fresh TsCsDate.
 */
using ElreDex.Date;

namespace ComWin2016.Files.ABase
{
    /// <summary>
    /// Exchange rate between two currencies (table CambioValute); an empty date is written as NULL.
    /// </summary>
    class DatiFileCambioValute
    {
        private string _codiceNazione1;
        private string _codiceNazione2;
        private double _cambio;
        private TsCsDate _dataAggiornamento;
        public string CodiceNazione1
        {
            get { return _codiceNazione1; }
            set { _codiceNazione1 = value; }
        }
        public string CodiceNazione2
        {
            get { return _codiceNazione2; }
            set { _codiceNazione2 = value; }
        }
        public double Cambio
        {
            get { return _cambio; }
            set { _cambio = value; }
        }
        /// <summary>
        /// DataAggiornamento has no setter, so callers change the date through the TsCsDate
        /// instance it returns instead of replacing it.
        /// </summary>
        public TsCsDate DataAggiornamento
        {
            get { return _dataAggiornamento; }
        }
        public DatiFileCambioValute()
        {
            Init();
        }
        private void Init()
        {
            CodiceNazione1 = "";
            CodiceNazione2 = "";
            Cambio = 0;
            _dataAggiornamento = new TsCsDate();
        }
    }
}
