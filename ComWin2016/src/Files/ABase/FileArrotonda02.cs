/*
 * Maps the Arrotonda02 table, where each code owns a numbered run of rows, onto a single
 * DatiFileArrotonda02 that holds one entry per row in parallel lists. Reads push a transaction,
 * command and reader onto the base class's slot vectors, and LeggiRecord drains that reader into
 * the lists. Writes try an UPDATE keyed on code and progressive, and fall back to an INSERT when
 * EseguiSQL returns false for it. CopiaArchivio copies another database's rows into this table and
 * renumbers the progressives per code.
 */
using System;
using System.Linq;
using TalveRel.Connect;

namespace ComWin2016.Files.ABase
{
    class FileArrotonda02 : TsSQLSQLiteNet4CSharp
    {
        public FileArrotonda02()
        {
            Init();
        }

        /// <summary>
        /// The column order here is what the positional INSERTs and the GetStringa/GetDouble
        /// indexes below depend on: 0 code, 1 progressive, 2 start value, 3 end value, 4 rounding,
        /// 5 type.
        /// </summary>
        void Init()
        {
            NomeTabella = "Arrotonda02";
            string stringa = @"CREATE TABLE " + NomeTabella + "(";
            NewField(stringa);
            NewField(@"CODIARROT VarChar(8), ");
            NewField(@"PROGRESSIVO Integer, ");
            NewField(@"PRZINI Real, ");
            NewField(@"PRZFIN Real, ");
            NewField(@"ARROTO Real, ");
            NewField(@"TIPOARR Char(1)); ");
            
            //Query di default
            StringaQueryDefault = "Select * from " + NomeTabella +
                " order by CODIARROT,Progressivo";
            QueryDefault();
        }
        /// <summary>
        /// Drains every remaining row of reader slot pos, not just the current one. Each row
        /// appends one entry to each of the four lists, and Codice ends as the last row's code. The
        /// progressive column (index 1) is skipped, so list position stands in for it. That holds
        /// when rows arrive ordered by progressive: rows 1, 2, 3 land at indices 0, 1, 2.
        /// </summary>
        public override void LeggiRecord(object ptrStruct, int pos = 0)
        {
            DatiFileArrotonda02 ptr = (DatiFileArrotonda02)ptrStruct;
            ptr.MakeZero();
            while (VectSQLiteDataReader[pos].Read())
            {
                ptr.Codice = GetStringa(pos, 0);
                ptr.ValoreIniziale.Add(GetDouble(pos, 2));
                ptr.ValoreFinale.Add(GetDouble(pos, 3));
                ptr.Arrotondamento.Add(GetDouble(pos, 4));
                ptr.TipoArrotondamento.Add(GetStringa(pos, 5));
            }
        }


