using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Windows;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.Utility;
using ElreDex.Date;
using ElreDex.ProgressDialog;
using TalveRel.Connect;

namespace ComWin2016.GestoreDialoghi.Utility
{
   /// <summary>
   /// Classe per la gestione del relativo dialogo DlgWinEditTabelleLavoro.
   /// </summary>
   internal class GestioneDialogoEditTabelleLavoro
   {
      /// <summary>
      /// The dialog and the job are bound in the constructor, and every public method depends on
      /// both.
      /// </summary>
      private DlgWinEditTabelleLavoro _ptrDlgWinEditTabelleLavoro;
      private Lavoro _ptrLavoro;

      /// <summary>
      /// One entry per database table. Codice holds the table name, and a grid row index passes
      /// straight into this list.
      /// </summary>
      private List<RigoImportiTotaliSomme> _vectElencoTabelle;
      private DataTable _dTableRecord;

      /// <summary>
      /// The last table loaded. SalvaModifiche rewrites this table, so it must match the contents
      /// of _dTableRecord.
      /// </summary>
      private string _nomeTabella;

      /// <summary>
      /// Costruttore della classe.
      /// </summary>
      /// <param name="ptr">Puntatore al dialogo della classe.</param>
      public GestioneDialogoEditTabelleLavoro(DlgWinEditTabelleLavoro ptr)
      {
         ///
         /// Metodo necessario per l'inizializzazione degli elementi del dialogo.
         /// 
         Init();
         ///
         /// Metodo per l'allocazione delle variabili in memoria.
         /// 
         Alloca();
         ///
         /// Aggancio del puntatore esterno al puntatore locale.
         /// 
         _ptrDlgWinEditTabelleLavoro = ptr;
         ///
         /// Aggancio il puntatore del lavoro selezionato dall'elenco dei lavori aperti.
         /// 
         _ptrLavoro = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato];
      }
      /// <summary>
      /// Metodo per l'inizializzazione delle varibili interne.
      /// </summary>
      private void Init()
      {
         _ptrDlgWinEditTabelleLavoro = null;
         _ptrLavoro = null;
         _vectElencoTabelle = null;
         _dTableRecord = null;
         _nomeTabella = "";
      }
      /// <summary>
      /// Metodo per l'allocazione delle variabili in memoria.
      /// </summary>
      private void Alloca()
      {
         _vectElencoTabelle = new List<RigoImportiTotaliSomme>();
         _dTableRecord = new DataTable();
      }

      /// <summary>
      /// Racchiude un nome di tabella o di colonna tra virgolette per l'uso nelle istruzioni SQL.
      /// </summary>
      /// <param name="nome">Nome della tabella o della colonna.</param>
      /// <returns>Delle seguenti tipologie: String.</returns>
      private static string Identificatore(string nome)
      {
         // Doubling embedded quotes keeps a name with a quote character a single SQL identifier,
         // so a"b becomes "a""b".
         return "\"" + nome.Replace("\"", "\"\"") + "\"";
      }

