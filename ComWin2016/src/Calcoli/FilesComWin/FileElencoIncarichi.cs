/*
 * Stores rows of the ElencoIncarichi SQLite table, each a progressive number followed by ten text
 * columns STRINGA1 to STRINGA10, which map to Stringa[0] through Stringa[9] of the record. Init
 * fixes that column order and a default query sorted by NProgressivo. ElencoDati reads every row
 * through a data reader with LeggiRecord. The two write methods build INSERT and UPDATE text by
 * looping over the ten strings.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;


using TalveRel.Connect;

namespace ComWin2016.Calcoli.FilesComWin
    {
    class FileElencoIncarichi : TsSQLSQLiteNet4CSharp
        {
        
        public FileElencoIncarichi()
            {
            Init();
            }
        
        private void Init() // Metodo INVARIANTE:
                            // POSIZIONE DEI CAMPI
                            // Implicita nella posizione del campo
            {
            NomeTabella = "ElencoIncarichi";
            string s;

            s = "CREATE TABLE "+NomeTabella+" (";
            NewField(s);
            NewField("NPROGRESSIVO Integer,");
            NewField("STRINGA1 VarChar(1024), ");
            NewField("STRINGA2 VarChar(1024), ");
            NewField("STRINGA3 VarChar(1024), ");
            NewField("STRINGA4 VarChar(1024), ");
            NewField("STRINGA5 VarChar(1024), ");
            NewField("STRINGA6 VarChar(1024), ");
            NewField("STRINGA7 VarChar(1024), ");
            NewField("STRINGA8 VarChar(1024), ");
            NewField("STRINGA9 VarChar(1024), ");
            NewField("STRINGA10 VarChar(1024)); ");
            StringaQueryDefault="Select * from "+this.NomeTabella+" order by NProgressivo";
            QueryDefault();
            }

        /// <summary>
        /// Column 0 is the number and columns 1 to 10 fill Stringa[0] to Stringa[9], so the
        /// record's Stringa array needs at least ten slots.
        /// </summary>
        public override void LeggiRecord(object ptrStruct, int pos=0)
            {
            DatiFileElencoIncarichi rStruct=(DatiFileElencoIncarichi)ptrStruct;
            int iRes=-1;
            int i;

            rStruct.NumeroProgressivo=this.GetInt32(pos,++iRes);
            for(i=0;i<10;i++)
                {
                rStruct.Stringa[i]=this.GetStringa(pos,++iRes);
                }
            } // LeggiRecord

        /// <summary>
        /// The comma is skipped after the tenth value so the list closes correctly: number 4 with
        /// strings a to j gives INSERT INTO ElencoIncarichi Values ( 4, 'a','b',…,'j').
        /// </summary>
        public override bool ScriviRecordAppend(object ptrStruct)
            {
            DatiFileElencoIncarichi rStruct=(DatiFileElencoIncarichi)ptrStruct;
            string sComando;
            int i;

            sComando="INSERT INTO ";
            sComando+=this.NomeTabella;
            sComando+=" Values ( ";

            sComando+=rStruct.NumeroProgressivo.ToString();
            sComando+=", ";

            for(i=0;i<10;i++)
                {
                sComando+="'";
                sComando+=this.VerificaStringa(rStruct.Stringa[i]);
                sComando+="'";
                if(i!=9) // l'ultimo carattere della stringa
                    {
                    sComando+=",";
                    }
                } // for
            sComando+=")";
            return(EseguiSQL(sComando));
            } // ScriviRecordAppend


        /// <summary>
        /// Column names are generated from the loop index, from Stringa1 for Stringa[0] up to
        /// Stringa10 for Stringa[9], and match Init's names apart from case. condizione follows
        /// WHERE unchanged.
        /// </summary>
        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
            {
            DatiFileElencoIncarichi rStruct=(DatiFileElencoIncarichi)ptrStruct;
            string sComando;
            int i;

            sComando="UPDATE ";
            sComando+=this.NomeTabella;
            sComando+=" Set NProgressivo=";
            sComando+=rStruct.NumeroProgressivo.ToString();
            sComando+=", ";
            for(i=0;i<10;i++)
                {
                sComando+="Stringa"+(i+1).ToString()+"='";
                sComando+=this.VerificaStringa(rStruct.Stringa[i]);
                sComando+="'";
                if(i!=9) // l'ultimo carattere della stringa
                    {
                    sComando+=",";
                    }
                }
            sComando+=" WHERE ";
            sComando+=condizione;
            return(EseguiSQL(sComando));
            } // ScriviRecordUpDate



        /// <summary>
        /// Clears _vect, then fills it with one record per row of StringaQueryDefault, in
        /// NProgressivo order, using the reader at the last index of VectTransaction. The
        /// connection is closed before DisposeQuery runs.
        /// </summary>
        public void ElencoDati(List<DatiFileElencoIncarichi> _vect)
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
                _vect.Add(new DatiFileElencoIncarichi());
                LeggiRecord(_vect[_vect.Count-1], SQLTr);
                }

            PtrConnessioneSQLiteNet4CSharp.VerifyClose();

            DisposeQuery(SQLTr, true, true, true, true);

            } // ElencoDati

        } // class FileElencoIncarichi using TalveRel.Connect

    }
