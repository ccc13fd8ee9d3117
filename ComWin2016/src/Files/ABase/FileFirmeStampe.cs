/*
 * Maps the FirmeStampe table, a code followed by sixteen signature text columns, onto
 * DatiFileFirmeStampe. Reads take columns by position, inserts write all seventeen values
 * positionally, and updates name each column, so all three must agree with the CREATE TABLE order
 * built in Init. CopiaArchivio reads another database's rows and appends each one here under code
 * "01".
 */
using System.Linq;
using TalveRel.Connect;

namespace ComWin2016.Files.ABase
{
    class FileFirmeStampe : TsSQLSQLiteNet4CSharp
    {
        public FileFirmeStampe()
        {
            Init();
        }

        /// <summary>
        /// Builds the CREATE TABLE text in the column order that LeggiRecord's indexes 0 to 16 and
        /// ScriviRecordAppend's value order follow. Init sets StringaQueryDefault but does not call
        /// QueryDefault; CopiaArchivio calls QueryDefault on its source instance before using the
        /// query.
        /// </summary>
        void Init()
        {
            NomeTabella = "FirmeStampe";
            string stringa = @"CREATE TABLE " + NomeTabella + " (";
            NewField(stringa);
            NewField(@"CODICE VarChar(8), ");
            // The FIRMAnLIBRE columns (this one and the two below) hold the FirmanLibretti
            // properties. The FIRMAnLIBERA columns further down hold the FirmanLibera properties,
            // so take care not to swap the two families when editing.
            NewField(@"FIRMA1LIBRE VarChar(64), ");
            NewField(@"FIRMA2LIBRE VarChar(64), ");
            NewField(@"FIRMA3LIBRE VarChar(64), ");
            NewField(@"FIRMA1RC VarChar(64), ");
            NewField(@"FIRMA2RC VarChar(64), ");
            NewField(@"FIRMA3RC VarChar(64), ");
            NewField(@"FIRMA1CERT VarChar(64), ");
            NewField(@"FIRMA2CERT VarChar(64), ");
            NewField(@"FIRMA1LIBERA VarChar(64), ");
            NewField(@"FIRMA2LIBERA VarChar(64), ");
            NewField(@"FIRMA3LIBERA VarChar(64), ");
            NewField(@"FIRMA4LIBERA VarChar(64), ");
            NewField(@"FIRMA5LIBERA VarChar(64), ");
            NewField(@"FIRMA6LIBERA VarChar(64), ");
            NewField(@"FIRMA7LIBERA VarChar(64), ");
            NewField(@"FIRMA8LIBERA VarChar(64)); ");
            //Query di default
            StringaQueryDefault = "Select * from " + NomeTabella +
                " order by Codice";
        }
        /// <summary>
        /// Always reads reader slot 0, whatever pos is passed, and takes the current row without
        /// advancing it. Index n maps to the nth column created in Init.
        /// </summary>
        public override void LeggiRecord(object ptrStruct, int pos = 0)
        {
            DatiFileFirmeStampe ptr = (DatiFileFirmeStampe)ptrStruct;
            ptr.Codice = GetStringa(0, 0);
            ptr.Firma1Libretti = GetStringa(0, 1);
            ptr.Firma2Libretti = GetStringa(0, 2);
            ptr.Firma3Libretti = GetStringa(0, 3);
            ptr.Firma1Rc = GetStringa(0, 4);
            ptr.Firma2Rc = GetStringa(0, 5);
            ptr.Firma3Rc = GetStringa(0, 6);
            ptr.Firma1Certificato = GetStringa(0, 7);
            ptr.Firma2Certificato = GetStringa(0, 8);
            ptr.Firma1Libera = GetStringa(0, 9);
            ptr.Firma2Libera = GetStringa(0, 10);
            ptr.Firma3Libera = GetStringa(0, 11);
            ptr.Firma4Libera = GetStringa(0, 12);
            ptr.Firma5Libera = GetStringa(0, 13);
            ptr.Firma6Libera = GetStringa(0, 14);
            ptr.Firma7Libera = GetStringa(0, 15);
            ptr.Firma8Libera = GetStringa(0, 16);
        }

