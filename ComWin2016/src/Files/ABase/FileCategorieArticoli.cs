/*
 * Maps the Categorie table (code, description, CODICEELEMAP) onto DatiFileCategorieArticoli,
 * either from a data reader by column position or from a DataRow by column name. CategoriaArticolo
 * fetches one code through a DataAdapter filled into a DataTable. ElencoCategorieArticoli reads
 * the full list in code order through a transaction slot. CopiaArchivio appends another database's
 * rows here unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using TalveRel.Connect;
using System.Data;
using System.Globalization;

namespace ComWin2016.Files.ABase
{
    class FileCategorieArticoli : TsSQLSQLiteNet4CSharp
    {
        public FileCategorieArticoli()
        {
            Init();
        }
        public void Init()
        {
            NomeTabella = "Categorie";
            string stringa = @"CREATE TABLE " + NomeTabella + " (";
            NewField(stringa);
            NewField(@"CODICE VarChar(15), ");
            NewField(@"DESCRIZIONE VarChar(64), ");
            NewField(@"CODICEELEMAP VarChar(8)); ");
            //Query di default
            StringaQueryDefault = "Select * from " + NomeTabella +
                " order by Codice";
            QueryDefault();
        }
        /// <summary>
        /// Reads the reader's current row by column position (0 code, 1 description, 2
        /// CODICEELEMAP) without advancing it.
        /// </summary>
        public override void LeggiRecord(object ptrStruct, int pos = 0)
        {
            DatiFileCategorieArticoli ptr = (DatiFileCategorieArticoli)ptrStruct;
            ptr.Codice = GetStringa(pos, 0);
            ptr.Descrizione = GetStringa(pos, 1);
            ptr.CodiceElementoAP = GetStringa(pos, 2);
        }
        /// <summary>
        /// Reads by column name from an already filled DataRow. A NULL column yields an empty
        /// string, because DBNull.ToString returns one.
        /// </summary>
        public override void LeggiRecordNOTransaction(object ptrStruct, DataRow row)
        {
            DatiFileCategorieArticoli ptr = (DatiFileCategorieArticoli)ptrStruct;
            ptr.Codice = row["Codice"].ToString();
            ptr.Descrizione = row["Descrizione"].ToString();
            ptr.CodiceElementoAP = row["CodiceEleMap"].ToString();
        }

        public override bool ScriviRecordAppend(object ptrStruct)
        {
            DatiFileCategorieArticoli ptr = (DatiFileCategorieArticoli)ptrStruct;
            string stringa = "INSERT INTO ";
            stringa += NomeTabella;
            stringa += " Values ( '";
            stringa += VerificaStringa(ptr.Codice);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Descrizione);
            stringa += "', '";
            stringa += VerificaStringa(ptr.CodiceElementoAP);
            stringa += "')";
            return EseguiSQL(stringa);
        }
        /// <summary>
        /// Overwrites all three columns, Codice included, in every row the raw condizione selects.
        /// </summary>
        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
        {
            DatiFileCategorieArticoli ptr = (DatiFileCategorieArticoli)ptrStruct;
            string stringa = "UPDATE ";
            stringa += NomeTabella;
            stringa += " Set Codice='";
            stringa += VerificaStringa(ptr.Codice);
            stringa += "', Descrizione='";
            stringa += VerificaStringa(ptr.Descrizione);
            stringa += "', CodiceEleMap='";
            stringa += VerificaStringa(ptr.CodiceElementoAP);
            stringa += "'";
            stringa += " WHERE ";
            stringa += condizione;
            return EseguiSQL(stringa);
        }

        /// <summary>
        /// Runs the lookup through an adapter outside any transaction. Only the first matching row
        /// is copied into ptr. With no match, ptr keeps whatever it held before the call.
        /// </summary>
        public void CategoriaArticolo(string codice, DatiFileCategorieArticoli ptr)
        {
            string stringa = "Select * From " + NomeTabella + " Where Codice='" + VerificaStringa(codice) + "' ";
            /*porta la query in sola lettura*/
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddSQLiteDataAdapterNOTransaction(stringa);
            DataTable gg = new DataTable();
            gg.Locale = CultureInfo.InvariantCulture;
            // Fills from adapter slot 0 and disposes that slot before the rows are read, since the
            // rows now live in gg.
            VectDataAdapter[0].Fill(gg);
            DisposeDataAdapterNOTransaction(0);
            if (gg.Rows.Count != 0)
            {
                LeggiRecordNOTransaction(ptr, gg.Rows[0]);
            }
            gg.Dispose();
            gg = null;
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
        }

        /// <summary>
        /// Clears the list, then adds one new object per row of the default query, in code order,
        /// reading through the slot appended last. With no rows, the list ends empty.
        /// </summary>
        public void ElencoCategorieArticoli(List<DatiFileCategorieArticoli> ptr)
        {
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            AddCommand(VectTransaction.Count - 1, StringaQueryDefault);
            AddSQLiteDataReader(VectTransaction.Count - 1);
            int pos = VectTransaction.Count - 1;
            ptr.Clear();
            while (VectSQLiteDataReader[pos].Read())
            {
                ptr.Add(new DatiFileCategorieArticoli());
                LeggiRecord(ptr[ptr.Count - 1], pos);
            }
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(pos);
        }

        /// <summary>
        /// Runs Delete with an empty condition on this instance. It then reads the source's
        /// connection 0 through slot 0 of a second instance and appends each row unchanged. Here
        /// the source connection is closed before its query slot is disposed.
        /// </summary>
        public void CopiaArchivio(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
        {
            Delete("");
            DatiFileCategorieArticoli dati = new DatiFileCategorieArticoli();
            FileCategorieArticoli filesource = new FileCategorieArticoli();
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
            filesource.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            filesource.DisposeQuery(0);
            filesource.DisposeDati();
            filesource = null;
            dati = null;
        }
    }
}
