/*
 * Keeps the general data of one job as rows of text in a single SQLite table, with a getter and a
 * setter for each field. Nearly all accessors go through two private helpers: GetSingoloRecord
 * reads one row, and RegistraSingoloRecord writes one by trying an UPDATE and falling back to an
 * INSERT. Fixed fields use a numeric index that is formatted into NumeroOrdine. Repeated items
 * build a code with one of the Stringa helpers, and reads find that code through Seek, which
 * leaves its query in the shared Query property for the next read with index zero. Most numbers
 * are written with NumToString or double.ToString and read back by turning '.' into ',' and
 * parsing with a comma-decimal format, and flags are stored as "Y"/"N". InizializzaLavoro first
 * writes every numbered row empty and then applies the defaults, so later setters update rows that
 * already exist.
 */
using System;
using TsLibreriaGenericaCSharp.ConversioneValori;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.SospRipreLavori;
using ComWin2016.Calcoli.Utility;
using DevExpress.Xpf.Core;
using ElreDex.Date;
using ElreDex.Stringhe;
using TalveRel.Connect;

namespace ComWin2016.Calcoli.FilesComWin
{
    /// <summary>
    /// Each value of a job is one row: a formatted record number, an optional code and a text
    /// value. Fixed fields are addressed by number, and repeated items such as SALs, suspensions
    /// and perizie are addressed by code.
    /// </summary>
    class FileDatiGeneraliLavoro : TalveRel.Connect.TsSQLSQLiteNet4CSharp
    {
        // utilizza il SQLite.Net versione 40 per Net 46

        #region COSTRUTTORE DISTRUTTORE


        public FileDatiGeneraliLavoro()
        {
            // Both constructors end in Init, so the table name and the default query are set
            // before any getter or setter can build SQL from NomeTabella.
            Init();
        }
        /// <summary>
        /// The base constructor receives ext and runs before Init, which then reads
        /// base.EstensioneNomeTabella to build the table name.
        /// </summary>
        public FileDatiGeneraliLavoro(string ext)
            : base(ext)
        {
            Init();
        }
        /// <summary>
        /// The table name carries the extension given to the constructor, so each extension gets
        /// its own table. All values are stored as text.
        /// </summary>
        private void Init()
        {
            // The base text "DatiGene" is joined to the extension, so if the extension is "01"
            // every query in the class targets the table DatiGene01.
            NomeTabella = "DatiGene" + base.EstensioneNomeTabella;
            // The CREATE TABLE text is handed to NewField in pieces. This first piece opens the
            // statement, and the three that follow add the columns and close it with ");".
            string tmp = "CREATE TABLE " + NomeTabella + "(";
            NewField(tmp);
            // NumeroOrdine holds the formatted index of a fixed field and is left empty for rows
            // that are keyed by code.
            NewField("NUMEROORDINE VARCHAR(4), ");
            // DATI_DGCOD holds the code of repeated items, such as a SAL key or a PECN key, and is
            // empty for numbered fields.
            NewField("DATI_DGCOD VARCHAR(6), ");
            // Values of every kind, including numbers, flags and dates, go into this one text
            // column, declared with a length of 64.
            NewField("DATI_DG VARCHAR(64)); ");
            // QueryDefault must run after NomeTabella is set on the first line of Init, because it
            // builds its SELECT from that name.
            QueryDefault();
        }
        #endregion

        #region GESTIONE BASE



        /// <summary>
        /// Rows are ordered by NumeroOrdine, which is a text column, so the order is that of the
        /// formatted record numbers.
        /// </summary>
        public override void QueryDefault()
        {
            // StringaQueryDefault keeps the default SELECT text next to Query, which later reads
            // and Seek calls overwrite.
            StringaQueryDefault = "Select * from " + NomeTabella + " order by NumeroOrdine";
            // Query is the shared property that Seek and GetSingoloRecord also assign, so after
            // this call it holds the ordered full-table select until the next lookup.
            Query = StringaQueryDefault;
        }
        /// <summary>
        /// Prepares a lookup by code only. The next GetSingoloRecord(0, ...) runs this query, so
        /// nothing that replaces Query may run between the two calls.
        /// </summary>
        private void Seek(string chiave)
        {
            // The lookup compares only Dati_DgCod, so NumeroOrdine plays no part in finding
            // code-keyed rows.
            Query = "Select * From " + NomeTabella + " Where Dati_DgCod='";
            // The code goes into the quoted literal unchanged, so it must match the stored
            // Dati_DgCod exactly, including the zero padding that the Stringa helpers add.
            Query += chiave;
            Query += "'";
        }

        /// <summary>
        /// Starting from "" means a missing row comes back as an empty string. Because the call
        /// passes nRecord through unchanged, GetSingoloRecord(0) after a Seek still runs the code
        /// lookup.
        /// </summary>
        internal string GetSingoloRecord(int nRecord)
        {
            string tmp = "";
            GetSingoloRecord(nRecord, ref tmp);
            return tmp;
        }
        /// <summary>
        /// Reads the Dati_Dg value of one row into s. When nRecord is not zero, the query selects
        /// the row whose NumeroOrdine is the formatted record number. When nRecord is zero, the
        /// query already held in Query is used unchanged, so a Seek call must come just before it.
        /// If no row matches, s keeps whatever value the caller passed in. The method always
        /// returns true.
        /// </summary>
        internal bool GetSingoloRecord(int nRecord, ref string s)
        {
            // The struct only carries the row values from the DataTable to s, and is dropped
            // before the method returns.
            DatiFileDatiGeneraliLavoro ptrStruct =
                new DatiFileDatiGeneraliLavoro();
            // A new table is filled on each call, so no rows carry over from an earlier read.
            System.Data.DataTable VectRecordsDataTable = new System.Data.DataTable();
            // The invariant locale keeps the table's own string comparisons independent of the
            // user's culture.
            VectRecordsDataTable.Locale = System.Globalization.CultureInfo.InvariantCulture;

            // nRecord zero skips building a query, so the lookup by code prepared by Seek is the
            // one that runs.
            if (nRecord != 0)
            {
                // NumToString is created for each read and is used only to format the index.
                var clsNs = new NumToString();
                // Width 20 and mask "F####" turn the index into the NumeroOrdine text.
                // RegistraSingoloRecord uses the same call with the same arguments, so a read and
                // a write of the same index agree on the key.
                string tmp1 = clsNs.NumeroToStringa(20, nRecord, "F####");
                // Assigning Query here drops any lookup that Seek left behind, so a read by index
                // between a Seek and its GetSingoloRecord(0) would break the code lookup.
                Query = "Select * From " + NomeTabella + " Where NumeroOrdine='" + tmp1 + "'";
            }

            // The connection is opened here and closed again after the fill, so every single read
            // opens and closes it once.
            base.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            // The adapter for Query is created outside a transaction and then taken from slot 0 of
            // VectDataAdapter for the fill on the next line.
            AddSQLiteDataAdapterNOTransaction(Query);
            ((System.Data.Common.DbDataAdapter)VectDataAdapter[0]).Fill(VectRecordsDataTable);
            // Only the first row is read. If several rows share a key, the others are ignored, and
            // their order follows the query text.
            if (VectRecordsDataTable.Rows.Count != 0)
            {
                // NumeroOrdine and Dati_DgCod are copied into the struct as well, but only Valore
                // reaches the caller.
                ptrStruct.NumeroRecord = VectRecordsDataTable.Rows[0]["NumeroOrdine"].ToString();
                ptrStruct.Codice = VectRecordsDataTable.Rows[0]["Dati_DgCod"].ToString();
                // DataRow values are turned into text with ToString, so a database null arrives as
                // an empty string.
                ptrStruct.Valore = VectRecordsDataTable.Rows[0]["Dati_Dg"].ToString();
                // s is assigned only when a row exists, so callers that start with "" get "" for a
                // missing record.
                s = ptrStruct.Valore;
            }
            // The connection is closed before the adapter is disposed. The rows already sit in
            // VectRecordsDataTable, so closing does not affect s.
            base.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            // The adapter in slot 0 that the fill used is released with the same index it was read
            // from.
            DisposeDataAdapterNOTransaction(0, true);
            // The table is disposed explicitly. Setting the locals to null afterwards has no
            // further effect once the method returns.
            VectRecordsDataTable.Dispose();
            VectRecordsDataTable = null;
            ptrStruct = null;
            // This is true whether or not a row was found, so callers cannot use it to tell an
            // empty record from a missing one.
            return true;
        }

        private string GetStringoloRecord(int nRecord)
        {
            string s = "";
            this.GetSingoloRecord(293, ref s);

            return s;
        }
        /// <summary>
        /// Upserts one record. A non-zero nRecord is matched on NumeroOrdine, and zero is matched
        /// on the code s1. The UPDATE runs first, and the INSERT runs only when the update call
        /// reports false, so repeated saves overwrite the record instead of adding rows.
        /// </summary>
        private bool RegistraSingoloRecord(int nRecord, string s1, string s2)
        {
            // nRec stays "" for code-keyed rows, and it is what the update or insert writes into
            // NumeroOrdine.
            string nRec = "";
            string indiceWhere;

            DatiFileDatiGeneraliLavoro ptrStruct =
                new DatiFileDatiGeneraliLavoro();

            // A non-zero index builds the WHERE on NumeroOrdine, and a zero index builds it on
            // Dati_DgCod, so zero and the code s1 go together.
            if (nRecord != 0)
            {
                NumToString tmp = new NumToString();
                // This is the same formatting call as in GetSingoloRecord, so the WHERE matches
                // the NumeroOrdine text that reads look for.
                nRec = tmp.NumeroToStringa(20, nRecord, "F####");
                String tt = nRec;
                // The formatted index is wrapped in single quotes, because NumeroOrdine is a text
                // column.
                indiceWhere = "NumeroOrdine=" + "'";
                indiceWhere += tt;
                indiceWhere += "'";
            }
            else
            {
                // With nRecord zero, nRec stays "", so rows keyed by code are stored with an empty
                // NumeroOrdine and can only be found again through Seek on their code.
                indiceWhere = "Dati_DgCod='" + s1 + "'"; 
            }
            // All three struct fields are set, because ScriviRecordUpDate rewrites every column of
            // the matched row, not only the value.
            ptrStruct.NumeroRecord = nRec;
            // For numbered fields the callers pass "" as s1, so such rows are stored with an empty
            // Dati_DgCod.
            ptrStruct.Codice = s1;
            ptrStruct.Valore = s2;
            // The update must come before the append. Appending first would leave two rows for the
            // same key, and reads would then see only the first of them.
            if (!this.ScriviRecordUpDate(ptrStruct, indiceWhere))
                this.ScriviRecordAppend(ptrStruct);

            // The result is true whatever the UPDATE and INSERT returned, so setters that return
            // this value, such as SetSommaOneriSicurezza, always report true.
            ptrStruct = null;
            return true;
        }

        /// <summary>
        /// Splits a '|'-separated record into up to four numbers, in order. Missing fields stay 0,
        /// and fields after the fourth are ignored. For "10,5|3|0|2" the result is v1=10.5, v2=3,
        /// v3=0, v4=2, whatever the current culture.
        /// </summary>
        private void DividiStringa(string s,
                                    ref double v1,
                                    ref double v2,
                                    ref double v3,
                                    ref double v4)
        {
            // Dots become commas before the split, so a field written with either separator parses
            // the same way with FormatoVirgola.
            s = s.Replace('.', ',');
            string[] s1 = s.Split(new[] { '|' });
            int nCont = 0;
            // All four outputs are cleared before the loop, so a record with fewer than four
            // fields leaves the last outputs at 0.
            v1 = v2 = v3 = v4 = 0;
            foreach (string s3 in s1)
            {
                // nCont counts tokens from 1, so the first token goes to v1, the second to v2, and
                // so on.
                ++nCont;
                if (nCont == 1)
                {
                    // FormatoVirgola is the comma-decimal provider shared by DividiStringa,
                    // ReturnValoreDouble, GetRigoImportoDatiPerizie and LeggiImportiLibri.
                    v1 = Convert.ToDouble(s3, ConvertiStringheAndNumeri.FormatoVirgola);
                    continue;
                }
                if (nCont == 2)
                {
                    v2 = Convert.ToDouble(s3, ConvertiStringheAndNumeri.FormatoVirgola);
                    continue;
                }
                if (nCont == 3)
                {
                    v3 = Convert.ToDouble(s3, ConvertiStringheAndNumeri.FormatoVirgola);
                    continue;
                }
                if (nCont == 4)
                {
                    v4 = Convert.ToDouble(s3, ConvertiStringheAndNumeri.FormatoVirgola);
                    continue;
                }
            }
        }
        /// <summary>
        /// Builds the key of a SAL record. The PadLeft width is 4 minus the number of digits, so 5
        /// gives "SAL005", 12 gives "SAL12" and 1234 gives "SAL1234". A number of five or more
        /// digits makes the width negative, and PadLeft then throws.
        /// </summary>
        private string StringaSal(int nSal)
        {
            string s = nSal.ToString();
            // For 1 the width is 3, giving "001". For 123 the width is 1, which is shorter than
            // the string, so "123" is left as it is.
            s = s.PadLeft(4 - s.Length, '0');
            // The prefix is added after the padding, so the width depends only on the digits of
            // the number.
            s = "SAL" + s;
            return s;
        }
        /// <summary>
        /// Same key rule as StringaSal, with prefix SL2. This is the second row kept for each SAL.
        /// </summary>
        private string StringaSal2(int nSal)
        {
            string s = nSal.ToString();
            // SL2 rows are written by RegistraDatiSal, read by GetDatiSal and deleted by
            // CancellaSal together with the SAL and SL3 rows of the same number.
            s = s.PadLeft(4 - s.Length, '0');
            s = "SL2" + s;
            return s;
        }
        /// <summary>
        /// Same key rule as StringaSal, with prefix SL3. This is the third row kept for each SAL.
        /// </summary>
        private string StringaSal3(int nSal)
        {
            string s = nSal.ToString();
            // SL3 rows hold the third string that RegistraDatiSal receives for each SAL.
            s = s.PadLeft(4 - s.Length, '0');
            s = "SL3" + s;
            return s;
        }
        /// <summary>
        /// Same key rule as StringaSal, with prefix RIT.
        /// </summary>
        private string StringaRitenuta(int nSal)
        {
            string s = nSal.ToString();
            // RIT and POL rows are written by SetDatiRitenute and read by GetDatiRitenute.
            // CancellaSal deletes only the SAL, SL2 and SL3 codes.
            s = s.PadLeft(4 - s.Length, '0');
            s = "RIT" + s;
            return s;
        }
        /// <summary>
        /// Same key rule as StringaSal, with prefix POL.
        /// </summary>
        private string StringaRitenutaPolizza(int nSal)
        {
            string s = nSal.ToString();
            // For 7 the key is "POL007", which matches the RIT key "RIT007" of the same SAL.
            s = s.PadLeft(4 - s.Length, '0');
            s = "POL" + s;
            return s;
        }
        /// <summary>
        /// Pads to a width of 3 minus the number of digits. For example, 4 gives "SORI04" and 10
        /// gives "SORI10". A number of four or more digits makes the width negative, and PadLeft
        /// then throws.
        /// </summary>
        private string StringaSospRipreLavori(int nProg)
        {
            string s = nProg.ToString();
            // For 100 the width is 0, so "100" is kept and the key is "SORI100".
            s = s.PadLeft(3 - s.Length, '0');
            s = "SORI" + s;
            return s;
        }
        /// <summary>
        /// Same key rule as StringaSospRipreLavori, with prefix SRPA.
        /// </summary>
        private string StringaSospRipreLavoriParziali(int nProg)
        {
            string s = nProg.ToString();
            // SRPA rows store the partial suspension lines that the Parziale getters parse, kept
            // apart from the SORI rows.
            s = s.PadLeft(3 - s.Length, '0');
            s = "SRPA" + s;
            return s;
        }
        /// <summary>
        /// Same key rule as StringaSospRipreLavori, with prefix DIPR.
        /// </summary>
        private string StringaDataInizioLavoriParziale(int nProg)
        {
            string s = nProg.ToString();
            // DIPR rows hold the text read by GetDataConsegnaLavoriParziale, of which
            // GetDataConsegnaParzialeLavori uses the first ten characters.
            s = s.PadLeft(3 - s.Length, '0');
            s = "DIPR" + s;
            return s;
        }
        /// <summary>
        /// Same key rule as StringaSospRipreLavori, with prefix PROR.
        /// </summary>
        private string StringaProroga(int nProg)
        {
            string s = nProg.ToString();
            // PROR rows are returned by GetProroghe exactly as stored, with no parsing.
            s = s.PadLeft(3 - s.Length, '0');
            s = "PROR" + s;
            return s;
        }
        /// <summary>
        /// Same key rule as StringaSospRipreLavori, with prefix PRPE.
        /// </summary>
        private string StringaProrogaPerizia(int nProg)
        {
            string s = nProg.ToString();
            // PRPE rows are written by SetProroghePerizia, and a stored "0" is read back as "" by
            // GetProroghePerizia.
            s = s.PadLeft(3 - s.Length, '0');
            s = "PRPE" + s;
            return s;
        }
        /// <summary>
        /// Key of one contract field for one perizia, built without padding. nProgVar is the field
        /// letter or digit, so perizia 3 with field "5" gives "PECN53".
        /// </summary>
        private string StringaPeriziaContratto(int nProg, string nProgVar)
        {
            string s = nProg.ToString();
            // The field is always one character in this class, so keys stay distinct. Perizia 1
            // with field "1" gives "PECN11", and perizia 11 with field "1" gives "PECN111".
            s = "PECN" + nProgVar + s;
            return s;
        }
        /// <summary>
        /// Record 416 stores "n|date": the number of the last SAL, followed by the ten characters
        /// found at position 50 of that SAL's first row. Zero clears the record.
        /// </summary>
        public void AggiornaNumeroTotaleSal(int nSalIniziale)
        {
            string tmp;
            if (nSalIniziale == 0)
            {
                // The cleared value is "", which GetNumeroTotaleSal reads as 0 and
                // GetDataUltimoSal reads as an empty date.
                this.RegistraSingoloRecord(416, "", "");
                return;
            }
            string s1;
            string s2 = "";
            // The first row of the SAL is looked up by code, so it must already have been saved
            // through RegistraDatiSal before the total is updated.
            s1 = this.StringaSal(nSalIniziale);
            this.Seek(s1);
            // The lookup prepared by Seek on the line above is what runs here.
            this.GetSingoloRecord(0, ref s2);

            // The SAL row must be at least 60 characters long, or Substring throws.
            s1 = s2.Substring(50, 10);

            // For SAL 4 the record becomes "4|" followed by the ten characters taken from that
            // SAL's first row.
            tmp = nSalIniziale.ToString();
            tmp = tmp + "|" + s1;
            // Record 416 is written by index with an empty code, like the other fixed fields.
            this.RegistraSingoloRecord(416, "", tmp);
        }

