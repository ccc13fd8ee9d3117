/*
 * Maps DatiFileArrotonda01 records to the SQLite table Arrotonda01, which has a code column and a
 * description column, through the TsSQLSQLiteNet4CSharp base. Reads open the connection, start a
 * transaction, and add a command and a reader at the end of the base's vectors. They then pass
 * that index to LeggiRecord, and close and dispose afterwards. Writes build INSERT or UPDATE text
 * from values passed through VerificaStringa and run it with EseguiSQL. CopiaArchivio streams
 * every row of another database's table into this one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TalveRel.Connect;

namespace ComWin2016.Files.ABase
{
    class FileArrotonda01 : TsSQLSQLiteNet4CSharp
    {
        public FileArrotonda01() :base()
        {
            Init();
        }

        /// <summary>
        /// The CREATE TABLE statement is assembled piece by piece through NewField. Its column
        /// order, code first and description second, is the order LeggiRecord reads by index. The
        /// default query sorts by code.
        /// </summary>
        private void Init()
        {
            NomeTabella = "Arrotonda01";
            string str = "CREATE TABLE " + NomeTabella + "(";
            NewField(str);
            NewField("CODIARROT VarChar(8), ");
            NewField("DESCRARROT VarChar(32)); ");
            StringaQueryDefault = "Select * from " + NomeTabella + " order by CODIARROT";
            QueryDefault();
        }
        /// <summary>
        /// pos selects which open reader in VectSQLiteDataReader supplies the current row.
        /// </summary>
        public override void LeggiRecord(Object ptrStruct, int pos = 0)
        {
            DatiFileArrotonda01 d = (DatiFileArrotonda01)ptrStruct;
            d.Codice = GetStringa(pos,0);
            d.Descrizione = GetStringa(pos,1);
        }
        /// <summary>
        /// Values are inserted by position with no column list, so they must follow the column
        /// order defined in Init.
        /// </summary>
        public override bool ScriviRecordAppend(Object ptrStruct)
        {
            DatiFileArrotonda01 d = (DatiFileArrotonda01)ptrStruct;
            string k = "INSERT INTO ";
            k += NomeTabella;
            k += " Values ( '";
            k += VerificaStringa(d.Codice);
            k += "', '";
            k += VerificaStringa(d.Descrizione);
            k += "' ";
            k += ")";
            return EseguiSQL(k);
        }
        /// <summary>
        /// condizione is the caller's WHERE clause text and is appended unchanged.
        /// </summary>
        public override bool ScriviRecordUpDate(Object ptrStruct, string condizione)
        {
            DatiFileArrotonda01 d = (DatiFileArrotonda01)ptrStruct;
            string k = "UPDATE ";
            k += NomeTabella;
            k += " Set CodiArrot='";
            k += VerificaStringa(d.Codice);
            k += "', DescrArrot='";
            k += VerificaStringa(d.Descrizione);
            k += "' ";
            k += " WHERE ";
            k += condizione;
            return EseguiSQL(k);
        }
        /// <summary>
        /// pos is taken as the last index of the transaction vector right after the transaction is
        /// added, and the same index serves the command, the reader and the disposal. With clear
        /// set to false, the rows are appended after the entries already in vect.
        /// </summary>
        internal void ElencoTabelle(List<DatiFileArrotonda01> vect, bool clear = true)
        {
            int pos = 0;
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            AddCommand(VectTransaction.Count - 1, StringaQueryDefault);
            AddSQLiteDataReader(VectTransaction.Count - 1);
            pos = VectTransaction.Count - 1;
            if (clear)
            {
                vect.Clear();
            }
            while (VectSQLiteDataReader[pos].Read())
            {
                vect.Add(new DatiFileArrotonda01());
                // Each row gets a new object, which LeggiRecord fills in place.
                LeggiRecord(vect[vect.Count - 1], pos);
            }
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(pos,true,true,true,true);
        }
        /// <summary>
        /// Fills ds through the data adapter in slot 0, using the same code ordering as the default
        /// query, and sets invariant culture on the table.
        /// </summary>
        public void ElencoTabelle(System.Data.DataTable ds)
        {
            string str = "Select * From " + NomeTabella + " Order By CodiArrot";
            ds.Locale = System.Globalization.CultureInfo.InvariantCulture;
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            AddSQLiteDataAdapter(0, str);
            VectDataAdapter[0].Fill(ds);
            DisposeDataAdapter(0, true);
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
        }
       /// <summary>
       /// dati.Codice is set to cod before reading, so when no row matches, dati keeps cod and
       /// whatever Descrizione it already held. A null cod becomes an empty string, and quotes are
       /// doubled so they stay inside the SQL literal. If several rows match, the last one read
       /// wins.
       /// </summary>
       internal void GetDatiTabella(string cod, DatiFileArrotonda01 dati)
        {
            int pos=0;
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            AddCommand(VectTransaction.Count - 1, "Select * From " + NomeTabella + " Where CODIARROT='" + (cod ?? "").Replace("'", "''") + "'");
            AddSQLiteDataReader(VectTransaction.Count - 1);
            pos = VectTransaction.Count - 1;
            dati.Codice = cod;
            while (VectSQLiteDataReader[pos].Read())
            {
                LeggiRecord(dati,pos);
            }
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(pos, true, true, true, true);
        }
        /// <summary>
        /// Calls Delete with an empty condition before copying. A second FileArrotonda01 is then
        /// pointed at connection 0 of the source database and reads its default query through slot
        /// 0.
        /// </summary>
        public void CopiaArchivio(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
        {
            Delete("");
            DatiFileArrotonda01 datiSource = new DatiFileArrotonda01();
            FileArrotonda01 tbSource = new FileArrotonda01();
            tbSource.PtrConnessioneSQLiteNet4CSharp = dbSourceSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            tbSource.QueryDefault();
            tbSource.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            tbSource.AddTransazione(dbSourceSQLite.StartTransazione(0));
            tbSource.AddCommand(0,tbSource.StringaQueryDefault);
            tbSource.AddSQLiteDataReader(0);
            while(tbSource.VectSQLiteDataReader[0].Read())
            {
                // One datiSource object is reused for every row. This works because
                // ScriviRecordAppend turns the values into SQL text before the next read.
                tbSource.LeggiRecord(datiSource,0);
                ScriviRecordAppend(datiSource);
            }
            tbSource.DisposeQuery(0,true,true,true,true);
            tbSource.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            tbSource.DisposeDati();
            tbSource = null;
            datiSource = null;
        }
    }
}
