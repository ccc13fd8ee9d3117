/*
 * Maps the Ripartizioni table between SQLite and DatiFileRipartizioni objects. Each row has a
 * level and a code, two descriptions, two percentages and an integer ACorpo. Init builds the
 * CREATE TABLE text and the default query. LeggiRecord and both ScriviRecordAppend overloads
 * depend on the column order fixed there, because reads go by position and inserts list no column
 * names. Reader-based methods open the connection, add a transaction, a command and a reader at
 * one index, read the rows, close the connection and dispose that index. DataTable lookups go
 * through GetDataAdapterNOTransaction, which uses adapter slot 0.
 */
using System.Data;
using System.Data.SQLite;
using System;
using System.Globalization;
using System.Collections.Generic;

using TalveRel;
using TalveRel.Connect;

namespace ComWin2016.Files
{
    namespace ABase
    {
        /// <summary>
        /// File: FileRipartizioni
        /// </summary>
        class FileRipartizioni : TsSQLSQLiteNet4CSharp
        {
            /// <summary>
            /// Builds the table definition and the default query as soon as the object exists, so
            /// NomeTabella is set before any method below uses it.
            /// </summary>
            public FileRipartizioni()
            {
                Init();
            }
            private void Init()
            {
                // The column list below sets the positions LeggiRecord reads, 0 to 6, and the
                // value order both ScriviRecordAppend overloads write. A column added or moved
                // here must be changed in all three places.
                NomeTabella = "Ripartizioni";
                string stringa = "CREATE TABLE " + NomeTabella + " (";
                NewField(stringa);
                NewField("LIVELLORIPARTIZIONE Integer, ");
                NewField("CODICE VarChar(8), ");
                NewField("DESCRRTF Text, ");
                NewField("DESCRQRY Text, ");
                NewField("PERCSICUREZZA Real, ");
                NewField("PERCMANOOPERA Real, ");
                NewField("ACORPO Integer); ");
                // The default order is level first, then code, so CopiaArchivio reads source rows
                // grouped by level.
                StringaQueryDefault = "Select * from " + NomeTabella + " order by LivelloRipartizione, Codice";
                QueryDefault();
            }
            #region
            /// <summary>
            /// LeggiRecord
            /// </summary>
            /// <param name="ptrStruct"></param>
            /// <param name="pos"></param>
            public override void LeggiRecord(object ptrStruct,int pos=0)
            {
                // The caller must pass a DatiFileRipartizioni, or this cast throws. pos picks the
                // reader, and the column indexes follow the order declared in Init.
                DatiFileRipartizioni dati = (DatiFileRipartizioni)ptrStruct;
                dati.LivelloRipartizione= GetInt32(pos, 0);
                dati.Codice= GetStringa(pos, 1);
                dati.DescrizioneRTF= GetStringa(pos, 2);
                dati.DescrizioneQUERY = GetStringa(pos, 3);
                dati.PercSicurezza = GetDouble(pos, 4);
                dati.PercManoOpera = GetDouble(pos, 5);
                dati.ACorpo= GetInt32(pos, 6);
            }
            /// <summary>
            /// ScriviRecordAppend
            /// </summary>
            /// <param name="ptrStruct"></param>
            /// <returns></returns>
            public override bool ScriviRecordAppend(object ptrStruct)
            {
                // Values go in without a column list, so their order must match Init: level, code,
                // the two descriptions, the two percentages, then ACorpo. Text goes through
                // VerificaStringa between single quotes, and reals through FloatToStringa
                // unquoted. With level 2 and ACorpo 1, the text starts INSERT INTO Ripartizioni
                // Values ( 2, ' and ends , 1).
                DatiFileRipartizioni dati = (DatiFileRipartizioni)ptrStruct;
                // 
                string stringa = "INSERT INTO ";
                stringa += NomeTabella;
                stringa += " Values ( ";
                stringa += dati.LivelloRipartizione.ToString();
                stringa += ", '";       
                stringa+= VerificaStringa(dati.Codice);
                stringa += "', '";
                stringa += VerificaStringa(dati.DescrizioneRTF);
                stringa += "', '";
                stringa += VerificaStringa(dati.DescrizioneQUERY);
                stringa += "', ";
                stringa += FloatToStringa(dati.PercSicurezza);     
                stringa += ", ";
                stringa += FloatToStringa(dati.PercManoOpera);         
                stringa += ", ";
                stringa += dati.ACorpo.ToString();
                stringa += ")";
                return EseguiSQL(stringa);
            }
            /// <summary>
            /// Builds the same INSERT as the overload above, but takes each value from a DataRow by
            /// column name. Rows filled by ElencoRipartizioniPerCopia with Select * fit this. A
            /// DBNull in any numeric cell makes Convert throw.
            /// </summary>
            public override bool ScriviRecordAppend(DataRow row)
            {
                //              
                string stringa = "INSERT INTO ";
                stringa += NomeTabella;
                stringa += " Values ( ";
                stringa += Convert.ToInt32(row["LivelloRipartizione"]).ToString();
                stringa += ", '";
                stringa += VerificaStringa(row["Codice"].ToString());
                stringa += "', '";
                stringa += VerificaStringa(row["DescrRTF"].ToString());
                stringa += "', '";
                stringa += VerificaStringa(row["DescrQRY"].ToString());
                stringa += "', ";
                stringa += FloatToStringa(Convert.ToDouble(row["PercSicurezza"]));
                stringa += ", ";
                stringa += FloatToStringa(Convert.ToDouble(row["PercManoOpera"]));
                stringa += ", ";
                stringa += Convert.ToInt32(row["ACorpo"]).ToString();
                stringa += ")";
                return EseguiSQL(stringa);
            }
            /// <summary>
            /// Overwrites all seven columns from dati on the rows matched by condizione, which is
            /// appended after WHERE exactly as given. It must therefore be a complete SQL
            /// condition, typically on LivelloRipartizione and Codice.
            /// </summary>
            public override bool ScriviRecordUpDate(object ptrStruct,string condizione)
            {
                DatiFileRipartizioni dati = (DatiFileRipartizioni)ptrStruct;
                // 
                string stringa = "UPDATE ";
                stringa += NomeTabella;
                stringa += " Set LivelloRipartizione=";
                stringa += dati.LivelloRipartizione.ToString();
                stringa += ", Codice='";
                stringa += VerificaStringa(dati.Codice);
                stringa += "', DescrRTF='";
                stringa += VerificaStringa(dati.DescrizioneRTF);
                stringa += "', DescrQRY='";
                stringa += VerificaStringa(dati.DescrizioneQUERY);
                stringa += "', PercSicurezza=";
                stringa += FloatToStringa(dati.PercSicurezza);
                stringa += ", PercManoOpera=";
                stringa += FloatToStringa(dati.PercManoOpera);                
                stringa += ", ACorpo=";
                stringa += dati.ACorpo.ToString();
                stringa += " WHERE ";
                stringa += condizione;
                return EseguiSQL(stringa);
            }
            /// <summary>
            /// GetDataAdapterNOTransaction
            /// </summary>
            /// <param name="qry"></param>
            /// <param name="vect"></param>
            private void GetDataAdapterNOTransaction(string qry, DataTable vect)
            {
                // Fills vect through adapter slot 0 with no transaction, then passes slot 0 to
                // DisposeDataAdapterNOTransaction before returning.
                AddSQLiteDataAdapterNOTransaction(qry);
                VectDataAdapter[0].Fill(vect);
                //
                DisposeDataAdapterNOTransaction(0, true);
            }
            /// <summary>
            ///     ElencoRipartizioni
            /// </summary>
            /// <param name="livello"></param>
            /// <param name="vect"></param>
            /// <param name="clear"></param>
            internal void ElencoRipartizioni(int livello, List<DatiFileRipartizioni> vect, bool clear = true)
            {
                // Loads every row of one level in code order. With clear false, the rows are added
                // after what vect already holds, so several levels can be gathered into one list.
                int ptr = 0;
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                // The transaction, command and reader all go at index VectTransaction.Count - 1,
                // the slot of the transaction just added. ptr below therefore names this query's
                // reader.
                AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
                AddCommand(VectTransaction.Count - 1, "Select * From " + NomeTabella + " Where LivelloRipartizione=" + livello.ToString() + " Order By Codice");
                AddSQLiteDataReader(VectTransaction.Count - 1);
                // 
                ptr = VectTransaction.Count - 1;
                if (clear)
                    vect.Clear();           // azzera la lista
                while (VectSQLiteDataReader[ptr].Read())
                {
                    vect.Add(new DatiFileRipartizioni());
                    // Each row needs a fresh object because the list keeps references. Reusing one
                    // object would leave every entry showing the last row.
                    LeggiRecord(vect[vect.Count - 1], ptr);
                }
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyClose();
                //
                DisposeQuery(ptr, true, true, true, true);          // per uso futuro senza uscire dalla classe   
            }
            /// <summary>
            /// ElencoRipartizioni
            /// </summary>
            /// <param name="livello"></param>
            /// <param name="vect"></param>
            /// <param name="clear"></param>
            internal void ElencoRipartizioni(int livello, List<string> vect, bool clear = true)
            {
                // Runs the same query as the overload above, but keeps only the DescrizioneQUERY
                // text of each row.
                int ptr = 0;
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
                AddCommand(VectTransaction.Count - 1, "Select * From " + NomeTabella + " Where LivelloRipartizione=" + livello.ToString() + " Order By Codice");
                AddSQLiteDataReader(VectTransaction.Count - 1);
                // 
                ptr = VectTransaction.Count - 1;
                // One object is reused for every row, because only its string is kept and that is
                // added to the list before the next read overwrites dati.
                DatiFileRipartizioni dati = new DatiFileRipartizioni();
                if (clear)
                    vect.Clear();           // azzera la lista
                while (VectSQLiteDataReader[ptr].Read())
                {
                    LeggiRecord(dati, ptr);
                    vect.Add(dati.DescrizioneQUERY);
                }
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyClose();
                //
                DisposeQuery(ptr, true, true, true, true);          // per uso futuro senza uscire dalla classe   
                // 
                dati = null;
            }
            /// <summary>
            /// Rebuilds vect with one "code - query description" string per row of the level; code
            /// A1 with description X gives A1 - X. Unlike the other overloads it always clears
            /// vect. It reads through a DataSet filled at adapter slot 0 under a transaction and
            /// closes the connection before building the strings.
            /// </summary>
            public void ElencoRipartizioni(List<string> vect,int livello)
            {
                string stringa = "Select * From "+NomeTabella+ " Where LivelloRipartizione="+livello.ToString()+ " Order By Codice";
                DataSet dataset = new DataSet();
                // The invariant locale keeps the DataSet's culture-dependent comparisons
                // independent of the machine's regional settings.
                dataset.Locale = CultureInfo.InvariantCulture;
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
                AddSQLiteDataAdapter(0, stringa);
                VectDataAdapter[0].Fill(dataset);
                DisposeDataAdapter(0, true);
                PtrConnessioneSQLiteNet4CSharp.VerifyClose();
                // 
                vect.Clear();
                foreach(DataRow row in dataset.Tables[0].Rows)
               {
                    vect.Add( row["Codice"].ToString() +" - "+ row["DescrQRY"].ToString());
                }
                dataset.Dispose();
                dataset = null;
            }
            /// <summary>
            /// Reads the row with this level and code into dati. With no match dati keeps its
            /// previous values, and with several matches the last row read is what remains.
            /// </summary>
            internal void GetDati(int livello,string cod,DatiFileRipartizioni dati)
            {
                int ptr = 0;
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
                AddCommand(VectTransaction.Count - 1, "Select * From " + NomeTabella + " Where Codice='" + VerificaStringa(cod) + "' And LivelloRipartizione="+livello.ToString());
                AddSQLiteDataReader(VectTransaction.Count - 1);
                // 
                ptr = VectTransaction.Count - 1;
                while (VectSQLiteDataReader[ptr].Read())
                {
                    LeggiRecord(dati, ptr);
                }
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyClose();
                //
                DisposeQuery(ptr, true, true, true, true);          // per uso futuro senza uscire dalla classe   
            }
            /// <summary>
            /// ElencoRipartizioniPerCopia
            /// </summary>
            /// <param name="vect"></param>
            /// <param name="livello"></param>
            internal void ElencoRipartizioniPerCopia(DataTable vect, int livello)
            {
                // Replaces the rows of vect with every column of one level's rows, ordered by
                // code. The column names are the ones ScriviRecordAppend(DataRow) looks up.
                string stringa = "Select * From " + NomeTabella + " Where LivelloRipartizione="+ livello.ToString()+ " Order By Codice";
                // 
                vect.Rows.Clear();
                vect.Locale = CultureInfo.InvariantCulture;
                GetDataAdapterNOTransaction(stringa, vect);
            }
            /// <summary>
            /// GetTipoSuddivisioneLavoro
            /// </summary>
            /// <param name="livello"></param>
            /// <param name="codice"></param>
            /// <returns></returns>
            public int GetTipoSuddivisioneLavoro(int livello, string codice)
            {
                // Returns ACorpo of the first row matching level and code, or 0 when nothing
                // matches. A missing row and a stored 0 give the same result.
                string stringa = "Select ACorpo From " + NomeTabella + " Where LivelloRipartizione="+livello.ToString()+ " And Codice='"+ VerificaStringa(codice)+"'";

                DataTable vect = new DataTable();
                vect.Locale = CultureInfo.InvariantCulture;
                GetDataAdapterNOTransaction(stringa, vect);

                int tipo = 0;
                if (vect.Rows.Count > 0)
                    tipo = Convert.ToInt32(vect.Rows[0]["ACorpo"]);
                vect.Dispose();
                vect = null;

                return tipo;
            }
            /// <summary>
            /// DatiRipartizione
            /// </summary>
            /// <param name="livello"></param>
            /// <param name="codice"></param>
            /// <param name="ptr"></param>
            internal void DatiRipartizione(int livello,string codice,DatiFileRipartizioni ptr)
            {
                // Copies the first matching row into ptr field by field, by column name. With no
                // match ptr is left as it was, and a DBNull numeric cell makes Convert throw.
                string stringa = "Select * From "+NomeTabella+ " Where LivelloRipartizione="+ livello.ToString()+ " And Codice='"+ VerificaStringa(codice)+ "'";

                DataTable vect = new DataTable();
                vect.Locale = CultureInfo.InvariantCulture;
                GetDataAdapterNOTransaction(stringa, vect);

                if (vect.Rows.Count > 0)
                {
                    ptr.Codice = vect.Rows[0]["Codice"].ToString();
                    ptr.LivelloRipartizione = Convert.ToInt32(vect.Rows[0]["LivelloRipartizione"]);
                    ptr.DescrizioneRTF = vect.Rows[0]["DescrRTF"].ToString();
                    ptr.DescrizioneQUERY = vect.Rows[0]["DescrQRY"].ToString();
                    ptr.PercSicurezza = Convert.ToDouble(vect.Rows[0]["PercSicurezza"]);
                    ptr.PercManoOpera = Convert.ToDouble(vect.Rows[0]["PercManoOpera"]);
                    ptr.ACorpo = Convert.ToInt32(vect.Rows[0]["ACorpo"]);
                }
                vect.Dispose();
                vect = null;
            }
            /// <summary>
            /// GetDescrizioneRipartizione
            /// </summary>
            /// <param name="livello"></param>
            /// <param name="codice"></param>
            /// <param name="descrRTF"></param>
            /// <param name="descrQRY"></param>
            internal void GetDescrizioneRipartizione(int livello, string codice,out string descrRTF,out string descrQRY)
            {
                string stringa = "Select DescrRTF,DescrQRY From " + NomeTabella + " Where LivelloRipartizione=" + livello.ToString() + " And Codice='" + VerificaStringa(codice) + "'";

                DataTable vect = new DataTable();
                vect.Locale = CultureInfo.InvariantCulture;
                GetDataAdapterNOTransaction(stringa, vect);

                // Both outputs must be assigned on every path, so they start empty and stay empty
                // when no row matches level and code.
                descrQRY = descrRTF = "";
                if (vect.Rows.Count > 0)
                {
                    descrRTF= vect.Rows[0]["DescrRTF"].ToString();
                    descrQRY = vect.Rows[0]["DescrQRY"].ToString();                   
                }
                vect.Dispose();
                vect = null;
            }
            /// <summary>
            /// ElencoRipartizioniPerSommeDisposizione
            /// </summary>
            /// <param name="records"></param>
            internal void ElencoRipartizioniPerSommeDisposizione(DataTable records)
            {
                // The level is fixed at 1. records is not cleared first, so rows already in it
                // stay and the fill adds the new ones.
                string stringa = "Select * From "+NomeTabella+" Where LivelloRipartizione=1 Order By Codice";
                records.Locale = CultureInfo.InvariantCulture;
                GetDataAdapterNOTransaction(stringa, records);
            }
            /// <summary>
            /// ElencoRipartizioni
            /// </summary>
            /// <param name="vect"></param>
            /// <param name="livello"></param>
            internal void ElencoRipartizioni(DataTable vect, int livello)
            {
                // Only the code and query description columns are read, and existing rows of vect
                // are cleared before the fill.
                string stringa = "Select CODICE,DESCRQRY From " + NomeTabella + " Where LivelloRipartizione=" + livello.ToString() + " Order By Codice";
                //
                vect.Rows.Clear();
                vect.Locale = CultureInfo.InvariantCulture;
                GetDataAdapterNOTransaction(stringa, vect);
            }
            /// <summary>
            /// CopiaArchivio
            /// </summary>
            /// <param name="dbSourceSQLite"></param>
            public void CopiaArchivio(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
            {
                // Copies every row of the source database's Ripartizioni table into this object's
                // table. Delete is called with an empty condition before any row is written. A
                // second FileRipartizioni is bound to the source's connection 0 and reads with its
                // default query at slot 0, so LeggiRecord's default pos fits. Each row lands in
                // one shared DatiFileRipartizioni and is appended before the next read replaces
                // it.
                Delete("");
                // 
                DatiFileRipartizioni ptrRipartizioni=new DatiFileRipartizioni();
                FileRipartizioni ptrFileRipartizioni = new FileRipartizioni();
                ptrFileRipartizioni.PtrConnessioneSQLiteNet4CSharp = dbSourceSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
                ptrFileRipartizioni.QueryDefault();
                ptrFileRipartizioni.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                ptrFileRipartizioni.AddTransazione(dbSourceSQLite.StartTransazione(0));
                ptrFileRipartizioni.AddCommand(0, ptrFileRipartizioni.StringaQueryDefault);
                ptrFileRipartizioni.AddSQLiteDataReader(0);
                while (ptrFileRipartizioni.VectSQLiteDataReader[0].Read())
                {
                    ptrFileRipartizioni.LeggiRecord(ptrRipartizioni);
                    ScriviRecordAppend(ptrRipartizioni);
                }
                // 
                ptrFileRipartizioni.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
                //
                ptrFileRipartizioni.DisposeQuery(0, true, true, true, true);  
                // The source-side object is handed to DisposeDati only after its reader is
                // disposed and its connection closed.
                ptrFileRipartizioni.DisposeDati();
                ptrFileRipartizioni = null;
                ptrRipartizioni = null;
            }
            #endregion
        }
    }       // End namespace
}           // End namespace
