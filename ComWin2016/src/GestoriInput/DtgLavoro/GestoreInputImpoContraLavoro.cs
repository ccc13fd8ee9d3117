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
   /// DtgImportiLavorotabellaImpoContraLavoro.
   /// </summary>
   internal class GestoreInputImpoContraLavoro : GestoreInputFisso
   {
      /// <summary>
      /// These three amounts add up to the total, which is recomputed in GetDati and never read
      /// from the page.
      /// </summary>
      private double _iLavoro;
      private double _iCorpo;
      private double _iEconomia;
      /// <summary>
      /// Column 4 is disabled, so this value only changes through GetDati or the property setter.
      /// </summary>
      private double iTotale;
      private GestorePaginaDlgPageDtgImportiLavoro _ptrGstPagina;

      /// <summary>
      /// Getter(Lettura) e Setter(Scrittura) del campo dell'importo lavoro.
      /// </summary>
      public double ImportoLavoro { get => _iLavoro;set => _iLavoro = value; }
      ///<summary>
      /// Getter(Lettura) e Setter(Scrittura) del campo dell'importo corpo.
      /// </summary>
      public double ImportoCorpo { get => _iCorpo;set => _iCorpo = value; }
      /// <summary>
      /// Getter(Lettura) e Setter(Scrittura) del campo dell'importo economia.
      /// </summary>
      public double ImportoEconomia { get => _iEconomia; set => _iEconomia = value; }
      /// <summary>
      /// Getter(Lettura) e Setter(Scrittura) del campo dell'importo totale.
      /// </summary>
      public double ImportoTotale { get => iTotale; set => iTotale = value; }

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
      public GestoreInputImpoContraLavoro(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder) : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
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
         // Four columns: works, lump-sum, time-and-materials and their total.
         NumeroColonnePvt = 4;
         ///
         /// Allocazione delle righe e delle colonne.
         /// 
         AllocaRigheColonnePvt();
         ///
         /// Aggiungo colonne di editing della pagina di input.
         /// AddColPvt(Indice Colonna, tipo di Editor, 0d, 0d, larghezza Cella, numero di Cifre decimali Display).
         /// 
         AddColPvt(1, "Pvr", 0d, 0d, 20, 2);
         AddColPvt(2, "Pvr", 0d, 0d, 20, 2);
         AddColPvt(3, "Pvr", 0d, 0d, 20, 2);
         // Column 4 must remain the last one, because CreateEdit disables it and TsAction writes
         // the total back into it.
         AddColPvt(4, "Pvr", 0d, 0d, 20, 2);
         ///
         /// Genero gli elementi colonne.
         /// 
         GenerateOrder(true);
         ///
         /// Disattivo l'ultima colonna per l'editing.
         /// 
         MatricePvt[1][4].TextEditor.IsEnabled = false;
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
            // The buffer is reused on a repeated SetDati, so it is resized to the current column
            // count.
            BufferCol.RedimBuffer(1, NumeroColonnePvt);
         }
         else
         {
            BufferCol = new TsPvtDevExCSharp4.Dati.PvtStructVirtual(1, NumeroColonnePvt);
         }
         ///
         /// Inizializzo i valori presenti all'interno della struttura buffer della pagina.
         /// 
         BufferCol.MatriceDati[1][1].Assign(ImportoLavoro);
         BufferCol.MatriceDati[1][2].Assign(ImportoCorpo);
         BufferCol.MatriceDati[1][3].Assign(ImportoEconomia);
         // The stored total is shown as given, even if it differs from the sum of the three
         // amounts, until the next Enter runs GetDati.
         BufferCol.MatriceDati[1][4].Assign(ImportoTotale);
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
         LeggiDati();

         ///
         /// Recupero i valori presenti all'interno del buffer.
         /// 
         ImportoLavoro = (double)BufferCol.GetBufferPointerDate(1, 1);
         ImportoCorpo = (double)BufferCol.GetBufferPointerDate(1, 2);
         ImportoEconomia = (double)BufferCol.GetBufferPointerDate(1, 3);
         // Example: 1000 + 250.5 + 49.5 gives 1300. The sum is not rounded to the two decimals
         // shown.
         ImportoTotale = ImportoLavoro + ImportoCorpo + ImportoEconomia;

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
         /// Aggiorno il totale all'interno del buffer.
         /// 
         BufferCol.MatriceDati[1][4].Assign(ImportoTotale);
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
