/*
 * Maps the SuddivisioneVociTabellaAP table, which holds a code, a description and a yes/no flag
 * per row, to DatiFileSuddivisioneVociTabellaAP objects. The flag is stored as integer 1 or 0 and
 * read back through GetBool32, so LeggiRecord, the INSERT and the UPDATE must all keep that
 * encoding. ElencoSuddivisioniAP reads every row in code order using one slot for the transaction,
 * command and reader.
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
        /// FileSuddivisioneVociTabellaAP
        /// </summary>
        class FileSuddivisioneVociTabellaAP : TsSQLSQLiteNet4CSharp
        {
            public FileSuddivisioneVociTabellaAP()
            {
                Init();
            }
            private void Init()
            {
                // This column order sets LeggiRecord's positions 0 to 2 and the value order of the
                // INSERT, which lists no column names. ElencoSuddivisioniAP runs the code-ordered
                // default query set here.
                NomeTabella = "SuddivisioneVociTabellaAP";
                string stringa = "CREATE TABLE " + NomeTabella + "(";
                NewField(stringa);
                NewField("CODICE VarChar(8), ");
                NewField("DESCRIZIONE VarChar(64), ");
                NewField("SOGGAURIBASTA Integer); ");
                StringaQueryDefault = "Select * from "+NomeTabella+ " order by Codice";
            }
            #region
            /// <summary>
            /// LeggiRecord
            /// </summary>
            /// <param name="ptrStruct"></param>
            /// <param name="pos"></param>
            public override void LeggiRecord(object ptrStruct,int pos=0)
            {
                DatiFileSuddivisioneVociTabellaAP dati = (DatiFileSuddivisioneVociTabellaAP)ptrStruct;
                dati.Codice= GetStringa(pos, 0);
                dati.Descrizione= GetStringa(pos, 1);
                dati.SoggettoAuRibAsta= GetBool32(pos, 2);
            }
            public override bool ScriviRecordAppend(object ptrStruct)
            {
                // true is written as 1 and false as 0, unquoted, to fit the Integer column that
                // GetBool32 reads back.
                DatiFileSuddivisioneVociTabellaAP dati=(DatiFileSuddivisioneVociTabellaAP)ptrStruct;
                // 
                string stringa = "INSERT INTO ";
                stringa += NomeTabella;
                stringa += " Values ( '";
                stringa += VerificaStringa(dati.Codice);
                stringa += "', '";
                stringa += VerificaStringa(dati.Descrizione);
                stringa += "', ";
                stringa += dati.SoggettoAuRibAsta?"1":"0";
                stringa += ")";
                return EseguiSQL(stringa);
            }
            /// <summary>
            /// Overwrites all three columns on the rows matching condizione, which is appended
            /// after WHERE as given.
            /// </summary>
            public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
            {
                DatiFileSuddivisioneVociTabellaAP dati = (DatiFileSuddivisioneVociTabellaAP)ptrStruct;
                // 
                string stringa = "UPDATE ";
                stringa += NomeTabella;
                stringa += " Set Codice='";
                stringa += VerificaStringa(dati.Codice);
                stringa += "', Descrizione='";
                stringa += VerificaStringa(dati.Descrizione);
                stringa += "', SoggAuRibAsta=";
                stringa += dati.SoggettoAuRibAsta ? "1" : "0";
                stringa += " WHERE ";
                stringa += condizione;
                return EseguiSQL(stringa);
            }
            /// <summary>
            ///     ElencoSuddivisioniAP
            /// </summary>
            /// <param name="vect"></param>
            /// <param name="clear"></param>
            internal void ElencoSuddivisioniAP(List<DatiFileSuddivisioneVociTabellaAP> vect, bool clear = true)
            {
                // Loads every row as a new object in code order, and with clear false adds them
                // after vect's current contents. ptr is the index of the transaction just added,
                // which is also where the command and reader are placed.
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
                    vect.Add(new DatiFileSuddivisioneVociTabellaAP());
                    LeggiRecord(vect[vect.Count - 1], ptr);
                }
                // 
                PtrConnessioneSQLiteNet4CSharp.VerifyClose();
                //
                DisposeQuery(ptr, true, true, true, true);          // per uso futuro senza uscire dalla classe      
            }
            #endregion
        }
    }   //  End namespace
}       //  End namespace
