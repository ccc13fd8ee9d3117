/*
 * Fills each print record of the final book with its progressive number, the bare class code, the
 * measure date, the schema and an export key. Everything else comes from the provisional book it
 * extends. That includes the signatures, the default data and the "n. <book>" title, which reads
 * the NumeroLibroAttuale stored here.
 */
namespace ComWin2016.Calcoli.Stampe.Libri
{
    using ComWin2016;
    using ComWin2016.Calcoli;
    using ComWin2016.Calcoli.Stampe.Virtuale;
    using ComWin2016.Files;
    using ComWin2016.Files.ABase;
    using ComWin2016.GestoreDialoghi.Libri;
    using System;
    using System.Data;
    using ElreDex;
    using ElreDex.Arrotondamenti;

    internal class StampaLibroDefinitivo : StampaLibroProvvisorio
    {
        public StampaLibroDefinitivo()
        {
        }

        protected override void StampaNProgressivoClasse(int pos, int progre, string classe, DataRow row)
        {
            base.VectRecordsStampa[pos].NumeroProgressivo = progre;
            base.VectRecordsStampa[pos].ClasseArticolo = classe;
            // With a null row only the number and the class are written, and NumeroLibroAttuale
            // keeps the value from an earlier row, so the title still uses that earlier book
            // number.
            if (row != null)
            {
                base.VectRecordsStampa[pos].DataMisura = Convert.ToDateTime(row["DataMisura"]);
                base.VectRecordsStampa[pos].Schema = row["Schema"].ToString();
                // As in the provisional book, the book number is kept for the print title.
                this.NumeroLibroAttuale = Convert.ToInt32(row["NumeroLibro"]);
                // The key is built in steps: class, "..", first subdivision, the short date
                // (culture-dependent format), then the book number. Class "A.01", subdivision 2
                // and book 3 give "ROBELE-A.01..2-<date>-3" before the breakdown codes are added.
                base.VectRecordsStampa[pos].StringaEsporta = "ROBELE-" + classe + ".." + Convert.ToInt32(row["Suddivisione1"]) + "-" + Convert.ToDateTime(row["DataMisura"]).ToShortDateString();
                base.VectRecordsStampa[pos].StringaEsporta = base.VectRecordsStampa[pos].StringaEsporta + "-" + Convert.ToInt32(row["NumeroLibro"]).ToString();
                // An empty breakdown code is written as a dash plus three spaces, so the key
                // always has three breakdown slots, for example "...-3-R1-   -R3-" when the second
                // code is missing.
                if (!string.IsNullOrEmpty(row["Ripartizione1"].ToString()))
                {
                    ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft riga = base.VectRecordsStampa[pos];
                    riga.StringaEsporta = riga.StringaEsporta + "-" + row["Ripartizione1"].ToString();
                }
                else
                {
                    base.VectRecordsStampa[pos].StringaEsporta = base.VectRecordsStampa[pos].StringaEsporta + "-   ";
                }
                if (!string.IsNullOrEmpty(row["Ripartizione2"].ToString()))
                {
                    ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft riga2 = base.VectRecordsStampa[pos];
                    riga2.StringaEsporta = riga2.StringaEsporta + "-" + row["Ripartizione2"].ToString();
                }
                else
                {
                    base.VectRecordsStampa[pos].StringaEsporta = base.VectRecordsStampa[pos].StringaEsporta + "-   ";
                }
                if (!string.IsNullOrEmpty(row["Ripartizione3"].ToString()))
                {
                    ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft riga3 = base.VectRecordsStampa[pos];
                    riga3.StringaEsporta = riga3.StringaEsporta + "-" + row["Ripartizione3"].ToString();
                }
                else
                {
                    base.VectRecordsStampa[pos].StringaEsporta = base.VectRecordsStampa[pos].StringaEsporta + "-   ";
                }
                // Every key ends with a dash after the third breakdown slot.
                ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft riga4 = base.VectRecordsStampa[pos];
                riga4.StringaEsporta = riga4.StringaEsporta + "-";
            }
        }
    }
}
