/*
 * Maps rows of a SQLite table named "Cdes" plus an extension suffix to DatiFileCdes objects; each
 * row holds a book type, a registration number, a progressive measure number, a repeated comment
 * text and a quantity. Init builds the CREATE TABLE text piece by piece and sets the default
 * query. Rows are read either by position through the base cursor or by column name from a
 * DataRow, and writes build INSERT or UPDATE strings that EseguiSQL runs. Loading by registration
 * fills a DataTable through data adapter slot 0 and disposes that adapter right after.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TalveRel.Connect;
using System.Data;
using System.Windows.Forms;

namespace ComWin2016.Calcoli.FilesComWin{
    internal class FileCdes : TsSQLSQLiteNet4CSharp {
        internal FileCdes(){ Init(); }
        internal FileCdes(string ext) : base(ext) { Init(); }
        #region ***************************************** COSTRUTTORI E COMANDI DI DEFAULT  *********************************************
        private void Init() {
            // NomeTabella must be set first, because both the CREATE text and the default query
            // concatenate it.
            NomeTabella = "Cdes" + EstensioneNomeTabella;
            string stringa="CREATE TABLE "+NomeTabella+" (";            
            NewField(stringa);
            NewField("TIPOLIBRO Integer, ");                                //Tipo Libro
            NewField("NREGISTRAZIONE Integer, ");                           //Numero registrazione in tabella CappEs
            NewField("NPROGRMISURA Integer, ");                             //Numero progressivo Tabella CappEs
            NewField("CDERTF Text, ");                                      //Commento ripetuto Text
            NewField("QTA Real);");                                         //Quantita

            QueryDefault();
            }

        public override void QueryDefault() {
            // Ordering by book type, then registration, then progressive keeps each registration's
            // measures together and in sequence.
            base.StringaQueryDefault="Select * from "+NomeTabella+" order by TipoLibro,NRegistrazione,NProgrMisura";
            Query=StringaQueryDefault;            
            }
        #endregion
        #region ********************************** METODI SCRITTURA LETTURA E CONVERSIONE ***********************************
        /// <summary>
        /// Column indexes 0 to 4 follow the CREATE TABLE order; pos picks the row in the base
        /// cursor.
        /// </summary>
        public override void LeggiRecord(object ptrStruct, int pos = 0) {
            DatiFileCdes ptr = (DatiFileCdes)ptrStruct;
            ptr.TipoLibro   = GetInt32(pos, 0);
            ptr.NumeroRegistrazione =  GetInt32(pos, 1);
            ptr.Progressivo = GetInt32(pos,2);
            ptr.CdeRTF = GetStringa(pos, 3);
            ptr.Qta         = GetDouble(pos, 4);            
            }

        /// <summary>
        /// Reads by column name rather than position, so it works on DataTables filled by
        /// CaricaMisure or GetDataAdapterNOTransaction.
        /// </summary>
        public override void LeggiRecordNOTransaction(object ptrStruct, DataRow row) {
            DatiFileCdes ptr = (DatiFileCdes)ptrStruct;
            ptr.TipoLibro   = Convert.ToInt32(row["TipoLibro"]);
            ptr.NumeroRegistrazione = Convert.ToInt32(row["NRegistrazione"]);
            ptr.Progressivo = Convert.ToInt32(row["NProgrMisura"]);
            ptr.CdeRTF      = row["CdeRTF"].ToString();
            ptr.Qta         = Convert.ToDouble(row["Qta"]);            
            }

        /// <summary>
        /// The INSERT has no column list, so the values must stay in the table's column order; the
        /// text is passed through VerificaStringa inside single quotes and the quantity through
        /// FloatToStringa.
        /// </summary>
        public override bool ScriviRecordAppend(object ptrStruct) {
            DatiFileCdes ptr = (DatiFileCdes)ptrStruct;
            string comando = "INSERT INTO ";
            comando += NomeTabella;
            comando += " Values ( ";
            comando += ptr.TipoLibro.ToString();
            comando += ", ";
            comando += ptr.NumeroRegistrazione.ToString();
            comando+=", ";
            comando+=ptr.Progressivo.ToString();
            comando+=", '";            
            comando+=VerificaStringa(ptr.CdeRTF);
            comando+="', ";
            comando+=FloatToStringa(ptr.Qta);
            comando+=")";            
            return EseguiSQL(comando);
            }

        /// <summary>
        /// condizione is appended as is after WHERE; with the string from
        /// StringaQueryEliminaRegistrazione for registration 12, every row with NRegistrazione=12
        /// gets the same values.
        /// </summary>
        public override bool ScriviRecordUpDate(Object ptrStruct, string condizione) {
            DatiFileCdes ptr = (DatiFileCdes)ptrStruct;
            string comando = "UPDATE ";
            comando += NomeTabella;            
            comando += " Set TipoLibro=";
            comando += ptr.TipoLibro.ToString();
            comando += ", NRegistrazione=";
            comando += ptr.NumeroRegistrazione.ToString();
            comando += ", NProgrMisura=";
            comando += ptr.Progressivo.ToString();
            comando += ", CdeRTF='";
            comando += VerificaStringa(ptr.CdeRTF);
            comando += "', Qta=";
            comando += FloatToStringa(ptr.Qta);            
            comando += " WHERE ";
            comando += condizione;
            return EseguiSQL(comando);
            }
        #endregion
        #region ********************************** ALTRI METODI PRINCIPALI DICLASSE ********************************************
        /// <summary>
        /// Appends to vect without clearing it, and nReg is reused as an index once the query
        /// string is built.
        /// </summary>
        internal void CaricaMisure(int nReg, List<DatiFileCdes> vect) {
            string str = "Select * From " + NomeTabella + " Where NRegistrazione=" + nReg.ToString() + " Order By NProgrMisura";
            DataTable tab = new DataTable();
            // The invariant culture keeps number handling in the table independent of the user's
            // regional settings.
            tab.Locale = System.Globalization.CultureInfo.InvariantCulture;
            AddSQLiteDataAdapterNOTransaction( str);            
            ((System.Data.Common.DbDataAdapter)VectDataAdapter[0]).Fill(tab);
            // Disposing slot 0 after the fill lets the next AddSQLiteDataAdapterNOTransaction use
            // index 0 again.
            DisposeDataAdapterNOTransaction( 0, true);            
            foreach(DataRow row in tab.Rows) {
                vect.Add(new DatiFileCdes());
                nReg = vect.Count - 1;
                LeggiRecordNOTransaction(vect[nReg], row);
                // The stored progressive is replaced by the 1-based position in vect: if vect
                // already holds 2 items, three loaded rows get 3, 4 and 5.
                vect[nReg].Progressivo = vect.Count;
                } 
            tab.Dispose();
            tab = null;
            }

        internal void GetDataAdapterNOTransaction(string qry, DataTable vect) {
            AddSQLiteDataAdapterNOTransaction(qry);
            ((System.Data.Common.DbDataAdapter)VectDataAdapter[0]).Fill(vect);
            DisposeDataAdapterNOTransaction(0, true);
            }

        /// <summary>
        /// Both overloads build the same WHERE condition, one from a DatiFileCreg and one from a
        /// plain registration number.
        /// </summary>
        internal string StringaQueryEliminaRegistrazione(DatiFileCreg ptr) {
            return "NRegistrazione=" + ptr.NumeroRegistrazione.ToString();
            }

        internal string StringaQueryEliminaRegistrazione(int nReg) {
            return "NRegistrazione=" + nReg.ToString();
            }
        #endregion
        }
    }
