/*
 * Maps the FormulaPrecalcolata2 table, which holds variable name and description pairs under a
 * formula code, onto a DatiFileFormulePrecalcolate02. Its two parallel lists are padded to twelve
 * entries on read. Writing replaces a code's rows wholesale: it deletes them, then inserts twelve
 * rows.
 */
using System;
using System.Linq;
using TalveRel.Connect;

namespace ComWin2016.Files.ABase
{
    class FileFormulePrecalcolate02 : TsSQLSQLiteNet4CSharp
    {
        public FileFormulePrecalcolate02()
        {
            Init();
        }
        void Init()
        {
            NomeTabella = "FormulaPrecalcolata2";
            string stringa = @"CREATE TABLE " + NomeTabella + "(";
            NewField(stringa);
            NewField(@"CODIFORM VarChar(8), ");
            NewField(@"NOMEVARFOR VarChar(2), ");
            NewField(@"DESCVARFOR VarChar(24)); ");
            //Query di default
            StringaQueryDefault = "Select * from " + NomeTabella +
                " order by codiform";
            //posizione zero
            QueryDefault();
        }
        /// <summary>
        /// Drains every remaining row of reader slot pos, appending one name and one description
        /// per row. It then pads both lists with empty strings up to 12 entries: 5 rows get 7 empty
        /// pairs added, while 12 or more rows get none.
        /// </summary>
        public override void LeggiRecord(object ptrStruct, int pos = 0)
        {
            DatiFileFormulePrecalcolate02 ptr = (DatiFileFormulePrecalcolate02)ptrStruct;
            ptr.MakeZero();
            while (VectSQLiteDataReader[pos].Read())
            {
                ptr.Codice = GetStringa(pos, 0);
                ptr.NomeVariabile.Add(GetStringa(pos, 1));
                ptr.DescrizioneVariabile.Add(GetStringa(pos, 2));
            }
            if (ptr.NomeVariabile.Count < 12)
            {
                for (int i = ptr.NomeVariabile.Count; i <= 11; i++)
                {
                    ptr.NomeVariabile.Add("");
                    ptr.DescrizioneVariabile.Add("");
                }
            }
        }


        /// <summary>
        /// Deletes every row of the code, then inserts list indices 0 to 11, empty pairs included.
        /// Both lists therefore need at least 12 entries, which LeggiRecord provides. Entries past
        /// index 11 are not written.
        /// </summary>
        public void ScriviRecord(object ptrStruct)
        {
            DatiFileFormulePrecalcolate02 ptr = (DatiFileFormulePrecalcolate02)ptrStruct;
            string stringa;
            Delete("codiform='" + VerificaStringa(ptr.Codice) + "'");
            for (int i = 0; i <= 11; i++)
            {
                stringa = "INSERT INTO ";
                stringa += NomeTabella;
                stringa += " Values ( '";
                stringa += VerificaStringa(ptr.Codice);
                stringa += "', '";
                stringa += VerificaStringa(ptr.NomeVariabile[i]);
                stringa += "', '";
                stringa += VerificaStringa(ptr.DescrizioneVariabile[i]);
                stringa += "' ";
                stringa += ")";
                EseguiSQL(stringa);
            }
        }
        internal void GetDati(string cod, DatiFileFormulePrecalcolate02 dati)
        {
            int pos = 0;
            //Apro Transazione
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            // Ordering by CodiForm inside a single-code filter does not fix the order of the
            // variable rows.
            AddCommand(VectTransaction.Count - 1, "Select * From " + NomeTabella + " Where CodiForm='" + VerificaStringa(cod) + "' Order By CodiForm");
            AddSQLiteDataReader(VectTransaction.Count - 1);
            pos = VectTransaction.Count - 1;
            LeggiRecord(dati, pos);
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(pos);
        }
        /// <summary>
        /// Returns only the SELECT text for one code; nothing is run.
        /// </summary>
        internal string QueryWhereCodiForm(string cod)
        {
            return "Select * From " + NomeTabella + " Where CodiForm='" + VerificaStringa(cod) + "'";
        }

    }
}