      /// <summary>
      /// Metodo necessario per il caricamento e la visualizzazione dell'elenco di tabelle del lavoro selezionato.
      /// </summary>
      public void CaricaTabelleLavoro()
      {
         ///
         /// Caricamento del nome del lavoro selezionato.
         /// 
         _ptrDlgWinEditTabelleLavoro.docPanelLavoro.Caption = _ptrLavoro.NomeLavoro;
         ///
         /// Dichiarazione e allocazione del vettore di nomi delle tabelle.
         /// 
         List<string> vectNomi = new List<string>();
         ///
         /// Effettuo l'operazione di recupero dei nomi delle tabelle dalla tabella delle configurazioni del costo lavoro.
         /// 
         _ptrLavoro.PtrAllocaDB.ElencoTabelleDataBase(0, vectNomi);
         ///
         /// Elimino gli elementi presenti nella lista.
         /// 
         _vectElencoTabelle.Clear();
         ///
         /// Carico gli elementi presenti nella lista.
         /// 
         foreach (string nom in vectNomi)
         {
            ///
            /// Aggiungo all'interno della struttura per la visualizzazione.
            /// 
            _vectElencoTabelle.Add(new RigoImportiTotaliSomme());
            // The table name stays untrimmed here, but it is trimmed wherever it is used.
            _vectElencoTabelle[_vectElencoTabelle.Count - 1].Codice = nom;
            _vectElencoTabelle[_vectElencoTabelle.Count - 1].Descrizione = _ptrLavoro.DescrizioneTabella(nom.Trim());
         }
         ///
         /// Effettuo la visualizazione degli elementi della lista.
         /// 
         _ptrDlgWinEditTabelleLavoro.grdCtrlElencoTabelle.ItemsSource = _vectElencoTabelle;
      }
      /// <summary>
      /// Metodo di recupero e di update della griglia del contenuto del record della tabella selezionata.
      /// </summary>
      /// <param name="riga">Variabile intera del rigo selezionato dalla griglia.</param>
      public void RigoTabellaSelezionata(int riga)
      {
         ///
         /// Metodo per disporre le tabelle presenti in memoria.
         /// 
         DisposeDati();
         ///
         /// Copio all'interno della variabile stringa il nome della tabella selezionata.
         /// 
         _nomeTabella = _vectElencoTabelle[riga].Codice.Trim();
         ///
         /// Effettuo il recupero dalla connessione del database dei record della tabella selezionata.
         /// 
         string sql = "Select * From " + Identificatore(_nomeTabella);
         ///
         /// Allocazione della datatable.
         /// 
         _dTableRecord = new DataTable();
         // With the invariant culture, values loaded from the table do not depend on the user's
         // regional settings.
         _dTableRecord.Locale = CultureInfo.InvariantCulture;
         TsSQLSQLiteNet4CSharp dati = new TsSQLSQLiteNet4CSharp();
         dati.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
         dati.AddSQLiteDataAdapterNOTransaction(sql);
         // The adapter and its data are released right after filling, so the DataTable stays as a
         // disconnected copy. Edits reach the database only through SalvaModifiche.
         dati.VectDataAdapter[0].Fill(_dTableRecord);
         dati.DisposeDataAdapterNOTransaction(0, true);
         dati.DisposeDati();
         ///
         /// Effettuo la visualizzazione degli elementi della griglia dei record della tabella selezionata.
         /// 
         _ptrDlgWinEditTabelleLavoro.grdCtrlRecordTable.Columns.Clear();
         _ptrDlgWinEditTabelleLavoro.grdCtrlRecordTable.ItemsSource = _dTableRecord;
         _ptrDlgWinEditTabelleLavoro.grdCtrlRecordTable.RefreshData();
         ///
         /// Effettuo l'update della didascalia del dialogo.
         /// 
         _ptrDlgWinEditTabelleLavoro.docPanelLavoro.Caption = 
            _ptrLavoro.NomeLavoro + " - [ " + _vectElencoTabelle[riga].Codice.Trim() + " ]";
      }
      /// <summary>
      /// Metodo per il dispodisposiezione delle tabelle recuperate dalla griglia.
      /// </summary>
      public void DisposeDati()
      {
         if (_dTableRecord != null)
         {
            // After this, _dTableRecord is null until RigoTabellaSelezionata allocates a new one.
            _dTableRecord.Clear();
            _dTableRecord.Dispose();
            _dTableRecord = null;
         }
      }
      /// <summary>
      /// Elimino il record dalla tabella corrispondente.
      /// </summary>
      /// <param name="rowsSelected">Elenco dei record selezionati.</param>
      public void EliminaRecordTabella(DevExpress.Xpf.Core.ObservableCollectionCore<object> rowsSelected)
      {
         MessageBoxResult result = DevExpress.Xpf.Core.DXMessageBox.Show("Desiderate continuare con la cancellazione del/i record/s selezionato/i ?", "Conferma", MessageBoxButton.YesNo,
                        MessageBoxImage.Question);
         ///
         /// Controllo che l'utente voglia effettivamente proseguire nell'eliminazione dei record dalla tabella corrispondete.
         /// 
         if (result == MessageBoxResult.Yes)
         {
            ///
            /// Effettuo il ciclo di eliminazione dei record presenti all'interno dal dalla tabella di riferimento.
            /// 
            while (rowsSelected.Count != 0 && rowsSelected[0] != null)
            {
               // Each removal shrinks the selection, so the loop always takes item 0. Rows are
               // removed only in memory and reach the database when SalvaModifiche rewrites the
               // table.
               _dTableRecord.Rows.Remove((rowsSelected[0] as DataRowView).Row);
            }
            ///
            /// Effettuo il refresh dei dati all'interno della griglia.
            /// 
            _ptrDlgWinEditTabelleLavoro.grdCtrlRecordTable.RefreshData();
         }
      }

