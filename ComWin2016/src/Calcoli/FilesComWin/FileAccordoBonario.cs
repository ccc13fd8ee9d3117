/*
 * Maps DatiFileAccordoBonario records onto a SQLite table named AccordoBonario with four columns:
 * order number, amount, report number and report date. Init builds the CREATE TABLE text and a
 * default query sorted by order number. LeggiRecord turns a reader row into a record, the two
 * write methods build INSERT and UPDATE text, and ElencoDati runs the default query and fills a
 * list. Reading by position and inserting without column names both depend on the column order
 * declared in Init.
 */
using System;
using System.Collections.Generic;
using TalveRel.Connect;


namespace ComWin2016.Calcoli.FilesComWin
{
    class FileAccordoBonario : TsSQLSQLiteNet4CSharp
    {
        //-------------------------------
        public FileAccordoBonario() : base()
        {
            Init();
        }
        //-------------------------------
        private void Init()
        {
            NomeTabella = "AccordoBonario";
            string qrc = "CREATE TABLE " + NomeTabella + " (";
            NewField(qrc);
            NewField("NORDINE Integer,");
            NewField("IMPORTO Real, ");
            NewField("NVERBALE Integer, ");
            NewField("DATAVERB Date); ");
            StringaQueryDefault = "Select * from " + NomeTabella + " order by NOrdine";
            QueryDefault();
        }
        //-------------------------------------------------------
        public override void LeggiRecord(Object ptrStruct, int pos=0)
        {
            DatiFileAccordoBonario ts = (DatiFileAccordoBonario)ptrStruct;
            // Starts at -1 so that each pre-increment yields columns 0, 1, 2 and 3 in the order
            // the table declares them.
            int i = -1;
            ts.NumeroOrdine = GetInt32(pos, ++i);
            ts.Importo = GetDouble(pos, ++i);
            ts.NumeroVerbale = GetInt32(pos, ++i);
            // A NULL date column is skipped, leaving the record's date as it was.
            if (!VectSQLiteDataReader[pos].IsDBNull(++i)) ts.DataVerbale.Set(GetDateTime(pos, i));
        }
        //-------------------------------------------------------
        public override bool ScriviRecordAppend(Object ptrStruct)
        {            
            DatiFileAccordoBonario ts = (DatiFileAccordoBonario)ptrStruct;
            string qCmd = "INSERT INTO ";
            qCmd += NomeTabella;
            qCmd += " Values ( ";
            qCmd += ts.NumeroOrdine.ToString();
            qCmd += ", ";
            qCmd += FloatToStringa(ts.Importo);
            qCmd += ", ";
            qCmd += ts.NumeroVerbale.ToString();
            qCmd += ", ";
            // An empty date is written as SQL NULL, which LeggiRecord then skips when the row is
            // read back.
            if (!ts.DataVerbale.IsEmpty()) qCmd += "'"+ts.DataVerbale.ToStringaAmericanaTrattino + "'";
            else qCmd += "NULL";
            qCmd += ")";
            return EseguiSQL(qCmd);
        }
        //-------------------------------
        public override bool ScriviRecordUpDate(Object ptrStruct, string condizione)
        {
            DatiFileAccordoBonario p = (DatiFileAccordoBonario)ptrStruct;
            string qCmd = "UPDATE ";
            qCmd += NomeTabella;
            qCmd += " Set NOrdine=";
            qCmd += p.NumeroOrdine.ToString();
            qCmd += ", Importo=";
            qCmd += FloatToStringa(p.Importo);
            qCmd += ", NVerbale=";
            qCmd += p.NumeroVerbale.ToString();
            // When the date is empty the column is left out of the SET list, so the stored date
            // stays as it was instead of being cleared.
            if (!p.DataVerbale.IsEmpty()) qCmd += ", DataVerb='" + p.DataVerbale.ToStringaAmericanaTrattino + "'";             
            qCmd += " WHERE ";
            // condizione is appended exactly as given and must be a complete WHERE expression.
            qCmd += condizione;
            return EseguiSQL(qCmd);
        }
        //------------------------------
        public void ElencoDati(List<DatiFileAccordoBonario> _vect)
        {
            int p = 0;
            _vect.Clear(); ;
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            AddCommand(VectTransaction.Count - 1, StringaQueryDefault);            
            AddSQLiteDataReader(VectTransaction.Count - 1);
            // p indexes the transaction just added, whose reader holds the default query's rows.
            p = VectTransaction.Count - 1;            
            _vect.Clear();
            while (VectSQLiteDataReader[p].Read())
            {                
                _vect.Add(new DatiFileAccordoBonario());
                // Each row gets a new record, which LeggiRecord fills from reader p.
                LeggiRecord(_vect[_vect.Count - 1],p);
            }     
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(p);
        }
        
    }
}
