using System;
using System.Globalization;

namespace ElreDex.Stringhe
{
    /// <summary>
    /// Conversione dei numeri in testo per stampe e moduli: virgola decimale e punto delle
    /// migliaia, allineato a destra su una larghezza fissa.
    /// </summary>
    public class NumToString
    {
        private static readonly CultureInfo _culturaItaliana = new CultureInfo("it-IT");

        /// <summary>
        /// Valore con nDecimali cifre decimali, col punto delle migliaia se migliaia, allineato a
        /// destra su nCaratteri: Numtrip(1234.5, 12, 2, true) dà "    1.234,50".
        /// </summary>
        public string Numtrip(double valore, int nCaratteri, int nDecimali, bool migliaia)
        {
            return valore.ToString((migliaia ? "N" : "F") + nDecimali, _culturaItaliana).PadLeft(nCaratteri);
        }

        /// <summary>
        /// Valore nel formato dato ("####.##"), allineato a destra su nCaratteri.
        /// </summary>
        public string NumeroToStringa(int nCaratteri, double valore, string formato)
        {
            return NumeroToStringa(nCaratteri, valore, formato, false);
        }

        /// <summary>
        /// Come sopra; con migliaia le cifre intere sono raggruppate col punto:
        /// NumeroToStringa(20, 1234.5, "#############.##", true) dà "1.234,5" su 20 caratteri.
        /// </summary>
        public string NumeroToStringa(int nCaratteri, double valore, string formato, bool migliaia)
        {
            return valore.ToString(migliaia ? "#," + formato : formato, _culturaItaliana).PadLeft(nCaratteri);
        }
    }
}
