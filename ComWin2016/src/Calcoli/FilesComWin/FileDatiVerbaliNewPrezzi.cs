/*
 * Stores rows of the DatiVerbaliNewPrezzi SQLite table on top of TsSQLSQLiteNet4CSharp; each row
 * holds an order number, a short date text, a repertory number, an approval text and a reference
 * number. Init sets the table name, the creation text and a default query sorted by NumeroOrdine.
 * Rows come back through two paths. ElencoDati walks a data reader and maps columns by position
 * with LeggiRecord, while DatiVerbale fills a DataTable without a transaction and maps columns by
 * name with LeggiRecordNOTransaction. Writes build INSERT and UPDATE text directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;


using TalveRel.Connect;

namespace ComWin2016.Calcoli.FilesComWin
    {
    class FileDatiVerbaliNewPrezzi : TsSQLSQLiteNet4CSharp
        {
        public FileDatiVerbaliNewPrezzi()
            {
            Init();
            }

        private void Init() // Metodo INVARIANTE:
                            // POSIZIONE DEI CAMPI
                            // Implicita nella posizione del campo
            {
            NomeTabella = "DatiVerbaliNewPrezzi";
            string s;

            s = "CREATE TABLE "+NomeTabella+" (";
            NewField(s);
            NewField("NUMEROORDINE Integer,");
            NewField("DATAVERBALE VarChar(10), ");
            NewField("NUMEROREPERTORIO VarChar(32), ");
            NewField("APPROVATOCON VarChar(64), ");
            NewField("NPERIZIARIFERIMENTO Integer); ");
            // ElencoDati runs StringaQueryDefault, so the listing it returns is ordered by
            // NumeroOrdine.
            StringaQueryDefault="Select * from "+this.NomeTabella+" order by NumeroOrdine";
            QueryDefault();
            } // Init

        /// <summary>
        /// Reads columns 0 to 4, in the order Init declares them, from the reader at slot pos.
        /// </summary>
        public override void LeggiRecord(object ptrStruct, int pos=0)
            {
            DatiFileDatiVerbaliNewPrezzi rStruct=(DatiFileDatiVerbaliNewPrezzi)ptrStruct;
            int iRes=-1;

            rStruct.NumeroOrdine=this.GetInt32(pos,++iRes);
            rStruct.DataVerbale=this.GetStringa(pos,++iRes);
            rStruct.NumeroRepertorio=this.GetStringa(pos,++iRes);
            rStruct.ApprovatoCon=this.GetStringa(pos,++iRes);
            rStruct.NumeroPeriziaRiferimento=this.GetInt32(pos,++iRes);

            } // LeggiRecord

        /// <summary>
        /// Reads by column name instead of position; a DataRow lookup falls back to a
        /// case-insensitive match, so NumeroOrdine finds NUMEROORDINE. The reference number sits in
        /// column NPeriziaRiferimento. A NULL in either integer column makes Convert.ToInt32 throw,
        /// while NULL text columns become empty strings.
        /// </summary>
        public override void LeggiRecordNOTransaction(object ptrStruct, System.Data.DataRow row)
            {
            DatiFileDatiVerbaliNewPrezzi rStruct=(DatiFileDatiVerbaliNewPrezzi)ptrStruct;

            rStruct.NumeroOrdine=Convert.ToInt32(row["NumeroOrdine"]);
            rStruct.DataVerbale=row["DataVerbale"].ToString();
            rStruct.NumeroRepertorio=row["NumeroRepertorio"].ToString();
            rStruct.ApprovatoCon=row["ApprovatoCon"].ToString();
            rStruct.NumeroPeriziaRiferimento=Convert.ToInt32(row["NPeriziaRiferimento"]);

            } // LeggiRecordNOTransaction

        /// <summary>
        /// Positional INSERT in Init's column order: order number 3, texts a, b and c, and
        /// reference 5 give INSERT INTO DatiVerbaliNewPrezzi Values ( 3, 'a', 'b', 'c', 5).
        /// </summary>
        public override bool ScriviRecordAppend(object ptrStruct)
            {
            DatiFileDatiVerbaliNewPrezzi rStruct=(DatiFileDatiVerbaliNewPrezzi)ptrStruct;
            string sComando;

            sComando="INSERT INTO ";
            sComando+=this.NomeTabella;
            sComando+=" Values ( ";

            sComando+=rStruct.NumeroOrdine.ToString();
            sComando+=", '";
            sComando+=this.VerificaStringa(rStruct.DataVerbale);
            sComando+="', '";
            sComando+=this.VerificaStringa(rStruct.NumeroRepertorio);
            sComando+="', '";
            sComando+=this.VerificaStringa(rStruct.ApprovatoCon);
            sComando+="', ";
            sComando+=rStruct.NumeroPeriziaRiferimento.ToString();

            sComando+=")";

            return(EseguiSQL(sComando));
            } // ScriviRecordAppend


        /// <summary>
        /// Also rewrites NumeroOrdine, so an update can renumber the row. condizione is appended
        /// after WHERE unchanged.
        /// </summary>
        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
            {
            DatiFileDatiVerbaliNewPrezzi rStruct=(DatiFileDatiVerbaliNewPrezzi)ptrStruct;
            string sComando;

            sComando="UPDATE ";
            sComando+=this.NomeTabella;

            sComando+=" Set NumeroOrdine=";
            sComando+=rStruct.NumeroOrdine.ToString();

            sComando+=", DataVerbale='";
            sComando+=this.VerificaStringa(rStruct.DataVerbale);
            sComando+="', NumeroRepertorio='";
            sComando+=this.VerificaStringa(rStruct.NumeroRepertorio);
            sComando+="', ApprovatoCon='";
            sComando+=this.VerificaStringa(rStruct.ApprovatoCon);
            sComando+="', NPeriziaRiferimento=";
            sComando+=rStruct.NumeroPeriziaRiferimento.ToString();

            sComando+=" WHERE ";
            sComando+=condizione;

            return(EseguiSQL(sComando));
            } // ScriviRecordUpDate

        /// <summary>
        /// Empties _vect and opens the connection. It then adds a transaction, a command for
        /// StringaQueryDefault and a reader, all at the last index of VectTransaction, and appends
        /// one record per row read. Finally it closes the connection and passes that index to
        /// DisposeQuery.
        /// </summary>
        public void ElencoDati(List<DatiFileDatiVerbaliNewPrezzi> _vect)
            {

            int SQLTr=0; // Metodo INVARIANTE: nella prima posizione (0) c'è la transazione di elenco
            _vect.Clear();

            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();

            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            AddCommand(VectTransaction.Count-1, StringaQueryDefault);
            AddSQLiteDataReader(VectTransaction.Count-1);
            SQLTr=(VectTransaction.Count-1);

            _vect.Clear();
            while(VectSQLiteDataReader[SQLTr].Read())
                {
                _vect.Add(new DatiFileDatiVerbaliNewPrezzi());
                LeggiRecord(_vect[_vect.Count-1], SQLTr);
                }

            PtrConnessioneSQLiteNet4CSharp.VerifyClose();

            DisposeQuery(SQLTr, true, true, true, true);

            } // ElencoDati


        /// <summary>
        /// Zeroes ptr first, so when no row has NumeroOrdine equal to nVerb it returns false with
        /// ptr left zeroed. When several rows match, only the first is read. The adapter runs
        /// without a transaction at index 0 of VectDataAdapter and is disposed right after Fill.
        /// </summary>
        public bool DatiVerbale(int nVerb, DatiFileDatiVerbaliNewPrezzi ptr)
            {
            ptr.MakeZero();
            string qry="Select * From "+NomeTabella+" Where NumeroOrdine="+nVerb.ToString();
            DataTable rStampa=new DataTable();
            rStampa.Locale=System.Globalization.CultureInfo.InvariantCulture;

            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddSQLiteDataAdapterNOTransaction(qry);
            VectDataAdapter[0].Fill(rStampa);
            DisposeDataAdapterNOTransaction(0, true);

            bool bRes=false;
            if(rStampa.Rows.Count!=0)
                {
                LeggiRecordNOTransaction(ptr, rStampa.Rows[0]);
                bRes=true;
                }
            rStampa.Dispose();
            rStampa=null;
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            return(bRes);
            } // DatiVerbale

        } // class FileDatiVerbaliNewPrezzi using TalveRel.Connect


    }
