/*
 * Wraps one SQLite table: it holds the table name, its creation SQL, a default query and a name
 * extension, and runs statements through a ConnessioneSQLiteNet4CSharp that the caller must assign
 * before Open, EseguiSQL, Delete or any Add method. Open first calls GeneraTabella, which looks
 * the name up in sqlite_master and runs StringaCreazioneTabella when it is missing. For reads,
 * callers fill four lists by position (transactions, then commands on them, then readers from
 * those commands, or data adapters), step with Eof, read columns with the Get methods and release
 * entries with the Dispose methods. The record read and write methods do nothing or return false
 * here; a subclass can override them.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.Data.SQLite;


namespace TalveRel.Connect
{
    /// <summary>
    /// Each instance keeps its own lists, but the connection object can be shared: Delete and
    /// EliminaTabella build a second instance pointing at the same connection.
    /// </summary>
    public class TsSQLSQLiteNet4CSharp
    {
        /// <summary>
        /// The four lists are addressed by position, and DisposeQuery and DisposeDataAdapter use
        /// one index across several of them, so a caller must add entries in step for those calls
        /// to pair the right objects.
        /// </summary>
        private List<SQLiteDataReader> vectDataRead;
        private List<SQLiteTransaction> vectTrans;
        private List<SQLiteCommand> vectCmd;
        private List<SQLiteDataAdapter> vectDataAdapt;

        /// <summary>
        /// Backing fields for NomeTabella, StringaQueryDefault, StringaCreazioneTabella and Query;
        /// Init resets all of them to empty strings.
        /// </summary>
        private string nomeTabFirebird = "", strQueryDefault = "", strCreazioneTabella = "", strQueryAttuale = "";
        /// <summary>
        /// Stays null until assigned through PtrConnessioneSQLiteNet4CSharp; every method that
        /// touches the database dereferences it.
        /// </summary>
        private ConnessioneSQLiteNet4CSharp ptrConnFirebird = null;

        public string NomeTabella
        {
            get { return nomeTabFirebird; }
            set { nomeTabFirebird = value; }
        }
        public string StringaCreazioneTabella
        {
            get { return strCreazioneTabella; }
            set { strCreazioneTabella = value; }
        }
        public string StringaQueryDefault
        {
            get { return strQueryDefault; }
            set { strQueryDefault = value; }
        }
        public string Query
        {
            get { return strQueryAttuale; }
            set { strQueryAttuale = value; }
        }
        public ConnessioneSQLiteNet4CSharp PtrConnessioneSQLiteNet4CSharp
        {
            get { return ptrConnFirebird; }
            set { ptrConnFirebird = value; }
        }
        public System.Collections.Generic.List<SQLiteDataReader> VectSQLiteDataReader
        {
            get { return vectDataRead; }
        }
        public System.Collections.Generic.List<SQLiteTransaction> VectTransaction
        {
            get { return vectTrans; }
        }
        public System.Collections.Generic.List<SQLiteCommand> VectCommand
        {
            get { return vectCmd; }
        }
        public System.Collections.Generic.List<SQLiteDataAdapter> VectDataAdapter
        {
            get { return vectDataAdapt; }
        }

        /// <summary>
        /// Suffix currently on the end of NomeTabella; RiassegnaNomeTabella uses its length to
        /// strip it before adding a new one.
        /// </summary>
        private String _extNomeTab;
        public String EstensioneNomeTabella
        {
            get { return _extNomeTab; }
            set { _extNomeTab = value; }
        }
        //////////////////////////////////////////////////////////////////////////
        public TsSQLSQLiteNet4CSharp()//costruttore
        {
            Init();
            Alloca();
        }
        //////////////////////////////////////////////////////////////////////////
        public TsSQLSQLiteNet4CSharp(string ext)//costruttore
        {
            // Same as the parameterless constructor, then records ext as the current suffix;
            // NomeTabella is left empty, so the caller sets the full name including ext.
            Init();
            Alloca();
            this.EstensioneNomeTabella = ext;
        }
        /////////////////////////////////////////////////////////////////////////
        private void Init()
        {
            this.NomeTabella = "";
            this.StringaQueryDefault = "";
            this.StringaCreazioneTabella = "";
            this.Query = "";
            ptrConnFirebird = null;
            // The lists are nulled here and created in Alloca, so Init must run before Alloca, as
            // both constructors do.
            vectDataRead = null;
            vectTrans = null;
            vectCmd = null;
            vectDataAdapt = null;
            this.EstensioneNomeTabella = "";
        }
        /////////////////////////////////////////////////////////////////////////
        private void Alloca()
        {
            vectDataRead = new List<SQLiteDataReader>();
            vectTrans = new List<SQLiteTransaction>();
            vectCmd = new List<SQLiteCommand>();
            vectDataAdapt = new List<SQLiteDataAdapter>();
        }
        /////////////////////////////////////////////////////////////////////////
        private bool VerificaEsistenzaTabella()
        {
            bool id = false;
            // Both sides are upper-cased, so the lookup ignores case: a table stored as Articoli
            // matches NomeTabella "ARTICOLI". There is no type filter, so any sqlite_master entry
            // with that name, such as an index or view, also counts.
            string sql = "SELECT name FROM sqlite_master "
                       + "WHERE Upper(name)=@nomeTabella";
            //forzo la connessione           
            //primo accesso == anche se e' sotto transazione
            this.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            SQLiteTransaction trans = this.PtrConnessioneSQLiteNet4CSharp.StartTransazione();
            SQLiteCommand cmd = new SQLiteCommand(sql, PtrConnessioneSQLiteNet4CSharp.PtrConnessione, trans);
            cmd.Parameters.AddWithValue("@nomeTabella", this.NomeTabella.ToUpper());
            SQLiteDataReader s = cmd.ExecuteReader();
            // One row is enough; the result is true as soon as the first match is read.
            if (s.Read())
            {
                id = true;
            }            
            this.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            s.Dispose();
            cmd.Dispose();
            trans.Dispose();
            trans = null;
            return id;
        }
        /////////////////////////////////////////////////////////////////////////
        private void CreaTabella()
        {
            // Runs whatever NewField has built up; with an empty creation string nothing is
            // created.
            EseguiSQL(this.StringaCreazioneTabella);
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void LeggiRecord(Object ptrStruct, Int32 pos = 0)
        {

        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void LeggiRecordNOTransaction(Object ptrStruct, System.Data.DataRow row)
        {

        }

        /////////////////////////////////////////////////////////////////////////
        public virtual bool ScriviRecordAppend(Object ptrStruct)
        {
            // Base versions of the record methods do nothing or return false; only an override
            // supplies real reading and writing.
            return false;
        }
        public virtual bool ScriviRecordAppend(System.Data.DataRow row)
        {
            return false;
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual bool ScriviRecordUpDate(Object ptrStruct, string condizione)
        {
            return false;
        }

        public virtual bool ScriviRecordUpDate(System.Data.DataRow row, string condizione)
        {
            return false;
        }
        /////////////////////////////////////////////////////////////////////////
        public void DisposeDati()
        {
            //rimuovo le query in corso
            while (vectDataRead.Count != 0)
            {
                vectDataRead[vectDataRead.Count - 1].Dispose();
                vectDataRead[vectDataRead.Count - 1] = null;
                vectDataRead.RemoveAt(vectDataRead.Count - 1);
            }
            //rimuovo le transazioni in corso
            while (vectTrans.Count != 0)
            {
                vectTrans[vectTrans.Count - 1].Dispose();
                vectTrans[vectTrans.Count - 1] = null;
                vectTrans.RemoveAt(vectTrans.Count - 1);
            }
            //rimuovo i command in corso
            while (vectCmd.Count != 0)
            {
                vectCmd[vectCmd.Count - 1].Dispose();
                vectCmd[vectCmd.Count - 1] = null;
                vectCmd.RemoveAt(vectCmd.Count - 1);
            }
            while (vectDataAdapt.Count != 0)
            {
                vectDataAdapt[vectDataAdapt.Count - 1].Dispose();
                vectDataAdapt[vectDataAdapt.Count - 1] = null;
                vectDataAdapt.RemoveAt(vectDataAdapt.Count - 1);
            }
            // After this the lists are null, so any later Add, Get or Dispose call on this
            // instance throws a NullReferenceException.
            vectDataRead = null;
            vectTrans = null;
            vectCmd = null;
            vectDataAdapt = null;
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void NewField(String s)
        {
            // Appends without a separator, so each fragment must carry its own commas and spacing.
            this.StringaCreazioneTabella += s;
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void QueryDefault()
        {
            // Resets Query to the stored default; the class does not run it.
            this.Query = this.StringaQueryDefault;
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual String VerificaStringa(String s)
        {
            // Doubles every single quote so the text can sit inside a quoted SQL literal, e.g.
            // l'acqua becomes l''acqua; null gives an empty string.
            String strEx = string.Empty;
            if (s != null)
            {
                strEx = s;
                strEx = strEx.Replace("'", "''");
            }
            return strEx;
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual String BoolToStringa(bool b)
        {
            // forzo la quote in quanto firebird non converte correttamente bool -> stringa
            if (b == true)
                return "1";
            else
                return "0";
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual String FloatToStringa(Double v)
        {
            // Uses the current culture and then turns a comma into a dot, so 3,5 under a
            // comma-decimal culture comes out as 3.5.
            return v.ToString().Replace(",", ".");
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual String BoolToString(Boolean f)
        {
            // Same result as BoolToStringa: true gives "1", false gives "0".
            if (f == true)
                return "1";
            else
                return "0";
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual Boolean EseguiSQL(String qry)
        {
            // Returns true only when at least one row was affected, so a statement that succeeds
            // but changes no rows yields false.
            Boolean id = false;
            this.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            SQLiteTransaction trans = this.PtrConnessioneSQLiteNet4CSharp.StartTransazione();
            SQLiteCommand cmd = new SQLiteCommand(qry, PtrConnessioneSQLiteNet4CSharp.PtrConnessione, trans);
            try
            {
                // ExecuteNonQuery throws on bad SQL; the commit is then skipped, while disposal
                // and VerifyClose still run.
                if (cmd.ExecuteNonQuery() != 0)
                    id = true;
                // Commit comes after the row count is read; if ExecuteNonQuery throws, nothing is
                // committed.
                trans.Commit();
            }
            finally
            {
                cmd.Dispose();
                trans.Dispose();
                trans = null;
                this.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            }
            return id;
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void Open()
        {
            // The table check and creation run before the state test, so they rely on the
            // VerifyOpen inside VerificaEsistenzaTabella and EseguiSQL rather than on the Open
            // call below.
            GeneraTabella();
            if (PtrConnessioneSQLiteNet4CSharp.PtrConnessione.State != System.Data.ConnectionState.Open)
                PtrConnessioneSQLiteNet4CSharp.PtrConnessione.Open();
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void GeneraTabella()
        {
            if (VerificaEsistenzaTabella() == false)
                CreaTabella();
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual Boolean EsistenzaTabella()
        {
            return VerificaEsistenzaTabella();
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void Close()
        {
            // Closes the shared connection itself, which affects every other object that uses the
            // same ConnessioneSQLiteNet4CSharp.
            PtrConnessioneSQLiteNet4CSharp.PtrConnessione.Close();
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual Boolean Delete(string condizione)
        {
            //esegue la rimozione del record secondo la clausola condizione
            TsSQLSQLiteNet4CSharp sql = new TsSQLSQLiteNet4CSharp();
            sql.PtrConnessioneSQLiteNet4CSharp = this.PtrConnessioneSQLiteNet4CSharp;
            // An empty or null condition leaves no Where clause, so every row of the table is
            // deleted.
            string strSQL = "Delete from " + this.NomeTabella;
            if (!String.IsNullOrEmpty(condizione))
            {
                strSQL += " Where ";
                strSQL += condizione;
            }
             // The helper instance runs the statement through EseguiSQL, so the result is true
             // only when at least one row was removed.
             return sql.EseguiSQL(strSQL);

        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void EliminaTabella(String ext = "")
        {
            string strSQL = "";
            TsSQLSQLiteNet4CSharp sql = new TsSQLSQLiteNet4CSharp();
            // The existence check and the drop both use NomeTabella plus ext, e.g. ARTICOLI with
            // ext "_OLD" checks and drops ARTICOLI_OLD; no drop runs if that table is absent.
            sql.NomeTabella = this.NomeTabella + ext;
            sql.PtrConnessioneSQLiteNet4CSharp = this.PtrConnessioneSQLiteNet4CSharp;
            if (sql.EsistenzaTabella())
            {
                strSQL = "Drop Table " + this.NomeTabella + ext;
                sql.EseguiSQL(strSQL);
            }
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void RiassegnaNomeTabella(string ext)
        {
            // The table keeps its base name and takes the new extension in place of the old one;
            // the creation and default query strings follow the new name.
            string nome = this.NomeTabella.Substring(0, this.NomeTabella.Length - this.EstensioneNomeTabella.Length) + ext;
            // Example: NomeTabella ARTICOLI_A with extension _A and ext _B gives ARTICOLI_B, and
            // every occurrence of ARTICOLI_A in the two strings becomes ARTICOLI_B. The Substring
            // call throws if the stored extension is longer than the name.
            this.StringaCreazioneTabella = this.StringaCreazioneTabella.Replace(this.NomeTabella, nome);
            this.StringaQueryDefault = this.StringaQueryDefault.Replace(this.NomeTabella, nome);
            this.NomeTabella = nome;
            this.EstensioneNomeTabella = ext;
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual Boolean Eof(Int32 pos)
        {
            // Advances the reader as a side effect: true means no further row, false means the
            // reader now sits on the next row for the Get methods.
            return !this.VectSQLiteDataReader[pos].Read();
        }

        /////////////////////////////////////////////////////////////////////////
        public virtual void AddTransazione(SQLiteTransaction ptr)
        {
            VectTransaction.Add(ptr);
        }

        /////////////////////////////////////////////////////////////////////////
        public virtual void AddCommand(Int32 posTrans, String cmd)
        {
            // posTrans indexes VectTransaction, so the transaction must have been added first with
            // AddTransazione.
            VectCommand.Add(new SQLiteCommand(cmd, this.PtrConnessioneSQLiteNet4CSharp.PtrConnessione, VectTransaction[posTrans]));
        }

        public virtual void AddCommand(string cmd, SQLiteTransaction ptrSQLiteTransaction)
        {
            VectCommand.Add(new SQLiteCommand(cmd, this.PtrConnessioneSQLiteNet4CSharp.PtrConnessione, ptrSQLiteTransaction));
        }

        /////////////////////////////////////////////////////////////////////////
        public virtual void AddSQLiteDataReader(Int32 posCommand)
        {
            // Runs the command immediately; the reader's position in its list is Count - 1 after
            // the call, and it starts before the first row, so Eof must be called before any Get.
            VectSQLiteDataReader.Add(VectCommand[posCommand].ExecuteReader());
        }

        /////////////////////////////////////////////////////////////////////////
        public virtual void AddSQLiteDataAdapter(Int32 posTrans, String sql)
        {
            VectDataAdapter.Add(new SQLiteDataAdapter());
            // The adapter is created first and its SelectCommand attached afterwards, bound to the
            // transaction at posTrans.
            VectDataAdapter[VectDataAdapter.Count - 1].SelectCommand = new SQLiteCommand(sql, this.PtrConnessioneSQLiteNet4CSharp.PtrConnessione, VectTransaction[posTrans]);
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void AddSQLiteDataAdapterNOTransaction(String sql)
        {
            VectDataAdapter.Add(new SQLiteDataAdapter());
            // The adapter's command is bound to the connection with no transaction.
            VectDataAdapter[VectDataAdapter.Count - 1].SelectCommand = new SQLiteCommand(sql, this.PtrConnessioneSQLiteNet4CSharp.PtrConnessione);
        }
/////////////////////////////////////////////////////////////////////////
        public virtual void AddSQLiteDataAdapterConnect(String sql)
        {
            // Here the library builds the select command from sql and the connection; no
            // transaction is involved.
            VectDataAdapter.Add(new SQLiteDataAdapter(sql, this.PtrConnessioneSQLiteNet4CSharp.PtrConnessione));
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void DisposeQuery(Int32 pos, Boolean trans = true, Boolean cmd = true, Boolean dataRd = true, Boolean deletePos = true)
        {            
            // The same pos is used in all three lists. With deletePos each RemoveAt shifts later
            // entries down, so after removing position 0 the former position 1 becomes 0.
            if (trans)
            {
                VectTransaction[pos].Dispose();
                VectTransaction[pos] = null;
                if (deletePos)
                    VectTransaction.RemoveAt(pos);
            }
            if (cmd)
            {
                VectCommand[pos].Dispose();
                VectCommand[pos] = null;
                if (deletePos)
                    VectCommand.RemoveAt(pos);
            }
            if (dataRd)
            {
                VectSQLiteDataReader[pos].Dispose();
                VectSQLiteDataReader[pos] = null;
                if (deletePos)
                    VectSQLiteDataReader.RemoveAt(pos);
            }
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void DisposeDataAdapter(Int32 pos, Boolean deletePos = false)
        {
            // Pairs the adapter at pos with the transaction at the same pos and disposes both; by
            // default the slots stay in the lists as nulls, so other positions keep their indexes.
            VectTransaction[pos].Dispose();
            VectDataAdapter[pos].Dispose();
            VectTransaction[pos] = null;
            VectDataAdapter[pos] = null;
            if (deletePos)
            {
                VectTransaction.RemoveAt(pos);
                VectDataAdapter.RemoveAt(pos);
            }
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void DisposeDataAdapterNOTransaction(Int32 pos, Boolean deletePos = true)
        {
            // Only the adapter list is touched; unlike DisposeDataAdapterConnect, the default here
            // removes the slot.
            VectDataAdapter[pos].Dispose();
            VectDataAdapter[pos] = null;
            if (deletePos)
            {
                VectDataAdapter.RemoveAt(pos);
            }
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void DisposeDataAdapterConnect(Int32 pos, Boolean deletePos = false)
        {          
            // Default false keeps a null in the slot, so later adapter positions do not shift.
            VectDataAdapter[pos].Dispose();
            VectDataAdapter[pos] = null;
            if (deletePos)
            {
                VectDataAdapter.RemoveAt(pos);
            }
        }
        /////////////////////////////////////////////////////////////////////////
        public virtual void CopiaTabella(String nTabSource, String condi = null)
        {
            //sintassi 
            //insert into nTabDest select * from nTabSource where condizione
            string strSQL = "Insert Into " + NomeTabella + " Select * From " + nTabSource;
            // A null condi copies every row; an empty string still appends " Where ".
            if(condi != null)
                strSQL += " Where " + condi;
            EseguiSQL(strSQL);
        }
        /////////////////////////////////////////////////////////////////////////
        public String GetStringa(Int32 pos, Int32 conta)
        {
            // Null columns come back as an empty string instead of throwing.
            if(!VectSQLiteDataReader[pos].IsDBNull(conta))
                return this.VectSQLiteDataReader[pos].GetString(conta);
            else
                return "";
            }
        /////////////////////////////////////////////////////////////////////////
        public Int64 GetInt64(Int32 pos, Int32 conta)
        {
            // These getters do not check for NULL, unlike GetStringa and GetBoolean.
            return VectSQLiteDataReader[pos].GetInt64(conta);
        }
        /////////////////////////////////////////////////////////////////////////
        public Int32 GetInt32(Int32 pos, Int32 conta)
        {
            return VectSQLiteDataReader[pos].GetInt32(conta);
        }
        /////////////////////////////////////////////////////////////////////////
        public Int16 GetInt16(Int32 pos, Int32 conta)
        {
            return VectSQLiteDataReader[pos].GetInt16(conta);
        }
        /////////////////////////////////////////////////////////////////////////
        public Double GetDouble(Int32 pos, Int32 conta)
        {
            return VectSQLiteDataReader[pos].GetDouble(conta);
        }
        //////////////////////////////////////////////////////////////////////////
        public Boolean GetBool32(Int32 pos, Int32 conta)
        {
            // Only the value 1 maps to true; 0, 2 or -1 all give false.
            return VectSQLiteDataReader[pos].GetInt32(conta) == 1 ? true : false;
        }
        //////////////////////////////////////////////////////////////////////////
        public Boolean GetBoolean(Int32 pos, Int32 conta)
        {
            // A NULL column reads as false.
            if (!VectSQLiteDataReader[pos].IsDBNull(conta))
                return this.VectSQLiteDataReader[pos].GetBoolean(conta);
            else
                return false;                
        }
        //////////////////////////////////////////////////////////////////////////
        public Boolean GetBool16(Int32 pos, Int32 conta)
        {
            // As GetBool32 but read as a 16-bit value.
            return VectSQLiteDataReader[pos].GetInt16(conta) == 1 ? true : false;
        }
        //////////////////////////////////////////////////////////////////////////
        public String GetDateTimeString(Int32 pos, Int32 conta)
        {
            // Formats the date with the current culture's short date pattern, so the text depends
            // on the machine's settings.
            return VectSQLiteDataReader[pos].GetDateTime(conta).ToShortDateString();
        }
        ///////////////////////////////////////////////////////////////////////////
        public DateTime GetDateTime(Int32 pos, Int32 conta)
        {
            return VectSQLiteDataReader[pos].GetDateTime(conta);
        }
    }//fine dichiarazione classe
}
