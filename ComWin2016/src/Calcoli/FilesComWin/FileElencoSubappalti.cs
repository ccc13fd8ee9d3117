/*
 * Stores rows of the ElencoSubappalti SQLite table, each a subcontract number followed by eighteen
 * text columns STRINGA1 to STRINGA18, which map to Stringa[0] through Stringa[17] of the record.
 * Init fixes that column order and a default query sorted by NSubapp. ElencoDati reads all rows
 * through a data reader with LeggiRecord. The two write methods build INSERT and UPDATE text by
 * looping over the eighteen strings.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;


using TalveRel.Connect;


namespace ComWin2016.Calcoli.FilesComWin
    {
    class FileElencoSubappalti : TsSQLSQLiteNet4CSharp
        {
        
        public FileElencoSubappalti()
            {
            Init();
            }
        
        private void Init() // Metodo INVARIANTE:
                            // POSIZIONE DEI CAMPI
                            // Implicita nella posizione del campo
            {
            NomeTabella = "ElencoSubappalti";
            string s;

            s = "CREATE TABLE "+NomeTabella+" (";
            NewField(s);
            NewField("NSUBAPP Integer,");
            NewField("STRINGA1 VarChar(1024), ");
            NewField("STRINGA2 VarChar(1024), ");
            NewField("STRINGA3 VarChar(1024), ");
            NewField("STRINGA4 VarChar(1024), ");
            NewField("STRINGA5 VarChar(1024), ");
            NewField("STRINGA6 VarChar(1024), ");
            NewField("STRINGA7 VarChar(1024), ");
            NewField("STRINGA8 VarChar(1024), ");
            NewField("STRINGA9 VarChar(1024), ");
            NewField("STRINGA10 VarChar(1024), ");
            NewField("STRINGA11 VarChar(1024), ");
            NewField("STRINGA12 VarChar(1024), ");
            NewField("STRINGA13 VarChar(1024), ");
            NewField("STRINGA14 VarChar(1024), ");
            NewField("STRINGA15 VarChar(1024), ");
            NewField("STRINGA16 VarChar(1024), ");
            NewField("STRINGA17 VarChar(1024), ");
            NewField("STRINGA18 VarChar(1024)); ");
            StringaQueryDefault="Select * from "+this.NomeTabella+" order by NSubapp";
            QueryDefault();
            }

        /// <summary>
        /// Column 0 is NSUBAPP and columns 1 to 18 fill Stringa[0] to Stringa[17], so the record's
        /// Stringa array needs at least eighteen slots.
        /// </summary>
        public override void LeggiRecord(object ptrStruct, int pos=0)
            {
            DatiFileElencoSubappalti rStruct=(DatiFileElencoSubappalti)ptrStruct;
            int iRes=-1;
            int i;

            rStruct.NumeroSubappalto=this.GetInt32(pos,++iRes);
            for(i=0;i<18;i++)
                {
                rStruct.Stringa[i]=this.GetStringa(pos,++iRes);
                }
            } // LeggiRecord

        /// <summary>
        /// Positional INSERT: the number, then eighteen quoted strings with no comma after the last
        /// one (i=17). Any change to the column count in Init has to be matched by the loop bounds
        /// here, in ScriviRecordUpDate and in LeggiRecord.
        /// </summary>
        public override bool ScriviRecordAppend(object ptrStruct)
            {
            DatiFileElencoSubappalti rStruct=(DatiFileElencoSubappalti)ptrStruct;
            string sComando;
            int i;

            sComando="INSERT INTO ";
            sComando+=this.NomeTabella;
            sComando+=" Values ( ";

            sComando+=rStruct.NumeroSubappalto.ToString();
            sComando+=", ";

            for(i=0;i<18;i++)
                {
                sComando+="'";
                sComando+=this.VerificaStringa(rStruct.Stringa[i]);
                sComando+="'";
                if(i!=17) // l'ultimo carattere della stringa
                    {
                    sComando+=",";
                    }
                } // for
            sComando+=")";
            return(EseguiSQL(sComando));
            } // ScriviRecordAppend


        /// <summary>
        /// Sets NSubapp and Stringa1 to Stringa18 by name, with Stringa1 taking Stringa[0].
        /// condizione is appended after WHERE as given, and it decides which rows change.
        /// </summary>
        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
            {
            DatiFileElencoSubappalti rStruct=(DatiFileElencoSubappalti)ptrStruct;
            string sComando;
            int i;

            sComando="UPDATE ";
            sComando+=this.NomeTabella;
            sComando+=" Set NSubapp=";
            sComando+=rStruct.NumeroSubappalto.ToString();
            sComando+=", ";
            for(i=0;i<18;i++)
                {
                sComando+="Stringa"+(i+1).ToString()+"='";
                sComando+=this.VerificaStringa(rStruct.Stringa[i]);
                sComando+="'";
                if(i!=17) // l'ultimo carattere della stringa
                    {
                    sComando+=",";
                    }
                }
            sComando+=" WHERE ";
            sComando+=condizione;
            return(EseguiSQL(sComando));
            } // ScriviRecordUpDate



        /// <summary>
        /// Empties _vect and appends one record per row returned by StringaQueryDefault, ordered by
        /// NSubapp, reading from the reader at the last index of VectTransaction.
        /// </summary>
        public void ElencoDati(List<DatiFileElencoSubappalti> _vect)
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
                _vect.Add(new DatiFileElencoSubappalti());
                LeggiRecord(_vect[_vect.Count-1], SQLTr);
                }

            // As in the other listings, DisposeQuery is called after closing, so the
            // transaction, command and reader do not stay in their vectors.
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(SQLTr);

            } // ElencoDati


        } // class FileElencoSubappalti using TalveRel.Connect


    }
