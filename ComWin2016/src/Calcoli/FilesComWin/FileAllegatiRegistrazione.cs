/*
 * Maps attachment records (DatiAllegatoRegistrazione) onto a SQLite table named Allegati followed
 * by EstensioneNomeTabella, keyed by book type, registration number, registration line and
 * attachment progressive. Rows are read in one of two ways: by position from a transaction reader
 * (LeggiRecord), or by column name from a DataTable filled through a data adapter
 * (LeggiRecordNOTransaction). Records are written back as INSERT or UPDATE text. CaricaAllegati
 * uses the adapter path to give each measurement line the rows that share its registration number
 * and progressive.
 */
using System;
using System.Collections.Generic;
using ElreDex.Date;
using TalveRel.Connect;
using System.Data;
using System.Data.SQLite;
using System.Globalization;

namespace ComWin2016.Calcoli.FilesComWin
{
    class FileAllegatiRegistrazione : TsSQLSQLiteNet4CSharp
    {
        internal FileAllegatiRegistrazione() : base() { Init(); }        
        internal FileAllegatiRegistrazione(string ext) : base(ext) { Init(); }

        private void Init()
        {
            NomeTabella = "Allegati" + EstensioneNomeTabella;
            string qrc = "CREATE TABLE " + NomeTabella + " (";
            NewField(qrc);
            NewField("TIPOLIBRO Integer, ");
            NewField("NREGISTRAZIONE Integer, ");
            NewField("NRIGOREG Integer, "); //corrisponde al progressivo del foglioMisure del voceXtesto-projgressivo
            NewField("NPROGRALLEGA Integer, ");
            NewField("NPROGR Integer, ");
            NewField("TIPOALLEGA Integer, ");
            NewField("DESCR Text, ");
            NewField("NFILE Text);");
        }
        //------------------------------------
        public override void QueryDefault()
        {
            // Sorts by all four key columns, so attachments come out grouped by book, registration
            // and line, and then ordered by attachment progressive.
            StringaQueryDefault = "Select * from " + NomeTabella + " order by TipoLibro,NRegistrazione,NRIGOREG,NPROGRALLEGA";
            Query = StringaQueryDefault;
        }
        //--------------------------------------
        public override void LeggiRecord(Object ptrStruct, int pos=0)
        {
            DatiAllegatoRegistrazione ts = (DatiAllegatoRegistrazione)ptrStruct;
            // Column indices 0 to 7 follow the declaration order in Init.
            ts.TipoLibro = GetInt32(pos, 0);
            ts.NumeroRegistrazione = GetInt32(pos, 1);
            ts.NumeroRigoRegistrazione = GetInt32(pos, 2);
            ts.NumeroProgressivoAllegato = GetInt32(pos, 3);
            ts.NumeroProgressivo = GetInt32(pos, 4);
            ts.TipoAllegato = GetInt32(pos, 5);
            ts.Descrizione = GetStringa(pos, 6);
            ts.NomeFileAllegato = GetStringa(pos, 7);
        }
        //--------------------------------------
        public override void LeggiRecordNOTransaction(Object ptrStruct, DataRow row)
        {
            DatiAllegatoRegistrazione ts = (DatiAllegatoRegistrazione)ptrStruct;
            // Reads by column name, so column order does not matter here. A NULL text column
            // becomes an empty string, while a NULL integer column makes Convert.ToInt32 throw.
            ts.TipoLibro = Convert.ToInt32(row["TipoLibro"]);
            ts.NumeroRegistrazione = Convert.ToInt32(row["NRegistrazione"]);
            ts.NumeroRigoRegistrazione = Convert.ToInt32(row["NRIGOREG"]);
            ts.NumeroProgressivoAllegato = Convert.ToInt32(row["NPROGRALLEGA"]);
            ts.NumeroProgressivo = Convert.ToInt32(row["NPROGR"]);
            ts.TipoAllegato = Convert.ToInt32(row["TIPOALLEGA"]);
            ts.Descrizione = row["DESCR"].ToString();
            ts.NomeFileAllegato = row["NFILE"].ToString();
        }
        //-------------------------------------
        public override bool ScriviRecordAppend(Object ptrStruct)
        {
            DatiAllegatoRegistrazione ts = (DatiAllegatoRegistrazione)ptrStruct;
            string qCmd = "INSERT INTO ";
            qCmd += NomeTabella;
            qCmd += " Values ( ";
            qCmd += ts.TipoLibro.ToString();
            qCmd += ", ";
            qCmd += ts.NumeroRegistrazione.ToString();
            qCmd += ", ";
            qCmd += ts.NumeroRigoRegistrazione.ToString();
            qCmd += ", ";
            qCmd += ts.NumeroProgressivoAllegato.ToString();
            qCmd += ", ";
            qCmd += ts.NumeroProgressivo.ToString();
            qCmd += ", ";
            qCmd += ts.TipoAllegato.ToString();
            // The two text values are wrapped in single quotes and passed through VerificaStringa,
            // while the integers go in unquoted.
            qCmd += ", '";
            qCmd += VerificaStringa(ts.Descrizione);
            qCmd += "', '";
            qCmd += VerificaStringa(ts.NomeFileAllegato);
            qCmd += "')";
            return EseguiSQL(qCmd);
        }
        //------------------------------
        public override bool ScriviRecordUpDate(Object ptrStruct, string condizione)
        {
            DatiAllegatoRegistrazione ts = (DatiAllegatoRegistrazione)ptrStruct;
            string qCmd = "UPDATE ";
            qCmd += NomeTabella;
            qCmd += " Set TipoLibro=";
            qCmd += ts.TipoLibro.ToString();
            qCmd += ", NRegistrazione=";
            qCmd += ts.NumeroRegistrazione.ToString();
            qCmd += ", NRIGOREG=";
            qCmd += ts.NumeroRigoRegistrazione.ToString();
            qCmd += ", NPROGRALLEGA=";
            qCmd += ts.NumeroProgressivoAllegato.ToString();
            qCmd += ", NPROGR=";
            qCmd += ts.NumeroProgressivo.ToString();
            qCmd += ", TIPOALLEGA=";
            qCmd += ts.TipoAllegato.ToString();
            qCmd += ", DESCR='";
            qCmd += VerificaStringa(ts.Descrizione);
            qCmd += "', NFILE='";
            qCmd += VerificaStringa(ts.NomeFileAllegato);
            qCmd += "' ";
            qCmd +=" WHERE ";            
            qCmd += condizione;
            return EseguiSQL(qCmd);
        }
        //--------------------------------------
        internal string StringaQueryEliminaAllegati(DatiFileCreg ptr)
        {
            // Matches on registration number only, so every attachment with that number is
            // selected whatever its book type or line.
            return "NRegistrazione=" + ptr.NumeroRegistrazione.ToString();
        }
        //---------------------------------------
        internal void GetDataAdapterNOTransaction(string qry, DataTable vect)
        {
            AddSQLiteDataAdapterNOTransaction(qry);
            // The adapter is added at slot 0 and disposed right after the fill, so slot 0 is free
            // again for the next call.
            VectDataAdapter[0].Fill(vect);
            DisposeDataAdapterNOTransaction(0);
        }
        //------------------------------------
        internal void CaricaAllegati(int nReg, List<DatiFileCdes> vect)
        {
            foreach (DatiFileCdes f in vect)
            {
                // Each line is matched by its Progressivo against NRIGOREG and sorted by NProgr,
                // not by NPROGRALLEGA as in QueryDefault.
                string qryStr = "Select * From " + NomeTabella + " Where NRegistrazione=" + nReg.ToString() + " And NRIGOREG=" + f.Progressivo.ToString() + " Order By NProgr";
                DataTable tmp = new DataTable();
                // Invariant culture makes the table's string comparisons independent of the
                // machine's regional settings.
                tmp.Locale = System.Globalization.CultureInfo.InvariantCulture;
                AddSQLiteDataAdapterNOTransaction(qryStr);
                VectDataAdapter[0].Fill(tmp);
                DisposeDataAdapterNOTransaction(0);
                foreach (DataRow row in tmp.Rows)
                {
                    // Rows are appended to ElencoAllegati without clearing it first, so loading
                    // the same lines twice duplicates their attachments.
                    f.ElencoAllegati.Add(new DatiAllegatoRegistrazione());
                    LeggiRecordNOTransaction(f.ElencoAllegati[f.ElencoAllegati.Count - 1], row);
                }
                tmp.Dispose();
                tmp = null;
            }
        }   
    } 
}
