/*
 * Describes one Access table over a shared ConnessioneAccessCSharp: its name, a creation statement
 * built up through NewField, and default and current query strings. Open looks the table up in the
 * schema and runs the creation statement if the table is absent, while EliminaTabella drops it.
 * EseguiSQL runs each statement in its own transaction, opening the connection before and closing
 * it after. The record read and write methods are virtual and do nothing here.
 * PtrConnessioneAccessCSharp must be set, with its connection configured, before any database
 * call.
 */
using System;
using System.Linq;

namespace BrareVik.Access
{
    public class TsSQLAccessCSharp
    {
        public System.Data.OleDb.OleDbDataReader odbDataReader;

        private String nomeTabella;
        private String stringaQueryDefault;
        private String stringaQueryAttuale;
        private String stringaCreazioneTabella;
        private ConnessioneAccessCSharp ptrConnessioneAccessCSharp;

        public string NomeTabella
        {
            get => nomeTabella;
            set => nomeTabella = value;
        }
        public string StringaQueryDefault
        {
            get => stringaQueryDefault;
            set => stringaQueryDefault = value;
        }
        public string StringaQueryAttuale
        {
            get => stringaQueryAttuale;
            set => stringaQueryAttuale = value;
        }
        public string StringaCreazioneTabella
        {
            get => stringaCreazioneTabella;
            set => stringaCreazioneTabella = value;
        }
        public ConnessioneAccessCSharp PtrConnessioneAccessCSharp
        {
            get => ptrConnessioneAccessCSharp;
            set => ptrConnessioneAccessCSharp = value;
        }

        public TsSQLAccessCSharp()
        {
            Init();
        }

        private void Init()
        {
            nomeTabella = "";
            stringaQueryDefault = "";
            stringaQueryAttuale = "";
            stringaCreazioneTabella = "";
            odbDataReader = null;
        }
        /// <summary>
        /// Asks the schema for tables of type "TABLE" and compares column 2 (TABLE_NAME) with
        /// GetNomeTabella, case-sensitively. The connection is closed again before returning.
        /// </summary>
        private bool VerificaEsistenzaTabella()
        {
            bool ret=false;
            PtrConnessioneAccessCSharp.ConnessioneOldDb.Close();
            PtrConnessioneAccessCSharp.ConnessioneOldDb.Open();
            System.Data.DataTable datatable = PtrConnessioneAccessCSharp.ConnessioneOldDb.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables,
                      new object[] { null, null, null, "TABLE" });
            for (int i = 0; i <= datatable.Rows.Count - 1; i++)
            {
                if ((string.Compare(datatable.Rows[i].ItemArray[3].ToString(), "TABLE") == 0) &&
                    (string.Compare(datatable.Rows[i].ItemArray[2].ToString(), GetNomeTabella()) == 0))
                {
                    ret = true;
                    break;
                }
            }
            PtrConnessioneAccessCSharp.ConnessioneOldDb.Close();

            return ret;

        }
        private void CreaTabella()
        {
            EseguiSQL(stringaCreazioneTabella);
        }

        virtual public void LeggiRecord(object ptrStruct)
        {

        }
        virtual public bool ScriviRecordAppend(object ptrStruct)
        {

            return false;
        }
        virtual public bool ScriviRecordUpDate(object ptrStruct, string condizione)
        {
            return false;
        }
        /// <summary>
        /// Uses a new instance that shares this connection. A null or empty condizione deletes
        /// every row. The condition is appended verbatim, so its values must already be quoted, for
        /// example with VerificaStringa.
        /// </summary>
        virtual public void Delete(string condizione)
        {
            TsSQLAccessCSharp ptrTable = new TsSQLAccessCSharp();

            ptrTable.PtrConnessioneAccessCSharp = ptrConnessioneAccessCSharp;

            String qry = "Delete from " + nomeTabella;
            if (!string.IsNullOrEmpty(condizione))
            {
                qry = qry + " Where ";
                qry = qry + condizione;
            }
            ptrTable.EseguiSQL(qry);
        }

        virtual public void SetNomeTabella(string s)
        {
            nomeTabella = s;
        }
        virtual public string GetNomeTabella()
        {
            return nomeTabella;
        }
        /// <summary>
        /// Fragments are joined with no separator, so each one must carry its own commas and
        /// parentheses.
        /// </summary>
        virtual public void NewField(String s)
        {
            stringaCreazioneTabella += s;
        }

        virtual public System.Data.OleDb.OleDbDataReader GetPtrOleDbDataReader()
        {
            return odbDataReader;
        }
        /// <summary>
        /// Doubles single quotes so the value can sit inside a SQL string literal: it's becomes
        /// it''s.
        /// </summary>
        virtual public String VerificaStringa(String s)
        {
            return s.Replace("'","''");
        }
        /// <summary>
        /// ToString follows the current culture, so under a comma-decimal culture 3.5 prints as 3,5
        /// and is turned into 3.5 for SQL.
        /// </summary>
        virtual public String FloatToStringa(Double v)
        {
            return v.ToString().Replace(",", ".");
        }
        virtual public void Close()
        {
            PtrConnessioneAccessCSharp.ConnessioneOldDb.Close();
        }
        virtual public bool EseguiSQL(String qry)
        {
            bool ret=false;

            bool chiudiConnessione=false;

            // Because the connection is closed first, the check below always finds it closed,
            // opens it, and marks it to be closed in finally.
            Close();
            if (PtrConnessioneAccessCSharp.ConnessioneOldDb.State != System.Data.ConnectionState.Open) {
                PtrConnessioneAccessCSharp.ConnessioneOldDb.Open();
                chiudiConnessione = true;
            }


            System.Data.OleDb.OleDbTransaction transaction=null;
            transaction = PtrConnessioneAccessCSharp.StartTransazione();

            // The command is bound to the transaction, since OleDb rejects commands on a
            // connection with a pending transaction that are not enlisted in it.
            System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand(qry, PtrConnessioneAccessCSharp.ConnessioneOldDb,transaction);

            try
            {
                // True only if at least one row was affected, so statements that report no
                // affected rows return false even when they succeed.
                if (cmd.ExecuteNonQuery() != 0) ret = true;

                // If ExecuteNonQuery throws, Commit is skipped, the finally block disposes the
                // uncommitted transaction, and the exception reaches the caller.
                transaction.Commit();
            }
            finally
            {
                if (chiudiConnessione) {
                    PtrConnessioneAccessCSharp.ConnessioneOldDb.Close();
                }

                cmd.Dispose();
                transaction.Dispose();
                transaction = null;
            }

            return ret;
        }
        virtual public void QueryDefault()
        {
            SetQuery(stringaQueryDefault);
        }
        virtual public void SetQuery(String s)
        {
            stringaQueryAttuale = s;
        }
        /// <summary>
        /// Must follow SetNomeTabella and the NewField calls, because the creation string is run
        /// only when the table is missing.
        /// </summary>
        virtual public void Open()
        {
            if (!VerificaEsistenzaTabella()) CreaTabella();
        }

        /// <summary>
        /// EseguiSQL closes and reopens the connection itself, and the connection is closed again
        /// afterwards. The current query is then reset to the default.
        /// </summary>
        public void EliminaTabella()
        {
            if (VerificaEsistenzaTabella())
            {
                PtrConnessioneAccessCSharp.ConnessioneOldDb.Close();
                PtrConnessioneAccessCSharp.ConnessioneOldDb.Open();
                String s = "DROP TABLE " + NomeTabella + ";";
                EseguiSQL(s);
                PtrConnessioneAccessCSharp.ConnessioneOldDb.Close();
                QueryDefault();
            }
        }

    }
}
