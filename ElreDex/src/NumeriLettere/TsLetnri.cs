using System;
using System.Collections.Generic;

namespace ElreDex.NumeriLettere
{
    /// <summary>
    /// Classe conversione interi in lettere
    /// </summary>
    public class TsLetnri
    {
        /// <summary>
        /// Costruttore.
        /// </summary>
        public TsLetnri() { }


        /// <summary>
        /// Funzione per trasformare numero a tre cifre in lettere
        /// </summary>
        /// <param name="s1">stringa di tre cifre con il numero</param>
        /// <param name="s2">stringa di uscita in lettere</param>
        /// <param name="vettore">lista di lettere singole necessarie alla trnasformazione</param>
        private void NumLett(string s1, ref string s2, List<string> vettore)
        {

            // Each call handles one block of exactly three characters; leading blanks from the
            // left padding are skipped by the Trim checks below.
            string primo = s1.Substring(0, 1);
            string secondo = s1.Substring(1, 1);
            string terzo = s1.Substring(2, 1);
            // The last two digits together, used to look up 10 to 19 as a single word, e.g. "715"
            // gives "15" for QUINDICI.
            string concat = s1.Substring(1);
            if (!string.IsNullOrEmpty(primo.Trim()) && Convert.ToInt32(primo.Trim()) > 0)
            {
                // One hundred is written CENTO, not UNOCENTO; other hundreds prefix the digit
                // word, e.g. 3 gives TRECENTO.
                if (Convert.ToInt32(primo.Trim()) == 1)
                    s2 = "CENTO";
                else
                    s2 = vettore[Convert.ToInt32(primo.Trim())] + "CENTO";
            }


            if (!string.IsNullOrEmpty(secondo.Trim()) && Convert.ToInt32(secondo.Trim()) > 0)
            {
                // For a tens digit of 1 the teens word already covers the units, so the units step
                // below skips them.
                if (Convert.ToInt32(secondo.Trim()) == 1)
                    s2 = s2 + vettore[Convert.ToInt32(concat.Trim())];
                else
                    s2 = s2 + vettore[Convert.ToInt32(secondo.Trim()) * 10];
            }

            if (!string.IsNullOrEmpty(terzo.Trim()) && Convert.ToInt32(terzo.Trim()) > 0)
            {
                // Units are added only when the tens digit is blank or not 1, so 15 is not spelled
                // QUINDICICINQUE.
                if ((!string.IsNullOrEmpty(secondo.Trim()) && Convert.ToInt32(secondo.Trim()) != 1) || string.IsNullOrEmpty(secondo.Trim()))
                    s2 = s2 + vettore[Convert.ToInt32(terzo)];
            }
        }

        /// <summary>
        /// Funzione di conversione di un intero in caratteri, effettuata in
        /// cellule indipendenti di tre cifre.
        /// </summary>
        /// <param name="valore">valore da convertire</param>
        /// <param name="flagMaiu">indica se iniziare il conversione in caratteri maiuscoli</param>
        /// <returns>stringa convertita in caratteri con i valore in cifre</returns>
        public virtual string Converti(double valore, bool flagMaiu)
        {
            string[] s1 = new string[4];

            List<string> vettore = new List<string>();
            string s2 = ""; string s3 = ""; string s4 = ""; string s5 = ""; string s6 = "";
            // The list runs to index 90 so that tens can be looked up by digit times ten; the
            // unused indexes stay empty.
            for (int i = 0; i <= 90; i++)
            {
                vettore.Add("");
            }
            vettore[1] = "UNO"; vettore[2] = "DUE"; vettore[3] = "TRE"; vettore[4] = "QUATTRO";
            vettore[5] = "CINQUE"; vettore[6] = "SEI"; vettore[7] = "SETTE"; vettore[8] = "OTTO";
            vettore[9] = "NOVE"; vettore[10] = "DIECI"; vettore[11] = "UNDICI"; vettore[12] = "DODICI";
            vettore[13] = "TREDICI"; vettore[14] = "QUATTORDICI"; vettore[15] = "QUINDICI";
            vettore[16] = "SEDICI"; vettore[17] = "DICIASSETTE"; vettore[18] = "DICIOTTO"; vettore[19] = "DICIANNOVE";
            vettore[20] = "VENTI"; vettore[30] = "TRENTA"; vettore[40] = "QUARANTA"; vettore[50] = "CINQUANTA";
            vettore[60] = "SESSANTA"; vettore[70] = "SETTANTA"; vettore[80] = "OTTANTA"; vettore[90] = "NOVANTA";

            // The text form of the value is cut into four fixed blocks, so only whole numbers of
            // at most twelve digits fit; a decimal point or a longer string would land inside the
            // blocks.
            s6 = valore.ToString();

            // Padding to twelve places puts the units always in the last block, e.g. 1500 becomes
            // nine blanks then "1500" split as billions, millions, thousands, units.
            if (s6.Length < 12)
                s6 = s6.PadLeft(12); //aggiunge blank a sinistra di 12 posti
            s1[0] = s6.Substring(0, 3);
            s1[1] = s6.Substring(3, 3);
            s1[2] = s6.Substring(6, 3);
            s1[3] = s6.Substring(9, 3);
            s6 = "";
            NumLett(s1[0], ref s2, vettore);
            NumLett(s1[1], ref s3, vettore);
            NumLett(s1[2], ref s4, vettore);
            NumLett(s1[3], ref s5, vettore);

            if (!string.IsNullOrEmpty(s2.Trim()))
            {
                // A block of exactly one gives UNMILIARDO rather than UNOMILIARDI.
                if (Convert.ToInt32(s1[0].Trim()) == 1)
                    s6 = "UNMILIARDO";
                else
                    s6 = s2 + "MILIARDI";
            }

            if (!string.IsNullOrEmpty(s3.Trim()))
            {
                if (Convert.ToInt32(s1[1].Trim()) == 1)
                    s6 += "UNMILIONE";
                else
                    s6 = s6 + s3 + "MILIONI";
            }


            if (!string.IsNullOrEmpty(s4.Trim()))
            {
                // A block of exactly one gives MILLE rather than UNOMILA, with or without billions
                // or millions before it.
                if (Convert.ToInt32(s1[2].Trim()) == 1)
                    s6 += "MILLE";
                else
                    s6 = s6 + s4 + "MILA";
            }
            // A zero value leaves every block empty, so the result is an empty string.
            s6 += s5;
            if (!flagMaiu)
                s6 = s6.ToLower();
            return s6;
        }
    }
}
