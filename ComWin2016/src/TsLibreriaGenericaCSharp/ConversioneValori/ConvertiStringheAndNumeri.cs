using System.Globalization;

namespace TsLibreriaGenericaCSharp.ConversioneValori
{
    /// <summary>
    /// Conversioni tra numeri e testi con la virgola decimale
    /// </summary>
    public class ConvertiStringheAndNumeri
    {
        /// <summary>
        /// Formato dei numeri registrati nei dati del lavoro: virgola decimale e punto delle migliaia,
        /// qualunque sia la cultura corrente
        /// </summary>
        public static readonly NumberFormatInfo FormatoVirgola = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

        #region Metodi

        /// <summary>
        /// Testo in numero: con una virgola, questa è il decimale e i punti sono separatori delle
        /// migliaia ("1.234,5"); senza virgola il punto è il decimale ("1234.5"). Testo vuoto o non
        /// numerico vale 0.
        /// </summary>
        public static double StringaToDouble(string testo)
        {
            double valore;
            testo = (testo ?? "").Trim();
            if (testo.IndexOf(',') != -1)
                testo = testo.Replace(".", "").Replace(',', '.');
            return double.TryParse(testo, NumberStyles.Float, CultureInfo.InvariantCulture, out valore) ? valore : 0.0;
        }

        /// <summary>
        /// Numero in testo con la virgola decimale e senza separatori delle migliaia ("1234,5")
        /// </summary>
        public static string DoubleToStringa(double valore)
        {
            return valore.ToString(CultureInfo.InvariantCulture).Replace('.', ',');
        }

        /// <summary>
        /// Testo digitato: i punti diventano il separatore decimale della cultura corrente, così "12.5"
        /// si legge come "12,5" dove la virgola è il decimale
        /// </summary>
        public static string SeparatoreDecimale(string testo)
        {
            return testo.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        }

        #endregion
    }
}
