using System;
using System.Drawing;

namespace BrareVik.GestioneExcel
{
    public partial class TsExcel
    {
        /// <summary>
        /// Writes a text. Bold is only switched on here: false leaves the cell as it was. The alignment
        /// codes are those of AllineaTestoOrizzontale and AllineaTestoVerticale.
        /// </summary>
        public void AssegnaValore(string nomeCella, string valore, bool textWrap, string allTestoH, string allTestoV, bool bold)
        {
            Microsoft.Office.Interop.Excel.Range rng;

            rng = xlWorksheet.Range[nomeCella];
            rng.Value2 = valore;
            if (bold)
            {
                rng.Font.Bold = true;
            }
            rng.WrapText = textWrap;
            AllineaTestoOrizzontale(rng, allTestoH);
            AllineaTestoVerticale(rng, allTestoV);
        }

        /// <summary>
        /// Writes a number with decimali decimals (-1 keeps the cell's format) and the thousands
        /// separator if sepMigliaia. A lineStyle draws a thin top border, "D" a double one, as
        /// BordaSingolaCella does.
        /// </summary>
        public void AssegnaValore(string nomeCella, double valore, int decimali, bool sepMigliaia, string lineStyle)
        {
            Microsoft.Office.Interop.Excel.Range rng;
            string formato;

            rng = xlWorksheet.Range[nomeCella];
            rng.Value2 = valore;
            if (decimali != -1)
            {
                formato = sepMigliaia ? "#,##0" : "0";
                if (decimali != 0)
                {
                    formato += "." + new string('0', decimali);
                }
                rng.NumberFormat = formato;
            }
            if (!String.IsNullOrEmpty(lineStyle))
            {
                BordaCella(nomeCella, nomeCella, Color.Black, 0, "TOP", lineStyle);
            }
        }

    }
}
