/*
 * Writes an amount in Italian words in the style used for paper money: the integer part in words,
 * a slash, then the decimal digits. It reads the decimals out of the value's text, turns them into
 * a fraction c, subtracts c from the absolute value and passes the remaining integer to the base
 * conversion. The decimal digits themselves, padded to two, form the part after the slash. For
 * example 12.5 with uppercase gives DODICI/50.
 */
using System;
using System.Globalization;

namespace ElreDex.NumeriLettere
{
    /// <summary>
    /// Classe conversione in moneta cartacea Euro
    /// </summary>
    public class TsLetnriEuro : TsLetnri
    {

        /// <summary>
        /// Costruttore.
        /// </summary>
        public TsLetnriEuro() : base() { }




        /// <summary>
        /// Metodo che effettua la conversione numeri letter su moneta
        /// cartacea Euro
        /// </summary>
        /// <param name="valore">Importo da convertire</param>
        /// <param name="flagMaiu">Indica se effettuare la conversione con caratteri maiuscoli</param>
        /// <returns>Stringa con l'importo convertito in lettere correnti</returns>
        public override string Converti(double valore, bool flagMaiu)
        {
            decimal c = 0;
            double d;
            string s1, s2;

            string stringadec = valore.ToString();
            c = 0;
            // Either a comma or a dot is accepted as the separator, so the text from
            // valore.ToString() under the current culture works in both forms.
            int vc = stringadec.IndexOf(',');
            if (vc == -1)
                vc = stringadec.IndexOf('.');
            if (vc > 0)
            {
                stringadec = stringadec.Substring(vc + 1);
                if (Math.Abs(valore) >= 1)
                {
                    // A leading zero in the decimals is kept by rebuilding "0.dd", read with the
                    // invariant culture.
                    if (stringadec.Length > 1 && string.Compare(stringadec.Substring(0, 1), "0") == 0)
                        c = Convert.ToDecimal("0." + stringadec, CultureInfo.InvariantCulture);
                    else
                    {
                        // The decimal digits, read as an integer, are divided by ten to the power
                        // of their count, so "5" becomes 0.5 and "45" becomes 0.45.
                        c = Convert.ToDecimal(stringadec);
                        if (c > 99999999999999m)
                            c = c / 1000000000000000m;
                        else if (c > 9999999999999m)
                            c = c / 100000000000000m;
                        else if (c > 999999999999m)
                            c = c / 10000000000000m;
                        else if (c > 99999999999m)
                            c = c / 1000000000000m;
                        else if (c > 9999999999m)
                            c = c / 100000000000m;
                        else if (c > 999999999m)
                            c = c / 10000000000m;
                        else if (c > 99999999m)
                            c = c / 1000000000m;
                        else if (c > 9999999m)
                            c = c / 100000000m;
                        else if (c > 999999m)
                            c = c / 10000000m;
                        else if (c > 99999m)
                            c = c / 1000000m;
                        else if (c > 9999m)
                            c = c / 100000m;
                        else if (c > 999m)
                            c = c / 10000m;
                        else if (c > 99m)
                            c = c / 1000m;
                        else if (c > 9m)
                            c = c / 100m;
                        else
                            c = c / 10m;
                    }
                }
                else
                    c = Convert.ToDecimal(Math.Abs(valore));
            }
            else
                stringadec = "";
            // Below one the whole value is the fraction, so d becomes zero. With no decimals, d is
            // valore itself.
            if (c != 0)
                d = Math.Abs(valore) - Convert.ToDouble(c);
            else
                d = valore;

            // The sign is dropped, so a negative amount is written as its absolute value.
            if (d < 0)
                d = d * -1;


            string s5 = base.Converti(d, flagMaiu);

            s1 = stringadec;
            if (s1.Length > 6)
                s1 = s1.Substring(0, 6);
            if (s1.Length > 1)
                s1 = s1.Substring(0, s1.Length);
            // A single decimal digit is padded, so "5" gives "50" rather than "5".
            if (s1.Length < 2)
                s1 += "0";
            // Zero yields an empty string from the base conversion, so "zero" is written instead,
            // in lowercase even when uppercase was asked. For example 0.07 gives zero/07.
            if (string.IsNullOrEmpty(s5))
                s5 = "zero";
            s5 += "/";
            // With no decimals the part after the slash is "00".
            if (c == 0)
                s5 += "00";
            else
                s5 += s1;
            return s5;
        }
    }
}
