/*
 * Maps the SommeDisposizione01 table, a list of codes with a description each, to
 * DatiFileSommeDisposizione objects. Init fixes the two columns: LeggiRecord reads them by
 * position, and the INSERT in ScriviRecordAppend writes values in that order. The list and lookup
 * methods set up a command and reader at one slot, pass each row through LeggiRecord, then dispose
 * that slot.
 */
using System.Data.SQLite;
using System.Collections.Generic;

using TalveRel;
using TalveRel.Connect;

namespace ComWin2016.Files
{
    namespace ABase
    {
        /// <summary>
        /// File: FileSommeDisposizione01
        /// </summary>
        class FileSommeDisposizione01 : TsSQLSQLiteNet4CSharp
        {
            public FileSommeDisposizione01()
            {
                Init();
            }
            private void Init()
            {
                // Both list methods below run this default query, so their results come out in
                // code order.
                NomeTabella = "SommeDisposizione01";
                string stringa = "CREATE TABLE " + NomeTabella + " (";
                NewField(stringa);
                NewField("CODICE VarChar(8), ");
                NewField("DESCRIZIONE VarChar(36)); ");
                StringaQueryDefault = "Select * from " + NomeTabella + " order by Codice";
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
                DatiFileSommeDisposizione dati = (DatiFileSommeDisposizione)ptrStruct;
                dati.Codice= GetStringa(pos, 0);
                dati.Descrizione= GetStringa(pos, 1);
            }
            /// <summary>
            /// ScriviRecordAppend
            /// </summary>
            /// <param name="ptrStruct"></param>
            /// <returns></returns>
            public override bool ScriviRecordAppend(object ptrStruct)
            {
                // Writes code then description with no column list, in the order Init declares,
                // each through VerificaStringa between single quotes.
                DatiFileSommeDisposizione dati = (DatiFileSommeDisposizione)ptrStruct;
                // 
                string stringa = "INSERT INTO ";
                stringa += NomeTabella;
                stringa += " Values ( '";
                stringa += VerificaStringa(dati.Codice);
                stringa += "', '";
                stringa += VerificaStringa(dati.Descrizione);
                stringa += "' ";
                stringa += ")";
                return EseguiSQL(stringa);
            }
            /// <summary>
            /// Overwrites both columns on the rows matched by condizione, which is appended after
            /// WHERE as given and must be a full SQL condition.
            /// </summary>
            public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
            {
                DatiFileSommeDisposizione dati = (DatiFileSommeDisposizione)ptrStruct;
                // 
                string stringa = "UPDATE ";
                stringa += NomeTabella;
                stringa += " Set Codice='";
                stringa += VerificaStringa(dati.Codice);
                stringa += "', Descrizione='";
                stringa += VerificaStringa(dati.Descrizione);         
                stringa += "' ";
                stringa += " WHERE ";
                stringa += condizione;
                return EseguiSQL(stringa);
            }
            /// <summary>
            ///     ElencoSomme
            /// </summary>
            /// <param name="vect"></param>
            /// <param name="clear"></param>
            internal void ElencoSomme(List<DatiFileSommeDisposizione> vect, bool clear = true)
            {
                // Loads all rows in code order, one new object per row so the list entries stay
                // distinct. With clear false the rows are added after vect's current contents.
                int ptr = 0;
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
                AddCommand(VectTransaction.Count - 1, StringaQueryDefault);
                AddSQLiteDataReader(VectTransaction.Count - 1);
                // 
                ptr = VectTransaction.Count - 1;
                if (clear)
                    vect.Clear();           // azzera la lista
                while (VectSQLiteDataReader[ptr].Read())
                {
                    vect.Add(new DatiFileSommeDisposizione());
                    LeggiRecord(vect[vect.Count - 1], ptr);
                }
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyClose();
                //
                DisposeQuery(ptr, true, true, true, true);          // per uso futuro senza uscire dalla classe      
            }
            /// <summary>
            /// Reads the row with this code into dati. With no match dati is unchanged, and with
            /// duplicate codes the last row read wins.
            /// </summary>
            internal void GetDati(string cod,DatiFileSommeDisposizione dati)
            {
                int ptr = 0;
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
                AddCommand(VectTransaction.Count - 1, "Select * From " + NomeTabella + " Where Codice='" + VerificaStringa(cod) + "'");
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
            /// ElencoArchivioSommeDisposizione
            /// </summary>
            /// <param name="vect"></param>
            internal void ElencoArchivioSommeDisposizione(ref List<string> vect)
            {
                // Rebuilds vect as "code - description" strings; code 01 with description X gives
                // 01 - X. One object is reused, because only the built string is kept.
                DatiFileSommeDisposizione dati = new DatiFileSommeDisposizione();
                // 
                AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
                // Works at fixed slot 0, which matches LeggiRecord's default pos. It makes no
                // VerifyOpen or VerifyClose call, so the connection must already be usable when
                // this runs.
                AddCommand(0, StringaQueryDefault);
                AddSQLiteDataReader(0);
                vect.Clear();
                while (VectSQLiteDataReader[0].Read())
                {
                    LeggiRecord(dati);
                    vect.Add(dati.Codice + " - " + dati.Descrizione);
                }
                //
                DisposeQuery(0, true, true, true, true);          // per uso futuro senza uscire dalla classe 
                dati = null;
            }
            #endregion
        }
    }   //      End namespace
}       //      End namespace
