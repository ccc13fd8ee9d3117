/*
 * Maps a table of numbered lines grouped under a code, each with a field code, description,
 * formula and three amounts, to DatiFileSommeDisposizione objects. The same layout serves three
 * table names, picked by the constructor argument tipo. Rows are read by position from a reader in
 * LeggiRecord, or by column name from a DataRow in LeggiRecordNOTransaction. Updates take a WHERE
 * condition, which the Condizione helpers build from a code and a line number. ElencoSomme and
 * IsExistingSomme fill a DataTable through adapter slot 0 without a transaction, while GetDati
 * uses the slot of the transaction just added.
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
        /// File: FileSommeDisposizione02
        /// </summary>
        class FileSommeDisposizione02 : TsSQLSQLiteNet4CSharp
        {
            /// <summary>
            /// FileSommeDisposizione02
            /// </summary>
            public FileSommeDisposizione02()
            {
                // With no tipo, Init uses its default of -1.
                Init();
            }
            /// <summary>
            /// FileSommeDisposizione02
            /// </summary>
            /// <param name="tipo">0-1-2</param>
            public FileSommeDisposizione02(int tipo)
            {
                Init(tipo);
            }
            /// <summary>
            /// FileSommeDisposizione02
            /// </summary>
            /// <param name="ext"></param>
            public FileSommeDisposizione02(string ext):base(ext)
            {
                Init();
            }
            /// <summary>
            /// FileSommeDisposizione02
            /// </summary>
            /// <param name="tipo">0-1-2</param>
            /// <param name="ext"></param>
            public FileSommeDisposizione02(int tipo, string ext) : base(ext)
            {
                // The base constructor runs before Init, so whatever base(ext) sets is already in
                // place when Init appends EstensioneNomeTabella to the table name.
                Init(tipo);
            }
            //
            private void Init(int tipo=-1)
            {
                // tipo -1 gives SommeDisposizione02, 1 gives SmDispComputo and 2 gives SmDispRcl,
                // each followed by EstensioneNomeTabella. Any other value, 0 included, runs no
                // branch, so NomeTabella is not assigned here.
                if (tipo==-1)
                    NomeTabella = "SommeDisposizione02"+EstensioneNomeTabella;
                else if (tipo == 1)
                    NomeTabella = "SmDispComputo" + EstensioneNomeTabella;
                else if (tipo == 2)
                    NomeTabella = "SmDispRcl" + EstensioneNomeTabella;

                string stringa = "CREATE TABLE " + NomeTabella + " (";
                NewField(stringa);
                NewField("CODICE VarChar(8), ");
                NewField("NPROGRESSIVO Integer, ");
                NewField("CODICECAMPO VarChar(8), ");
                NewField("DESCRIZIONE VarChar(64), ");
                NewField("FORMULA VarChar(36), ");
                NewField("IMPORTO1 Real, ");
                NewField("IMPORTO2 Real, ");
                NewField("IMPORTO3 Real); ");
                // The default order is code, then line number, so each code's lines come out in
                // sequence.
                StringaQueryDefault = "Select * from " + NomeTabella + " order by Codice,NProgressivo";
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
                // Column indexes 0 to 7 follow the order declared in Init, and pos selects the
                // reader.
                DatiFileSommeDisposizione dati = (DatiFileSommeDisposizione)ptrStruct;
                dati.Codice= GetStringa(pos, 0);
                dati.NProgressivo= GetInt32(pos, 1);
                dati.CodiceCampo= GetStringa(pos, 2);
                dati.Descrizione= GetStringa(pos, 3);
                dati.Formula= GetStringa(pos, 4);
                dati.Importo1= GetDouble(pos, 5);
                dati.Importo2= GetDouble(pos, 6);
                dati.Importo3= GetDouble(pos, 7);
            }
            /// <summary>
            /// LeggiRecordNOTransaction
            /// </summary>
            /// <param name="ptrStruct"></param>
            /// <param name="row"></param>
            public override void LeggiRecordNOTransaction(object ptrStruct, DataRow row)
            {
                // Reads the same eight fields by column name instead of position, so it works on
                // DataRows filled by ElencoSomme. A DBNull in a numeric column makes Convert
                // throw.
                DatiFileSommeDisposizione dati = (DatiFileSommeDisposizione)ptrStruct;
                dati.Codice = row["Codice"].ToString();
                dati.NProgressivo= Convert.ToInt32(row["NProgressivo"]);
                dati.CodiceCampo = row["CodiceCampo"].ToString();
                dati.Descrizione = row["Descrizione"].ToString();
                dati.Formula = row["Formula"].ToString();
                dati.Importo1 = Convert.ToDouble(row["Importo1"]);
                dati.Importo2 = Convert.ToDouble(row["Importo2"]);
                dati.Importo3 = Convert.ToDouble(row["Importo3"]);
            }
            /// <summary>
            /// ScriviRecordAppend
            /// </summary>
            /// <param name="ptrStruct"></param>
            /// <returns></returns>
            public override bool ScriviRecordAppend(object ptrStruct)
            {
                // The eight values go in declared column order with no column list. Text goes
                // through VerificaStringa in quotes, NProgressivo as a plain integer and the
                // amounts through FloatToStringa.
                DatiFileSommeDisposizione dati = (DatiFileSommeDisposizione)ptrStruct;
                // 
                string stringa = "INSERT INTO ";
                stringa += NomeTabella;
                stringa += " Values ( '";
                stringa += VerificaStringa(dati.Codice);
                stringa += "', ";
                stringa += dati.NProgressivo.ToString();
                stringa += ", '";
                stringa += VerificaStringa(dati.CodiceCampo);
                stringa += "', '";
                stringa += VerificaStringa(dati.Descrizione);
                stringa += "', '";
                stringa += VerificaStringa(dati.Formula);
                stringa += "', ";
                stringa += FloatToStringa(dati.Importo1);         
                stringa += ", ";
                stringa += FloatToStringa(dati.Importo2);         
                stringa += ", ";
                stringa += FloatToStringa(dati.Importo3);
                stringa += ")";
                return EseguiSQL(stringa);
            }
            /// <summary>
            /// Every column is overwritten, Codice and NProgressivo included. A condition from
            /// CondizioneSuCodiceEProgressivo can therefore renumber or move the line it selects.
            /// </summary>
            public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
            {
                DatiFileSommeDisposizione dati = (DatiFileSommeDisposizione)ptrStruct;
                // 
                string stringa = "UPDATE ";
                stringa += NomeTabella;
                stringa += " Set Codice='";
                stringa += VerificaStringa(dati.Codice);
                stringa += "', NProgressivo=";
                stringa += dati.NProgressivo.ToString();
                stringa += ", CodiceCampo='";
                stringa += VerificaStringa(dati.CodiceCampo);
                stringa += "', Descrizione='";
                stringa += VerificaStringa(dati.Descrizione);
                stringa += "', Formula='";
                stringa += VerificaStringa(dati.Formula);
                stringa += "', Importo1=";
                stringa += FloatToStringa(dati.Importo1);
                stringa += ", Importo2=";
                stringa += FloatToStringa(dati.Importo2);
                stringa += ", Importo3=";
                stringa += FloatToStringa(dati.Importo3);         
                stringa += " WHERE ";
                stringa += condizione;
                return EseguiSQL(stringa);
            }
            /// <summary>
            /// GetDati
            /// </summary>
            /// <param name="cod"></param>
            /// <param name="vect"></param>
            internal void GetDati(string cod, List<DatiFileSommeDisposizione> vect)
            {
                // Replaces vect's contents with one code's lines in NProgressivo order, one new
                // object per row because the list keeps references.
                int ptr = 0;
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
                AddCommand(VectTransaction.Count - 1, "Select * From " + NomeTabella + " Where Codice='" + VerificaStringa(cod) + "' Order By NProgressivo");
                AddSQLiteDataReader(VectTransaction.Count - 1);
                // 
                ptr = VectTransaction.Count - 1;
                vect.Clear();
                while (VectSQLiteDataReader[ptr].Read())
                {
                    vect.Add(new DatiFileSommeDisposizione());
                    LeggiRecord(vect[vect.Count-1], ptr);
                }
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyClose();
                //
                DisposeQuery(ptr, true, true, true, true);          // per uso futuro senza uscire dalla classe   
            }
            /// <summary>
            /// ElencoSomme
            /// </summary>
            /// <param name="_vect"></param>
            internal void ElencoSomme(DataTable _vect)
            {
                // Orders by NProgressivo alone, so lines of different codes interleave by number.
                // _vect is not cleared first, so any earlier rows stay in it.
                string qry = "Select * From " + NomeTabella + " Order By NProgressivo";
                _vect.Locale = CultureInfo.InvariantCulture;
                // 
                AddSQLiteDataAdapterNOTransaction(qry);
                VectDataAdapter[0].Fill(_vect);
                DisposeDataAdapterNOTransaction(0, true);
            }
            /// <summary>
            /// IsExistingSomme
            /// </summary>
            /// <returns></returns>
            internal bool IsExistingSomme()
            {
                // Returns true at the first row with a nonzero Importo1, Importo2 or Importo3. An
                // empty table, or one whose amounts are all zero, gives false, and the ORDER BY
                // does not change the result.
                string stringa = "Select Importo1,Importo2,Importo3 From " + NomeTabella + " Order By NProgressivo";
                DataTable vect = new DataTable();
                vect.Locale = CultureInfo.InvariantCulture;
                // 
                AddSQLiteDataAdapterNOTransaction(stringa);
                VectDataAdapter[0].Fill(vect);
                DisposeDataAdapterNOTransaction(0, true);
                // 
                bool trovato = false;
                foreach (DataRow row in vect.Rows)
                {
                    if (Convert.ToDouble(row["Importo1"]) != 0 || Convert.ToDouble(row["Importo2"]) != 0 || Convert.ToDouble(row["Importo3"]) != 0)
                    {
                        trovato = true;
                        break;
                    }
                }
                // 
                vect.Dispose();
                vect = null;
                return trovato;
            }
            /// <summary>
            /// CondizioneSuCodiceEProgressivo
            /// </summary>
            /// <param name="cod"></param>
            /// <param name="progr"></param>
            /// <returns></returns>
            internal string CondizioneSuCodiceEProgressivo(string cod, int progr)
            {
                // Builds a condition selecting one line, for ScriviRecordUpDate to append after
                // WHERE. Code A with progr 3 gives Codice='A' And NProgressivo=3, provided
                // VerificaStringa leaves A unchanged.
                return "Codice='"+VerificaStringa(cod)+"' And NProgressivo="+progr.ToString();
            }
            /// <summary>
            /// CondizioneSuCodiceEProgressivoMaggioreDi
            /// </summary>
            /// <param name="cod"></param>
            /// <param name="progr"></param>
            /// <returns></returns>
            internal string CondizioneSuCodiceEProgressivoMaggioreDi(string cod, int progr)
            {
                // Selects a code's lines numbered after progr; progr 3 matches 4, 5 and so on, but
                // not 3.
                return "Codice='" + VerificaStringa(cod) + "' And NProgressivo>" + progr.ToString();
            }
            /// <summary>
            /// QuerySuCodiceOrdinatoPerProgressivo
            /// </summary>
            /// <param name="cod"></param>
            /// <returns></returns>
            internal string QuerySuCodiceOrdinatoPerProgressivo(string cod)
            {
                // Applies the same filter and order as GetDati, but returns the query text for the
                // caller to run.
                return "Select * From "+NomeTabella+ " Where Codice='"+VerificaStringa(cod)+"' Order By NProgressivo";
            }
            #endregion
        }
    }       // End namespace
}           // End namespace
