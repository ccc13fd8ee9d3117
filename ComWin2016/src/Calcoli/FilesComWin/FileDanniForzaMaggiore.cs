/*
 * Maps a SQLite table holding an order number and two dates onto DatiFileDanniForzaMaggiore
 * objects. The constructor sets up the table definition and the default query ordered by NORDINE.
 * LeggiRecord reads one row by column position, and the two write methods build INSERT and UPDATE
 * text that EseguiSQL runs. ElencoDati opens a transaction, command and reader, fills the caller's
 * list row by row through LeggiRecord, then closes and disposes them.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using TalveRel;
using TalveRel.Connect;

namespace ComWin2016.Calcoli.FilesComWin
{
    class FileDanniForzaMaggiore : TsSQLSQLiteNet4CSharp
    {
        public FileDanniForzaMaggiore() : base()
        {
            Init();
        }


        private  void Init()
        {
            NomeTabella = "DanniForzaMaggiore";
            string str = "CREATE TABLE " +
                this.NomeTabella + " (";
            this.NewField(str);
            this.NewField("NORDINE Integer,");
            this.NewField("DATADEN Date, ");
            this.NewField("DATAVER Date); ");

            this.StringaQueryDefault = "Select * from " + this.NomeTabella + " order by NOrdine";
            this.QueryDefault();

        }

        public override void LeggiRecord(object ptrStruct, int pos = 0)
        {

            DatiFileDanniForzaMaggiore dati = (DatiFileDanniForzaMaggiore)ptrStruct;

            // Starting at -1 lets each ++campo give 0, 1, 2, matching the column order NORDINE,
            // DATADEN, DATAVER, so reordering the CREATE fields would shift these reads.
            int campo = -1;
            dati.NumeroOrdine = this.GetInt32(pos, ++campo);
            dati.DataDenuncia.Set(this.GetDateTime(pos, ++campo));
            // DATAVER can be NULL because an empty date is inserted as NULL; in that case
            // DataVerbale keeps whatever value it already had.
            if (!VectSQLiteDataReader[pos].IsDBNull(++campo)) dati.DataVerbale.Set(this.GetDateTime(pos, campo));

        }



        public override bool ScriviRecordAppend(object ptrStruct)
        {
            DatiFileDanniForzaMaggiore dati = (DatiFileDanniForzaMaggiore)ptrStruct;
            string strQuery = "INSERT INTO ";
            strQuery += this.NomeTabella;
            // No column list is given, so the values must follow the table's column order exactly.
            strQuery += " Values ( ";
            strQuery += dati.NumeroOrdine.ToString();
            strQuery += ", ";

            // An empty date becomes SQL NULL; otherwise the formatted date is quoted as a text
            // literal.
            if (!dati.DataDenuncia.IsEmpty())
            {
                strQuery += "'" + dati.DataDenuncia.ToStringaAmericanaTrattino + "'";
            }
            else { strQuery += "NULL"; }

            strQuery += ", ";

            if (!dati.DataVerbale.IsEmpty())
            {
                strQuery += "'" + dati.DataVerbale.ToStringaAmericanaTrattino + "'";
            }
            else { strQuery += "NULL"; }

            strQuery += ")";

            return EseguiSQL(strQuery);
        }

        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
        {
            DatiFileDanniForzaMaggiore dati = (DatiFileDanniForzaMaggiore)ptrStruct;

            string strQuery = "UPDATE ";
            strQuery += this.NomeTabella;
            strQuery += " Set NOrdine=";
            strQuery += dati.NumeroOrdine.ToString();

            // Unlike the insert, an empty date adds no assignment, so the stored column keeps its
            // old value instead of becoming NULL.
            if (!dati.DataDenuncia.IsEmpty())
            {
                strQuery += ", DataDen='" + dati.DataDenuncia.ToStringaAmericanaTrattino + "'";
            }
            
            if (!dati.DataVerbale.IsEmpty())
            {
                strQuery += ", DataVer='" + dati.DataVerbale.ToStringaAmericanaTrattino + "'";
            }
            
            strQuery += " WHERE ";
            // The caller supplies the whole WHERE condition as text; it is appended unchanged.
            strQuery += condizione;

            return EseguiSQL(strQuery);
        }

        public void ElencoDati(List<DatiFileDanniForzaMaggiore> _vect)
        {

            int iaux = 0;

            _vect.Clear();

            // crea la transazione
            this.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            // The command and reader below are tied to this newest transaction through index Count
            // - 1.
            this.AddTransazione(this.PtrConnessioneSQLiteNet4CSharp.StartTransazione());

            // crea il comando:
            this.AddCommand(this.VectTransaction.Count - 1, StringaQueryDefault);

            // add sql data reader
            this.AddSQLiteDataReader(this.VectTransaction.Count - 1);

            // ************************ imposta la struttura dati SQLDATAREADER
            iaux = this.VectTransaction.Count - 1;



            _vect.Clear();
            // Each row appends a fresh object, and LeggiRecord fills it through the reference
            // stored at the list's last index.
            while (this.VectSQLiteDataReader[iaux].Read())
            {

                _vect.Add(new DatiFileDanniForzaMaggiore());
                LeggiRecord(_vect[_vect.Count - 1], iaux);

            }

            // pulisce tutto
            this.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            // Releases the transaction, command and reader at slot iaux once the read is complete.
            DisposeQuery(iaux, true, true, true, true);



        }
    }

}
