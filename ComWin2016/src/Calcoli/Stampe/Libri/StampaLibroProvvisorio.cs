/*
 * Builds the provisional book print on top of StampaLibriVirtuale. The class cell is expanded with
 * the measure date and schema, and the title gets a frozen-item marker when printing is enabled.
 * Signatures are read from the signatures store only on the first AssegnaDatiDefault call with a
 * real position, then copied into every record. StampaNProgressivoClasse stores the row's book
 * number in NumeroLibroAttuale, and AssegnaDatiDefault later appends that number to the print
 * title.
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

    internal class StampaLibroProvvisorio : StampaLibriVirtuale
    {
        private DatiFileFirmeStampe ptrFFirme;
        private bool flagGetFirme;

        protected DatiFileFirmeStampe PtrFFirme
        {
            get
            {
                return this.ptrFFirme;
            }
        }

        public StampaLibroProvvisorio()
        {
            this.ptrFFirme = new DatiFileFirmeStampe();
            this.flagGetFirme = false;
        }

        /// <summary>
        /// Runs the store's default query on a transaction with command and reader slot 0 and
        /// copies only the first returned row into ptrFFirme. If the query returns nothing, the
        /// signature data keeps the values it had at construction, and slot 0 is released
        /// afterwards.
        /// </summary>
        public void LeggiFirmeStampe()
        {
            FileFirmeStampe firmeStampe = base.PtrLavoro.PtrFileFirmeStampe;
            firmeStampe.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            firmeStampe.AddTransazione(firmeStampe.PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            firmeStampe.AddCommand(0, firmeStampe.StringaQueryDefault);
            firmeStampe.AddSQLiteDataReader(0);
            if (firmeStampe.VectSQLiteDataReader[0].Read())
            {
                firmeStampe.LeggiRecord(this.ptrFFirme, 0);
            }
            firmeStampe.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            firmeStampe.DisposeQuery(0, true, true, true, true);
        }

        /// <summary>
        /// Needs a non-null row, since the date, schema, frozen flag and book number are all read
        /// from it. The class cell ends up as "A.01 - &lt;date&gt; - SCHEMA : S1", or without the
        /// schema part when the schema is empty.
        /// </summary>
        protected override void StampaNProgressivoClasse(int pos, int progre, string classe, DataRow row)
        {
            base.VectRecordsStampa[pos].NumeroProgressivo = progre;
            base.VectRecordsStampa[pos].ClasseArticolo = classe;
            base.VectRecordsStampa[pos].ClasseArticolo = base.VectRecordsStampa[pos].ClasseArticolo + " - ";
            base.VectRecordsStampa[pos].ClasseArticolo = base.VectRecordsStampa[pos].ClasseArticolo + Convert.ToDateTime(row["DataMisura"]).ToShortDateString();
            if (!string.IsNullOrEmpty(row["Schema"].ToString()))
            {
                base.VectRecordsStampa[pos].ClasseArticolo = base.VectRecordsStampa[pos].ClasseArticolo + " - SCHEMA : ";
                base.VectRecordsStampa[pos].ClasseArticolo = base.VectRecordsStampa[pos].ClasseArticolo + row["Schema"].ToString();
            }
            // The frozen marker goes on the book title, not the class cell, and only when the
            // option is on and Congelata equals 1.
            if (base.OpzioniStampa.StampaVociCongelate && (Convert.ToInt32(row["Congelata"]) == 1))
            {
                base.VectRecordsStampa[pos].TitoloLibro = base.VectRecordsStampa[pos].TitoloLibro + " - VOCE CONGELATA ";
            }
            this.NumeroLibroAttuale = Convert.ToInt32(row["NumeroLibro"]);
        }

        protected override void AssegnaDatiDefault(int pos)
        {
            // A position of -1 means there is no record, so nothing is assigned and no signatures
            // are read.
            if (pos != -1)
            {
                // The flag is set before the read, so a read that throws is not retried on later
                // records.
                if (!this.flagGetFirme)
                {
                    this.flagGetFirme = true;
                    this.LeggiFirmeStampe();
                }
                // Base defaults are applied first, then the signatures and the numbered title
                // overwrite them; a title "Libretto" with book 3 becomes "Libretto n. 3".
                base.AssegnaDatiDefault(pos);
                base.VectRecordsStampa[pos].Firma1Libro = this.ptrFFirme.Firma1Libretti;
                base.VectRecordsStampa[pos].Firma2Libro = this.ptrFFirme.Firma2Libretti;
                base.VectRecordsStampa[pos].Firma3Libro = this.ptrFFirme.Firma3Libretti;
                base.VectRecordsStampa[pos].TitoloStampa = base.OpzioniStampa.TitoloStampa + " n. " + this.NumeroLibroAttuale;
            }
        }
    }
}
