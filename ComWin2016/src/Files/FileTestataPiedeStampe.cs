/*
 * Maps TestataPiedeStampe, a table of long texts keyed by a short code, to
 * DatiFileTestataPiedeStampe objects. CopiaArchivio copies the table from another SQLite database
 * through a second instance bound to that database's connection 0. LeggiDescrizioni gathers the
 * texts of three fixed codes into an array by position. Both read through slot 0.
 */
using System.Data.SQLite;

using TalveRel;
using TalveRel.Connect;

namespace ComWin2016.Files
{
    namespace ABase
    {
        /// <summary>
        /// File: FileTestataPiedeStampe
        /// </summary>
        class FileTestataPiedeStampe : TsSQLSQLiteNet4CSharp
        {
            /// <summary>
            /// FileTestataPiedeStampe
            /// </summary>
            public FileTestataPiedeStampe()
            {
                Init();
            }
            //
            private void Init()
            {
                // The description is declared VarChar(32000), far wider than the 8-character code.
                // The default query orders by code.
                NomeTabella = "TestataPiedeStampe";
                string stringa = "CREATE TABLE " + NomeTabella + " (";
                NewField(stringa);
                NewField("CODICE VarChar(8), ");
                NewField("DESCRIZIONE VarChar(32000)); ");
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
                // Reads column 0 as the code and column 1 as the description, in the order Init
                // declares.
                DatiFileTestataPiedeStampe dati = (DatiFileTestataPiedeStampe)ptrStruct;
                dati.Codice= GetStringa(0, 0);
                dati.Descrizione= GetStringa(0, 1);
            }
            /// <summary>
            /// ScriviRecordAppend
            /// </summary>
            /// <param name="ptrStruct"></param>
            /// <returns></returns>
            public override bool ScriviRecordAppend(object ptrStruct)
            {
                // Writes code then description in declared order, each through VerificaStringa
                // between single quotes.
                DatiFileTestataPiedeStampe dati = (DatiFileTestataPiedeStampe)ptrStruct;
                // 
                string stringa = "INSERT INTO ";
                stringa += NomeTabella;
                stringa += " Values ( '";
                stringa += VerificaStringa(dati.Codice);
                stringa += "', '";
                stringa += VerificaStringa(dati.Descrizione);
                stringa += "')";
                return EseguiSQL(stringa);
            }
            public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
            {
                DatiFileTestataPiedeStampe dati = (DatiFileTestataPiedeStampe)ptrStruct;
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
            /// CopiaArchivio
            /// </summary>
            /// <param name="dbSourceSQLite"></param>
            public void CopiaArchivio(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
            {
                // Delete is called with an empty condition before anything is copied. Each source
                // row is then read into one shared object and appended at once, so the next read
                // cannot overwrite it before it is written.
                Delete("");
                // 
                DatiFileTestataPiedeStampe ptrTestataPiede = new DatiFileTestataPiedeStampe();
                // The second instance uses connection 0 of the source database and runs its
                // default query at slot 0, so rows arrive in code order.
                FileTestataPiedeStampe ptrFileTestataPiede = new FileTestataPiedeStampe();
                ptrFileTestataPiede.PtrConnessioneSQLiteNet4CSharp = dbSourceSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
                ptrFileTestataPiede.QueryDefault();
                ptrFileTestataPiede.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                ptrFileTestataPiede.AddTransazione(dbSourceSQLite.StartTransazione(0));
                ptrFileTestataPiede.AddCommand(0, ptrFileTestataPiede.StringaQueryDefault);
                ptrFileTestataPiede.AddSQLiteDataReader(0);
                while (ptrFileTestataPiede.VectSQLiteDataReader[0].Read())
                {
                    ptrFileTestataPiede.LeggiRecord(ptrTestataPiede);
                    //
                    ScriviRecordAppend(ptrTestataPiede);
                }
                // 
                ptrFileTestataPiede.DisposeQuery(0, true, true, true, true);              // per uso futuro
                // The reader has already been disposed when the source connection is closed, and
                // the source-side object goes to DisposeDati last.
                ptrFileTestataPiede.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
                ptrFileTestataPiede.DisposeDati();
                ptrFileTestataPiede = null;
                ptrTestataPiede = null;
            }
            /// <summary>
            /// LeggiDescrizioni - the texts of records 01 (first page header), 02 (last page footer,
            /// works in economy) and 03 (last page footer, generic); "" for a record not stored.
            /// </summary>
            /// <returns></returns>
            public string[] LeggiDescrizioni()
            {
                // Slot 0 holds code 01, slot 1 code 02 and slot 2 code 03, and each starts empty.
                string[] descrizioni = { "", "", "" };
                DatiFileTestataPiedeStampe dati = new DatiFileTestataPiedeStampe();
                PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
                AddCommand(0, StringaQueryDefault);
                AddSQLiteDataReader(0);
                while (VectSQLiteDataReader[0].Read())
                {
                    LeggiRecord(dati);
                    // IndexOf returns the slot for the code, or -1 if it is not one of the three.
                    // Code 02 gives 1, so its text goes to descrizioni[1], while code 04 gives -1
                    // and is skipped. If a code repeats, the last row read overwrites its slot.
                    int n = System.Array.IndexOf(new[] { "01", "02", "03" }, dati.Codice);
                    if (n >= 0)
                        descrizioni[n] = dati.Descrizione;
                }
                PtrConnessioneSQLiteNet4CSharp.VerifyClose();
                DisposeQuery(0);
                return descrizioni;
            }
            #endregion
        }
    }   //      End namespace
}           //      End namespace
