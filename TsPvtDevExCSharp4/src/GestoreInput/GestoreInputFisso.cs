using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;

using TsPvtDevExCSharp4.Pvt;

/// <summary>
/// PVT --------------------------------
///     Pvd
///     Pvi
///     Pvr
///     PvS
///     Pvt
///     PvtUp
/// </summary>
namespace TsPvtDevExCSharp4.GestoreInput
{
   /// <summary>
   /// Manager for one fixed row of fields, where row 1 of MatricePvt copies the layout of the
   /// placeholder borders in VectCtrlFissi.
   /// </summary>
   public class GestoreInputFisso : GestoreInputVirtual
   {
      /// <summary>
      /// Costruttori
      /// </summary>
      public GestoreInputFisso(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
          : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
      {
      }
      #region - Metodi implementati x ereditarietà -
      public override void GenerateOrder(bool noAdattaPannello = true)
      {
         /// Generazione MatricePvt partendo da VectCtrlFissi
         int IC;
         int IR;
         int contaCtrl = 0;
         // righe
         IR = 1;
         // Index 0 is skipped in both rows and columns; field column IC takes its layout from
         // placeholder IC, so VectCtrlFissi needs at least as many entries as there are columns.
         while (IR < MatricePvt.Count)
         {       // colonne
            IC = 1;
            while (IC < MatricePvt[IR].Count)
            {
               contaCtrl++;
               Canvas.SetTop(MatricePvt[IR][IC], Canvas.GetTop(VectCtrlFissi[IC]));
               Canvas.SetLeft(MatricePvt[IR][IC], Canvas.GetLeft(VectCtrlFissi[IC]));
               MatricePvt[IR][IC].Width = VectCtrlFissi[IC].Width;
               if (MatricePvt[IR][IC].TextEditor != null)
               {
                  // The editor is 7 pixels narrower than the placeholder, which is wider than the
                  // 2-pixel margin used in Set.
                  MatricePvt[IR][IC].TextEditor.Width = VectCtrlFissi[IC].Width - 7;
               }
               else
               {
                  MatricePvt[IR][IC].TextEditorLookUpEdit.Width = VectCtrlFissi[IC].Width - 7;
               }
               MatricePvt[IR][IC].Height = VectCtrlFissi[IC].Height;
               MatricePvt[IR][IC].BorderThickness = new Thickness(VectCtrlFissi[IC].BorderThickness.Left, VectCtrlFissi[IC].BorderThickness.Top, VectCtrlFissi[IC].BorderThickness.Right, VectCtrlFissi[IC].BorderThickness.Bottom);
               MatricePvt[IR][IC].BorderBrush = VectCtrlFissi[IC].BorderBrush;
               MatricePvt[IR][IC].Background = VectCtrlFissi[IC].Background;

               // The placeholder is hidden but kept, so its size and position can still be read.
               VectCtrlFissi[IC].Visibility = Visibility.Hidden;
               IC++;
            }
            IR++;
         }
         // Aggiungo solo matrice (non ho + righe e colonne ) però lascio le label in base ai dati
         // aggiungo al pannello
         IR = 1;
         // Fields are added to the canvas only after every one has been laid out.
         while (IR < MatricePvt.Count)
         {       // colonne
            IC = 1;
            while (IC < MatricePvt[IR].Count)
            {
               PtrCanvas.Children.Add(MatricePvt[IR][IC]);
               IC++;
            }
            IR++;
         }
      }

      /// <summary>
      /// Esegue caricamento dati da dbrow
      /// </summary>
      public override void CaricaDati()
      {
         // Only one row is ever shown.
         base.CaricaDati();
         // solo 1 riga
         RigaFinale = 1;
      }

      /// <summary>
      /// lato ctrl prendo ctrl a sn e lo metto a d in similgriglia metodo sol per l'utente out x pgm
      /// </summary> 
      /// <param name="chiama"></param>
      /// <returns></returns>
      public override bool KeyFrecciaGiu(int chiama = 0)
      {
         // Refreshes ColonnaAttiva before it is used as an index.
         GetCellaAttiva();
         double LeftSv;
         int IC;
         bool trovato = false;
         // sui desiderati tolgo il focus
         if (MatricePvt[1][ColonnaAttiva].IsValoriCorretti())
         {
            // mantengo la posizione sullo schermo
            LeftSv = MatricePvt[1][ColonnaAttiva].Left();
            // cerco a d
            if (ColonnaAttiva + 1 <= NumeroColonnePvt)
            {
               IC = ColonnaAttiva + 1;
               while (IC <= NumeroColonnePvt)
               {
                  // Down moves to the next enabled field to the right that has exactly the same
                  // Left; if none is found, the search wraps to the start, including the current
                  // column.
                  if (MatricePvt[1][IC].Left() == LeftSv && MatricePvt[1][IC].GetEnable())
                  {              // trovato
                     // setto focus su vettore controllo attivo
                     MatricePvt[1][IC].SetFocus();
                     trovato = true;
                     break;
                  }
                  IC++;
               }
            }
            // If no other column matches, the wrap-around search can land back on the current
            // field.
            if (!trovato)
            {
               IC = 1;
               while (IC <= ColonnaAttiva)
               {
                  if (MatricePvt[1][IC].Left() == LeftSv && MatricePvt[1][IC].GetEnable())
                  {
                     MatricePvt[1][IC].SetFocus();
                     break;

                  }
                  IC++;
               }
            }
         }
         else
         {
            // Returns false only when validation fails, and focus stays where it is.
            return false;
         }
         return true;
      }
      /// <summary>
      /// lato ctrl prendo ctrl a d e lo metto a sn in similgriglia metodo sol per l'utente out x pgm
      /// </summary> 
      /// <param name="chiama"></param>
      /// <returns></returns>
      public override bool KeyFrecciaSu(int chiama = 0)
      {
         GetCellaAttiva();
         double LeftSv;
         int IC;
         bool trovato = false;
         // sui desiderati tolgo il focus
         if (MatricePvt[1][ColonnaAttiva].IsValoriCorretti())
         {
            // mantengo la posizione sullo schermo
            LeftSv = MatricePvt[1][ColonnaAttiva].Left();
            // cerco a s
            if (ColonnaAttiva == 1)
            {           // prima colonna emulo un fnekey
               KeyCtrlEnd();
            }
            else
            {
               IC = ColonnaAttiva - 1;
               while (IC >= 1)
               {
                  if (MatricePvt[1][IC].Left() == LeftSv && MatricePvt[1][IC].GetEnable())
                  {              // trovato
                     // setto focus su vettore controllo attivo
                     MatricePvt[1][IC].SetFocus();
                     trovato = true;
                     break;
                  }
                  IC--;
               }
               if (!trovato)
               {
                  // The wrap-around search starts at NumeroColonnePvt-1 and stops before column 1,
                  // so neither the last nor the first column is checked here.
                  IC = NumeroColonnePvt - 1;
                  while (IC > 1)
                  {
                     if (MatricePvt[1][IC].Left() == LeftSv && MatricePvt[1][IC].GetEnable())
                     {
                        MatricePvt[1][IC].SetFocus();
                        break;
                     }
                     IC--;
                  }
               }
            }
         }
         else
         {
            return false;
         }
         return true;
      }
      /// <summary>
      /// emulazione tasto ctrl end tab ultimo
      /// </summary>
      /// <returns></returns>
      public override bool KeyCtrlEnd()
      {
         RigaIniziale = 1;
         SetRigaFinale();
         RigaAttiva = RigaFinale;
         ColonnaAttiva = NumeroColonnePvt;
         Display();
         // If the last field is disabled, the search moves on with KeyCtrlFrecciaDx from the last
         // column, which wraps to column 1.
         if (MatricePvt[1][ColonnaAttiva].GetEnable())
         {
            MatricePvt[1][ColonnaAttiva].SetFocus();
         }
         else
         {
            KeyCtrlFrecciaSx();
         }
         return true;
      }
      /// <summary>
      /// emulazione tasto ctrl home tab primo
      /// </summary>
      /// <returns></returns>
      public override bool KeyCtrlHome()
      {
         RigaIniziale = 1;
         SetRigaFinale();
         RigaAttiva = 1;
         ColonnaAttiva = 1;
         Display();
         // If the first field is disabled, the search moves right to the next enabled field.
         if (MatricePvt[1][ColonnaAttiva].GetEnable())
         {
            MatricePvt[1][ColonnaAttiva].SetFocus();
         }
         else
         {
            KeyCtrlFrecciaDx();
         }
         return true;
      }
      /// <summary>
      /// emula ctrl freccia d
      /// </summary>
      /// <returns></returns>
      public override bool KeyCtrlFrecciaDx()
      {
         if (MatricePvt[1][ColonnaAttiva].IsValoriCorretti())
         {
            // The column count is taken from BufferCol.MatriceDati[1]; index 0 is not a field.
            if (ColonnaAttiva + 1 < BufferCol.MatriceDati[1].Count)
            {
               if (MatricePvt[1][ColonnaAttiva + 1].GetEnable())
               {
                  MatricePvt[1][ColonnaAttiva + 1].SetFocus();
                  ColonnaAttiva++;
               }
               else
               {
                  ColonnaAttiva++;
                  // Recursion skips disabled fields; it stops after the wrap if every field is disabled.
                  KeyCtrlFrecciaDx();
               }
            }
            else
            {
               // After the last column, navigation wraps to column 1.
               if (MatricePvt[1][1].GetEnable())
               {
                  MatricePvt[1][1].SetFocus();
                  ColonnaAttiva = 1;
               }
               else
               {
                  ColonnaAttiva = 1;
                  bool abilitato = false;
                  for (int IC = 2; IC < BufferCol.MatriceDati[1].Count; IC++)
                  {
                     if (MatricePvt[1][IC].GetEnable())
                     {
                        abilitato = true;
                     }
                  }
                  if (abilitato)
                  {
                     KeyCtrlFrecciaDx();
                  }
               }
            }
         }
         else
         {
            return false;
         }
         return true;
      }
      #endregion

   }
}
