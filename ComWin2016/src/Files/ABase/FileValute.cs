/*
 * Maps the ArchivioValute currency table onto DatiFileValute objects through the
 * TsSQLSQLiteNet4CSharp base; each row holds a code, nation, display symbol and decimals. Init
 * builds the four-column CREATE TABLE text and a default query sorted by code. LeggiRecord reads
 * columns 0 to 3 of a reader slot, and the INSERT and UPDATE methods write them back in the same
 * order through EseguiSQL. ElencoValute lists the whole table, and CopiaArchivio calls Delete with
 * an empty condition, then appends every row read from another database.
 */
using System.Collections.Generic;

using TalveRel.Connect;

namespace ComWin2016.Files.ABase
{
    class FileValute : TsSQLSQLiteNet4CSharp
    {
        public FileValute()
        {
            Init();
        }

        void Init()
        {
            NomeTabella = "ArchivioValute";
            string SQLCreateTable = "CREATE TABLE " + NomeTabella + " (";
            NewField(SQLCreateTable);
            /// <summary>
            /// codice della valuta
            /// </summary>
            NewField("CODVAL VarChar(8), ");
            /// <summary>
            /// nazione
            /// </summary>
            NewField("NAZIONE VarChar(32), ");
            /// <summary>
            /// Sigla Valuta da visualizzare
            /// </summary>
            NewField("SIGLASTMP VarChar(7), ");
            /// <summary>
            /// arrotondamento in termini numero decimali
            /// </summary>
            NewField("DECIMALI Integer); ");
            StringaQueryDefault = "Select * from " + NomeTabella + " order by codval";
            QueryDefault();
        }

        public override void LeggiRecord(object ptrStruct, int pos = 0)
        {
            DatiFileValute sorDatiFileValute = (DatiFileValute)ptrStruct;
            // Indexes 0 to 3 follow the NewField order in Init: CODVAL, NAZIONE, SIGLASTMP,
            // DECIMALI.
            sorDatiFileValute.Codice = GetStringa(pos, 0);
            sorDatiFileValute.Nazione = GetStringa(pos, 1);
            sorDatiFileValute.SiglaDisplay = GetStringa(pos, 2);
            sorDatiFileValute.Decimali = GetInt32(pos, 3);
        }

        public override bool ScriviRecordAppend(object ptrStruct)
        {
            DatiFileValute sorDatiFileValute = (DatiFileValute)ptrStruct;
            string Ts1;

            Ts1 = "INSERT INTO ";
            Ts1 += NomeTabella;
            Ts1 += " Values ( '";
            // Unlike the unit-of-measure table, no value is cut to its column size here; each
            // string only passes through VerificaStringa before being quoted.
            Ts1 += VerificaStringa(sorDatiFileValute.Codice);
            Ts1 += "', '";
            Ts1 += VerificaStringa(sorDatiFileValute.Nazione);
            Ts1 += "', '";
            Ts1 += VerificaStringa(sorDatiFileValute.SiglaDisplay);
            Ts1 += "', ";
            // Decimali goes in unquoted, as the numeric fourth value.
            Ts1 += sorDatiFileValute.Decimali.ToString();
            Ts1 += ")";
            return EseguiSQL(Ts1);
        }

        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
        {
            DatiFileValute sorDatiFileValute = (DatiFileValute)ptrStruct;
            string Ts1;

            Ts1 = "UPDATE ";
            Ts1 += NomeTabella;
            Ts1 += " Set codval='";
            Ts1 += VerificaStringa(sorDatiFileValute.Codice);
            Ts1 += "', nazione='";
            Ts1 += VerificaStringa(sorDatiFileValute.Nazione);
            Ts1 += "', siglastmp='";
            Ts1 += VerificaStringa(sorDatiFileValute.SiglaDisplay);
            Ts1 += "', decimali=";
            Ts1 += sorDatiFileValute.Decimali.ToString();
            Ts1 += " WHERE ";
            // The UPDATE also sets codval, so a condizione that matches several rows gives all of
            // them the same code.
            Ts1 += condizione;
            return EseguiSQL(Ts1);
        }

        internal void ElencoValute(List<DatiFileValute> vect, bool clear = true)
        {
            int IdReader = 0;

            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            AddCommand(VectTransaction.Count - 1, StringaQueryDefault);
            AddSQLiteDataReader(VectTransaction.Count - 1);
            // IdReader records the slot just added, the last one in VectTransaction; the same
            // index then goes to LeggiRecord and DisposeQuery.
            IdReader = VectTransaction.Count - 1;
            // With clear set to false, the rows are added after the items already in the list.
            if (clear)
                vect.Clear();
            while (VectSQLiteDataReader[IdReader].Read())
            {
                vect.Add(new DatiFileValute());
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

            // sorDati is reused for every source row. ScriviRecordAppend turns its values into SQL
            // text before the next read overwrites them.
            DatiFileValute sorDati = new DatiFileValute();
            FileValute fileSource = new FileValute();
            // The source instance reads through connection 0 of dbSourceSQLite, while this
            // instance keeps its own connection for the writes.
            fileSource.PtrConnessioneSQLiteNet4CSharp = dbSourceSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            fileSource.QueryDefault();
            fileSource.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            fileSource.AddTransazione(dbSourceSQLite.StartTransazione(0));
            fileSource.AddCommand(0, fileSource.StringaQueryDefault);
            fileSource.AddSQLiteDataReader(0);
            while (fileSource.VectSQLiteDataReader[0].Read())
            {
                // LeggiRecord uses its default pos of 0, which is the reader slot added just
                // above.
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
