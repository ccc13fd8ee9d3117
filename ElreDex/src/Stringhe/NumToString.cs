using System;
using System.Globalization;

namespace ElreDex.Stringhe
{
    /// <summary>
    /// Conversione dei numeri in testo per stampe, moduli e record dei file, allineato a destra
    /// su una larghezza fissa.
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
        /// Valore nel formato dato, come nel buffer di nCaratteri della versione C: ogni # è una
        /// cifra, quelli dopo il punto i decimali; una F iniziale riempie di zeri invece che di
        /// spazi, una P non occupa posto. "####.##" dà "  12,50", "F####" dà "0071".
        /// </summary>
        public string NumeroToStringa(int nCaratteri, double valore, string formato)
        {
            return NumeroToStringa(nCaratteri, valore, formato, false);
        }

        /// <summary>
        /// Come sopra; con puntoDecimale il testo va nei record dei file, che lo rileggono
        /// sostituendo il punto con la virgola: "P###########.###" dà "    1234567.500".
        /// </summary>
        public string NumeroToStringa(int nCaratteri, double valore, string formato, bool puntoDecimale)
        {
            bool zeri = formato.StartsWith("F"), prefisso = zeri || formato.StartsWith("P");
            int punto = formato.IndexOf('.');
            int decimali = punto < 0 ? 0 : formato.Length - punto - 1;
            return valore.ToString("F" + decimali, puntoDecimale ? CultureInfo.InvariantCulture : _culturaItaliana)
                         .PadLeft(formato.Length - (prefisso ? 1 : 0), zeri ? '0' : ' ');
        }
    }
}