        /// <summary>
        /// Writes the seventeen values without column names, so their order must stay identical to
        /// Init's. Every value is quoted, so each column receives text.
        /// </summary>
        public override bool ScriviRecordAppend(object ptrStruct)
        {
            DatiFileFirmeStampe ptr = (DatiFileFirmeStampe)ptrStruct;
            string stringa = "INSERT INTO ";
            stringa += NomeTabella;
            stringa += " Values ( '";
            stringa += VerificaStringa(ptr.Codice);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma1Libretti);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma2Libretti);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma3Libretti);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma1Rc);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma2Rc);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma3Rc);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma1Certificato);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma2Certificato);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma1Libera);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma2Libera);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma3Libera);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma4Libera);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma5Libera);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma6Libera);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma7Libera);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Firma8Libera);
            stringa += "')";
            return EseguiSQL(stringa);
        }
        /// <summary>
        /// Rewrites every column, Codice included, in the rows selected by the raw SQL in
        /// condizione. The Firma1Libre to Firma3Libre columns receive the Libretti properties.
        /// </summary>
        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
        {
            DatiFileFirmeStampe ptr = (DatiFileFirmeStampe)ptrStruct;
            string stringa = "UPDATE ";
            stringa += NomeTabella;
            stringa += " Set Codice='";
            stringa += VerificaStringa(ptr.Codice);
            stringa += "', Firma1Libre='";
            stringa += VerificaStringa(ptr.Firma1Libretti);
            stringa += "', Firma2Libre='";
            stringa += VerificaStringa(ptr.Firma2Libretti);
            stringa += "', Firma3Libre='";
            stringa += VerificaStringa(ptr.Firma3Libretti);
            stringa += "', Firma1Rc='";
            stringa += VerificaStringa(ptr.Firma1Rc);
            stringa += "', Firma2Rc='";
            stringa += VerificaStringa(ptr.Firma2Rc);
            stringa += "', Firma3Rc='";
            stringa += VerificaStringa(ptr.Firma3Rc);
            stringa += "', Firma1Cert='";
            stringa += VerificaStringa(ptr.Firma1Certificato);
            stringa += "', Firma2Cert='";
            stringa += VerificaStringa(ptr.Firma2Certificato);
            stringa += "', Firma1Libera='";
            stringa += VerificaStringa(ptr.Firma1Libera);
            stringa += "', Firma2Libera='";
            stringa += VerificaStringa(ptr.Firma2Libera);
            stringa += "', Firma3Libera='";
            stringa += VerificaStringa(ptr.Firma3Libera);
            stringa += "', Firma4Libera='";
            stringa += VerificaStringa(ptr.Firma4Libera);
            stringa += "', Firma5Libera='";
            stringa += VerificaStringa(ptr.Firma5Libera);
            stringa += "', Firma6Libera='";
            stringa += VerificaStringa(ptr.Firma6Libera);
            stringa += "', Firma7Libera='";
            stringa += VerificaStringa(ptr.Firma7Libera);
            stringa += "', Firma8Libera='";
            stringa += VerificaStringa(ptr.Firma8Libera);
            stringa += "' ";
            stringa += " WHERE ";
            stringa += condizione;
            return EseguiSQL(stringa);
        }
        /// <summary>
        /// Runs Delete with an empty condition on this instance. It then reads the source's
        /// connection 0 through slot 0 of a second instance, using the default query ordered by
        /// code.
        /// </summary>
        public void CopiaArchivio(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
        {
            Delete("");
            DatiFileFirmeStampe dati = new DatiFileFirmeStampe();
            FileFirmeStampe filesource = new FileFirmeStampe();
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
                // Each copied row's code is replaced with "01" before it is appended. A source
                // holding several codes therefore yields several rows, all under "01", in the
                // source's code order.
                dati.Codice = "01";
                ScriviRecordAppend(dati);
            }
            // Closes the source connection first, then disposes its query slot and releases its
            // data.
            filesource.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            filesource.DisposeQuery(0);
            filesource.DisposeDati();
            filesource = null;
            dati = null;
        }
    }
}
