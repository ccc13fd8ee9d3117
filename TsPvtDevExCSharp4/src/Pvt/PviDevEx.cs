using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;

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
   /// Integer field; the width in characters is nCharMax, with no decimals.
   /// </summary>
   public class PviDevEx : PvtVirtualDevEx
   {
      public PviDevEx(GestoreInputVirtual iv, int top, int left, int whidth, int nCharMax) : base(iv, top, left, whidth, nCharMax, 0, 0)
      { // interi positivi
         Init();
         SettaDatiDefault();
      }

      private void Init()
      {
         TypePvt = "Pvi";
      }

      /// <summary>
      ///  PVI interi senza decimali
      /// </summary>
      private void SettaDatiDefault()
      {
         string Per = @"-";
         // Builds "-" followed by one optional digit per allowed character, e.g. nCharMax 3 gives
         // "-?[0-9]?[0-9]?[0-9]".
         for (int i = 0; i < NumeroMaxChrControllo; i++)
         {
            Per += @"?[0-9]";
         }
         TextEditor.MaskType = MaskType.RegEx;
         TextEditor.Mask = Per;
         TextEditor.MaskUseAsDisplayFormat = true;
      }
      /// <summary>
      ///  ritorna come int il valore inserito
      /// </summary>
      /// <returns></returns>
      public override int GetTextInt()
      {
         Int32 Valore;
         if (!string.IsNullOrEmpty(TextEditor.Text))
         {
            // Throws FormatException if the text is not a plain integer; empty text returns 0.
            Valore = Convert.ToInt32(TextEditor.Text);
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
               // The range check is active only when min or max is non-zero; with both at 0, any
               // value passes.
               Int32 valtmp = GetTextInt();
               // The bounds are inclusive, and the double limits are converted to Int32 before
               // comparing.
               if (valtmp < Convert.ToInt32(ValoreNumericoMinimo) || valtmp > Convert.ToInt32(ValoreNumericoMassimo))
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