      /// <summary>
      /// Metodo necessario al salvataggio dei record all'interno della tavola la quale entità è selezionata
      /// all'interno del listbox corrispondente.
      /// </summary>
      public void SalvaModifiche()
      {
         ///
         /// Allocazione e dichiarazione della stringa di update del database.
         /// 
         int conta = -1;

         // The column list follows the DataTable's column order, and the parameter names
         // @Campo0..n below follow that same order.
         string sqlInsert = "Insert Into " + Identificatore(_nomeTabella) + " (";
         foreach (DataColumn col in _dTableRecord.Columns)
         {
            conta++;
            sqlInsert += Identificatore(col.ColumnName);
            if (conta < _dTableRecord.Columns.Count - 1)
            {
               sqlInsert += ",";
            }
         }
         sqlInsert += ") Values (";
         // Each parameter index is the column's position, for example three columns produce
         // @Campo0,@Campo1,@Campo2.
         conta = 0;
         while (conta < _dTableRecord.Columns.Count)
         {
            sqlInsert = sqlInsert + "@Campo" + conta.ToString();
            if (conta < _dTableRecord.Columns.Count - 1)
            {
               sqlInsert += ",";
            }
            conta++;
         }
         sqlInsert += ")";


         ///
         /// Inizializzo i parametri della connessione al database.
         /// 
         TsSQLSQLiteNet4CSharp _fileSQLite = null;
         ///
         /// Metodo per la gestione dell'update dei record presenti all'interno delle tabelle.
         /// 
         conta = -1;
         int record = 0;
         // Saving replaces the table's contents: every record is deleted, then every row left in
         // the grid is inserted again.
         ProgressDialog.Execute(null, "Memorizzazione delle modifiche effettuate", bw =>
         {
            ///
            /// Inizializzo la gestione della connessione al database.
            /// 
            _fileSQLite = new TsSQLSQLiteNet4CSharp();
            _fileSQLite.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

            ///
            /// Setto il nome della tabella
            /// 
            _fileSQLite.NomeTabella = _nomeTabella;
            SQLiteTransaction tr = null;

            try
            {
               ///
               /// Gestione delle impostazioni del lavoro.
               /// 
               _ptrLavoro.VerifyOpen(0);
               tr = _ptrLavoro.PtrAllocaDB.StartTransazione(0);
               ///
               /// Eseguo la cancellazione di tutti i record della tabella interessata.
               /// 
               SQLiteCommand sqDel = new SQLiteCommand("Delete from " + _nomeTabella, _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).PtrConnessione);
               sqDel.ExecuteNonQuery();
               sqDel.Dispose();

               foreach (DataRow row in _dTableRecord.Rows)
               {
                  ///
                  /// Aggiorno la progress bar delle operazioni per il salvataggio delle modifiche.
                  /// 
                  record++;
                  // The counter is 1-based, so the report for the first row reads "Record 1 di N".
                  ProgressDialog.Report(bw, "Record " + record + " di " + _dTableRecord.Rows.Count);

                  ///
                  /// Variabile di appoggio per la gestione delle date.
                  /// 
                  TsCsDate tsDate = new TsCsDate();
                  ///
                  /// Alloco il comando.
                  /// 
                  SQLiteCommand sq = new SQLiteCommand(sqlInsert, _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).PtrConnessione);
                  conta = 0;
                  while (conta < row.Table.Columns.Count)
                  {
                     ///
                     /// Controllo se all'interno del campo è presente un campo data.
                     /// 
                     if (row[conta].GetType() == typeof(DateTime))
                     {
                        tsDate.Set(Convert.ToDateTime(row[conta]));
                        // Dates are written as the text produced by TsCsDate, not as a DateTime
                        // parameter.
                        sq.Parameters.AddWithValue("Campo" + conta.ToString(), tsDate.ToStringaAmericanaTrattino);
                     }
                     else
                     {
                        sq.Parameters.AddWithValue("Campo" + conta.ToString(), row[conta]);
                     }
                     conta++;
                  }
                  // Rows are inserted one command at a time inside the transaction opened above.
                  sq.ExecuteNonQuery();
                  sq.Dispose();
                  sq = null;
               }

               tr.Commit();
               ///
               /// Lettura file chiusura.
               /// 
               _ptrLavoro.VerifyClose(0);
            }
            catch (Exception ee)
            {
               if (tr != null && tr.Connection != null) tr.Rollback();
               // An error is reported and then the loop stops, but the completion message below is
               // still shown.
               DevExpress.Xpf.Core.DXMessageBox.Show(ee.Message, "Errore", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            ///
            /// Dispose della connessione al database.
            /// 
            _fileSQLite.DisposeDati();
            _fileSQLite = null;
         }, ProgressDialogSettings.WithSubLabel);

         // This message is shown whether or not the save inside the progress dialog succeeded.
         DevExpress.Xpf.Core.DXMessageBox.Show("Aggiornamento Terminato !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
      }
   }
}
