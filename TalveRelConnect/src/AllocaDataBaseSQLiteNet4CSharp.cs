/*
 * Keeps an ordered list of ConnessioneSQLiteNet4CSharp objects and hands them out by position,
 * where a position is the order in which AddDataBase added each one. Open, Close, StartTransazione
 * and the getters forward to the entry at that index. CreaDataBase builds a folder chain and an
 * SQLite file without touching the list, and ElencoTabelleDataBase reads table names through a
 * chosen entry. After DisposeDati the list is null, so indexed calls throw and
 * GetPtrConnessioneSQLiteNetCSharp returns null.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.Data.SQLite;
using System.IO;

namespace TalveRel.Connect
{
    public class AllocaDataBaseSQLiteNet4CSharp
    {
        /// <summary>
        /// Its indexes are the p and pos arguments of every accessor below; entries are never
        /// removed one at a time, only all together in DisposeDati.
        /// </summary>
        private List<ConnessioneSQLiteNet4CSharp> vectConnessioni = null;
        public void DisposeDati()
        {
            for (Int32 conta = 0; conta < vectConnessioni.Count; conta++)
            {
                // Each connection runs its own DisposeDati before its slot is nulled; after the
                // loop the list is cleared and dropped.
                vectConnessioni[conta].DisposeDati();
                vectConnessioni[conta] = null;
            }
            vectConnessioni.Clear();
            vectConnessioni = null;
            GC.Collect();
        }
        //////////////////////////////////////////////////////////////////////////
        private void Init()
        {
            vectConnessioni = null;
        }
        //////////////////////////////////////////////////////////////////////////
        private void Alloca()
        {
            vectConnessioni = new List<ConnessioneSQLiteNet4CSharp>();
        }
        //////////////////////////////////////////////////////////////////////////
        public AllocaDataBaseSQLiteNet4CSharp()//costruttore
        {
            Init();
            Alloca();
        }
        //////////////////////////////////////////////////////////////////////////
        public void AddDataBase(string nomeDb)
        {
            // The whole path is upper-cased before the replacement, so "dati.fdb" becomes
            // "DATI.DB" and a lowercase ".fdb" is matched too.
            nomeDb = nomeDb.ToUpper().Replace(".FDB", ".DB");
            vectConnessioni.Add(new ConnessioneSQLiteNet4CSharp());
            // The new entry is the last one, so its position is Count - 1 right after the Add: the
            // first database added is 0, the second 1.
            vectConnessioni[vectConnessioni.Count - 1].SettaConnessione(nomeDb);
        }
        //////////////////////////////////////////////////////////////////////////
        public void Open(Int32 p)
        {
            vectConnessioni[p].Open();

        }
        //////////////////////////////////////////////////////////////////////////
        public void Close(Int32 p)
        {
            vectConnessioni[p].Close();
        }
        //////////////////////////////////////////////////////////////////////////
        public SQLiteTransaction StartTransazione(Int32 p)
        {
            return vectConnessioni[p].StartTransazione();
        }
        //////////////////////////////////////////////////////////////////////////
        public SQLiteConnection GetPtrConnessione(Int32 p)
        {
            return vectConnessioni[p].PtrConnessione;
        }
        //////////////////////////////////////////////////////////////////////////
        public ConnessioneSQLiteNet4CSharp GetPtrConnessioneSQLiteNetCSharp(Int32 p)
        {
            // Only this accessor checks for a null list; the others index it directly.
            if (vectConnessioni != null)
                return vectConnessioni[p];
            else
                return null;
        }
        /////////////////////////////////////////////////////////////////////////
        public void CreaDataBase(String pthPcWindows, String nDatabase = null)
        {
            // metodo che crea la struttura dati nella directory indicata di windows, in caso notrovi le dir le crea tutte
            //in nDatabase ci và il nome del db con estensione se diverso dalla scritta DatiCantieri.db
            if (Directory.Exists(pthPcWindows))
                pthPcWindows += "\\";
            else
            {
                //estrapolo le directory e le faccio creare se non esistono
                String[] sstr = pthPcWindows.Split('\\');
                // Rebuilds the path one segment at a time and creates each missing folder: for
                // C:\Dati\Cantieri it checks C:\Dati, then C:\Dati\Cantieri. The first segment is
                // only used as the starting point and is never created.
                String pthAppoggio = sstr[0];
                for (Int32 conta = 1; conta < sstr.Length; conta++)
                {
                    pthAppoggio += "\\" + sstr[conta];
                    if (!Directory.Exists(pthAppoggio))
                    {
                        Directory.CreateDirectory(pthAppoggio);
                    }
                }
                // The separator is added here so the file name in both branches follows a
                // backslash.
                if (!pthPcWindows.EndsWith("\\"))
                    pthPcWindows += "\\";
            }
            // Without nDatabase the file is named DatiCantieri.db in that folder.
            if (nDatabase == null)
                SQLiteConnection.CreateFile(pthPcWindows + "DatiCantieri.db");
            else
                SQLiteConnection.CreateFile(pthPcWindows + nDatabase);
        }
        //////////////////////////////////////////////////////////////////////////
        public void ElencoTabelleDataBase(Int32 pos, List<String> vect)
        {
            //carico in vect il nome della tabelle nel database corente
            string sql = "SELECT name FROM sqlite_master "
                + "WHERE type = \"table\"";
            //forzo la connessione           
            //primo accesso == anche se e' sotto transazione
            GetPtrConnessioneSQLiteNetCSharp(pos).VerifyOpen();
            // The reader runs inside a transaction on the same connection, and vect is cleared
            // first, so its earlier contents are lost even when no table is found.
            SQLiteTransaction trans = StartTransazione(pos);
            SQLiteCommand cmd = new SQLiteCommand(sql, GetPtrConnessione(pos), trans);
            SQLiteDataReader s = cmd.ExecuteReader();
            vect.Clear();
            while (s.Read())
            {
                vect.Add(s.GetString(0));
            }
            // Paired with the VerifyOpen above; it is called before the reader, command and
            // transaction are disposed.
            GetPtrConnessioneSQLiteNetCSharp(pos).VerifyClose();
            s.Dispose();
            cmd.Dispose();
            trans.Dispose();
            s = null;
            cmd = null;
            trans = null;
        }
    }
}
