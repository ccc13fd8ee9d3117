using System;
using System.Windows.Controls;
using System.Windows;
using DevExpress.Xpf.Editors;

using TsPvtDevExCSharp4.GestoreInput;
/// <summary>
/// PVT --------------------------------
///     Pvd
///     Pvi
///     Pvr
///     PvS
///     Pvt
///     PvtUp
/// </summary>
namespace TsPvtDevExCSharp4.Pvt
{
   /// <summary>
   /// Real-number field with nCharMax total characters, including separators, and dec decimal
   /// places.
   /// </summary>
   public class PvrDevEx : PvtVirtualDevEx
   { /// <summary>
     /// PvrDevEx
     /// </summary>
     /// <param name="iv"></param>
     /// <param name="top"></param>
     /// <param name="left"></param>
     /// <param name="whidth"></param>
     /// <param name="nCharMax">massimo valore inseribile (compreso codice numerico e . e , )</param>
     /// <param name="dec">cifre decimali</param>
      public PvrDevEx(GestoreInputVirtual iv, int top, int left, int whidth, int nCharMax, int dec) : base(iv, top, left, whidth, nCharMax, dec, 0)
      { // reali
         Init();
         SettaDatiDefault();
      }

      private void Init()
      {
         TypePvt = "Pvr";
      }

      /// <summary>
      ///  PVR reali con x decimali - massimo valore inseribile (compreso codice numerico e . e , )  - dd decimali da visualizzare
      /// </summary>
      private void SettaDatiDefault()
      {
         int x;
         string Per;
         // visualizzazione puntiforme 3456,123
         x = NumeroMaxChrControllo - 1;    // virgola
         x -= NumeroCifreDecimali;
                                           // di 3 in 3
         x -= 4;
         // When x is zero or negative the loop adds nothing, leaving the minimal "#,##0." plus the
         // decimal zeros.
         Per = "#";
         for (int i = 0; i < x; i++)
         {
            Per += "#";
         }
         Per += ",##0.";
         for (int i = 0; i < NumeroCifreDecimali; i++)
         {
            Per += "0";
         }
         TextEditor.MaskType = MaskType.Numeric;
         TextEditor.Mask = Per;
         TextEditor.MaskUseAsDisplayFormat = true;
      }

      /// <summary>
      ///  ritorna come double il valore formattata del controllo
      /// </summary>
      /// <returns></returns>
      public override double GetTextDouble()
      {
         double Valore;
         if (!string.IsNullOrEmpty(TextEditor.Text))
         {
            Valore = Convert.ToDouble(TextEditor.Text);
         }
         else
         {
            Valore = 0;
         }
         return Valore;
      }
      /// <summary>
      /// Controllo se il valore in textbox risponde al controllo di range obbligatorio su v. Minimo e Massimo
      /// </summary>
      /// <returns></returns>
      public override bool CheckValue()
      {  /// caso 'C'
         if (EnabledChecking)
         {
            // controllo obbligatorio ?
            if (ValoreNumericoMinimo != 0 || ValoreNumericoMassimo != 0)
            {
               double valtmp = GetTextDouble();
               // Inclusive range; it is skipped when both limits are 0.
               if (!(valtmp >= ValoreNumericoMinimo && valtmp <= ValoreNumericoMassimo))
               {
                  MessageBox.Show("Dovete inserire un valore tra " + ValoreNumericoMinimo.ToString() + " e " + ValoreNumericoMassimo.ToString(), "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                  return false;
               }
            }
         }
         return true;
      }
   }


}