        /// <summary>
        /// Trim is used only for the emptiness test. The untrimmed string is passed to
        /// Convert.ToInt32, which accepts surrounding white space.
        /// </summary>
        private int ReturnValoreInt(string v)
        {
            // Trim needs a non-null v. The values passed in come from reads that start from "",
            // and DataRow.ToString turns a database null into "".
            if (string.IsNullOrEmpty(v.Trim())) return 0;
            // A value that is not a whole number, such as "3,5" or "abc", makes Convert.ToInt32
            // throw a FormatException.
            return Convert.ToInt32(v);
        }

        /// <summary>
        /// The point is replaced with a comma, which is read as the decimal separator whatever the
        /// current culture.
        /// </summary>
        private double ReturnValoreDouble(string v)
        {
            if (string.IsNullOrEmpty(v)) return 0;
            // For "1234.56" the replace gives "1234,56", which FormatoVirgola parses as 1234.56.
            return Convert.ToDouble(v.Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
        }
        #endregion

        #region METODI PER LA GESTIONE DEL LAVORO VIRTUALIZZATA PER LA VERSIONEPVC
        public override void LeggiRecord(Object ptrStruct, int pos = 0)
        {
            // ptrStruct must be a DatiFileDatiGeneraliLavoro, or the cast throws
            // InvalidCastException.
            DatiFileDatiGeneraliLavoro ptStruct = (DatiFileDatiGeneraliLavoro)ptrStruct;
#pragma warning disable 168
            ptStruct.NumeroRecord = GetStringa(pos, 0);
            ptStruct.Codice = GetStringa(pos, 0);
            ptStruct.Valore = GetStringa(pos, 0);
#pragma warning restore

        }

        public override bool ScriviRecordAppend(Object ptrStruct)
        {

            // The same cast rule applies here, and RegistraSingoloRecord always passes a
            // DatiFileDatiGeneraliLavoro.
            DatiFileDatiGeneraliLavoro ptStruct = (DatiFileDatiGeneraliLavoro)ptrStruct;

            string sql = "INSERT INTO ";
            sql += this.NomeTabella;
            // The values are listed by position with no column names, so their order must follow
            // the column order in Init: NumeroOrdine, DATI_DGCOD and DATI_DG.
            sql += " Values ( '";
            // NumeroRecord and Codice go into the statement as they are. Only Valore passes
            // through VerificaStringa.
            sql += ptStruct.NumeroRecord;
            sql += "', '";
            sql += ptStruct.Codice;
            sql += "', '";
            sql += VerificaStringa(ptStruct.Valore);
            sql += "') ";
            // The result of EseguiSQL is returned, but RegistraSingoloRecord does not use the
            // result of the append.
            return this.EseguiSQL(sql);
        }

        public override bool ScriviRecordUpDate(Object ptrStruct, String condizione)
        {
            // The cast is the same as in ScriviRecordAppend, so any other object type throws.
            DatiFileDatiGeneraliLavoro ptStruct = (DatiFileDatiGeneraliLavoro)ptrStruct;
            string sql = "UPDATE ";
            sql += NomeTabella;
            // All three columns are rewritten, so an update keyed by code also sets NumeroOrdine
            // to the empty nRec of that call.
            sql += " Set NumeroOrdine='";
            sql += ptStruct.NumeroRecord;
            sql += "', Dati_DgCod='";
            sql += ptStruct.Codice;
            sql += "', Dati_Dg='";
            // The value passes through VerificaStringa here as well, so an update and an append
            // handle the text the same way.
            sql += VerificaStringa(ptStruct.Valore);
            sql += "'";
            sql += " WHERE ";
            // condizione is appended after WHERE as it is given. RegistraSingoloRecord passes
            // either the NumeroOrdine comparison or the Dati_DgCod comparison.
            sql += condizione;
            // In RegistraSingoloRecord this result decides whether an INSERT follows.
            return this.EseguiSQL(sql);
        }
        #endregion
        #region METODI PER LA GESTIONE DEL LAVORO VIRTUALIZZATA PER LA VERSIONE32
        /// <summary>
        /// Fills vect using the given query. The adapter is disposed after the fill, and the
        /// connection is not opened here.
        /// </summary>
        internal void GetDataAdapterNOTransaction(string qry, DataTable vect)
        {
            // This method and GetSingoloRecord both fill from slot 0 of VectDataAdapter and
            // release that slot afterwards.
            AddSQLiteDataAdapterNOTransaction(qry);
            ((System.Data.Common.DbDataAdapter)VectDataAdapter[0]).Fill(vect);
            // The adapter is released once vect holds the rows, so the caller works only with the
            // filled table.
            DisposeDataAdapterNOTransaction(0, true);
        }

        #endregion
        #region METODI PER L'INIZIALIZZAZIONE DEI CAMPI DELLA SCHEDA DATI LAVORO
        /// <summary>
        /// Writes an empty value to every numbered record first, so the later setters find an
        /// existing row to update instead of appending. DatiDefaultLavoro then fills in the
        /// defaults.
        /// </summary>
        public void InizializzaLavoro()
        {
            int i;
            // Each index from 1 to NUMERO_RECORD_DTG is written empty. Every write still tries an
            // UPDATE first, so running this on an existing job blanks those records and does not
            // duplicate them.
            for (i = 1; i <= DefinizioniGenerali.NUMERO_RECORD_DTG; i++)
                this.RegistraSingoloRecord(i, "", "");
            // The defaults run after the blanking loop, so they replace the empty values written
            // above.
            DatiDefaultLavoro();
        }
        /// <summary>
        /// Stores four amounts as "lordo|netto|magg|mOpera", in the order GetTotaliLibriListe reads
        /// them back.
        /// </summary>
        public void RegistraTotaliLibriListe(int nRecord,
                                    double lordo,
                                    double netto,
                                    double magg,
                                    double mOpera)
        {
            NumToString nm = new NumToString();
            // Each amount is formatted with width 19 and a mask with three decimal places. The
            // final true is passed to NumeroToStringa as given.
            string tmp = nm.NumeroToStringa(19, lordo, "###############.###",true);
            tmp += "|";
            tmp += nm.NumeroToStringa(19, netto, "###############.###", true);
            tmp += "|";
            tmp += nm.NumeroToStringa(19, magg, "###############.###", true);
            tmp += "|";
            tmp += nm.NumeroToStringa(19, mOpera, "###############.###", true);
            // nRecord must be non-zero, because a zero index makes RegistraSingoloRecord match on
            // the empty code passed as s1.
            this.RegistraSingoloRecord(nRecord, "", tmp);
        }
        public void RegistraNumeroCifreDecimaliLavoro(int nDec)
        {
            // The value is formatted with width 3 and mask "###" into record 295, which
            // GetNumeroCifreDecimaliLavoro reads back.
            string tmp = new ElreDex.Stringhe.NumToString().NumeroToStringa(3, nDec, "###");
            this.RegistraSingoloRecord(295, "", tmp);
        }

        public void RegistraColonnaPrezziUnitari(int colonna)
        {
            string tmp = new ElreDex.Stringhe.NumToString().NumeroToStringa(3, colonna, "###");
            // Record 62 is also written by SetColonnaPrezziComputoMetrico with int.ToString, and
            // both are read by GetColonnaPrezziComputoMetrico.
            this.RegistraSingoloRecord(62, "", tmp);
        }

        public void RegistraAuRibSuManoOpera(bool flag)
        {
            string tmp = "";
            if (flag)
                tmp = "Y";
            else
                tmp = "N";
            // Record 63 is shared with SetAuRibSuManoOpera, which writes the same "Y"/"N" values.
            this.RegistraSingoloRecord(63, "", tmp);
        }


        public void RegistraRibassoComputoOriginalePerizia(bool flag)
        {
            string tmp = "";
            if (flag)
                tmp = "Y";
            else
                tmp = "N";
            // Record 86 is read by RibassoComputoOriginalePerizia, where only a first character of
            // "Y" gives true.
            this.RegistraSingoloRecord(86, "", tmp);
        }
        public void RegistraMaggiorazioneFatture(double v)
        {
            string tmp = new ElreDex.Stringhe.NumToString().NumeroToStringa(19, v, "###############.###", true);
            // Record 27 is also written by SetMaggFatture with a width-10 mask. InizializzaNumeri
            // calls both, and SetMaggFatture comes last.
            this.RegistraSingoloRecord(27, "", tmp);
        }


        /// <summary>
        /// Fills four totals from one record. GetSingoloRecord always returns true, so an empty
        /// record reaches DividiStringa, and an empty first field throws a FormatException there.
        /// </summary>
        public void GetTotaliLibriListe(int nRec,
                                    ref double lordo,
                                    ref double netto,
                                    ref double magg,
                                    ref double manoOpera)
        {
            // tmp starts empty, so a missing record is passed on as "" rather than as a value left
            // over from an earlier read.
            string tmp = "";

            // When a row exists, the four outputs are filled by position: lordo, netto, magg and
            // then manoOpera.
            if (this.GetSingoloRecord(nRec, ref tmp))
                this.DividiStringa(tmp, ref lordo, ref netto, ref magg, ref manoOpera);
            else
                lordo = netto = magg = manoOpera = 0;
        }
        /// <summary>
        /// A non-numeric value in record 295 makes Convert.ToInt32 throw.
        /// </summary>
        public int GetNumeroCifreDecimaliLavoro()
        {
            string tmp = "";
            // Record 295 holds the text written by RegistraNumeroCifreDecimaliLavoro.
            this.GetSingoloRecord(295, ref tmp);
            // Unlike ReturnValoreInt, this check does not trim, so a value made only of spaces
            // reaches Convert.ToInt32 and throws a FormatException.
            if (string.IsNullOrEmpty(tmp)) return 0;
            return Convert.ToInt32(tmp);
        }

        /// <summary>
        /// A stored 0, which is what InizializzaNumeri writes, or an empty value means column 1.
        /// </summary>
        public int GetColonnaPrezziComputoMetrico()
        {
            string s = "";
            // Record 62 is read into s, which starts empty, so a missing row is treated like a
            // stored 0.
            this.GetSingoloRecord(62, ref s);
            // For "3" the first call gives 3, which is not 0, so the second call returns 3.
            if (this.ReturnValoreInt(s) == 0) return 1;
            return ReturnValoreInt(s);
        }

        public bool GetAuRibSuManoOpera()
        {
            string tmp = "";
            // Record 63 is the flag written by both RegistraAuRibSuManoOpera and
            // SetAuRibSuManoOpera.
            this.GetSingoloRecord(63, ref tmp);
            if (string.IsNullOrEmpty(tmp))
                return false;
            // Only the first character is checked, so "Yes" also reads as true, while a lowercase
            // "y" reads as false.
            if (tmp.Substring(0, 1) == "Y")
                return true;
            else
                return false;
        }







        /// <summary>
        /// Cancella tutte le registrazioni a partire dal numero del SAL iniziale.
        /// </summary>
        /// <param name="nSalIniziale"></param>
        public void CancellaSal(int nSalIniziale)
        {
            // SAL numbering starts at 1, so zero deletes nothing and leaves the total untouched.
            if (nSalIniziale == 0) return;
            // All three rows of every SAL from nSalIniziale up to NUMERO_MAX_SAL are removed,
            // including numbers that were never saved.
            for (int cont = nSalIniziale; cont <= DefinizioniGenerali.NUMERO_MAX_SAL; cont++)
            {
                // Delete receives a WHERE condition on the code, the same form that
                // RegistraSingoloRecord uses for code-keyed rows.
                string tmp = StringaSal(cont);
                tmp = "Dati_DgCod='" + tmp + "'";
                this.Delete(tmp);
                tmp = StringaSal2(cont);
                tmp = "Dati_DgCod='" + tmp + "'";
                this.Delete(tmp);
                tmp = StringaSal3(cont);
                tmp = "Dati_DgCod='" + tmp + "'";
                this.Delete(tmp);
            }
            // The new total is the SAL just before the first one deleted. For example, deleting
            // from 3 stores "2|" followed by the date read from SAL 2. Deleting from 1 clears
            // record 416.
            nSalIniziale = nSalIniziale == 1 ? 0 : nSalIniziale - 1;
            // AggiornaNumeroTotaleSal reads the first row of the new last SAL. That row is below
            // nSalIniziale, so the loop above has left it in place.
            this.AggiornaNumeroTotaleSal(nSalIniziale);
        }

        public int GetNumeroTotaleSal()
        {
            string s = "";
            // Record 416 holds "count|date" as written by AggiornaNumeroTotaleSal.
            this.GetSingoloRecord(416, ref s);
            if (!string.IsNullOrEmpty(s))
            {
                // Only the count before the first '|' is returned. The date part is read by
                // GetDataUltimoSal.
                s = s.Split(new[] { '|' })[0];
            }
            else
                s = "0";
            // For "4|" followed by a date, the first token "4" parses to 4. A value without '|' is
            // parsed whole.
            return this.ReturnValoreInt(s);
        }

        public TsCsDate GetDataUltimoSal()
        {
            string s = "";
            // This reads the same record 416 as GetNumeroTotaleSal, but uses the part after the
            // first '|'.
            this.GetSingoloRecord(416, ref s);
            // For "4|" followed by a date, tok[1] is the ten date characters that TsCsDate.Set
            // receives.
            string[] tok = s.Split(new[] { '|' });

            // A single token means the stored value has no '|' (an empty or cleared record), so an
            // empty date is returned.
            if (tok.Length == 1) // dati non validi
                return new TsCsDate();

            ElreDex.Date.TsCsDate dt = new ElreDex.Date.TsCsDate();
            // With more than one '|', only the second token is passed to Set, and the rest is
            // ignored.
            dt.Set(tok[1]);
            return dt;
        }

        public TsCsDate GetDataUltimazioneEffettivaLavori()
        {
            // The string overload returns "" for a missing row, so a missing record and a blank
            // one both give an empty date.
            string dt = GetSingoloRecord(503);

            if (string.IsNullOrEmpty(dt)) return new TsCsDate();

            return new TsCsDate(dt);
        }

        public TsCsDate GetDataUltimazioneEffettivaLavoriConProroga()
        {
            // Record 507 is written by SetDataUltimazioneEffettivaLavoriConProroga, and it follows
            // the same empty-date rule as record 503.
            string dt = GetSingoloRecord(507);

            if (string.IsNullOrEmpty(dt)) return new TsCsDate();

            return new TsCsDate(dt);
        }

        /// <summary>
        /// Blank, empty or whitespace-only values all give 0. A non-numeric value throws.
        /// </summary>
        public int GetGiorniProrogaFineEffettivaLavori()
        {
            // Record 508 is written by SetGiorniProrogaFineEffettivaLavori with int.ToString.
            string gg = GetSingoloRecord(508);

            if (string.IsNullOrEmpty(gg.Trim())) return 0;

            if (string.IsNullOrEmpty(gg)) return 0;
            return Convert.ToInt32(gg);
        }

        public void GetDatiSal(int nSal,
                                    ref string s1,
                                    ref string s2,
                                    ref string s3)
        {
            // Each Seek is followed at once by its read, because the next Seek replaces Query. A
            // SAL row that is missing leaves the matching output with the value the caller passed
            // in.
            string tmp = StringaSal(nSal);
            this.Seek(tmp);
            // Index zero makes GetSingoloRecord run the code lookup that Seek just prepared, here
            // for the SAL row.
            this.GetSingoloRecord(0, ref s1);
            tmp = StringaSal2(nSal);
            this.Seek(tmp);
            this.GetSingoloRecord(0, ref s2);
            tmp = StringaSal3(nSal);
            this.Seek(tmp);
            // The third read uses the SL3 code. All three reads open and close the connection
            // separately.
            this.GetSingoloRecord(0, ref s3);

        }

        public void RegistraDatiSal(int nSal,
                                    string s1,
                                    string s2,
                                    string s3)
        {
            string tmp = StringaSal(nSal);
            // Index zero selects the code-keyed path, so each of the three rows is updated or
            // inserted by its SAL, SL2 or SL3 code and has an empty NumeroOrdine.
            this.RegistraSingoloRecord(0, tmp, s1);
            tmp = StringaSal2(nSal);
            this.RegistraSingoloRecord(0, tmp, s2);
            tmp = StringaSal3(nSal);
            this.RegistraSingoloRecord(0, tmp, s3);
        }

        public void GetDatiRitenute(int nSal,
                                    ref string s1,
                                    ref string s2)
        {
            // The pairing is the same Seek-then-read as in GetDatiSal, here for the RIT and POL
            // rows of one SAL.
            string tmp = StringaRitenuta(nSal);
            this.Seek(tmp);
            this.GetSingoloRecord(0, ref s1);
            tmp = StringaRitenutaPolizza(nSal);
            this.Seek(tmp);
            // s2 keeps the caller's value if no POL row exists for this SAL.
            this.GetSingoloRecord(0, ref s2);
        }

        public void GetDateSospensioneRipresaLavori(int nProg, ref string s)
        {
            // The whole stored line is returned in s. GetDataSospensioneLavori and the related
            // getters parse it with RigoDataSospensioneRipresaLavori.
            string tmp = StringaSospRipreLavori(nProg);
            this.Seek(tmp);
            this.GetSingoloRecord(0, ref s);
        }

        public void GetDateSospensioneRipresaLavoriParziali(int nProg,
                                                            ref string s)
        {
            // Partial suspensions use SRPA keys, so they never mix with the SORI rows of full
            // suspensions.
            string tmp = StringaSospRipreLavoriParziali(nProg);
            this.Seek(tmp);
            this.GetSingoloRecord(0, ref s);
        }
        public void GetDataConsegnaLavoriParziale(int nProg,
                                                ref string s)
        {
            // The DIPR row for nProg is copied into s without parsing.
            string tmp = StringaDataInizioLavoriParziale(nProg);
            this.Seek(tmp);
            this.GetSingoloRecord(0, ref s);
        }

        /// <summary>
        /// Only the first ten characters of the stored value are taken as the date. A shorter value
        /// gives an empty date.
        /// </summary>
        public TsCsDate GetDataConsegnaParzialeLavori(int nProg)
        {
            string tmp = "";
            var dt = new TsCsDate();
            GetDataConsegnaLavoriParziale(nProg, ref tmp);
            // The length test comes before Substring, so a value shorter than ten characters
            // cannot make Substring throw.
            if (!string.IsNullOrEmpty(tmp)&&tmp.Length>=10)
            {
                dt.Set(tmp.Substring(0, 10));
            }
            return dt;
        }

        public TsCsDate GetDataSospensioneLavori(int nProg)
        {
            string tmp = "";
            var dt = new TsCsDate();
            var clsRigoData = new RigoDataSospensioneRipresaLavori();
            // The SORI line for nProg is loaded into tmp, which stays empty if there is no row.
            GetDateSospensioneRipresaLavori(nProg, ref tmp);

            if (!string.IsNullOrEmpty(tmp))
            {
                // AssegnaDati parses the stored line, and DataSospensioneLavori is then passed to
                // TsCsDate.Set. An empty record skips both steps and returns an empty date.
                clsRigoData.AssegnaDati(tmp);
                dt.Set(clsRigoData.DataSospensioneLavori);
            }
            return dt;
        }

        public TsCsDate GetDataRipresaLavori(int nProg)
        {
            var dt = new TsCsDate();
            string tmp = "";
            var clsRigoData = new RigoDataSospensioneRipresaLavori();
            // This reads the same SORI row as GetDataSospensioneLavori and takes the resumption
            // date from it.
            GetDateSospensioneRipresaLavori(nProg, ref tmp);

            if (!string.IsNullOrEmpty(tmp))
            {
                clsRigoData.AssegnaDati(tmp);
                dt.Set(clsRigoData.DataRipresaLavori);
            }
            return dt;
        }

        public TsCsDate GetDataSospensioneLavoriParziale(int nProg)
        {
            string tmp = "";
            var dt = new TsCsDate();
            var clsRigoData = new RigoDataSospensioneRipresaLavori();
            // This is the partial version: the same parsing applied to the SRPA row of nProg.
            GetDateSospensioneRipresaLavoriParziali(nProg, ref tmp);
            if (!string.IsNullOrEmpty(tmp))
            {
                clsRigoData.AssegnaDati(tmp);
                dt.Set(clsRigoData.DataSospensioneLavori);
            }
            return dt;
        }
        public TsCsDate GetDataRipresaLavoriParziale(int nProg)
        {
            var dt = new TsCsDate();
            string tmp = "";
            var clsRigoData = new RigoDataSospensioneRipresaLavori();
            // The SRPA row is parsed the same way as in GetDataSospensioneLavoriParziale, but the
            // resumption date is used.
            GetDateSospensioneRipresaLavoriParziali(nProg, ref tmp);

            if (!string.IsNullOrEmpty(tmp))
            {
                clsRigoData.AssegnaDati(tmp);
                dt.Set(clsRigoData.DataRipresaLavori);
            }
            return dt;
        }

        public int GetGiorniSospensioneLavori(int nProg)
        {
            string tmp = "";
            int gg;
            var clsRigoData = new RigoDataSospensioneRipresaLavori();
            GetDateSospensioneRipresaLavori(nProg, ref tmp);

            // gg starts at 0, so a missing row gives 0 days without calling AssegnaDati.
            gg = 0;
            if (!string.IsNullOrEmpty(tmp))
            {
                clsRigoData.AssegnaDati(tmp);
                gg = clsRigoData.NumeroGiorniSospesi;
            }
            return gg;

        }

        public int GetGiorniSospensioneLavoriParziale(int nProg)
        {
            string tmp = "";
            int gg;
            var clsRigoData = new RigoDataSospensioneRipresaLavori();
            // Same steps as GetGiorniSospensioneLavori, applied to the SRPA row.
            GetDateSospensioneRipresaLavoriParziali(nProg, ref tmp);

            gg = 0;
            if (!string.IsNullOrEmpty(tmp))
            {
                clsRigoData.AssegnaDati(tmp);
                gg = clsRigoData.NumeroGiorniSospesi;
            }
            return gg;

        }

        public void GetProroghe(int nProg, ref string s)
        {
            string tmp = StringaProroga(nProg);
            this.Seek(tmp);
            // s keeps the caller's value when no PROR row exists for nProg.
            this.GetSingoloRecord(0, ref s);
        }
        /// <summary>
        /// A stored "0" is treated the same as an empty extension.
        /// </summary>
        public void GetProroghePerizia(int nProg, ref string s)
        {
            string tmp = StringaProrogaPerizia(nProg);
            this.Seek(tmp);
            this.GetSingoloRecord(0, ref s);
            // Only the exact text "0" is cleared. Values such as " 0" or "0.0" are returned as
            // they are.
            if (string.Compare(s, "0") == 0) s = "";
        }

        public double GetTotaleLavoriAggiudicati()
        {
            string s = "";
            // Record 259 is written by SetImportoNettoLavori, and GetImportoNettoLavori returns
            // this same value.
            this.GetSingoloRecord(259, ref s);
            return ReturnValoreDouble(s);
        }

        #region Somme a Disposizione

        /// <summary>
        /// Each somme a disposizione row is spread over four number ranges. For example, nProg 1
        /// reads records 311, 327, 344 and 361. Record 311 is also the one used by
        /// Get/SetDescrSommeDisposizione.
        /// </summary>
        public void GetRigoSommeDisposizione(int nProg,
                                                ref string descr,
                                                ref string perc,
                                                ref string impo,
                                                ref string iva)
        {
            // For nProg 4 the four reads use records 314, 330, 347 and 364. Each output keeps the
            // caller's value when its row is missing.
            this.GetSingoloRecord(310 + nProg, ref descr);
            this.GetSingoloRecord(326 + nProg, ref perc);
            this.GetSingoloRecord(343 + nProg, ref impo);
            this.GetSingoloRecord(360 + nProg, ref iva);
        }
        /// <summary>
        /// Record 301 holds "iva|descr". Anything other than exactly two tokens, such as a
        /// description that itself contains '|', falls back to iva "0.0" and an empty description.
        /// </summary>
        public void GetTitoloSommeDisposizione(ref string descr, ref string iva)
        {
            string tmp = "";
            this.GetSingoloRecord(301, ref tmp);
            // For a stored "10|Per I.V.A." the split gives iva "10" and descr "Per I.V.A.". The
            // VAT part is left as text for the caller to parse.
            string[] tok = tmp.Split(new[] { '|' });
            if (tok.Length == 2)
            {
                iva = tok[0];
                descr = tok[1];
            }
            else
            {
                // The fallback also covers a missing or empty record, because "" splits into a
                // single token.
                iva = "0.0";
                descr = "";
            }
        }

        #endregion
        public int GetNumeroTotalePerizie()
        {
            string s = "";
            // Record 293 is written by SetNumeroTotalePerizie with int.ToString and set to 0 by
            // InizializzaNumeri.
            this.GetSingoloRecord(293, ref s);
            return this.ReturnValoreInt(s);
        }
        public double GetImportoLavoriBaseAsta()
        {
            string s = "";
            // Record 257 is written by SetImportoLavoriBaseAsta. An empty value gives 0 through
            // ReturnValoreDouble.
            this.GetSingoloRecord(257, ref s);
            return ReturnValoreDouble(s);
        }
        public double GetImportoSicurezzaNoAuRibAsta()
        {
            string s = "";
            // Record 115 is written by SetImportoSicurezzaNoAuRibAsta with the 19-wide,
            // three-decimal mask.
            this.GetSingoloRecord(115, ref s);
            return ReturnValoreDouble(s);
        }
        public bool GetApplicaSicurezzaPerCategorie()
        {
            string s = "";
            // Record 116 holds the "Y"/"N" written by SetApplicaSicurezzaPerCategorie, which
            // InizializzaNumeri sets to "N".
            this.GetSingoloRecord(116, ref s);

            if (string.IsNullOrEmpty(s))
                return false;

            if (s.Substring(0, 1) == "Y")
                return true;
            else
                return false;
        }




        public double GetPercAuRibAsta()
        {
            string s = "";
            // Record 258 is written by SetPercAuRibAsta with a mask of six decimal places.
            this.GetSingoloRecord(258, ref s);
            return ReturnValoreDouble(s);
        }
        public double GetLavoriPiuAttoSottomissione()
        {
            string s = "";
            // Record 292 is written by SetLavoriPiuAttoSottomissione with a mask of four decimal
            // places.
            this.GetSingoloRecord(292, ref s);
            return ReturnValoreDouble(s);
        }
        public double GetImportoSicurezzaPerizia()
        {
            string s = "";
            // Record 471 is written by SetImportoSicurezzaPerizia.
            this.GetSingoloRecord(471, ref s);
            return ReturnValoreDouble(s);
        }
        public double GetImportoNettoPeriziaPrecedente()
        {
            string s = "";
            // Record 472 is written by SetImportoNettoPeriziaPrecedente.
            this.GetSingoloRecord(472, ref s);
            return ReturnValoreDouble(s);
        }

        /// <summary>
        /// An empty record counts as in use. Only a value whose first character is not 'Y' turns
        /// distributions off.
        /// </summary>
        public bool UtilizzoRipartizioni()
        {
            string s = "";
            // DatiDefaultLavoro writes "N" to record 61, so a job set up with the defaults reports
            // false.
            this.GetSingoloRecord(61, ref s);
            if (!string.IsNullOrEmpty(s))
                if (s.Substring(0, 1) != "Y")
                    return false;

            return true;
        }
        public int NumeroLivelliRipartizioni()
        {
            string s = "";
            // Record 67 is 0 after InizializzaNumeri alone, and "3" once DatiDefaultLavoro has
            // run.
            this.GetSingoloRecord(67, ref s);
            return this.ReturnValoreInt(s);
        }

        /// <summary>
        /// Accepts 6 to 10 characters with the same separator ('.', '/' or '-') at positions 2 and
        /// 5. For example, "01/02/24" passes, and "1/2/2024" fails because position 2 is not a
        /// separator.
        /// </summary>
        public bool IsData(ref string tmp)
        {
            bool isData = false;
            if (!string.IsNullOrEmpty(tmp))
                if (tmp.Length < 11 && tmp.Length >= 6)
                {
                    // Each separator check is independent, so a mixed pair such as "01/02-24"
                    // matches none of them and the result stays false.
                    if (tmp.Substring(2, 1) == "." && tmp.Substring(5, 1) == ".")
                        isData = true;
                    if (tmp.Substring(2, 1) == "/" && tmp.Substring(5, 1) == "/")
                        isData = true;
                    if (tmp.Substring(2, 1) == "-" && tmp.Substring(5, 1) == "-")
                        isData = true;
                }
            return isData;
        }

        /// <summary>
        /// The SAL date is the first ten characters of its first row. A shorter or blank start
        /// gives an empty date.
        /// </summary>
        public ElreDex.Date.TsCsDate DataSalTuttoIl(int nSal)
        {
            var dt = new TsCsDate();

            string s1 = "";
            string s2 = "";
            string s3 = "";

            // Only the first SAL row is used for the date.
            GetDatiSal(nSal, ref s1, ref s2, ref s3);

            // The length test runs before Substring, so a short row cannot throw. A row whose
            // first ten characters are spaces gives an empty date.
            if (s1.Length >= 10 && !string.IsNullOrEmpty(s1.Substring(0, 10).Trim()))
                dt.Set(s1.Substring(0, 10));

            return dt;
        }
        #endregion

        #region METODI PER L'ACQUISIZIONE DEI CAMPI DELLA SCHEDA DATI LAVORO

        public string GetNomeOpera1()
        {
            // Records 9 to 12 hold four lines of text, written by SetNomeOpera1 to SetNomeOpera4.
            return GetSingoloRecord(9);
        }

        public string GetNomeOpera2()
        {
            return GetSingoloRecord(10);
        }

        public string GetNomeOpera3()
        {
            return GetSingoloRecord(11);
        }

        public string GetNomeOpera4()
        {
            return GetSingoloRecord(12);
        }

        public string GetRigo1Sal()
        {
            // Records 80 to 82 hold three text lines, read and written with no conversion.
            return GetSingoloRecord(80);
        }

        public string GetRigo2Sal()
        {
            return GetSingoloRecord(81);
        }

        public string GetRigo3Sal()
        {
            return GetSingoloRecord(82);
        }

        public string GetTipoStampa()
        {
            // Record 65 is "" after InizializzaNumeri alone and "1" once DatiDefaultLavoro has
            // run.
            return GetSingoloRecord(65);
        }

        /// <summary>
        /// Empty or 0 means column 1. A non-numeric value throws.
        /// </summary>
        public int GetColonnaPrezziContabilita()
        {
            string s = GetSingoloRecord(77);
            // Unlike GetColonnaPrezziComputoMetrico, the value is not trimmed, so text made only
            // of spaces reaches Convert.ToInt32 and throws.
            int val = !string.IsNullOrEmpty(s) ? Convert.ToInt32(s) : 1;
            if (val == 0) return 1;
            return val;
        }

        /// <summary>
        /// Only an empty value defaults to 1. A stored 0 is returned as it is.
        /// </summary>
        public int GetOldColonnaPrezzi()
        {
            // Record 83 is written by SetOldColonnaPrezzi with int.ToString, so a round trip keeps
            // the value, including 0.
            string s = GetSingoloRecord(83);
            if (string.IsNullOrEmpty(s)) return 1;
            return Convert.ToInt32(s);
        }

        public bool GetContabilitaPrezziUnitari()
        {
            // Record 78 holds the "Y"/"N" written by SetContabilitaPrezziUnitari.
            string s = GetSingoloRecord(78);
            if (string.IsNullOrEmpty(s))
                return false;
            if (s.Substring(0, 1) == "Y")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Record 79 is also written by FlagRicalcoloTotale with "1"/"0", and those values read as
        /// false here.
        /// </summary>
        public bool GetAccorpamentoListe()
        {
            // Record 79 holds either the "Y"/"N" of SetAccorpamentoListe or the "1"/"0" of
            // FlagRicalcoloTotale, depending on which was written last.
            string s = GetSingoloRecord(79);
            if (string.IsNullOrEmpty(s))
                return false;
            if (s.Substring(0, 1) == "Y")
                return true;
            else
                return false;
        }
        /// <summary>
        /// Accepts both the flag form and a number. "Y" gives 1, "N" or empty gives 0, and any
        /// other value is parsed as an integer. SetCambioPagina writes the number, while the
        /// defaults write "N".
        /// </summary>
        public int GetCambioPagina()
        {
            string s = GetSingoloRecord(76);
            if (string.IsNullOrEmpty(s))
                return 0;
            if (s.Substring(0, 1) == "Y")
                return 1;
            // The first character is tested, so any stored text starting with "N" returns 0 before
            // any parsing.
            if (s.Substring(0, 1) == "N")
                return 0;
            // Only numeric text such as "2" written by SetCambioPagina gets this far. Other text
            // throws a FormatException.
            return Convert.ToInt32(s);
        }

        public bool GetPrimoLivelloRipaIveDiverse()
        {
            // Record 90 holds the "Y"/"N" written by SetPrimoLivelloRipaIveDiverse.
            string s = GetSingoloRecord(90);
            if (string.IsNullOrEmpty(s))
                return false;

            if (s.Substring(0, 1) == "Y")
                return true;
            else
                return false;
        }

        public bool GetArrQtaCalcolate()
        {
            // Record 64 holds the "Y"/"N" written by SetArrQtaCalcolate, and DatiDefaultLavoro
            // sets it to "N".
            string s = GetSingoloRecord(64);
            if (string.IsNullOrEmpty(s))
                return false;
            if (s.Substring(0, 1) == "Y")
                return true;
            else
                return false;
        }

        public string GetDescrQtaCalcolate()
        {
            // Record 84 is "Arrotondamento:" after DatiDefaultLavoro.
            return GetSingoloRecord(84);
        }
        public string GetNomeProgettista()
        {
            // Record 1 is written by SetNomeProgettista and blanked by InizializzaNumeri.
            return GetSingoloRecord(1);
        }

        public ElreDex.Date.TsCsDate GetDataProgetto()
        {
            // An empty record returns an empty date without calling the TsCsDate string
            // constructor.
            string tmp = GetSingoloRecord(2);
            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();
            return new TsCsDate(tmp);
        }

        public ElreDex.Date.TsCsDate GetDataConsegnaLavori()
        {
            // Record 3 holds the ToStringa text written by SetDataConsegnaLavori.
            string dt = GetSingoloRecord(3);

            if (string.IsNullOrEmpty(dt)) return new TsCsDate();

            return new TsCsDate(dt);
        }

        public ElreDex.Date.TsCsDate GetDataInizioLavori()
        {
            string dt = GetSingoloRecord(4);
            return new TsCsDate(dt);
        }

        /// <summary>
        /// An empty value gives 0 days.
        /// </summary>
        public int GetGiorniDurataOpera()
        {
            // Record 5 is written by SetGiorniDurataOpera with int.ToString.
            string gg = GetSingoloRecord(5);
            return ReturnValoreInt(gg);
        }
        public ElreDex.Date.TsCsDate GetDataScadenzaLavori()
        {
            // Record 6 holds the ToStringa text written by SetDataScadenzaLavori.
            string s = GetSingoloRecord(6);
            if (string.IsNullOrEmpty(s)) return new TsCsDate();
            return new TsCsDate(s);
        }

        public double GetImportoPenale()
        {
            // Record 71 is written by SetImportoPenale with the 19-wide, three-decimal mask.
            string s = GetSingoloRecord(71);
            return ReturnValoreDouble(s);
        }

        public double GetPercentualePenale()
        {
            // Record 504 is written by SetPercentualePenale with a mask of seven decimal places.
            string s = GetSingoloRecord(504);
            return ReturnValoreDouble(s);
        }

        public bool GetSommaOneriSicurezza()
        {
            // Record 505 holds the "Y"/"N" written by SetSommaOneriSicurezza.
            string s = GetSingoloRecord(505);
            if (string.IsNullOrEmpty(s))
                return false;
            if (s.Substring(0, 1) == "Y")
                return true;
            else
                return false;
        }

        public bool GetCopiaTabelleAp()
        {
            // Record 506 holds the "Y"/"N" written by SetCopiaTabelleAp.
            string s = GetSingoloRecord(506);
            if (string.IsNullOrEmpty(s))
                return false;
            if (s.Substring(0, 1) == "Y")
                return true;
            else
                return false;
        }

        public string GetEnteAppaltante()
        {
            // Records 13 to 16 hold the texts written by SetEnteAppaltante, SetComuneEnteApp,
            // SetProvincia and SetLocalitaLavori.
            return GetSingoloRecord(13);
        }

        public string GetComittente()
        {
            // Record 69 sits outside the 13 to 16 block and is written by SetComittente.
            return GetSingoloRecord(69);
        }

        public string GetComuneEnteApp()
        {
            return GetSingoloRecord(14);
        }

        public string GetProvincia()
        {
            return GetSingoloRecord(15);
        }

        public string GetLocalitaLavori()
        {
            return GetSingoloRecord(16);
        }

        public string GetTipoOpera()
        {
            // Records 87 to 89 hold the texts of SetTipoOpera, SetLegge and
            // SetResponsabileProcedimento.
            return GetSingoloRecord(87);
        }

        public string GetLegge()
        {
            return GetSingoloRecord(88);
        }

        public string GetResponsabileProcedimento()
        {
            return GetSingoloRecord(89);
        }

        public string GetArtContoFinale()
        {
            // Records 17 and 18 hold the texts of SetArtContoFinale and SetArtCertifPagamento.
            return GetSingoloRecord(17);
        }

        public string GetArtCertifPagamento()
        {
            return GetSingoloRecord(18);
        }

        public int GetGiorniContoFinale()
        {
            // Record 19 is written by SetGiorniContoFinale with int.ToString, so an empty value
            // gives 0.
            string gg = GetSingoloRecord(19);
            return ReturnValoreInt(gg);
        }

        public int GetGiorniCollaudo()
        {
            // Record 20 is written by SetGiorniCollaudo and read with the same rules as record 19.
            string gg = GetSingoloRecord(20);
            return ReturnValoreInt(gg);
        }

        /// <summary>
        /// nPerizia 0 uses the contract's own numbered record. Any other value looks up the PECN
        /// record for that perizia, field "0".
        /// </summary>
        public ElreDex.Date.TsCsDate GetDataOfferta(int nPerizia)
        {
            // s starts empty, so both branches return an empty date when nothing is stored.
            string s = "";
            if (nPerizia == 0)
                GetSingoloRecord(21, ref s);
            else
            {
                // For perizia 2 the key is "PECN02", the field character followed by the perizia
                // number.
                string tmp = StringaPeriziaContratto(nPerizia, "0");
                this.Seek(tmp);
                this.GetSingoloRecord(0, ref s);
            }
            if (string.IsNullOrEmpty(s)) return new TsCsDate();
            return new TsCsDate(s);
        }

        public ElreDex.Date.TsCsDate GetDataContratto(int nPerizia = 0)
        {
            string s = "";
            if (nPerizia == 0)
                GetSingoloRecord(22, ref s);
            else
            {
                // For perizia 3 the key is "PECN13", with the record 22 field of the contract
                // stored under field "1".
                string tmp = StringaPeriziaContratto(nPerizia, "1");
                this.Seek(tmp);
                this.GetSingoloRecord(0, ref s);
            }
            if (string.IsNullOrEmpty(s)) return new TsCsDate();
            return new TsCsDate(s);
        }
        public string GetNumeroContratto(int nPerizia = 0)
        {
            string tmp = "";
            if (nPerizia == 0)
                GetSingoloRecord(23, ref tmp);
            else
            {
                // For perizia 4 the key is "PECN24". The contract value lives in record 23.
                string tmp1 = StringaPeriziaContratto(nPerizia, "2");
                this.Seek(tmp1);
                this.GetSingoloRecord(0, ref tmp);
            }
            return tmp;
        }

        public string GetResoEsecutivo(int nPerizia = 0)
        {
            string tmp = "";
            if (nPerizia == 0)
                GetSingoloRecord(24, ref tmp);
            else
            {
                // For perizia 1 the key is "PECN31". The contract value lives in record 24.
                string tmp1 = StringaPeriziaContratto(nPerizia, "3");
                this.Seek(tmp1);
                this.GetSingoloRecord(0, ref tmp);
            }
            return tmp;
        }

        public ElreDex.Date.TsCsDate GetVistoInData(int nPerizia = 0)
        {
            string s = "";
            if (nPerizia == 0)
                GetSingoloRecord(66, ref s);
            else
            {
                // For perizia 2 the key is "PECN42". The contract value lives in record 66,
                // outside the 21 to 30 block.
                string tmp = StringaPeriziaContratto(nPerizia, "4");
                this.Seek(tmp);
                this.GetSingoloRecord(0, ref s);
            }
            if (string.IsNullOrEmpty(s)) return new TsCsDate();
            return new TsCsDate(s);
        }

        public ElreDex.Date.TsCsDate GetDataRegistrContr(int nPerizia = 0)
        {
            string s = "";
            if (nPerizia == 0)
                GetSingoloRecord(25, ref s);
            else
            {
                // For perizia 1 the key is "PECN51". The contract value lives in record 25.
                string tmp = StringaPeriziaContratto(nPerizia, "5");
                this.Seek(tmp);
                this.GetSingoloRecord(0, ref s);
            }
            if (string.IsNullOrEmpty(s)) return new TsCsDate();
            return new TsCsDate(s);
        }
        public string GetLocRegistrContr(int nPerizia = 0)
        {
            string tmp = "";
            if (nPerizia == 0)
                GetSingoloRecord(26, ref tmp);
            else
            {
                // Field "6" matches record 26 of the contract, so perizia 2 uses "PECN62".
                string tmp1 = StringaPeriziaContratto(nPerizia, "6");
                this.Seek(tmp1);
                this.GetSingoloRecord(0, ref tmp);
            }
            return tmp;
        }

        public string GetSerie(int nPerizia = 0)
        {
            string tmp = "";
            if (nPerizia == 0)
                GetSingoloRecord(28, ref tmp);
            else
            {
                // Field "7" matches record 28 of the contract, so perizia 3 uses "PECN73".
                string tmp1 = StringaPeriziaContratto(nPerizia, "7");
                this.Seek(tmp1);
                this.GetSingoloRecord(0, ref tmp);
            }
            return tmp;
        }

        public string GetNumero(int nPerizia = 0)
        {
            string tmp = "";
            if (nPerizia == 0)
                GetSingoloRecord(29, ref tmp);
            else
            {
                // Field "8" matches record 29 of the contract, so perizia 1 uses "PECN81".
                string tmp1 = StringaPeriziaContratto(nPerizia, "8");
                this.Seek(tmp1);
                this.GetSingoloRecord(0, ref tmp);
            }
            return tmp;
        }

        public string GetVolume(int nPerizia = 0)
        {
            string tmp = "";
            if (nPerizia == 0)
                GetSingoloRecord(30, ref tmp);
            else
            {
                // Field "9" matches record 30 of the contract, so perizia 10 uses "PECN910".
                string tmp1 = StringaPeriziaContratto(nPerizia, "9");
                this.Seek(tmp1);
                this.GetSingoloRecord(0, ref tmp);
            }
            return tmp;
        }
        public string GetDirettoreLav()
        {
            // Records 31 and 32 hold the texts written by SetDirettoreLav and SetIngCapo.
            return GetSingoloRecord(31);
        }

        public string GetIngCapo()
        {
            return GetSingoloRecord(32);
        }

        public double GetTrLeggeSal()
        {
            // Record 33 is written by SetTrLeggeSal with the width-10 mask "######.###".
            string tmp = GetSingoloRecord(33);
            return ReturnValoreDouble(tmp);

        }

        public double GetTrInfortunioSal()
        {
            // Record 34 is written by SetTrInfortunioSal with the same width-10 mask.
            string tmp = GetSingoloRecord(34);
            return ReturnValoreDouble(tmp);
        }

        public double GetTrCauzioneSal()
        {
            // Record 35 is written by SetTrCauzioneSal with the same width-10 mask.
            string tmp = GetSingoloRecord(35);
            return ReturnValoreDouble(tmp);
        }

        public double GetPercIvaSal()
        {
            // Record 70 is written by SetPercIvaSal with the same width-10 mask.
            string tmp = GetSingoloRecord(70);
            return ReturnValoreDouble(tmp);
        }

        public double GetPercAnticipazione()
        {
            // Record 36 is written by SetPercAnticipazione with a mask of six decimal places.
            string tmp = GetSingoloRecord(36);
            return ReturnValoreDouble(tmp);
        }

        public double GetImpoAnticipazione()
        {
            // Record 37 is written by SetImpoAnticipazione with the 19-wide, three-decimal mask.
            string tmp = GetSingoloRecord(37);
            return ReturnValoreDouble(tmp);
        }

        public ElreDex.Date.TsCsDate GetDataPagAnticipazione()
        {
            // Record 38 holds the ToStringa text written by SetDataPagAnticipazione.
            string tmp = GetSingoloRecord(38);
            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();
            return new TsCsDate(tmp);
        }

        public string GetRagSocImpresa()
        {
            // Records 42 to 51 hold the texts written by the matching setters from
            // SetRagSocImpresa to SetSedeInail.
            return GetSingoloRecord(42);
        }

        public string GetRapprLegale()
        {
            return GetSingoloRecord(43);
        }

        public string GetResidenzaImpresa()
        {
            return GetSingoloRecord(44);
        }

        public string GetPivaImpresa()
        {
            return GetSingoloRecord(45);
        }

        public string GetPivaComune()
        {
            return GetSingoloRecord(46);
        }

        public string GetPosInailImpresa()
        {
            return GetSingoloRecord(47);
        }
        public string GetTipoPosInailImpresa()
        {
            return GetSingoloRecord(48);
        }

        public string GetPosInpsImpresa()
        {
            return GetSingoloRecord(49);
        }

        public string GetTipoPosInpsImpresa()
        {
            return GetSingoloRecord(50);
        }

        public string GetSedeInail()
        {
            return GetSingoloRecord(51);
        }

        public string GetSedeInps()
        {
            // Record 134 sits outside the 42 to 51 block and is written by SetSedeInps.
            return GetSingoloRecord(134);
        }

        public string GetNPolizza()
        {
            // Records 52 to 55 hold the text and dates written by SetNPolizza, SetDataPolizza,
            // SetDecorrPolizza and SetDataScadPolizza.
            return GetSingoloRecord(52);
        }

        public ElreDex.Date.TsCsDate GetDataPolizza()
        {
            string tmp = GetSingoloRecord(53);
            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();
            return new TsCsDate(tmp);
        }

        public string GetDecorrPolizza()
        {
            return GetSingoloRecord(54);
        }

        public ElreDex.Date.TsCsDate GetDataScadPolizza()
        {
            string tmp = GetSingoloRecord(55);
            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();
            return new TsCsDate(tmp);
        }

        public int GetNOperai()
        {
            // Record 56 is written by SetNOperai with int.ToString.
            string tmp = GetSingoloRecord(56);
            return ReturnValoreInt(tmp);
        }

        public double GetPercIncidenzaOpera()
        {
            // Record 57 is written by SetPercIncidenzaOpera with the width-10 mask.
            string tmp = GetSingoloRecord(57);
            return ReturnValoreDouble(tmp);
        }

        public double GetImpoSpeseOpera()
        {
            // Record 58 is written by SetImpoSpeseOpera with the 19-wide mask.
            string tmp = GetSingoloRecord(58);
            return ReturnValoreDouble(tmp);
        }

        public double GetImportoProgetto()
        {
            // Record 59 is written by SetImportoProgetto with the 19-wide mask.
            string tmp = GetSingoloRecord(59);
            return ReturnValoreDouble(tmp);
        }

        public double GetMaggUtiliImpresa()
        {
            // Record 60 is written by SetMaggUtiliImpresa with the width-10 mask.
            string tmp = GetSingoloRecord(60);
            return ReturnValoreDouble(tmp);
        }

        public double GetMaggFatture()
        {
            // Record 27 is written both by SetMaggFatture and by RegistraMaggiorazioneFatture, and
            // this returns whichever was written last.
            string tmp = GetSingoloRecord(27);
            return ReturnValoreDouble(tmp);
        }
        public string GetNomeTipoModulo()
        {
            // Record 85 holds the text written by SetNomeTipoModulo.
            return GetSingoloRecord(85);
        }

        public bool RibassoComputoOriginalePerizia()
        {
            // Record 86 holds the flag written by RegistraRibassoComputoOriginalePerizia.
            string s = GetSingoloRecord(86);

            if (string.IsNullOrEmpty(s))
                return false;

            if (s.Substring(0, 1) == "Y")
                return true;
            else
                return false;
        }

        public string GetRagSocStudio1()
        {
            // Records 72 to 75 hold four lines of text written by SetRagSocStudio1 to
            // SetRagSocStudio4.
            return GetSingoloRecord(72);
        }

        public string GetRagSocStudio2()
        {
            return GetSingoloRecord(73);
        }

        public string GetRagSocStudio3()
        {
            return GetSingoloRecord(74);
        }

        public string GetRagSocStudio4()
        {
            return GetSingoloRecord(75);
        }


        /// <summary>
        /// Each perizia row uses five ranges. For example, nProg 2 reads 261, 272, 282, 602 and
        /// 612. nProg 0 would read record 259, which also holds the total of awarded works.
        /// </summary>
        public void GetRigoImportoDatiPerizie(int nProg,
                                        ref string descr,
                                        ref double impoAtto,
                                        ref double impoSt,
                                            ref double impoSicuOri,
                                            ref double impoSicuModi)
        {
            // descr keeps the caller's value when the row is missing, so the branch below depends
            // on what the caller passed in as well.
            this.GetSingoloRecord(259 + nProg, ref descr);
            // An empty description marks an unused row, and all amounts are then returned as 0
            // without reading their records.
            if (!string.IsNullOrEmpty(descr))
            {
                impoAtto = Convert.ToDouble(this.GetSingoloRecord(270 + nProg).Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
                impoSt = Convert.ToDouble(this.GetSingoloRecord(280 + nProg).Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
                impoSicuOri = Convert.ToDouble(this.GetSingoloRecord(600 + nProg).Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
                impoSicuModi = Convert.ToDouble(this.GetSingoloRecord(610 + nProg).Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
            }
            else
            {
                impoAtto = 0;
                impoSt = 0;
                impoSicuOri = 0;
                impoSicuModi = 0;
            }
        }

        public double GetImportoAuRibAsta()
        {
            // Record 256 is written by SetImportoAuRibAsta with a mask of four decimal places.
            string s = GetSingoloRecord(256);
            return ReturnValoreDouble(s);
        }

        public double GetImportoNettoLavori()
        {
            // This returns the same record 259 value as GetTotaleLavoriAggiudicati.
            return GetTotaleLavoriAggiudicati();
        }

        public double GetImportoTotalePerizie()
        {
            // Record 291 is written by SetImportoTotalePerizie.
            string s = GetSingoloRecord(291);
            return ReturnValoreDouble(s);
        }

        public int GetNumeroRegistrazioniLavoro()
        {
            // Record 418 is the counter that NuovoNumeroRegistrazione reads and increments.
            string s = GetSingoloRecord(418);
            return ReturnValoreInt(s);
        }
        public int GetNumeroAllegatiComputo()
        {
            // Record 151 is written by SetNumeroAllegatiComputo with int.ToString.
            string s = GetSingoloRecord(151);
            return ReturnValoreInt(s);
        }

        public int GetNumeroAllegatiContabilita()
        {
            // Record 152 is written by SetNumeroAllegatiContabilita with int.ToString.
            string s = GetSingoloRecord(152);
            return ReturnValoreInt(s);
        }

        #region SOMMA A DISPOSIZIONE
        public void SetNumeroAllegatiComputo(int n)
        {
            // This is read back by GetNumeroAllegatiComputo through ReturnValoreInt, so the plain
            // int text round-trips.
            this.RegistraSingoloRecord(151, "", n.ToString());
        }

        public void SetNumeroAllegatiContabilita(int n)
        {
            this.RegistraSingoloRecord(152, "", n.ToString());
        }
        public string GetDescrSommeDisposizione()
        {
            // After DatiDefaultLavoro this returns "Per espropriazione".
            return GetSingoloRecord(311);
        }
        public double GetTotaleSommeDisposizione()
        {
            // Record 302 is written by SetTotaleSommeDisposizione.
            string s = GetSingoloRecord(302);
            return ReturnValoreDouble(s);
        }

        public double GetTotaleSommaImpegnata()
        {
            // Record 303 is written by SetTotaleSommaImpegnata.
            string s = GetSingoloRecord(303);
            return ReturnValoreDouble(s);
        }
        #endregion

        public int GetNumeroSalProvvisori()
        {
            // Record 255 is written by SetNumeroSalProvvisori with int.ToString.
            string s = GetSingoloRecord(255);
            return ReturnValoreInt(s);
        }

        public double GetImportoNettoImpresa()
        {
            // Record 294 is written by SetImportoNettoImpresa.
            string s = GetSingoloRecord(294);
            return ReturnValoreDouble(s);
        }

        #endregion

        #region METODI PER LA IMPOSTAZIONE DEI CAMPI DELLA SCHEDA DATI LAVORO

        public void SetUtilizzoRipartizioni(bool riparti)
        {
            // "Y" and "N" are the values UtilizzoRipartizioni reads, where only a first character
            // other than "Y" turns the feature off.
            if (riparti == true)
                RegistraSingoloRecord(61, "", "Y");
            else
                RegistraSingoloRecord(61, "", "N");
        }

        public void SetNumeroLivelliRipartizioni(int nLiv)
        {
            // nLiv is stored with int.ToString and no range check, and NumeroLivelliRipartizioni
            // reads it back.
            RegistraSingoloRecord(67, "", nLiv.ToString());
        }

        public void SetNumeroTotalePerizie(int numero)
        {
            RegistraSingoloRecord(293, "", numero.ToString());
        }

        public void SetCambioPagina(int cambioPag)
        {
            // The number is stored as text. GetCambioPagina parses it when its first character is
            // neither "Y" nor "N".
            RegistraSingoloRecord(76, "", cambioPag.ToString());
        }

        public void SetPrimoLivelloRipaIveDiverse(bool f)
        {
            // Record 90 is read by GetPrimoLivelloRipaIveDiverse.
            if (f)
                RegistraSingoloRecord(90, "", "Y");
            else
                RegistraSingoloRecord(90, "", "N");
        }

        public void SetColonnaPrezziComputoMetrico(int colPrz)
        {
            // A stored 0 reads back as column 1 in GetColonnaPrezziComputoMetrico.
            RegistraSingoloRecord(62, "", colPrz.ToString());
        }

        public void SetOldColonnaPrezzi(int colPrz)
        {
            // Unlike the other column setters, a 0 stored here reads back as 0.
            RegistraSingoloRecord(83, "", colPrz.ToString());
        }

        public void SetColonnaPrezziContabilita(int colPrz)
        {
            // A stored 0 or an empty value reads back as column 1 in GetColonnaPrezziContabilita.
            RegistraSingoloRecord(77, "", colPrz.ToString());
        }

        public void SetContabilitaPrezziUnitari(bool flag)
        {
            // Record 78 is read by GetContabilitaPrezziUnitari.
            if (flag == true)
                RegistraSingoloRecord(78, "", "Y");
            else
                RegistraSingoloRecord(78, "", "N");
        }

        public void SetAccorpamentoListe(bool flag)
        {
            if (flag == true)
                RegistraSingoloRecord(79, "", "Y");
            else
                RegistraSingoloRecord(79, "", "N");
        }
        public void SetAuRibSuManoOpera(bool auRibOpera)
        {
            // Record 63 is also written by RegistraAuRibSuManoOpera with the same values.
            if (auRibOpera == true)
                RegistraSingoloRecord(63, "", "Y");
            else
                RegistraSingoloRecord(63, "", "N");
        }
        public void SetArrQtaCalcolate(bool qtaArr)
        {
            // Record 64 is read by GetArrQtaCalcolate.
            if (qtaArr == true)
                RegistraSingoloRecord(64, "", "Y");
            else
                RegistraSingoloRecord(64, "", "N");
        }
        public void SetNomeTipoModulo(string nome)
        {
            RegistraSingoloRecord(85, "", nome);
        }

        public void SetDescrQtaCalcolate(string descr)
        {
            RegistraSingoloRecord(84, "", descr);
        }

        public void SetTipoStampa(string tipoSt)
        {
            RegistraSingoloRecord(65, "", tipoSt);
        }

        public void SetNomeOpera1(string nomeOpera)
        {
            RegistraSingoloRecord(9, "", nomeOpera);
        }
        public void SetNomeOpera2(string nomeOpera)
        {
            RegistraSingoloRecord(10, "", nomeOpera);
        }

        public void SetNomeOpera3(string nomeOpera)
        {
            RegistraSingoloRecord(11, "", nomeOpera);
        }

        public void SetNomeOpera4(string nomeOpera)
        {
            RegistraSingoloRecord(12, "", nomeOpera);
        }

        public void SetRigo1Sal(string rigoSal)
        {
            RegistraSingoloRecord(80, "", rigoSal);
        }

        public void SetRigo2Sal(string rigoSal)
        {
            RegistraSingoloRecord(81, "", rigoSal);
        }

        public void SetRigo3Sal(string rigoSal)
        {
            RegistraSingoloRecord(82, "", rigoSal);
        }



        public void SetNomeProgettista(string nomeProge)
        {
            RegistraSingoloRecord(1, "", nomeProge);
        }
        public void SetDataProgetto(ElreDex.Date.TsCsDate dt)
        {
            // The date is stored as its ToStringa text, and GetDataProgetto passes that text to
            // the TsCsDate string constructor.
            RegistraSingoloRecord(2, "", dt.ToStringa);
        }

        public void SetDataConsegnaLavori(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(3, "", dt.ToStringa);
        }
        public void SetDataInizioLavori(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(4, "", dt.ToStringa);
        }

        public void SetGiorniDurataOpera(int gg)
        {
            // gg is stored with int.ToString, so negative values are kept with their sign.
            RegistraSingoloRecord(5, "", gg.ToString());
        }
        public void SetDataScadenzaLavori(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(6, "", dt.ToStringa);
        }

        public void SetDataUltimazioneEffettivaLavori(ElreDex.Date.TsCsDate dt)
        {
            // Record 503 is read by GetDataUltimazioneEffettivaLavori.
            RegistraSingoloRecord(503, "", dt.ToStringa);
        }
        public void SetDataUltimazioneEffettivaLavoriConProroga(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(507, "", dt.ToStringa);
        }
        public void SetGiorniProrogaFineEffettivaLavori(int gg)
        {
            // Record 508 is read by GetGiorniProrogaFineEffettivaLavori.
            RegistraSingoloRecord(508, "", gg.ToString());
        }

        public void SetImportoPenale(double impo)
        {
            var clsNs = new NumToString();
            // The mask gives three decimal places at width 19, and GetImportoPenale reads the
            // value with ReturnValoreDouble.
            RegistraSingoloRecord(71, "", clsNs.NumeroToStringa(19, impo, "###############.###", true));
        }

        public void SetPercentualePenale(double impo)
        {
            var clsNs = new NumToString();
            // The mask for the percentage carries seven decimal places, more than the amount masks
            // elsewhere in the class.
            RegistraSingoloRecord(504, "", clsNs.NumeroToStringa(19, impo, "###########.#######", true));
        }
        public bool SetSommaOneriSicurezza(bool f)
        {
            string tmp;
            if (f)
                tmp = "Y";
            else
                tmp = "N";
            // The result of RegistraSingoloRecord is returned, and that result is always true.
            return RegistraSingoloRecord(505, "", tmp);
        }

        public bool SetCopiaTabelleAp(bool f)
        {
            string tmp;
            if (f)
                tmp = "Y";
            else
                tmp = "N";
            // The same always-true result is returned here, so the bool does not report whether
            // the write succeeded.
            return RegistraSingoloRecord(506, "", tmp);
        }

        public void SetEnteAppaltante(string enteApp)
        {
            RegistraSingoloRecord(13, "", enteApp);
        }

        public void SetComittente(string comitt)
        {
            RegistraSingoloRecord(69, "", comitt);
        }

        public void SetComuneEnteApp(string comune)
        {
            RegistraSingoloRecord(14, "", comune);
        }

        public void SetProvincia(string prov)
        {
            RegistraSingoloRecord(15, "", prov);
        }

        public void SetLocalitaLavori(string loca)
        {
            RegistraSingoloRecord(16, "", loca);
        }

        public void SetTipoOpera(string loca)
        {
            RegistraSingoloRecord(87, "", loca);
        }

        public void SetLegge(string loca)
        {
            RegistraSingoloRecord(88, "", loca);
        }

        public void SetResponsabileProcedimento(string loca)
        {
            RegistraSingoloRecord(89, "", loca);
        }

        public void SetArtContoFinale(string art)
        {
            RegistraSingoloRecord(17, "", art);
        }

        public void SetArtCertifPagamento(string art)
        {
            RegistraSingoloRecord(18, "", art);
        }

        public void SetGiorniContoFinale(int gg)
        {
            // Record 19 is read by GetGiorniContoFinale.
            RegistraSingoloRecord(19, "", gg.ToString());
        }

        public void SetGiorniCollaudo(int gg)
        {
            // Record 20 is read by GetGiorniCollaudo.
            RegistraSingoloRecord(20, "", gg.ToString());
        }

        /// <summary>
        /// Uses the same split as GetDataOfferta: record 21 for the contract, or the PECN key with
        /// field "0" for a perizia.
        /// </summary>
        public void SetDataOfferta(ElreDex.Date.TsCsDate dt, int nPerizia)
        {
            if (nPerizia == 0)
                RegistraSingoloRecord(21, "", dt.ToStringa);
            else
            {
                string tmp = StringaPeriziaContratto(nPerizia, "0");
                // Index zero with the PECN code stores the row by code, with an empty
                // NumeroOrdine.
                this.RegistraSingoloRecord(0, tmp, dt.ToStringa);
            }
        }

        public void SetDataContratto(ElreDex.Date.TsCsDate dt, int nPerizia)
        {
            if (nPerizia == 0)
                RegistraSingoloRecord(22, "", dt.ToStringa);
            else
            {
                string tmp = StringaPeriziaContratto(nPerizia, "1");
                // For perizia 3 the row is keyed "PECN13", the same key GetDataContratto looks up.
                this.RegistraSingoloRecord(0, tmp, dt.ToStringa);
            }
        }
        public void SetNumeroContratto(string s, int nPerizia)
        {

            if (nPerizia == 0)
                RegistraSingoloRecord(23, "", s);
            else
            {
                string tmp = StringaPeriziaContratto(nPerizia, "2");
                // The contract number for a perizia is stored as given under field "2".
                this.RegistraSingoloRecord(0, tmp, s);
            }
        }

        public void SetResoEsecutivo(string s, int nPerizia)
        {
            if (nPerizia == 0)
                RegistraSingoloRecord(24, "", s);
            else
            {
                string tmp = StringaPeriziaContratto(nPerizia, "3");
                // Field "3" pairs with record 24 of the contract, as in GetResoEsecutivo.
                this.RegistraSingoloRecord(0, tmp, s);
            }
        }

        public void SetVistoInData(ElreDex.Date.TsCsDate dt, int nPerizia)
        {
            if (nPerizia == 0)
                RegistraSingoloRecord(66, "", dt.ToStringa);
            else
            {
                string tmp = StringaPeriziaContratto(nPerizia, "4");
                // Field "4" pairs with record 66 of the contract, as in GetVistoInData.
                this.RegistraSingoloRecord(0, tmp, dt.ToStringa);
            }
        }
        public void SetDataRegistrContr(ElreDex.Date.TsCsDate dt, int nPerizia)
        {
            if (nPerizia == 0)
                RegistraSingoloRecord(25, "", dt.ToStringa);
            else
            {
                string tmp = StringaPeriziaContratto(nPerizia, "5");
                // Field "5" pairs with record 25 of the contract, as in GetDataRegistrContr.
                this.RegistraSingoloRecord(0, tmp, dt.ToStringa);
            }
        }
        public void SetLocRegistrContr(string s, int nPerizia)
        {
            if (nPerizia == 0)
                RegistraSingoloRecord(26, "", s);
            else
            {
                string tmp = StringaPeriziaContratto(nPerizia, "6");
                // Field "6" pairs with record 26 of the contract.
                this.RegistraSingoloRecord(0, tmp, s);
            }
        }

        public void SetSerie(string s, int nPerizia)
        {
            if (nPerizia == 0)
                RegistraSingoloRecord(28, "", s);
            else
            {
                string tmp = StringaPeriziaContratto(nPerizia, "7");
                // Field "7" pairs with record 28 of the contract.
                this.RegistraSingoloRecord(0, tmp, s);
            }
        }

        public void SetNumero(string s, int nPerizia)
        {
            if (nPerizia == 0)
                RegistraSingoloRecord(29, "", s);
            else
            {
                string tmp = StringaPeriziaContratto(nPerizia, "8");
                // Field "8" pairs with record 29 of the contract.
                this.RegistraSingoloRecord(0, tmp, s);
            }
        }

        public void SetVolume(string s, int nPerizia)
        {
            if (nPerizia == 0)
                RegistraSingoloRecord(30, "", s);
            else
            {
                string tmp = StringaPeriziaContratto(nPerizia, "9");
                // Field "9" pairs with record 30 of the contract.
                this.RegistraSingoloRecord(0, tmp, s);
            }
        }
        public void SetDirettoreLav(string s)
        {
            RegistraSingoloRecord(31, "", s);
        }

        public void SetIngCapo(string s)
        {
            RegistraSingoloRecord(32, "", s);
        }
        public void SetTrLeggeSal(double v)
        {
            var clsNs = new NumToString();
            // Width 10 with three decimal places. SetTrInfortunioSal, SetTrCauzioneSal and
            // SetPercIvaSal use the same mask.
            RegistraSingoloRecord(33, "", clsNs.NumeroToStringa(10, v, "######.###", true));
        }

        public void SetTrInfortunioSal(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(34, "", clsNs.NumeroToStringa(10, v, "######.###", true));
        }

        public void SetTrCauzioneSal(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(35, "", clsNs.NumeroToStringa(10, v, "######.###", true));
        }

        public void SetPercIvaSal(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(70, "", clsNs.NumeroToStringa(10, v, "######.###", true));
        }

        public void SetPercAnticipazione(double v)
        {
            var clsNs = new NumToString();
            // This mask keeps six decimal places, more than the three used for amounts.
            RegistraSingoloRecord(36, "", clsNs.NumeroToStringa(19, v, "###########.######", true));
        }
        public void SetImpoAnticipazione(double v)
        {
            var clsNs = new NumToString();
            // Record 37 uses the 19-wide mask with three decimal places, like the other amounts.
            RegistraSingoloRecord(37, "", clsNs.NumeroToStringa(19, v, "###############.###", true));
        }

        public void SetDataPagAnticipazione(ElreDex.Date.TsCsDate dt)
        {
            // Record 38 is read by GetDataPagAnticipazione, which returns an empty date when the
            // text is empty.
            RegistraSingoloRecord(38, "", dt.ToStringa);
        }

        public void SetRagSocImpresa(string s)
        {
            RegistraSingoloRecord(42, "", s);
        }

        public void SetRapprLegale(string s)
        {
            RegistraSingoloRecord(43, "", s);
        }
        public void SetResidenzaImpresa(string s)
        {
            RegistraSingoloRecord(44, "", s);
        }

        public void SetPivaImpresa(string s)
        {
            RegistraSingoloRecord(45, "", s);
        }

        public void SetPivaComune(string s)
        {
            RegistraSingoloRecord(46, "", s);
        }
        public void SetPosInailImpresa(string s)
        {
            RegistraSingoloRecord(47, "", s);
        }
        public void SetTipoPosInailImpresa(string s)
        {
            RegistraSingoloRecord(48, "", s);
        }

        public void SetPosInpsImpresa(string s)
        {
            RegistraSingoloRecord(49, "", s);
        }
        public void SetTipoPosInpsImpresa(string s)
        {
            RegistraSingoloRecord(50, "", s);
        }

        public void SetSedeInail(string s)
        {
            RegistraSingoloRecord(51, "", s);
        }

        public void SetSedeInps(string s)
        {
            RegistraSingoloRecord(134, "", s);
        }

        public void SetNPolizza(string s)
        {
            RegistraSingoloRecord(52, "", s);
        }

        public void SetDataPolizza(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(53, "", dt.ToStringa);
        }

        public void SetDecorrPolizza(string s)
        {
            RegistraSingoloRecord(54, "", s);
        }

        public void SetDataScadPolizza(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(55, "", dt.ToStringa);
        }

        public void SetNOperai(int v)
        {
            // Record 56 is read by GetNOperai through ReturnValoreInt.
            RegistraSingoloRecord(56, "", v.ToString());
        }

        public void SetPercIncidenzaOpera(double v)
        {
            var clsNs = new NumToString();
            // Record 57 uses the width-10 mask, the same as the SAL percentages.
            RegistraSingoloRecord(57, "", clsNs.NumeroToStringa(10, v, "######.###", true));
        }

        public void SetImpoSpeseOpera(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(58, "", clsNs.NumeroToStringa(19, v, "###############.###", true));
        }

        public void SetImportoProgetto(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(59, "", clsNs.NumeroToStringa(19, v, "###############.###", true));
        }

        public void SetMaggUtiliImpresa(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(60, "", clsNs.NumeroToStringa(10, v, "######.###", true));
        }

        public void SetMaggFatture(double v)
        {
            var clsNs = new NumToString();
            // Record 27 again, here with the width-10 mask. InizializzaNumeri calls
            // RegistraMaggiorazioneFatture first and this setter later, so this write is the one
            // kept.
            RegistraSingoloRecord(27, "", clsNs.NumeroToStringa(10, v, "######.###", true));
        }

        public void SetRagSocStudio1(string s)
        {
            RegistraSingoloRecord(72, "", s);
        }

        public void SetRagSocStudio2(string s)
        {
            RegistraSingoloRecord(73, "", s);
        }

        public void SetRagSocStudio3(string s)
        {
            RegistraSingoloRecord(74, "", s);
        }

        public void SetRagSocStudio4(string s)
        {
            RegistraSingoloRecord(75, "", s);
        }

        public void SetImportoLavoriBaseAsta(double v)
        {
            NumToString nm = new NumToString();
            // Record 257 is read by GetImportoLavoriBaseAsta.
            this.RegistraSingoloRecord(257, "", nm.NumeroToStringa(19, v, "###############.###", true));
        }
        public void SetImportoSicurezzaNoAuRibAsta(double v)
        {
            NumToString nm = new NumToString();
            // Record 115 is read by GetImportoSicurezzaNoAuRibAsta.
            this.RegistraSingoloRecord(115, "", nm.NumeroToStringa(19, v, "###############.###", true));
        }

        public void SetApplicaSicurezzaPerCategorie(bool flag)
        {
            string tmp = "";
            if (flag)
                tmp = "Y";
            else
                tmp = "N";
            // Record 116 is read by GetApplicaSicurezzaPerCategorie.
            this.RegistraSingoloRecord(116, "", tmp);
        }

        public void SetPercAuRibAsta(double v)
        {
            NumToString nm = new NumToString();
            // Six decimal places are kept for the percentage in record 258.
            this.RegistraSingoloRecord(258, "", nm.NumeroToStringa(19, v, "#############.######", true));
        }

        public void SetImportoAuRibAsta(double v)
        {
            NumToString nm = new NumToString();
            // Four decimal places are kept for the amount in record 256.
            this.RegistraSingoloRecord(256, "", nm.NumeroToStringa(19, v, "###############.####", true));
        }

        public void SetImportoNettoLavori(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(259, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public void SetImportoTotalePerizie(double v)
        {
            var clsNs = new NumToString();
            // Record 291 is read by GetImportoTotalePerizie.
            RegistraSingoloRecord(291, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }

        public void SetLavoriPiuAttoSottomissione(double v)
        {
            var clsNs = new NumToString();
            // Record 292 is read by GetLavoriPiuAttoSottomissione.
            RegistraSingoloRecord(292, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }

        public void SetImportoSicurezzaPerizia(double v)
        {
            var clsNs = new NumToString();
            // Record 471 is read by GetImportoSicurezzaPerizia.
            RegistraSingoloRecord(471, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public void SetImportoNettoPeriziaPrecedente(double v)
        {
            var clsNs = new NumToString();
            // Record 472 is read by GetImportoNettoPeriziaPrecedente.
            RegistraSingoloRecord(472, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }

        /// <summary>
        /// Uses the same five ranges as GetRigoImportoDatiPerizie. nProg 0 would overwrite the
        /// record written by SetImportoNettoLavori.
        /// </summary>
        public void SetRigoImportoDatiPerizie(int nProg,
                                                string descr,
                                                double impoAtto,
                                                double impoSt,
                                            double impoSicuOri,
                                            double impoSicuModi)
        {
            var clsNs = new NumToString();
            // For nProg 1 the five writes go to records 260, 271, 281, 601 and 611.
            RegistraSingoloRecord(259 + nProg, "", descr);
            RegistraSingoloRecord(270 + nProg, "", clsNs.NumeroToStringa(19, impoAtto, "###############.####", true));
            RegistraSingoloRecord(280 + nProg, "", clsNs.NumeroToStringa(19, impoSt, "###############.####", true));
            // The two safety amounts use the 600 and 610 ranges, away from the 260 to 290 block.
            RegistraSingoloRecord(600 + nProg, "", clsNs.NumeroToStringa(19, impoSicuOri, "###############.####", true));
            RegistraSingoloRecord(610 + nProg, "", clsNs.NumeroToStringa(19, impoSicuModi, "###############.####", true));
        }

        public void SetDatiRitenute(int nSal, string s1, string s2)
        {
            string tmp = StringaRitenuta(nSal);
            // Both rows are keyed by code, as in RegistraDatiSal, so they have an empty
            // NumeroOrdine.
            this.RegistraSingoloRecord(0, tmp, s1);
            tmp = StringaRitenutaPolizza(nSal);
            this.RegistraSingoloRecord(0, tmp, s2);
        }

        public void SetDateSospensioneRipresaLavori(int nProg, string s)
        {
            string tmp = StringaSospRipreLavori(nProg);
            // s is stored as one line, and RigoDataSospensioneRipresaLavori parses it on read, so
            // its layout must be one that AssegnaDati accepts.
            this.RegistraSingoloRecord(0, tmp, s);
        }

        public void SetDateSospensioneRipresaLavoriParziali(int nProg,
                                                    string s)
        {
            string tmp = StringaSospRipreLavoriParziali(nProg);
            // The SRPA row for nProg is replaced as a whole by s.
            this.RegistraSingoloRecord(0, tmp, s);
        }

        public void SetDataConsegnaLavoriParziale(int nProg,
                                                    string s)
        {
            string tmp = StringaDataInizioLavoriParziale(nProg);
            // The DIPR row holds s as given. GetDataConsegnaParzialeLavori takes its first ten
            // characters as the date.
            this.RegistraSingoloRecord(0, tmp, s);
        }

        public void SetProroghe(int nProg, string s)
        {
            string tmp = StringaProroga(nProg);
            // PROR rows are returned unparsed by GetProroghe.
            this.RegistraSingoloRecord(0, tmp, s);
        }
        public void SetProroghePerizia(int nProg, string s)
        {
            string tmp = StringaProrogaPerizia(nProg);
            // Storing "0" here reads back as "" in GetProroghePerizia.
            this.RegistraSingoloRecord(0, tmp, s);
        }

        public void SetNumeroRegistrazioniLavoro(int n)
        {
            // NuovoNumeroRegistrazione calls this after incrementing the value it read.
            this.RegistraSingoloRecord(418, "", n.ToString());
        }

        #region SOMME A DISPOSIZIONE
        public void SetDescrSommeDisposizione(string s)
        {
            // Record 311 is also the description of somme a disposizione row 1.
            RegistraSingoloRecord(311, "", s);
        }

        /// <summary>
        /// Written with the VAT value first and the text after the '|', which is the order
        /// GetTitoloSommeDisposizione expects.
        /// </summary>
        public void SetTitoloSommeDisposizione(string s, double v)
        {
            string tmp;
            // For v 10 and s "Per I.V.A." the record is the formatted 10, a '|', and then the
            // text.
            tmp = new ElreDex.Stringhe.NumToString().NumeroToStringa(10, v, "######.###", true);
            tmp += "|";
            tmp += s;
            RegistraSingoloRecord(301, "", tmp);
        }

        public void SetTotaleSommeDisposizione(double v)
        {
            var clsNs = new NumToString();
            // Record 302 is read by GetTotaleSommeDisposizione.
            RegistraSingoloRecord(302, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }

        public void SetTotaleSommaImpegnata(double v)
        {
            var clsNs = new NumToString();
            // Record 303 is read by GetTotaleSommaImpegnata.
            RegistraSingoloRecord(303, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }

        public void SetImportoNettoImpresa(double v)
        {
            var clsNs = new NumToString();
            // Record 294 is read by GetImportoNettoImpresa.
            RegistraSingoloRecord(294, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        /// <summary>
        /// Uses the same four ranges as GetRigoSommeDisposizione. All four values are written even
        /// when the description is empty.
        /// </summary>
        public void SetRigoSommeDisposizione(int nProg,
                                                string descr,
                                                double perc,
                                                double impo,
                                                double iva)
        {
            var clsNs = new NumToString();
            // For nProg 2 the four writes go to records 312, 328, 345 and 362.
            RegistraSingoloRecord(310 + nProg, "", descr);
            RegistraSingoloRecord(326 + nProg, "", clsNs.NumeroToStringa(19, perc, "###############.####", true));
            RegistraSingoloRecord(343 + nProg, "", clsNs.NumeroToStringa(19, impo, "###############.####", true));
            RegistraSingoloRecord(360 + nProg, "", clsNs.NumeroToStringa(19, iva, "###############.####", true));
        }
        #endregion

        public void SetNumeroSalProvvisori(int n)
        {
            // Record 255 is read by GetNumeroSalProvvisori.
            RegistraSingoloRecord(255, "", n.ToString());
        }

        /// <summary>
        /// Imposta il default dei dati del lavoro sia per la formattazione dei prezzi e delle quantità sia per i testi dei riepiloghi spe di variazione.
        /// </summary>
        public void DatiDefaultLavoro()
        {
            // InizializzaNumeri runs first, so the writes below replace its blanks and zeros.
            InizializzaNumeri();

            RegistraSingoloRecord(61, "", "N");  // no ripartizioni
            // Column 1 is written explicitly, replacing the 0 that InizializzaNumeri stored in
            // record 62.
            RegistraSingoloRecord(62, "", "1"); // prima colonna prezzi computo
            RegistraSingoloRecord(77, "", "1"); // prima colonna prezzi contabilita
            RegistraSingoloRecord(63, "", "N"); // no au su % manodopera

            RegistraSingoloRecord(64, "", "N"); // no modifiche arrot. quantità
            // Record 65 is what GetTipoStampa returns.
            RegistraSingoloRecord(65, "", "1");
            // This replaces the 0 levels that InizializzaNumeri wrote to record 67.
            RegistraSingoloRecord(67, "", "3"); // 3 livelli di ripartizioni
            RegistraSingoloRecord(68, "", "1");

            // GetCambioPagina reads "N" as 0.
            RegistraSingoloRecord(76, "", "N");

            RegistraSingoloRecord(84, "", "Arrotondamento:");

            // Records 311 to 314 are the descriptions of somme a disposizione rows 1 to 4, so
            // GetRigoSommeDisposizione reads these texts for nProg 1 to 4.
            RegistraSingoloRecord(311, "", "Per espropriazione");
            RegistraSingoloRecord(312, "", "Per segnaletica");
            RegistraSingoloRecord(313, "", "Per maggiori lavori imprevisti");
            RegistraSingoloRecord(314, "", "Per spese tecniche e generali");
            // Record 326 is offset 0 of the percentage range used by the somme a disposizione
            // rows.
            RegistraSingoloRecord(326, "", "Per I.V.A.");

            // Rounding codes start from column 1, which is record 105, and never touch record 104.
            for (int ii = 1; ii <= DefinizioniGenerali.NUMEROPREZZI; ii++)
                SetCodiceArrotondamentoPrezziAp(ii, "CENT", 999999999.99);

            // Record 511 becomes 1, which is what GetStampaTuttiCertificatiSalFinale then returns.
            SetStampaTuttiCertificatiSalFinale(1);
        }

        /// <summary>
        /// Resets every field this class knows about to zero, blank or an empty date. The totals
        /// records 121-123, 401-409 and 451-459 get four zero fields each, so later four-field
        /// reads do not throw.
        /// </summary>
        public void InizializzaNumeri()
        {
            // dt is a default TsCsDate, and every date setter below receives this same instance.
            ElreDex.Date.TsCsDate dt = new TsCsDate();



            // Records 121 to 123 are the first block of four-field totals.
            RegistraTotaliLibriListe(121, 0, 0, 0, 0);
            RegistraTotaliLibriListe(122, 0, 0, 0, 0);
            RegistraTotaliLibriListe(123, 0, 0, 0, 0);

            // Records 401 to 409 are the records that LeggiImportiLibri reads for tLibro 0 to 8.
            RegistraTotaliLibriListe(401, 0, 0, 0, 0);
            RegistraTotaliLibriListe(402, 0, 0, 0, 0);
            RegistraTotaliLibriListe(403, 0, 0, 0, 0);
            RegistraTotaliLibriListe(404, 0, 0, 0, 0);
            RegistraTotaliLibriListe(405, 0, 0, 0, 0);
            RegistraTotaliLibriListe(406, 0, 0, 0, 0);
            RegistraTotaliLibriListe(407, 0, 0, 0, 0);
            RegistraTotaliLibriListe(408, 0, 0, 0, 0);
            RegistraTotaliLibriListe(409, 0, 0, 0, 0);

            // Records 451 to 459 are a third block written in the same four-field layout.
            RegistraTotaliLibriListe(451, 0, 0, 0, 0);
            RegistraTotaliLibriListe(452, 0, 0, 0, 0);
            RegistraTotaliLibriListe(453, 0, 0, 0, 0);
            RegistraTotaliLibriListe(454, 0, 0, 0, 0);
            RegistraTotaliLibriListe(455, 0, 0, 0, 0);
            RegistraTotaliLibriListe(456, 0, 0, 0, 0);
            RegistraTotaliLibriListe(457, 0, 0, 0, 0);
            RegistraTotaliLibriListe(458, 0, 0, 0, 0);
            RegistraTotaliLibriListe(459, 0, 0, 0, 0);

            // Several records are written here and again by the setters just below, such as 62, 63
            // and 27. The later write wins.
            RegistraNumeroCifreDecimaliLavoro(0);
            RegistraColonnaPrezziUnitari(0);
            RegistraAuRibSuManoOpera(false);
            RegistraRibassoComputoOriginalePerizia(false);
            RegistraMaggiorazioneFatture(0);

            SetUtilizzoRipartizioni(false);
            // Zero levels are stored here, and DatiDefaultLavoro then replaces them with 3 when it
            // is the caller.
            SetNumeroLivelliRipartizioni(0);

            // Record 76 gets "0", which GetCambioPagina parses back as 0.
            SetCambioPagina(0);
            SetColonnaPrezziComputoMetrico(0);
            // GetOldColonnaPrezzi returns this 0 as it is, while the other column getters turn 0
            // into 1.
            SetOldColonnaPrezzi(0);
            SetColonnaPrezziContabilita(0);
            SetContabilitaPrezziUnitari(false);
            SetAccorpamentoListe(false);
            SetAuRibSuManoOpera(false);
            SetArrQtaCalcolate(false);
            SetDescrQtaCalcolate("");
            SetTipoStampa("");
            // Record 293 gets "0", so GetNumeroTotalePerizie reads 0.
            SetNumeroTotalePerizie(0);
            SetNomeOpera1("");
            SetNomeOpera2("");
            SetNomeOpera3("");
            SetNomeOpera4("");
            SetRigo1Sal("");
            SetRigo2Sal("");
            SetRigo3Sal("");
            SetNomeProgettista("");
            // One empty TsCsDate instance is reused for every date field.
            SetDataProgetto(dt);
            SetDataConsegnaLavori(dt);
            SetDataInizioLavori(dt);
            SetGiorniDurataOpera(0);
            SetDataScadenzaLavori(dt);
            SetDataUltimazioneEffettivaLavori(dt);
            SetImportoPenale(0.0);
            SetEnteAppaltante("");
            SetComittente("");
            SetComuneEnteApp("");
            SetProvincia("");
            SetLocalitaLavori("");
            SetArtContoFinale("");
            SetArtCertifPagamento("");
            SetGiorniContoFinale(0);
            SetGiorniCollaudo(0);
            // Index 0 selects the contract's numbered records 21 to 30 and 66, not the PECN rows
            // of any perizia.
            SetDataOfferta(dt, 0);
            SetDataContratto(dt, 0);
            SetNumeroContratto("", 0);
            SetResoEsecutivo("", 0);
            SetVistoInData(dt, 0);
            SetDataRegistrContr(dt, 0);
            SetLocRegistrContr("", 0);
            SetSerie("", 0);
            SetNumero("", 0);
            SetVolume("", 0);
            SetDirettoreLav("");
            SetIngCapo("");
            SetTrLeggeSal(0);
            SetTrInfortunioSal(0);
            SetTrCauzioneSal(0);
            SetPercIvaSal(0);
            SetPercAnticipazione(0);
            SetImpoAnticipazione(0);
            SetDataPagAnticipazione(dt);
            SetRagSocImpresa("");
            SetRapprLegale("");
            SetResidenzaImpresa("");
            SetPivaImpresa("");
            SetPivaComune("");
            SetPosInailImpresa("");
            SetTipoPosInailImpresa("");
            SetPosInpsImpresa("");
            SetTipoPosInpsImpresa("");
            SetSedeInail("");
            SetNPolizza("");
            SetDataPolizza(dt);
            SetDecorrPolizza("");
            SetDataScadPolizza(dt);
            SetNOperai(0);
            SetPercIncidenzaOpera(0);
            SetImpoSpeseOpera(0);
            SetImportoProgetto(0);
            SetMaggUtiliImpresa(0);
            SetMaggFatture(0);
            SetRagSocStudio1("");
            SetRagSocStudio2("");
            SetRagSocStudio3("");
            SetRagSocStudio4("");
            SetImportoLavoriBaseAsta(0);
            SetPercAuRibAsta(0);
            SetImportoAuRibAsta(0);
            // Record 259 is reset to zero, so GetTotaleLavoriAggiudicati and GetImportoNettoLavori
            // read 0.
            SetImportoNettoLavori(0);
            SetImportoTotalePerizie(0);
            SetLavoriPiuAttoSottomissione(0);
            // The counter used by NuovoNumeroRegistrazione starts at 0, so the first number it
            // gives out is 1.
            SetNumeroRegistrazioniLavoro(0);            
            SetDescrSommeDisposizione("");
            SetTotaleSommeDisposizione(0);
            SetTotaleSommaImpegnata(0);
            SetNumeroSalProvvisori(0);
            SetImportoNettoImpresa(0);


            // The records from 101 to 104 and from 111 to 114 are cleared here. DatiDefaultLavoro
            // then writes rounding codes from record 105 onwards.
            SetDescrizioneSpeseGeneraliAp("");
            SetPercentualeSpeseGeneraliAp(0);
            SetDescrizioneUtiliImpresaAp("");
            SetPercentualeUtiliImpresaAp(0);
            SetPercentualeSpeseGeneraliSicurezzaAp(0);
            SetPercentualeUtiliImpresaSicurezzaAp(0);
            SetPercentualePrezzoNetto(0);
            SetPercentualePrezzoSicurezza(0);
            // Record 116 gets "N", so GetApplicaSicurezzaPerCategorie returns false.
            SetApplicaSicurezzaPerCategorie(false);
        }
        #endregion

        /// <summary>
        /// This shares record 79 with SetAccorpamentoListe and stores "1"/"0" instead of "Y"/"N".
        /// Writing either value overwrites the other.
        /// </summary>
        public void FlagRicalcoloTotale(bool flag)
        {
            if (flag)
                RegistraSingoloRecord(79, "", "1");
            else
                RegistraSingoloRecord(79, "", "0");
        }

        public bool GetFlagRicalcoloTotale()
        {
            // Only the exact string "1" counts as true. "Y" written by SetAccorpamentoListe reads
            // as false here.
            if (GetSingoloRecord(79) == "1")
                return true;
            else
                return false;
        }

        public string GetDescrizioneSpeseGeneraliAp()
        {
            // Records 101 and 103 hold the texts written by SetDescrizioneSpeseGeneraliAp and
            // SetDescrizioneUtiliImpresaAp.
            return GetSingoloRecord(101);
        }

        public double GetPercentualeSpeseGeneraliAp()
        {
            // Record 102 is written with the 19-wide, four-decimal mask.
            string tmp = GetSingoloRecord(102);
            return ReturnValoreDouble(tmp);
        }

        public string GetDescrizioneUtiliImpresaAp()
        {
            return GetSingoloRecord(103);
        }

        public double GetPercentualeUtiliImpresaAp()
        {
            // Record 104 sits just before the rounding codes that start at 105.
            string tmp = GetSingoloRecord(104);
            return ReturnValoreDouble(tmp);
        }

        public double GetPercentualeSpeseGeneraliSicurezzaAp()
        {
            // Records 111 to 114 are the four percentages written by the setters in the NUOVI
            // PREZZI region.
            string tmp = GetSingoloRecord(111);
            return ReturnValoreDouble(tmp);
        }

        public double GetPercentualeUtiliImpresaSicurezzaAp()
        {
            string tmp = GetSingoloRecord(112);
            return ReturnValoreDouble(tmp);
        }

        public double GetPercentualePrezzoNetto()
        {
            string tmp = GetSingoloRecord(113);
            return ReturnValoreDouble(tmp);
        }

        public double GetPercentualePrezzoSicurezza()
        {
            string tmp = GetSingoloRecord(114);
            return ReturnValoreDouble(tmp);
        }


        #region NUOVI PREZZI
        public void SetDescrizioneSpeseGeneraliAp(string descr)
        {
            RegistraSingoloRecord(101, "", descr);
        }
        public void SetPercentualeSpeseGeneraliAp(double v)
        {
            var clsNs = new NumToString();
            // Every percentage in this region uses the 19-wide mask with four decimal places.
            RegistraSingoloRecord(102, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public void SetDescrizioneUtiliImpresaAp(string descr)
        {
            RegistraSingoloRecord(103, "", descr);
        }
        public void SetPercentualeUtiliImpresaAp(double v)
        {
            var clsNs = new NumToString();
            // Record 104 must not be used as a rounding column, because
            // SetCodiceArrotondamentoPrezziAp with colonna 0 would write here.
            RegistraSingoloRecord(104, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }

        public void SetPercentualeSpeseGeneraliSicurezzaAp(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(111, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public void SetPercentualeUtiliImpresaSicurezzaAp(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(112, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }

        public void SetPercentualePrezzoNetto(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(113, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }

        public void SetPercentualePrezzoSicurezza(double v)
        {
            var clsNs = new NumToString();
            // Record 114 is the last of the block from 111.
            RegistraSingoloRecord(114, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        #endregion
        /// <summary>
        /// Rounding data for price column colonna is kept in record 104 plus colonna, so column 1
        /// is record 105. Column 0 would land on record 104, the utili impresa percentage.
        /// </summary>
        public void GetCodiceArrotondamentoPrezziAp(int colonna, ref string descr, ref double val)
        {
            string tmp = "";
            int nRec = 104;
            // For colonna 3, nRec is 107.
            nRec = nRec + colonna;
            this.GetSingoloRecord(nRec, ref tmp);
            // The first '|' splits the value, so a description that contains '|' is cut at that
            // point and the rest is parsed as the number.
            int pos = tmp.IndexOf("|");
            // pos must be greater than 0, so a value that starts with '|' is treated as a bare
            // description and gets the default limit.
            if (pos > 0)
            {
                descr = tmp.Substring(0, pos);
                // This is read with the current culture, the same culture that val.ToString() used
                // when the value was saved.
                val = Convert.ToDouble(tmp.Substring(pos + 1));
            }
            else
            {
                descr = tmp;
                // 999999999.99 is the same limit that DatiDefaultLavoro stores for each column.
                val = 999999999.99;
            }
        }

        /// <summary>
        /// Stores "descr|val". For example, the default "CENT" with 999999999.99 is stored as
        /// "CENT|" followed by that number formatted in the current culture.
        /// </summary>
        public void SetCodiceArrotondamentoPrezziAp(int colonna, string descr, double val)
        {
            int nRec = 104;
            // The same offset as the getter, so colonna 1 writes record 105.
            nRec = nRec + colonna;
            string tmp = descr;
            tmp = tmp + "|";
            tmp = tmp + val.ToString();
            this.RegistraSingoloRecord(nRec, "", tmp);
        }

        /// <summary>
        /// Only a first character of 'Y' counts as done.
        /// </summary>
        public bool GetEseguitoConversioneValuta()
        {
            // Record 296 holds the "Y"/"N" written by SetEseguitoConversioneValuta.
            string tmp = GetSingoloRecord(296);
            if (string.IsNullOrEmpty(tmp))
                return false;
            if (tmp.Substring(0, 1) == "Y")
                return true;
            return false;
        }

        public void SetEseguitoConversioneValuta(bool f)
        {
            string tmp;
            if (f)
                tmp = "Y";
            else
                tmp = "N";
            // Record 296 is not touched by InizializzaNumeri, so it keeps its value across that
            // call.
            RegistraSingoloRecord(296, "", tmp);
        }

        /// <summary>
        /// The version is kept in record 1000.
        /// </summary>
        public string GetVersioneLavoro()
        {
            string vers = "";
            int nRec = 1000;
            // The version is returned as raw text, with no parsing or check.
            GetSingoloRecord(nRec, ref vers);

            return vers;
        }

        public void SetVersioneLavoro(string ver)
        {
            int nRec = 1000;
            // ver is written as given, with an empty code, like any other numbered field.
            RegistraSingoloRecord(nRec, "", ver);
        }

        public string GetCodiceSommeDisposizione()
        {
            // Record 117 holds the code written by SetCodiceSommeDisposizione.
            return GetSingoloRecord(117);
        }

        public void SetCodiceSommeDisposizione(string c)
        {
            RegistraSingoloRecord(117, "", c);
        }

        public int GetDeterminazioneCostiSicurezza()
        {
            // Record 118 is written by SetDeterminazioneCostiSicurezza with int.ToString, so an
            // empty value gives 0.
            string s = GetSingoloRecord(118);

            return ReturnValoreInt(s);
        }

        public void SetDeterminazioneCostiSicurezza(int v)
        {
            RegistraSingoloRecord(118, "", v.ToString());
        }


        /// <summary>
        /// An empty record means calculation type 1, while a stored 0 is returned as 0.
        /// </summary>
        public int GetTipoCalcoloManoOperaScorporata()
        {
            string s = GetSingoloRecord(119);
            if (string.IsNullOrEmpty(s.Trim()))
                return 1;
            return ReturnValoreInt(s);
        }


        public void SetTipoCalcoloManoOperaScorporata(int v)
        {
            // Record 119 is read by GetTipoCalcoloManoOperaScorporata.
            RegistraSingoloRecord(119, "", v.ToString());
        }


        /// <summary>
        /// The record layout is netto|sicurezza|(unused)|manoOpera, with the same field order that
        /// DividiStringa fills. The third field is read into a local and thrown away.
        /// </summary>
        public bool GetTotaliComputoNettoSicurezza(int nRec,
                                     ref double netto,
                                     ref double sicurezza,
                                     ref double manoOpera)
        {
            double lordo = 0;
            string tmp = GetSingoloRecord(nRec);
            // Unlike GetTotaliLibriListe, an empty record is caught here and reported as false
            // with zeroed outputs.
            if (!string.IsNullOrEmpty(tmp))
            {
                DividiStringa(tmp, ref netto, ref sicurezza, ref lordo, ref manoOpera);
                return true;
            }
            else
                netto = sicurezza = manoOpera = 0;
            return false;
        }
        public bool RegistraTotaliComputoNettoSicurezza(int nRecord,
                                     double netto,
                                     double sicurezza,
                                     double manoOpera)
        {
            NumToString nm = new NumToString();
            // The mask and width are the same as in RegistraTotaliLibriListe, so both record kinds
            // share one text layout.
            string tmp = nm.NumeroToStringa(19, netto, "###############.###",true);
            tmp += "|";
            tmp += nm.NumeroToStringa(19, sicurezza, "###############.###", true);
            tmp += "|";
            // The third field is always written as 0. It keeps the four-field layout that
            // DividiStringa and GetTotaliLibriListe expect.
            tmp += nm.NumeroToStringa(19, 0, "###############.###", true);
            tmp += "|";
            tmp += nm.NumeroToStringa(19, manoOpera, "###############.###", true);
            // The always-true result of RegistraSingoloRecord is returned to the caller.
            return RegistraSingoloRecord(nRecord, "", tmp);
        }

        /// <summary>
        /// Here the whole value must equal "Y", not just its first character.
        /// </summary>
        public bool GetStampaImportiAncheInEuro()
        {
            string tmp = GetSingoloRecord(131);
            if (string.IsNullOrEmpty(tmp))
                return false;
            if (tmp == "Y") return true;
            return false;
        }

        public string GetCodiceValutaEuro()
        {
            // Record 132 holds the text written by SetCodiceValutaEuro.
            return GetSingoloRecord(132);
        }

        public void SetStampaImportiAncheInEuro(bool f)
        {
            string tmp;
            if (f)
                tmp = "Y";
            else
                tmp = "N";
            // Only "Y" as the whole value reads back as true, and this setter writes exactly "Y".
            RegistraSingoloRecord(131, "", tmp);

        }

        public void SetCodiceValutaEuro(string c)
        {
            RegistraSingoloRecord(132, "", c);
        }

        public string GetCodiceTabellaArrotonda()
        {
            // Record 133 holds the text written by SetCodiceTabellaArrotonda.
            return GetSingoloRecord(133);
        }

        public void SetCodiceTabellaArrotonda(string c)
        {
            RegistraSingoloRecord(133, "", c);
        }

        public void SetImportoLavoriAMisura(double v)
        {
            var clsNs = new NumToString();
            // Records 221 to 223 and 229 hold the values written by SetImportoLavoriAMisura,
            // SetImportoLavoriACorpo, SetImportoLavoriInEconomia and SetTotaleLavori.
            RegistraSingoloRecord(221, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public void SetImportoLavoriACorpo(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(222, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public void SetImportoLavoriInEconomia(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(223, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public void SetTotaleLavori(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(229, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }

        public void SetImportoOneriSicurezzaLavoriAMisura(double v)
        {
            var clsNs = new NumToString();
            // Records 231 to 233 and 239 hold the values of the SetImportoOneriSicurezza setters
            // and SetTotaleOneriSicurezza.
            RegistraSingoloRecord(231, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public void SetImportoOneriSicurezzaLavoriACorpo(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(232, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public void SetImportoOneriSicurezzaLavoriInEconomia(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(233, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }

        public void SetImportoManoOperaLordoLavoriAMisura(double v)
        {
            var clsNs = new NumToString();
            // Records 234 to 236 and 240 hold the values of the SetImportoManoOperaLordo setters
            // and SetImportoTotaleManoOperaLordo.
            RegistraSingoloRecord(234, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public void SetImportoManoOperaLordoLavoriACorpo(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(235, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public void SetImportoManoOperaLordoLavoriInEconomia(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(236, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }

        public void SetTotaleOneriSicurezza(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(239, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public void SetImportoTotaleManoOperaLordo(double v)
        {
            var clsNs = new NumToString();
            RegistraSingoloRecord(240, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public double GetImportoLavoriAMisura()
        {
            // Values are read back with ReturnValoreDouble, so a missing record gives 0.
            return ReturnValoreDouble(GetSingoloRecord(221));
        }
        public double GetImportoLavoriACorpo()
        {
            return ReturnValoreDouble(GetSingoloRecord(222));
        }
        public double GetImportoLavoriInEconomia()
        {
            return ReturnValoreDouble(GetSingoloRecord(223));
        }
        public double GetTotaleLavori()
        {
            return ReturnValoreDouble(GetSingoloRecord(229));
        }

        public double GetImportoOneriSicurezzaLavoriAMisura()
        {
            return ReturnValoreDouble(GetSingoloRecord(231));
        }
        public double GetImportoOneriSicurezzaLavoriACorpo()
        {
            return ReturnValoreDouble(GetSingoloRecord(232));
        }
        public double GetImportoOneriSicurezzaLavoriInEconomia()
        {
            return ReturnValoreDouble(GetSingoloRecord(233));
        }

        public double GetImportoManoOperaLordoLavoriAMisura()
        {
            return ReturnValoreDouble(GetSingoloRecord(234));
        }
        public double GetImportoManoOperaLordoLavoriACorpo()
        {
            return ReturnValoreDouble(GetSingoloRecord(235));
        }
        public double GetImportoManoOperaLordoLavoriInEconomia()
        {
            return ReturnValoreDouble(GetSingoloRecord(236));
        }

        public double GetTotaleOneriSicurezza()
        {
            return ReturnValoreDouble(GetSingoloRecord(239));
        }
        public double GetImportoTotaleManoOperaLordo()
        {
            return ReturnValoreDouble(GetSingoloRecord(240));
        }


        public void SetImportoContratto(double v)
        {
            var clsNs = new NumToString();
            // Record 254 is read by GetImportoContratto.
            RegistraSingoloRecord(254, "", clsNs.NumeroToStringa(19, v, "###############.####", true));
        }
        public double GetImportoContratto()
        {
            return ReturnValoreDouble(GetSingoloRecord(254));
        }

        public string GetArtNuoviPrezzi()
        {
            // Record 509 is separate from record 156, which GetArticoloNuoviPrezzi reads.
            return GetSingoloRecord(509);
        }
        public void SetArtNuoviPrezzi(string v)
        {
            RegistraSingoloRecord(509, "", v);
        }

        public ElreDex.Date.TsCsDate GetDataStampaSalFinale()
        {
            // Record 510 holds the ToStringa text written by SetDataStampaSalFinale.
            string tmp = GetSingoloRecord(510);

            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();

            return new TsCsDate(tmp);
        }
        public void SetDataStampaSalFinale(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(510, "", dt.ToStringa);
        }

        /// <summary>
        /// An empty value means 0. DatiDefaultLavoro sets it to 1.
        /// </summary>
        public int GetStampaTuttiCertificatiSalFinale()
        {
            string tmp = GetSingoloRecord(511);

            if (string.IsNullOrEmpty(tmp)) return 0;

            return ReturnValoreInt(tmp);
        }
        public void SetStampaTuttiCertificatiSalFinale(int f)
        {
            // f is stored with int.ToString and read back through ReturnValoreInt.
            RegistraSingoloRecord(511, "", f.ToString());
        }

        public string GetApprovazioneContrattoCon()
        {
            // Records 91 to 95 hold the approval texts and dates written by the matching setters
            // below.
            return GetSingoloRecord(91);
        }
        public string GetApprovazioneContrattoNumero()
        {
            return GetSingoloRecord(92);
        }
        public ElreDex.Date.TsCsDate GetApprovazioneContrattoData()
        {
            string tmp = GetSingoloRecord(93);

            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();

            return new TsCsDate(tmp);
        }

        public string GetApprovazioneProgettoNumero()
        {
            return GetSingoloRecord(94);
        }
        public ElreDex.Date.TsCsDate GetApprovazioneProgettoData()
        {
            string tmp = GetSingoloRecord(95);

            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();

            return new TsCsDate(tmp);
        }

        public void SetApprovazioneContrattoCon(string c)
        {
            RegistraSingoloRecord(91, "", c);
        }
        public void SetApprovazioneContrattoNumero(string n)
        {
            RegistraSingoloRecord(92, "", n);
        }
        public void SetApprovazioneContrattoData(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(93, "", dt.ToStringa);
        }
        public void SetApprovazioneProgettoNumero(string n)
        {
            RegistraSingoloRecord(94, "", n);
        }
        public void SetApprovazioneProgettoData(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(95, "", dt.ToStringa);
        }

        public string GetNumeroArticoloCauzione()
        {
            // Record 96 holds the text written by SetNumeroArticoloCauzione.
            return GetSingoloRecord(96);
        }
        /// <summary>
        /// Perizia values are under field letter "A". The letters "B" to "F" are used by the other
        /// cauzione and approval fields.
        /// </summary>
        public double GetImportoCauzione(int nPerizia)
        {
            string tmp = "";
            if (nPerizia == 0)
                GetSingoloRecord(97, ref tmp);
            else
            {
                string tmp1 = StringaPeriziaContratto(nPerizia, "A");
                this.Seek(tmp1);
                this.GetSingoloRecord(0, ref tmp);
            }
            // Both branches go through ReturnValoreDouble, so an empty value gives 0.
            return ReturnValoreDouble(tmp);

        }

        public string GetTipoNumeroDataCauzione(int nPerizia)
        {
            string tmp = "";
            if (nPerizia == 0)
                GetSingoloRecord(98, ref tmp);
            else
            {
                // Field "B" for perizia 2 gives the key "PECNB2".
                string tmp1 = StringaPeriziaContratto(nPerizia, "B");
                this.Seek(tmp1);
                this.GetSingoloRecord(0, ref tmp);
            }
            return tmp;
        }
        public string GetNomeDittaStipulaPolizzaCauzione(int nPerizia)
        {
            string tmp = "";
            if (nPerizia == 0)
                GetSingoloRecord(99, ref tmp);
            else
            {
                // Field "C" for perizia 3 gives the key "PECNC3".
                string tmp1 = StringaPeriziaContratto(nPerizia, "C");
                this.Seek(tmp1);
                this.GetSingoloRecord(0, ref tmp);
            }
            return tmp;
        }

        public void SetNumeroArticoloCauzione(string n)
        {
            RegistraSingoloRecord(96, "", n);
        }
        /// <summary>
        /// The Seek call does not affect the save, which matches on the code passed as s1.
        /// </summary>
        public void SetImportoCauzione(double v, int nPerizia)
        {
            string tmp1;
            // The amount is formatted once and stored either in record 97 or under the PECNA key.
            string tmp = new ElreDex.Stringhe.NumToString().NumeroToStringa(19, v, "###############.####", true);
            if (nPerizia == 0)
                RegistraSingoloRecord(97, "", tmp);
            else
            {
                tmp1 = StringaPeriziaContratto(nPerizia, "A");
                this.Seek(tmp1);
                this.RegistraSingoloRecord(0, tmp1, tmp);
            }

        }
        public void SetTipoNumeroDataCauzione(string s, int nPerizia)
        {

            if (nPerizia == 0)
                RegistraSingoloRecord(98, "", s);
            else
            {
                string tmp = StringaPeriziaContratto(nPerizia, "B");
                this.Seek(tmp);
                this.RegistraSingoloRecord(0, tmp, s);
            }
        }
        public void SetNomeDittaStipulaPolizzaCauzione(string s, int nPerizia)
        {
            if (nPerizia == 0)
                RegistraSingoloRecord(99, "", s);
            else
            {
                string tmp = StringaPeriziaContratto(nPerizia, "C");
                this.Seek(tmp);
                this.RegistraSingoloRecord(0, tmp, s);
            }

        }

        public string GetNumeroDoumentoDurcIniziale()
        {
            // Records 241 to 244 hold the number and date pairs of SetNumeroDoumentoDurcIniziale,
            // SetDataDocumentoDurcIniziale and their Finale counterparts.
            return GetSingoloRecord(241);
        }
        public ElreDex.Date.TsCsDate GetDataDocumentoDurcIniziale()
        {
            string tmp = GetSingoloRecord(242);

            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();

            return new TsCsDate(tmp);
        }
        public void SetNumeroDoumentoDurcIniziale(string n)
        {
            RegistraSingoloRecord(241, "", n);
        }
        public void SetDataDocumentoDurcIniziale(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(242, "", dt.ToStringa);
        }

        public string GetNumeroDoumentoDurcFinale()
        {
            return GetSingoloRecord(243);
        }
        public ElreDex.Date.TsCsDate GetDataDocumentoDurcFinale()
        {
            string tmp = GetSingoloRecord(244);

            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();

            return new TsCsDate(tmp);
        }
        public void SetNumeroDoumentoDurcFinale(string n)
        {
            RegistraSingoloRecord(243, "", n);
        }
        public void SetDataDocumentoDurcFinale(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(244, "", dt.ToStringa);
        }

        /// <summary>
        /// Unlike the other flags, an empty record here reads as true.
        /// </summary>
        public bool GetAuRibAstaManoOperaScorporata()
        {
            string tmp = GetSingoloRecord(230);

            if (string.IsNullOrEmpty(tmp)) return true;
            if (tmp.Substring(0, 1) == "Y") return true;
            return false;
        }
        public void SetAuRibAstaManoOperaScorporata(bool f)
        {
            string tmp;

            if (f)
                tmp = "Y";
            else
                tmp = "N";
            // Record 230 is read by GetAuRibAstaManoOperaScorporata.
            RegistraSingoloRecord(230, "", tmp);
        }


        /// <summary>
        /// Book tLibro is kept in record 401 plus tLibro. tLibro 0 to 8 covers 401 to 409, the
        /// records zeroed by InizializzaNumeri. For example, tLibro 2 reads record 403.
        /// </summary>
        public void LeggiImportiLibri(int tLibro,
                             out double lordo,
                                 out double netto,
                                 out double sicu,
            out double mOpera)
        {
            string[] tok;
            string tmp = "";
            int nCont;
            // The outputs start at zero, so fields missing from the record stay 0.
            lordo = netto = sicu = mOpera = 0;
            GetSingoloRecord(401 + tLibro, ref tmp);
            tok = tmp.Split(new[] { '|' });
            if (tok.Length != 0)
            {
                nCont = 0;
                foreach (string s in tok)
                {
                    // Each token has '.' turned into ',' before parsing with the comma format, the
                    // same conversion DividiStringa uses.
                    tmp = s.Replace('.', ',');
                    ++nCont;
                    if (nCont == 1)
                    {
                        lordo = Convert.ToDouble(tmp, ConvertiStringheAndNumeri.FormatoVirgola);
                        continue;
                    }
                    if (nCont == 2)
                    {
                        netto = Convert.ToDouble(tmp, ConvertiStringheAndNumeri.FormatoVirgola);
                        continue;
                    }
                    if (nCont == 3)
                    {
                        sicu = Convert.ToDouble(tmp, ConvertiStringheAndNumeri.FormatoVirgola);
                        continue;
                    }
                    if (nCont == 4)
                    {
                        mOpera = Convert.ToDouble(tmp, ConvertiStringheAndNumeri.FormatoVirgola);
                        continue;
                    }


                }
            }
        }
        /// <summary>
        /// Values are written with double.ToString in the current culture. The reader turns '.'
        /// into ',' before parsing them.
        /// </summary>
        public void SetImportiLibri(int tLibro, double lordo, double netto, double sicu, double mOpera)
        {

            // For lordo 1.5 in a culture that uses '.' for decimals, the text starts "1.5|", which
            // the reader turns into "1,5" before parsing.
            string tmp = lordo.ToString() + "|"
                         + netto.ToString() + "|"
                         + sicu.ToString() + "|"
                         + mOpera.ToString();
            // tLibro 0 writes record 401, the first record of the block that InizializzaNumeri
            // zeroes.
            RegistraSingoloRecord(401 + tLibro, "", tmp);

        }

        /// <summary>
        /// The counter is read, incremented and written in two separate calls. For example, a
        /// stored 7 becomes 8, and 8 is returned.
        /// </summary>
        public int NuovoNumeroRegistrazione()
        {

            int nRegistraz = GetNumeroRegistrazioniLavoro();
            nRegistraz++;
            // The new value is written back before it is returned, so the next call starts from
            // it.
            SetNumeroRegistrazioniLavoro(nRegistraz);
            return nRegistraz;
        }

        public ElreDex.Date.TsCsDate GetDataVerificaProroga()
        {
            // Record 512 holds the ToStringa text written by SetDataVerificaProroga.
            string tmp = GetSingoloRecord(512);

            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();

            return new TsCsDate(tmp);
        }

        public void SetDataVerificaProroga(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(512, "", dt.ToStringa);
        }

        public string GetArtProgrammaEsecutivo()
        {
            // Records 140 to 145 hold the texts of the six Art setters in this group.
            return GetSingoloRecord(140);
        }
        public void SetArtProgrammaEsecutivo(string v)
        {
            RegistraSingoloRecord(140, "", v);
        }

        public string GetArtSubappalto()
        {
            return GetSingoloRecord(141);
        }
        public void SetArtSubappalto(string v)
        {
            RegistraSingoloRecord(141, "", v);
        }

        public string GetArtCollaudo()
        {
            return GetSingoloRecord(142);
        }
        public void SetArtCollaudo(string v)
        {
            RegistraSingoloRecord(142, "", v);
        }

        public string GetArtTermineLavori()
        {
            return GetSingoloRecord(143);
        }
        public void SetArtTermineLavori(string v)
        {
            RegistraSingoloRecord(143, "", v);
        }

        public string GetArtProgrammaLavori()
        {
            return GetSingoloRecord(144);
        }
        public void SetArtProgrammaLavori(string v)
        {
            RegistraSingoloRecord(144, "", v);
        }

        public string GetArtAccertamentoFineLavori()
        {
            return GetSingoloRecord(145);
        }
        public void SetArtAccertamentoFineLavori(string v)
        {
            RegistraSingoloRecord(145, "", v);
        }
        public string GetNumeroProtocolloPresentazioneProgetto()
        {
            // Record 153 holds the text written by SetNumeroProtocolloPresentazioneProgetto.
            return GetSingoloRecord(153);
        }
        public void SetNumeroProtocolloPresentazioneProgetto(string v)
        {
            RegistraSingoloRecord(153, "", v);
        }

        public string GetAnticipazioneTipoAttoAmministrativo()
        {
            // Records 154 and 155 hold the two texts of the anticipazione setters.
            return GetSingoloRecord(154);
        }
        public void SetAnticipazioneTipoAttoAmministrativo(string v)
        {
            RegistraSingoloRecord(154, "", v);
        }
        public string GetAnticipazioneNumeroAttoAmministrativo()
        {
            return GetSingoloRecord(155);
        }
        public void SetAnticipazioneNumeroAttoAmministrativo(string v)
        {
            RegistraSingoloRecord(155, "", v);
        }

        public string GetArticoloNuoviPrezzi()
        {
            // Record 156 is separate from record 509 of GetArtNuoviPrezzi.
            return GetSingoloRecord(156);
        }
        public void SetArticoloNuoviPrezzi(string v)
        {
            RegistraSingoloRecord(156, "", v);
        }

        public string GetValidazioneProgettoTipoAtto()
        {
            // Records 157 to 159 hold the type, number and date written by the validazione
            // setters.
            return GetSingoloRecord(157);
        }
        public void SetValidazioneProgettoTipoAtto(string v)
        {
            RegistraSingoloRecord(157, "", v);
        }

        public string GetValidazioneProgettoNumeroAtto()
        {
            return GetSingoloRecord(158);
        }
        public void SetValidazioneProgettoNumeroAtto(string v)
        {
            RegistraSingoloRecord(158, "", v);
        }

        public ElreDex.Date.TsCsDate GetValidazioneProgettoDataAtto()
        {
            string tmp = GetSingoloRecord(159);

            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();

            return new TsCsDate(tmp);
        }
        public void SetValidazioneProgettoDataAtto(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(159, "", dt.ToStringa);
        }


        public string GetTipoVerbaleGara()
        {
            // Records 137 to 139 hold the type, number and date written by the verbale setters.
            return GetSingoloRecord(137);
        }
        public string GetNumeroVerbaleGara()
        {
            return GetSingoloRecord(138);
        }
        public ElreDex.Date.TsCsDate GetDataVerbaleGara()
        {
            string tmp = GetSingoloRecord(139);

            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();

            return new TsCsDate(tmp);
        }
        public void SetTipoVerbaleGara(string c)
        {
            RegistraSingoloRecord(137, "", c);
        }
        public void SetNumeroVerbaleGara(string c)
        {
            RegistraSingoloRecord(138, "", c);
        }
        public void SetDataVerbaleGara(ElreDex.Date.TsCsDate dt)
        {
            RegistraSingoloRecord(139, "", dt.ToStringa);
        }


        /// <summary>
        /// Perizia approval data exists only under PECN keys, so nPerizia 0 looks up "PECND0".
        /// </summary>
        public string GetTipoAttoApprovazionePerizia(int nPerizia)
        {
            string tmp = "";

            string tmp1 = StringaPeriziaContratto(nPerizia, "D");
            this.Seek(tmp1);
            this.GetSingoloRecord(0, ref tmp);

            return tmp;

        }
        public string GetNumeroAttoApprovazionePerizia(int nPerizia)
        {
            string tmp = "";

            // For perizia 2 the key is "PECNE2".
            string tmp1 = StringaPeriziaContratto(nPerizia, "E");
            this.Seek(tmp1);
            this.GetSingoloRecord(0, ref tmp);

            return tmp;
        }
        public ElreDex.Date.TsCsDate GetDataAttoApprovazionePerizia(int nPerizia)
        {
            string tmp = "";

            string tmp1 = StringaPeriziaContratto(nPerizia, "F");
            // For perizia 3 the key is "PECNF3", and an empty value gives an empty date.
            this.Seek(tmp1);
            this.GetSingoloRecord(0, ref tmp);

            if (string.IsNullOrEmpty(tmp)) return new TsCsDate();

            return new TsCsDate(tmp);
        }

        /// <summary>
        /// Pairs with GetTipoAttoApprovazionePerizia on the same "D" key.
        /// </summary>
        public void SetTipoAttoApprovazionePerizia(string c, int nPerizia)
        {

            string tmp = StringaPeriziaContratto(nPerizia, "D");
            this.RegistraSingoloRecord(0, tmp, c);

        }
        public void SetNumeroAttoApprovazionePerizia(string c, int nPerizia)
        {

            string tmp = StringaPeriziaContratto(nPerizia, "E");
            // The key matches the one GetNumeroAttoApprovazionePerizia looks up.
            this.RegistraSingoloRecord(0, tmp, c);
        }
        public void SetDataAttoApprovazionePerizia(ElreDex.Date.TsCsDate data, int nPerizia)
        {
            string tmp = StringaPeriziaContratto(nPerizia, "F");
            // The date is stored as its ToStringa text under the "F" key.
            this.RegistraSingoloRecord(0, tmp, data.ToStringa);
        }

        public string GetCodiceCIG()
        {
            string tmp = "";
            // Records 135 and 136 hold the CIG and CUP codes as plain text.
            this.GetSingoloRecord(135, ref tmp);
            return tmp;
        }
        public string GetCodiceCUP()
        {
            string tmp = "";
            this.GetSingoloRecord(136, ref tmp);
            return tmp;
        }
        public void SetCodiceCIG(string c)
        {
            // Record 135 is read back by GetCodiceCIG.
            RegistraSingoloRecord(135, "", c);

        }
        public void SetCodiceCUP(string c)
        {
            RegistraSingoloRecord(136, "", c);
        }
    }
}
