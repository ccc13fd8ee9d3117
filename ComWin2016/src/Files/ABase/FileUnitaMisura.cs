/*
 * Maps the UnitaMisura table onto DatiFileUnitaMisura objects through the TsSQLSQLiteNet4CSharp
 * base; each row holds a unit description of up to 10 characters plus a decimal-places count. Init
 * declares the CREATE TABLE text field by field and a default query sorted by description.
 * LeggiRecord reads a reader slot's columns, and the write methods build INSERT or UPDATE text for
 * EseguiSQL. GetNumeroCifreDecimali looks up one unit's rounding, ElencoUnitaMisura lists the
 * whole table, and CopiaArchivio calls Delete with an empty condition and then appends each row
 * read from another database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using TalveRel.Connect;

namespace ComWin2016.Files.ABase
{
    class FileUnitaMisura : TsSQLSQLiteNet4CSharp
    {
        internal FileUnitaMisura()
        {
            Init();
        }

        void Init()
        {
            NomeTabella = "UnitaMisura";
            // The CREATE TABLE text goes through NewField calls in column order: the opening
            // first, then each column fragment, with the last fragment closing the parenthesis.
            string SQLCreateTable = "CREATE TABLE " + NomeTabella + " (";
            NewField(SQLCreateTable);
            /// <summary>
            /// descrizione dell'unità di misura
            /// </summary>
            NewField("DESCRUM VarChar(10), ");
            /// <summary>
            /// arrotondamento in termini numero decimali da utilizzare per l'unità di misura
            /// </summary>
            NewField("ARROT Integer); ");
            StringaQueryDefault = "Select * from " + NomeTabella + " order by Descrum";
            QueryDefault();
        }

        public override void LeggiRecord(object ptrStruct, int pos = 0)
        {
            DatiFileUnitaMisura SorDatiFileUnitaMisura = (DatiFileUnitaMisura)ptrStruct;
            // Column 0 is DESCRUM and column 1 is ARROT, following the NewField order; pos picks
            // the reader slot.
            SorDatiFileUnitaMisura.Codice = GetStringa(pos, 0);
            SorDatiFileUnitaMisura.Arrotondamento = GetInt32(pos, 1);
        }

        public override bool ScriviRecordAppend(object ptrStruct)
        {
            DatiFileUnitaMisura SorDatiFileUnitaMisura = (DatiFileUnitaMisura)ptrStruct;
            string Ts1;

            Ts1 = "INSERT INTO ";
            Ts1 += NomeTabella;
            Ts1 += " Values ( '";
            // The length test looks at the raw code, but the cut is applied to the VerificaStringa
            // result. A 12-character code, for example, keeps only its first 10 characters,
            // matching the VarChar(10) column.
            Ts1 += SorDatiFileUnitaMisura.Codice.Length > 10 ? VerificaStringa(SorDatiFileUnitaMisura.Codice).Substring(0, 10) : VerificaStringa(SorDatiFileUnitaMisura.Codice);
            Ts1 += "', ";
            Ts1 += SorDatiFileUnitaMisura.Arrotondamento.ToString();
            Ts1 += ")";
            return EseguiSQL(Ts1);
        }

        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
        {
            DatiFileUnitaMisura SorDatiFileUnitaMisura = (DatiFileUnitaMisura)ptrStruct;
            string Ts1;

            Ts1 = "UPDATE ";
            Ts1 += NomeTabella;
            Ts1 += " Set Descrum='";
            Ts1 += SorDatiFileUnitaMisura.Codice.Length > 10 ? VerificaStringa(SorDatiFileUnitaMisura.Codice).Substring(0, 10) : VerificaStringa(SorDatiFileUnitaMisura.Codice);
            Ts1 += "', Arrot=";
            Ts1 += SorDatiFileUnitaMisura.Arrotondamento.ToString();
            Ts1 += " WHERE ";
            // condizione is appended exactly as given, so the caller supplies the whole WHERE
            // text, and every row it matches gets the same values.
            Ts1 += condizione;
            return EseguiSQL(Ts1);
        }

        /// <summary>
        /// Returns the Arrot value of the first row whose description equals um, or 0 when no row
        /// matches; a unit missing from the table therefore yields 0 decimals.
        /// </summary>
        public int GetNumeroCifreDecimali(string um)
        {
            int Ris = 0;
            string Ts1;
            DataTable Tb1 = new DataTable();

            Ts1 = "Select * From " + NomeTabella + " Where Descrum='" + VerificaStringa(um) + "'";
            AddSQLiteDataAdapterNOTransaction(Ts1);
            Tb1.Locale = CultureInfo.InvariantCulture;
            VectDataAdapter[0].Fill(Tb1);
            if (Tb1.Rows.Count != 0)
            {
                Ris = Convert.ToInt32(Tb1.Rows[0]["Arrot"]);
            }
            DisposeDataAdapterNOTransaction(0, true);
            return Ris;
        }

        /// <summary>
        /// Opens a transaction, command and reader in the newest VectTransaction slot and runs the
        /// default query, so items arrive sorted by description. With clear set to false, they are
        /// appended after whatever the list already holds.
        /// </summary>
        internal void ElencoUnitaMisura(List<DatiFileUnitaMisura> vect, bool clear = true)
        {
            int IdReader = 0;

            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            AddCommand(VectTransaction.Count - 1, StringaQueryDefault);
            AddSQLiteDataReader(VectTransaction.Count - 1);
            IdReader = VectTransaction.Count - 1;
            if (clear)
                vect.Clear();
            while (VectSQLiteDataReader[IdReader].Read())
            {
                vect.Add(new DatiFileUnitaMisura());
                LeggiRecord(vect[vect.Count - 1], IdReader);
            }
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(IdReader, true, true, true, true);

            return;
        }
        /// <summary>
        /// Copia l'archivio verso una destinazione che dovrà essere una tabella eguagliata
        /// </summary>
        public void CopiaArchivio(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
        {
            Delete("");

            DatiFileUnitaMisura sorDati = new DatiFileUnitaMisura();
            FileUnitaMisura fileSource = new FileUnitaMisura();
            // A second instance reads through connection 0 of the source database while this
            // instance writes, so rows flow from that connection into this one.
            fileSource.PtrConnessioneSQLiteNet4CSharp = dbSourceSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            fileSource.QueryDefault();
            fileSource.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            fileSource.AddTransazione(dbSourceSQLite.StartTransazione(0));
            fileSource.AddCommand(0, fileSource.StringaQueryDefault);
            fileSource.AddSQLiteDataReader(0);
            while (fileSource.VectSQLiteDataReader[0].Read())
            {
                fileSource.LeggiRecord(sorDati);
                ScriviRecordAppend(sorDati);
            }
            fileSource.DisposeQuery(0, true, true, true, true);
            fileSource.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            fileSource.DisposeDati();
            fileSource = null;
            sorDati = null;
        }
    }
}