        /// <summary>
        /// Reads the current row of reader slot 0 without calling Read, so the caller must advance
        /// the reader first; pos is not consulted. After MakeZero each list holds one entry, which
        /// is the index 0 that ScriviSingoloRecord writes back.
        /// </summary>
        public void LeggiSingoloRecord(object ptrStruct, int pos = 0)
        {
            DatiFileArrotonda02 ptr = (DatiFileArrotonda02)ptrStruct;
            ptr.MakeZero();
            ptr.Codice = GetStringa(0, 0);
            ptr.ValoreIniziale.Add(GetDouble(0, 2));
            ptr.ValoreFinale.Add(GetDouble(0, 3));
            ptr.Arrotondamento.Add(GetDouble(0, 4));
            ptr.TipoArrotondamento.Add(GetStringa(0, 5));
        }
        /// <summary>
        /// Writes list index 0 (i stays 0) under ptr.Codice and ptr.Progressivo. It tries an UPDATE
        /// first and issues the INSERT only when EseguiSQL returns false for the UPDATE.
        /// </summary>
        public void ScriviSingoloRecord(object ptrStruct)
        {
            DatiFileArrotonda02 ptr = (DatiFileArrotonda02)ptrStruct;
            string condizione, stringa;
            int i = 0;
            condizione = "CodiArrot='" + VerificaStringa(ptr.Codice) + "'" + " And Progressivo=" + ptr.Progressivo.ToString();
            stringa = "UPDATE ";
            stringa += NomeTabella;
            stringa += " Set CodiArrot='";
            stringa += VerificaStringa(ptr.Codice);
            stringa += "', Progressivo=" + ptr.Progressivo.ToString()
			;
            stringa += ", Przini=" + FloatToStringa(ptr.ValoreIniziale[i]);
            stringa += ", Przfin=" + FloatToStringa(ptr.ValoreFinale[i]);
            stringa += ", Arroto=" + FloatToStringa(ptr.Arrotondamento[i]);
            stringa += ", TipoArr='" + VerificaStringa(ptr.TipoArrotondamento[i]);
            stringa += "' ";
            stringa += " WHERE ";
            stringa += condizione;
            if (!EseguiSQL(stringa))
            {
                stringa = "INSERT INTO ";
                stringa += NomeTabella;
                // The values carry no column names, so they must follow the column order set in
                // Init.
                stringa += " Values ( '";
                stringa += VerificaStringa(ptr.Codice);
                stringa += "', " + ptr.Progressivo.ToString();
                stringa += ", " + FloatToStringa(ptr.ValoreIniziale[i]);
                stringa += ", " + FloatToStringa(ptr.ValoreFinale[i]);
                stringa += ", " + FloatToStringa(ptr.Arrotondamento[i]);
                stringa += ", '" + VerificaStringa(ptr.TipoArrotondamento[i]);
                stringa += "') ";
                EseguiSQL(stringa);
            }

        }
        /// <summary>
        /// Stores entry i with progressive i+1, then deletes the code's rows that have a higher
        /// progressive. With 3 entries, progressives 1 to 3 are written and rows 4 and up are
        /// dropped. With an empty ValoreFinale, prog stays 0 and every row of the code is deleted.
        /// ValoreFinale.Count drives the loop, so the other three lists need at least that many
        /// entries.
        /// </summary>
        public void ScriviRecord(object ptrStruct)
        {
            DatiFileArrotonda02 ptr = (DatiFileArrotonda02)ptrStruct;
            string condizione = "CodiArrot='" + VerificaStringa(ptr.Codice) + "'";
            string condprog, stringa;
            int i, prog = 0;
            for (i = 0; i < ptr.ValoreFinale.Count; i++)
            {
                prog++;
                condprog = condizione + " And Progressivo=" + prog.ToString();
                //Verifico se presente
                stringa = "UPDATE ";
                stringa += NomeTabella;
                stringa += " Set CodiArrot='";
                stringa += VerificaStringa(ptr.Codice);
                stringa += "', Progressivo=" + prog.ToString()
				;
                stringa += ", Przini=" + FloatToStringa(ptr.ValoreIniziale[i]);
                stringa += ", Przfin=" + FloatToStringa(ptr.ValoreFinale[i]);
                stringa += ", Arroto=" + FloatToStringa(ptr.Arrotondamento[i]);
                stringa += ", TipoArr='" + VerificaStringa(ptr.TipoArrotondamento[i]);
                stringa += "' ";
                stringa += " WHERE ";
                stringa += condprog;
                if (!EseguiSQL(stringa))
                {
                    stringa = "INSERT INTO ";
                    stringa += NomeTabella;
                    stringa += " Values ( '";
                    stringa += VerificaStringa(ptr.Codice);
                    stringa += "', " + prog.ToString();
                    stringa += ", " + FloatToStringa(ptr.ValoreIniziale[i]);
                    stringa += ", " + FloatToStringa(ptr.ValoreFinale[i]);
                    stringa += ", " + FloatToStringa(ptr.Arrotondamento[i]);
                    stringa += ", '" + VerificaStringa(ptr.TipoArrotondamento[i]);
                    stringa += "') ";
                    EseguiSQL(stringa);
                }
            }
            //Elimino progressivi superiori
            condizione = "CodiArrot='" + VerificaStringa(ptr.Codice) + "' And Progressivo>" + prog.ToString();
            // This runs after the loop so that prog holds the last progressive written.
            Delete(condizione);
        }

        /// <summary>
        /// Works on the slot just appended (Count - 1) and leaves earlier slots alone. A code with
        /// no rows leaves vect as MakeZero set it. The connection is closed before the slot is
        /// disposed.
        /// </summary>
        internal void GetDatiTabella(string cod, DatiFileArrotonda02 vect)
        {
            int postrasaz = 0;
            //Apro Transazione
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            AddCommand(VectTransaction.Count - 1, "Select * From " + NomeTabella + " Where CODIARROT='" + VerificaStringa(cod) + "' Order By Progressivo");
            AddSQLiteDataReader(VectTransaction.Count - 1);
            postrasaz = VectTransaction.Count - 1;
            LeggiRecord(vect, postrasaz);
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(postrasaz);
        }

        internal string QueryWhereCodiArrot(string cod)
        {
            return "Select * From " + NomeTabella + " Where CodiArrot='" + VerificaStringa(cod) + "' Order By Progressivo";
        }

        public void CopiaArchivio(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
        {
            Delete("");
            DatiFileArrotonda02 dati = new DatiFileArrotonda02();
            FileArrotonda02 filesource = new FileArrotonda02();
            /*assegno la connessione */
            filesource.PtrConnessioneSQLiteNet4CSharp = dbSourceSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            filesource.QueryDefault();
            filesource.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            filesource.AddTransazione(dbSourceSQLite.StartTransazione(0));
            filesource.AddCommand(0, filesource.StringaQueryDefault);
            filesource.AddSQLiteDataReader(0);
            string nome = "";
            int prog=0;
            // The source's default query orders by code, so rows with equal codes are adjacent.
            // prog restarts at 1 on each new code: codes A, A, B get 1, 2, 1. The source's own
            // progressive column is discarded.
            while (filesource.VectSQLiteDataReader[0].Read())
            {
                filesource.LeggiSingoloRecord(dati, 0);
                if (string.Compare(nome, dati.Codice) != 0)
                {
                    nome = dati.Codice;
                    prog = 0;
                }
                prog++;
                dati.Progressivo = prog;
                ScriviSingoloRecord(dati);
            }
            filesource.DisposeQuery(0);
            filesource.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            filesource.DisposeDati();
            filesource = null;
            dati = null;
        }
    }
}
