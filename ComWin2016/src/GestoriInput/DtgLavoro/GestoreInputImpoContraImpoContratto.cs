using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ComWin2016.GestoreDialoghi.DtgLavoro;
using TsPvtDevExCSharp4.GestoreInput;

namespace ComWin2016.GestoriInput.DtgLavoro
{
   /// <summary>
   /// Classe necessaria alla gestione degli eventi associati agli elementi
   /// presenti all'interno della pagina di input denominata
   /// DtgImportiLavorotabellaImpoContraImpoContratto.
   /// </summary>
   internal class GestoreInputImpoContraImpoContratto : GestoreInputFisso
   {
      /// <summary>
      /// Column 1 and column 3 both show this value, and both are read-only, so it changes only
      /// when the other panel refreshes it and SetDati is called again.
      /// </summary>
      private double _iTotale;
      private double _iContratto;
      private GestorePaginaDlgPageDtgImportiLavoro _ptrGstPagina;

      /// <summary>
      /// Getter e Setter dell'importo totale.
      /// </summary>
      public double ImportoTotale { get => _iTotale; set => _iTotale = value; }
      /// <summary>
      /// Getter e Setter dell'importo contratto.
      /// </summary>
      public double ImportoContratto { get => _iContratto; set => _iContratto = value; }

      /// <summary>
      /// Viene memorizzato il puntatore alla classe di gestione della pagina di input.
      /// </summary>
      public GestorePaginaDlgPageDtgImportiLavoro PtrGestorePagina { get => _ptrGstPagina; set => _ptrGstPagina = value;}

      /// <summary>
      /// Costruttore della classe.
      /// </summary>
      /// <param name="ptrGrpBox">Puntatore alla group box della pagina di input.</param>
      /// <param name="ptrCanvas">Puntatore al canvas della pagina di input.</param>
      /// <param name="ptrVectBorder">Puntatore al vettore con gli elementi Border generati dalla classe.</param>
      public GestoreInputImpoContraImpoContratto(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder) : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
      {
         ///
         /// Allocazione degli elementi della pagina di input.
         /// 
         CreateEdit();
      }

      /// <summary>
      /// Metodo che crea e definisce gli elementi sulla pagina di input.
      /// </summary>
      public override void CreateEdit()
      {
         ///
         /// Inizializzazione variabili pubbliche della classe TsPvtDatiWpf.
         /// 
         NumeroRighePvt = 1;
         // Three one-row columns: total, contract and total again. Column 2 is the only editable
         // one.
         NumeroColonnePvt = 3;
         ///
         /// Allocazione delle righe e delle colonne.
         /// 
         AllocaRigheColonnePvt();
         ///
         /// Aggiungo colonne di editing della pagina di input.
         /// AddColPvt(Indice Colonna, tipo di Editor, 0d, 0d, larghezza Cella, numero di Cifre decimali Display).
         /// 
         AddColPvt(1, "Pvr", 0d, 0d, 20, 2);
         // Column indexes are 1-based here and throughout the MatricePvt and MatriceDati accesses
         // below.
         AddColPvt(2, "Pvr", 0d, 0d, 20, 2);
         AddColPvt(3, "Pvr", 0d, 0d, 20, 2);
         ///
         /// Genero gli elementi colonne.
         /// 
         GenerateOrder(true);
         ///
         /// Disattivo la prima e l'ultima colonna per l'editing.
         /// 
         MatricePvt[1][1].TextEditor.IsEnabled = false;
         // These two indexes must match the read-only total columns, otherwise the user could type
         // a total that GetDati never reads back.
         MatricePvt[1][3].TextEditor.IsEnabled = false;
      }

      /// <summary>
      /// Metodo virtuale necessario per inizializzare il buffer in base alle righe e alle colonne
      /// con cui è stato creato il GestoreInput.
      /// </summary>
      /// <param name="v">Variabile di tipo Object.</param>
      public override void SetDati(object v)
      {
         ///
         /// Colonna di partenza del buffer della pagina di input.
         /// 
         ColonnaAttiva = 1;
         ///
         /// Riga iniziale del buffer della pagina di input.
         /// 
         RigaIniziale = 1;
         ///
         /// Creo e alloco la struttura buffer con il tipo di editor corrispondente alle singole colonne.
         /// 
         if (BufferCol != null)
         {
            // The buffer is reused when SetDati runs again, so it has to be resized to the current
            // column count, not left at an earlier size.
            BufferCol.RedimBuffer(1, NumeroColonnePvt);
         }
         else
         {
            BufferCol = new TsPvtDevExCSharp4.Dati.PvtStructVirtual(1, NumeroColonnePvt);
         }
         ///
         /// Inizializzo i valori presenti all'interno della struttura buffer della pagina.
         /// 
         BufferCol.MatriceDati[1][1].Assign(ImportoTotale);
         // The total fills both outer cells, so a job with total 1000 and contract 800 shows 1000
         // | 800 | 1000.
         BufferCol.MatriceDati[1][3].Assign(ImportoTotale);
         // Only this cell is read back, in GetDati, from column 2.
         BufferCol.MatriceDati[1][2].Assign(ImportoContratto);
         ///
         /// Carico il buffer interno della pagina.
         /// 
         CaricaDati();
         ///
         /// Effettuo la visualizzazione degli elementi della pagina di input.
         /// 
         Display();
      }

      /// <summary>
      /// Metodo virtuale necessario per ottenere i dati input presenti all'interno del buffer.
      /// </summary>
      /// <param name="v">Variabile di tipo Object.</param>
      public override void GetDati(object v)
      {
         // The page must be read into the buffer before GetBufferPointerDate, or the value
         // returned is the one from the last load, not what the user typed.
         LeggiDati();

         ///
         /// Recupero i valori presenti all'interno del buffer.
         /// 
         ImportoContratto = (double)BufferCol.GetBufferPointerDate(1, 2);
      }

      /// <summary>
      /// Metodo virtuale che viene chiamato ogni qual volta viene premuto il tasto INVIO
      /// &Egrave; il metodo principale per gestire la logica degli input. Tramite i casi si gestisco i profili logici
      /// dell'input.
      /// </summary>
      /// <returns>Delle seguenti tipologia: Bool.</returns>
      public override bool TsAction()
      {
         ///
         /// Effettuo il recupero dei dati se presenti all'interno della struttura buffer della pagina di input.
         /// 
         GetDati(null);
         ///
         /// Recupero il valore del contratto.
         /// 
         ImportoContratto = (double)BufferCol.GetBufferPointerDate(1, 2);
         ///
         /// Carico il buffer interno della pagina.
         /// 
         CaricaDati();
         ///
         /// Effettuo la visualizzazione degli elementi della pagina di input.
         /// 
         Display();
         ///
         /// Effettuo il metodo di aggiornamento dei valori totali.
         /// 
         PtrGestorePagina.AggiornaValoriTotali();

         // Always true, since this panel rejects no input.
         return true;
      }
   }
}
