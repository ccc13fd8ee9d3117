/*
 * Maps the FormulaPrecalcolata1 table onto DatiFileFormulePrecalcolate01: each row holds a code, a
 * description, three partial formula texts and a combined formula. The list and single-code
 * lookups each open the connection and append a transaction, command and reader to the base slot
 * vectors. They read through that appended slot, then close the connection and dispose the slot.
 */
using System.Collections.Generic;
using System.Linq;
using TalveRel.Connect;

namespace ComWin2016.Files.ABase
{
    class FileFormulePrecalcolate01 : TsSQLSQLiteNet4CSharp
    {
        public FileFormulePrecalcolate01()
        {
            Init();
        }
        void Init()
        {
            NomeTabella = "FormulaPrecalcolata1";
            string stringa = @"CREATE TABLE " + NomeTabella + "(";
            NewField(stringa);
            NewField(@"CODIFORM VarChar(8), ");
            NewField(@"DESFORM VarChar(32), ");
            NewField(@"FORMULA1 VarChar(60), ");
            NewField(@"FORMULA2 VarChar(60), ");
            NewField(@"FORMULA3 VarChar(60), ");
            NewField(@"FORMULA VarChar(120)); ");
            //Query di default
            StringaQueryDefault = "Select * from " + NomeTabella +
                " order by codiform";
            //posizione zero
            QueryDefault();
        }
        /// <summary>
        /// Reads the reader's current row by position, in Init's column order, without advancing
        /// it.
        /// </summary>
        public override void LeggiRecord(object ptrStruct, int pos = 0)
        {
            DatiFileFormulePrecalcolate01 ptr = (DatiFileFormulePrecalcolate01)ptrStruct;
            ptr.Codice = GetStringa(pos, 0);
            ptr.Descrizione = GetStringa(pos, 1);
            ptr.FormulaPrecalcolata1 = GetStringa(pos, 2);
            ptr.FormulaPrecalcolata2 = GetStringa(pos, 3);
            ptr.FormulaPrecalcolata3 = GetStringa(pos, 4);
            ptr.Formula = GetStringa(pos, 5);
        }

        /// <summary>
        /// Values are positional and quoted, in Init's column order.
        /// </summary>
        public override bool ScriviRecordAppend(object ptrStruct)
        {
            DatiFileFormulePrecalcolate01 ptr = (DatiFileFormulePrecalcolate01)ptrStruct;
            string stringa = "INSERT INTO ";
            stringa += NomeTabella;
            stringa += " Values ( '";
            stringa += VerificaStringa(ptr.Codice);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Descrizione);
            stringa += "', '";
            stringa += VerificaStringa(ptr.FormulaPrecalcolata1);
            stringa += "', '";
            stringa += VerificaStringa(ptr.FormulaPrecalcolata2);
            stringa += "', '";
            stringa += VerificaStringa(ptr.FormulaPrecalcolata3);
            stringa += "', '";
            stringa += VerificaStringa(ptr.Formula);
            stringa += "' ";
            stringa += ")";
            return EseguiSQL(stringa);
        }
        /// <summary>
        /// Overwrites all six columns, codiform included, in the rows the raw condizione selects.
        /// </summary>
        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
        {
            DatiFileFormulePrecalcolate01 ptr = (DatiFileFormulePrecalcolate01)ptrStruct;
            string stringa = "UPDATE ";
            stringa += NomeTabella;
            stringa += " Set codiform='";
            stringa += VerificaStringa(ptr.Codice);
            stringa += "', desform='";
            stringa += VerificaStringa(ptr.Descrizione);
            stringa += "', formula1='";
            stringa += VerificaStringa(ptr.FormulaPrecalcolata1);
            stringa += "', formula2='";
            stringa += VerificaStringa(ptr.FormulaPrecalcolata2);
            stringa += "', formula3='";
            stringa += VerificaStringa(ptr.FormulaPrecalcolata3);
            stringa += "', formula='";
            stringa += VerificaStringa(ptr.Formula);
            stringa += "' ";
            stringa += " WHERE ";
            stringa += condizione;
            return EseguiSQL(stringa);
        }

        /// <summary>
        /// Adds one new object to vect per row of the default query, in code order. clear defaults
        /// to true. Passing false keeps the existing entries and appends after them, so two calls
        /// without clearing repeat every row.
        /// </summary>
        internal void ElencoFormule(List<DatiFileFormulePrecalcolate01> vect, bool clear=true)
        {
            int pos = 0;
            //Apro Transazione
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            AddCommand(VectTransaction.Count - 1, StringaQueryDefault);
            AddSQLiteDataReader(VectTransaction.Count - 1);
            // All later calls in this method use the index just appended, so slots opened earlier
            // are left untouched.
            pos = VectTransaction.Count - 1;
            if (clear)
            {
                vect.Clear();
            }
            while (VectSQLiteDataReader[pos].Read())
            {
                vect.Add(new DatiFileFormulePrecalcolate01());
                LeggiRecord(vect[vect.Count - 1], pos);
            }
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(pos);
        }


        /// <summary>
        /// Reads every row matching cod into the same object, so with duplicate codes the last row
        /// read wins. With no match, dati keeps its previous values, because LeggiRecord does not
        /// reset it.
        /// </summary>
        internal void GetDati(string cod, DatiFileFormulePrecalcolate01 dati)
        {
            int pos = 0;
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            AddCommand(VectTransaction.Count - 1, "Select * From " + NomeTabella + " Where CodiForm='" + VerificaStringa(cod) + "'");
            AddSQLiteDataReader(VectTransaction.Count - 1);
            pos = VectTransaction.Count - 1;
            while (VectSQLiteDataReader[pos].Read())
            {
                LeggiRecord(dati, pos);
            }
            // The connection is closed before the slot is disposed, in the same order as
            // ElencoFormule.
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(pos);
        }

        /// <summary>
        /// Returns only the SELECT text for one code; it does not run the query or order the rows.
        /// </summary>
        internal string QueryWhereCodiForm(string cod)
        {
            return "Select * From " + NomeTabella + " Where CodiForm='" + VerificaStringa(cod) + "'";
        }
    }
}
