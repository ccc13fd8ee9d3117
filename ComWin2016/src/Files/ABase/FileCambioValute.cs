/*
 * Maps the CambioValute table, an exchange rate between two country codes with an optional update
 * date, onto DatiFileCambioValute. An empty date is stored as NULL on insert and read back as a
 * zeroed date. CopiaArchivio appends every row of another database's table through the same insert
 * path.
 */
using System.Linq;
using TalveRel.Connect;

namespace ComWin2016.Files.ABase
{
    class FileCambioValute : TsSQLSQLiteNet4CSharp
    {
        public FileCambioValute()
        {
            Init();
        }
        void Init()
        {
            NomeTabella = "CambioValute";
            string stringa = @"CREATE TABLE " + NomeTabella + " (";
            NewField(stringa);
            NewField(@"CODNAZ1 VarChar(8), ");
            NewField(@"CODNAZ2 VarChar(8), ");
            NewField(@"CAMBIO Real, ");
            NewField(@"DTAGG Date); ");
            //Query di default
            StringaQueryDefault = "Select * from " + NomeTabella +
                " order by CodNaz1,CodNaz2";
            QueryDefault();
        }
        /// <summary>
        /// Reads the reader's current row without advancing it. A NULL DTAGG leaves
        /// DataAggiornamento as MakeZero left it instead of setting it.
        /// </summary>
        public override void LeggiRecord(object ptrStruct, int pos = 0)
        {
            DatiFileCambioValute ptr = (DatiFileCambioValute)ptrStruct;
            ptr.CodiceNazione1 = GetStringa(pos, 0);
            ptr.CodiceNazione2 = GetStringa(pos, 1);
            ptr.Cambio = GetDouble(pos, 2);
            ptr.DataAggiornamento.MakeZero();
            if (!VectSQLiteDataReader[pos].IsDBNull(3))
            {
                ptr.DataAggiornamento.Set(GetDateTimeString(pos, 3));
            }
        }
        public override bool ScriviRecordAppend(object ptrStruct)
        {
            DatiFileCambioValute ptr = (DatiFileCambioValute)ptrStruct;
            string stringa = "INSERT INTO ";
            stringa += NomeTabella;
            stringa += " Values ( '";
            stringa += VerificaStringa(ptr.CodiceNazione1);
            stringa += "', '";
            stringa += VerificaStringa(ptr.CodiceNazione2);
            stringa += "', ";
            stringa += FloatToStringa(ptr.Cambio);
            stringa += ", ";
            // An empty date becomes SQL NULL, which is the case LeggiRecord maps back to a zeroed
            // date.
            if (ptr.DataAggiornamento.IsEmpty())
            {
                stringa += "NULL";
            }
            else
            {
                stringa += "'";
                // The date is written in the form ToStringaAmericanaTrattino produces, quoted as a
                // string literal.
                stringa += ptr.DataAggiornamento.ToStringaAmericanaTrattino;
                stringa += "' ";
            }
            stringa += ")";
            return EseguiSQL(stringa);
        }
        /// <summary>
        /// condizione is appended as raw SQL after WHERE and decides which rows change. dtagg is
        /// set only when the date is not empty, so an empty date keeps the stored value;
        /// ScriviRecordAppend instead writes NULL.
        /// </summary>
        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
        {
            DatiFileCambioValute ptr = (DatiFileCambioValute)ptrStruct;
            string stringa = "UPDATE ";
            stringa += NomeTabella;
            stringa += " Set codnaz1='";
            stringa += VerificaStringa(ptr.CodiceNazione1);
            stringa += "', codnaz2='";
            stringa += VerificaStringa(ptr.CodiceNazione2);
            stringa += "', cambio=";
            stringa += FloatToStringa(ptr.Cambio);
            stringa += " ";
            if (!ptr.DataAggiornamento.IsEmpty())
            {
                stringa += ", dtagg='";
                stringa += ptr.DataAggiornamento.ToStringaAmericanaTrattino;
                stringa += "' ";
            }
            stringa += " WHERE ";
            stringa += condizione;
            return EseguiSQL(stringa);
        }
        /// <summary>
        /// Runs Delete with an empty condition on this instance. It then opens slot 0 of a second
        /// instance on the source's connection 0 and appends each row the default query returns, in
        /// country-code order. The source reader slot is disposed before its connection is closed.
        /// </summary>
        public void CopiaArchivio(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
        {
            Delete("");
            DatiFileCambioValute dati = new DatiFileCambioValute();
            FileCambioValute filesource = new FileCambioValute();

            /*assegno la connessione */
            filesource.PtrConnessioneSQLiteNet4CSharp = dbSourceSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            filesource.QueryDefault();
            filesource.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            filesource.AddTransazione(dbSourceSQLite.StartTransazione(0));
            filesource.AddCommand(0, filesource.StringaQueryDefault); 
            filesource.AddSQLiteDataReader(0);

            while (filesource.VectSQLiteDataReader[0].Read())
            {
                filesource.LeggiRecord(dati, 0);
                ScriviRecordAppend(dati);
            }
            filesource.DisposeQuery(0);
            filesource.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            filesource.DisposeDati();
            filesource = null;
            dati = null;
        }
    }
}
