/*
 * Reads and writes rows of an item-description table with six columns: a long class string, two
 * subdivision integers, a sequence number, an RTF text and a plain-text copy. The table is named
 * "Dt5Des" unless a name is passed in. Both constructors set the name, then build the CREATE TABLE
 * text in Init, then call QueryDefault, so the name has to exist before the other two run. Each
 * write builds SQL text, binds the RTF body as a parameter and runs inside its own transaction.
 * The listing methods fill a DataTable through adapter slot 0 and then hand it to
 * RebuildElencoArticoliLibro, which adds ID, ParentID and subdivision-label columns for a tree
 * view.
 */
using ComWin2016.Calcoli.ElencoPrezzi;
using System;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using ElreDex.Date;
using TalveRel.Connect;

namespace ComWin2016.Calcoli.FilesElencoPrezzi
{
    /// <summary>
    /// Data access for item descriptions, keyed by long class and subdivision, with an RTF text and
    /// a plain text used for searching.
    /// </summary>
    class FileDt5Des : TsSQLSQLiteNet4CSharp
    {
        public FileDt5Des()
        {
            // Set before Init because Init embeds NomeTabella into the CREATE TABLE text.
            NomeTabella = "Dt5Des";
            Init();
            QueryDefault();
        }
        //***********************************
        public FileDt5Des(string nt)
        {
            // Same order as the default constructor; a caller-supplied name lets this column
            // layout serve another table.
            NomeTabella = nt;
            Init();
            QueryDefault();
        }
        //***********************************
        void Init()
        {
            // Reset so that the pieces added below make up the whole statement, even if Init runs
            // again.
            StringaCreazioneTabella = "";
            NewField("CREATE TABLE ");
            NewField(NomeTabella);
            // Column order fixes the indexes LeggiRecord reads (0 for CLASSELUNGA through 5 for
            // DESCRIZIONEQRY) and the positional VALUES order of ScriviRecordAppend; all three
            // must change together.
            NewField(" (CLASSELUNGA VarChar(40), ");
            NewField("SUDDIVISIONE1 Integer, ");
            NewField("SUDDIVISIONE2 Integer, ");
            NewField("NPROGRESSIVO Integer, ");
            NewField("DESCRIZIONERTF Text, ");
            NewField("DESCRIZIONEQRY Text); ");
        }
        //**************************************
        public override void LeggiRecord(object ptrStruct, Int32 pos = 0)
        {
            // The cast throws InvalidCastException if another type is passed; MakeZero clears the
            // object so no value from an earlier read survives.
            DatiFileDt5Des ptr = (DatiFileDt5Des)ptrStruct;
            ptr.MakeZero();
            //
            Int32 i = -1;
            // i starts at -1 so the pre-increment reads column 0 first, reaching column 5 for
            // DescrizioneQRY.
            ptr.ClasseLunga = GetStringa(pos, ++i);
            ptr.Suddivisione1 = GetInt32(pos, ++i);
            ptr.Suddivisione2 = GetInt32(pos, ++i);
            ptr.NumeroProgressivo = GetInt32(pos, ++i);
            ptr.DescrizioneRTF = GetStringa(pos, ++i);
            ptr.DescrizioneQRY = GetStringa(pos, ++i);
        }
        //**************************************
        public override void LeggiRecordNOTransaction(object ptrStruct, DataRow row)
        {
            // Reads by column name rather than position, so it does not depend on column order;
            // there is no MakeZero because every field is assigned below.
            DatiFileDt5Des ptr = (DatiFileDt5Des)ptrStruct;
            ptr.ClasseLunga = row["ClasseLunga"].ToString();
            // Convert.ToInt32 throws if the column holds DBNull, so integer columns are expected
            // to be filled.
            ptr.Suddivisione1 = Convert.ToInt32(row["Suddivisione1"]);
            ptr.Suddivisione2 = Convert.ToInt32(row["Suddivisione2"]);
            ptr.NumeroProgressivo = Convert.ToInt32(row["NProgressivo"]);
            ptr.DescrizioneRTF = row["DescrizioneRTF"].ToString();
            ptr.DescrizioneQRY = row["DescrizioneQRY"].ToString();
        }
        //*********************************************
        public override bool ScriviRecordAppend(object ptrStruct)
        {
            bool ok = false;
            string strqry;
            DatiFileDt5Des ptr = (DatiFileDt5Des)ptrStruct;
            //
            strqry = "INSERT INTO " + NomeTabella;
            // No column list is given, so values must follow the column order defined in Init.
            strqry += " Values ( '";
            strqry += VerificaStringa(ptr.ClasseLunga);
            strqry += "', ";
            strqry += ptr.Suddivisione1.ToString();
            strqry += ", ";
            strqry += ptr.Suddivisione2.ToString();
            strqry += ", ";
            strqry += ptr.NumeroProgressivo.ToString();
            // The RTF body goes in through the @descrRtf parameter, so its quotes and backslashes
            // need no handling; the other strings are passed through VerificaStringa and placed
            // between quotes.
            strqry += ", @descrRtf";
            strqry += ", '";
            strqry += VerificaStringa(ptr.DescrizioneQRY);
            strqry += "')";
            //
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            SQLiteTransaction transaction = PtrConnessioneSQLiteNet4CSharp.StartTransazione();
            SQLiteCommand command = new SQLiteCommand(strqry, PtrConnessioneSQLiteNet4CSharp.PtrConnessione, transaction);
            command.Parameters.Add("@descrRtf", DbType.String);
            command.Parameters["@descrRtf"].Value = ptr.DescrizioneRTF;
            // True when at least one row was affected; the transaction is committed either way.
            if (command.ExecuteNonQuery() != 0)
            {
                ok = true;
            }
            transaction.Commit();
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            command.Dispose();
            transaction.Dispose();
            transaction = null;
            //
            return ok;
        }
        //*********************************************
        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
        {
            bool ok = false;
            string strqry;
            DatiFileDt5Des ptr = (DatiFileDt5Des)ptrStruct;
            //
            strqry = "UPDATE " + NomeTabella;
            strqry += " Set ClasseLunga='";
            strqry += VerificaStringa(ptr.ClasseLunga);
            strqry += "', Suddivisione1=";
            strqry += ptr.Suddivisione1.ToString();
            strqry += ", Suddivisione2=";
            strqry += ptr.Suddivisione2.ToString();
            strqry += ", NProgressivo=";
            strqry += ptr.NumeroProgressivo.ToString();
            strqry += ", DescrizioneRTF=@descrRtf";
            strqry += ", DescrizioneQRY='";
            strqry += VerificaStringa(ptr.DescrizioneQRY);
            strqry += "' ";
            strqry += "WHERE ";
            // condizione is appended as given, so the caller must pass a complete SQL condition
            // such as ClasseLunga='X' And Suddivisione1=2.
            strqry += condizione;
            //
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            SQLiteTransaction transaction = PtrConnessioneSQLiteNet4CSharp.StartTransazione();
            SQLiteCommand command = new SQLiteCommand(strqry, PtrConnessioneSQLiteNet4CSharp.PtrConnessione, transaction);
            command.Parameters.Add("@descrRtf", DbType.String);
            command.Parameters["@descrRtf"].Value = ptr.DescrizioneRTF;
            // ok is true when at least one row matched; with no match the transaction is still
            // committed and false is returned.
            if (command.ExecuteNonQuery() != 0)
            {
                ok = true;
            }
            transaction.Commit();
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            command.Dispose();
            transaction.Dispose();
            transaction = null;
            //
            return ok;
        }
        //*********************************************
        internal void DescrizioneArticolo(string clsLunga, int sudd, out string dRtf, out string dQry)
        {
            // Matches on class and Suddivisione1 only, so Suddivisione2 and NProgressivo are
            // ignored; when several rows match, the first one in result order supplies both texts.
            string strqry = "Select * From " + NomeTabella + " Where ClasseLunga='" + VerificaStringa(clsLunga) + "' And Suddivisione1=" + sudd.ToString();
            // Both outputs start empty so they are defined when no row matches.
            dRtf = dQry = "";
            //
            DataTable table = new DataTable();
            table.Locale = CultureInfo.InvariantCulture;
            // Fill reads VectDataAdapter[0], the slot the newly added adapter is expected to take;
            // DisposeDataAdapterNOTransaction(0, true) then releases it.
            AddSQLiteDataAdapterNOTransaction(strqry);
            VectDataAdapter[0].Fill(table);
            DisposeDataAdapterNOTransaction(0, true);
            //
            if (table.Rows.Count != 0)
            {
                dRtf = table.Rows[0]["DescrizioneRTF"].ToString();
                dQry = table.Rows[0]["DescrizioneQRY"].ToString();
            }
            //
            table.Dispose();
            table = null;
        }
        //*********************************************
        public void GetDataAdapterNOTransaction(string qry, DataTable vect)
        {
            // Same add, fill and dispose sequence as DescrizioneArticolo, offered publicly so
            // callers can fill any DataTable with any query.
            AddSQLiteDataAdapterNOTransaction(qry);
            VectDataAdapter[0].Fill(vect);
            DisposeDataAdapterNOTransaction(0, true);
        }
        //*********************************************
        public void RebuildElencoArticoliLibro(string qry, DataTable table, bool suddNum, bool flagElabID)
        {
            // An invariant locale makes sorting and filtering on this table behave the same
            // whatever the machine's culture.
            table.Locale = CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, table);
            //
            if (flagElabID)
            {
                // The columns are added after the fill, so they are empty in every row until the
                // loop sets them; with flagElabID false the table is returned exactly as filled.
                // The query must return CLASSEBREVE and SUDDIVISIONE1.
                table.Columns.Add("ID", typeof(int));
                table.Columns.Add("ParentID", typeof(int));
                table.Columns.Add("SUDDIVISIONETXT", typeof(string));
                //
                string classeCorrente = "";
                Int32 id = 0;
                Int32 parentId = 1;
                // classeCorrente is always empty at this point, so it is seeded from the first
                // row; a row whose class differs from the previous one becomes the new parent.
                if (string.IsNullOrEmpty(classeCorrente) && table.Rows.Count != 0)
                {
                    classeCorrente = table.Rows[0]["CLASSEBREVE"].ToString();
                }
                // Worked example with rows A/0, A/1, A/2, B/0, B/1 (class/subdivision): IDs run
                // from 1 to 5 and ParentIDs are -1, 1, 1, -1, 4.
                foreach (DataRow row in table.Rows)
                {
                    id++;
                    row["ID"] = id;
                    // A ParentID of -1 marks a root node.
                    row["ParentID"] = -1;
                    // Rows from the first class point at parentId 1, the first row's ID, because
                    // parentId starts at 1.
                    if (string.Compare(classeCorrente, row["CLASSEBREVE"].ToString()) == 0 && Convert.ToInt32(row["SUDDIVISIONE1"]) != 0)
                    {
                        row["ParentID"] = parentId;
                    }
                    // This check runs after the parent assignment, so a row that starts a new
                    // class is still compared with the previous class and stays at -1 even when
                    // its subdivision is nonzero; B/1 with no B/0 row becomes a root and the
                    // parent of the B rows that follow.
                    if (string.Compare(classeCorrente, row["CLASSEBREVE"].ToString()) != 0)
                    {
                        classeCorrente = row["CLASSEBREVE"].ToString();
                        parentId = id;
                    }
                    //
                    row["SUDDIVISIONETXT"] = "";
                    // A subdivision of 0 is the main description and keeps an empty label.
                    if (Convert.ToInt32(row["SUDDIVISIONE1"]) != 0)
                    {
                        if (!suddNum)
                        {
                            // Non-numeric style shows subdivisions as letters: 96 plus 1 gives
                            // 'a', plus 2 gives 'b'.
                            row["SUDDIVISIONETXT"] = Convert.ToChar(96 + Convert.ToInt32(row["SUDDIVISIONE1"]));
                        }
                        else
                        {
                            // Numeric style shows the number as stored; for example 3 gives "3".
                            row["SUDDIVISIONETXT"] = row["SUDDIVISIONE1"].ToString();
                        }
                    }
                }
            }
        }
        //*********************************************
        public void CambiaClasseArticolo(string clsCorta, string newClsCorta)
        {
            // Both short codes go through ClasseArticolo.Assign with zero subdivisions, and the
            // ClasseLunga each one yields is what the UPDATE matches and writes.
            ClasseArticolo vecchiaClasse = new ClasseArticolo();
            ClasseArticolo nuovaClasse = new ClasseArticolo();
            vecchiaClasse.Assign(clsCorta, 0, 0);
            nuovaClasse.Assign(newClsCorta, 0, 0);
            //
            string strqry = "Update " + NomeTabella + " Set ClasseLunga='" + VerificaStringa(nuovaClasse.ClasseLunga) + "' Where ClasseLunga='" + VerificaStringa(vecchiaClasse.ClasseLunga) + "'";
            // Every row with the old long class is changed in one statement, covering all
            // subdivisions, but only in this table.
            EseguiSQL(strqry);
        }
        //*********************************************
        public void ElencoArticoliElencoPrezziLibro(DataTable table, string condiz, bool queySuClasse, bool suddNum)
        {
            // An inner join on class and Suddivisione1, so class rows without a matching
            // description are left out; the table names are fixed here and do not follow
            // NomeTabella.
            string strqry = "Select cla.ClasseBreve,cla.ClasseLunga,cla.Suddivisione1,des.DescrizioneQRY From Dt5Cla cla, Dt5Des des Where des.ClasseLunga=cla.ClasseLunga And des.Suddivisione1=cla.Suddivisione1 ";
            if (!string.IsNullOrEmpty(condiz))
            {
                // queySuClasse chooses between searching the short class and searching the
                // plain-text description; '%' on both sides matches the text anywhere, and
                // SQLite's LIKE ignores ASCII case by default.
                if (queySuClasse)
                {
                    strqry += " And cla.ClasseBreve Like '%" + VerificaStringa(condiz) + "%' ";
                }
                else
                {
                    strqry += " And des.DescrizioneQRY Like '%" + VerificaStringa(condiz) + "%' ";
                }
            }
            // Ordering by long class keeps each class's rows next to each other, which the parent
            // tracking in RebuildElencoArticoliLibro needs because it compares each row only with
            // the class before it.
            strqry += " Order By cla.ClasseLunga,cla.Suddivisione1";
            //
            RebuildElencoArticoliLibro(strqry, table, suddNum, true);
        }
        //*********************************************
        public void ElencoArticoliRegistrazioniLibro(DataTable table, string condiz, bool queySuClasse, bool suddNum, int tLibro, int nLibro, TsCsDate data, string cRipa1, string cRipa2, string cRipa3)
        {
            string strqry = "Select reg.ClasseLunga,reg.Suddivisione1,reg.CLASSEBREVE,des.DescrizioneQRY From Dt5Des des, CReg reg Where des.ClasseLunga=reg.ClasseLunga ";
            // A description with Suddivisione1 0 joins every register row of its class, so a
            // register row can come back twice: once with the main description and once with its
            // own subdivision's description.
            strqry += " And (des.Suddivisione1=0 or des.Suddivisione1=reg.Suddivisione1) And reg.TipoLibro=" + tLibro.ToString();
            // An nLibro of 0 means every book of the given type.
            if (nLibro != 0)
            {
                strqry += " And NumeroLibro=" + nLibro.ToString();
            }
            // An empty date skips the filter; otherwise DataMisura is compared as text in the
            // format produced by ToStringaAmericanaTrattino.
            if (!data.IsEmpty())
            {
                strqry += " And DataMisura='" + data.ToStringaAmericanaTrattino + "' ";
            }
            // Each empty Ripartizione code skips its own filter, so the three can be combined
            // freely.
            if (!string.IsNullOrEmpty(cRipa1))
            {
                strqry += " And reg.Ripartizione1='" + VerificaStringa(cRipa1) + "' ";
            }
            if (!string.IsNullOrEmpty(cRipa2))
            {
                strqry += " And reg.Ripartizione2='" + VerificaStringa(cRipa2) + "' ";
            }
            if (!string.IsNullOrEmpty(cRipa3))
            {
                strqry += " And reg.Ripartizione3='" + VerificaStringa(cRipa3) + "' ";
            }
            if (!string.IsNullOrEmpty(condiz))
            {
                if (queySuClasse)
                {
                    strqry += " And reg.ClasseBreve Like '%" + VerificaStringa(condiz) + "%' ";
                }
                else
                {
                    strqry += " And des.DescrizioneQRY Like '%" + VerificaStringa(condiz) + "%' ";
                }
            }
            strqry += " Order By reg.ClasseLunga,reg.Suddivisione1";
            //
            RebuildElencoArticoliLibro(strqry, table, suddNum, true);
        }
        //*********************************************
        public string QueryElencoDescrizioni(string clsLunga, int sudd, bool descrPrincipale = false)
        {
            // Only builds the SQL text; the caller runs it.
            string strqry = "Select * From " + NomeTabella;
            strqry += " Where ClasseLunga='" + VerificaStringa(clsLunga) + "' And (Suddivisione1=" + sudd.ToString();
            // With sudd 3 and descrPrincipale true the filter becomes (Suddivisione1=3 Or
            // Suddivisione1=0), and ordering by Suddivisione1 puts the main description first.
            if (descrPrincipale)
            {
                strqry += " Or Suddivisione1=0)";
            }
            else
            {
                strqry += ")";
            }
            strqry += " Order By Suddivisione1";
            return strqry;
        }
        //*********************************************
        public string QueryFromStampaElencoPrezzi(string clsLunga, int sudd)
        {
            // Exact match on one subdivision, with no ordering or fallback to subdivision 0.
            string strqry = "Select * From " + NomeTabella;
            strqry += " Where ClasseLunga='" + VerificaStringa(clsLunga) + "' And Suddivisione1=" + sudd.ToString();
            return strqry;
        }
    }
}
