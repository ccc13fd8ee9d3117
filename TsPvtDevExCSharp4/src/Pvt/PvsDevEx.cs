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
   /// Yes/no field: an uppercase, single-character field that takes S or N.
   /// </summary>
   public class PvsDevEx : PvtUpDevEx
   {
      public PvsDevEx(GestoreInputVirtual iv, int top, int left, int whidth) : base(iv, top, left, whidth, 1)
      { // S / N
         Init();
         SettaDatiDefault();
      }
      private void Init()
      {
         TypePvt = "Pvs";
      }

      /// <summary>
      /// Limita l'input alle sole S/N
      /// </summary>
      private void SettaDatiDefault()
      {
         TextEditor.MaskType = MaskType.RegEx;
         // The character class accepts only S or N.
         TextEditor.Mask = @"[SN]";
         TextEditor.MaskUseAsDisplayFormat = true;
      }
      /// <summary>
      ///  ritorna come bool il valore inserito
      /// </summary>
      /// <returns></returns>

      public override bool GetTextBool()
      {
         bool Valore;
         // Empty text or "N" counts as false; any other text counts as true.
         if (string.IsNullOrEmpty(TextEditor.Text) || string.Compare(TextEditor.Text, "N") == 0)
         {
            Valore = false;
         }
         else
         {
            Valore = true;
         }
         return Valore;
      }
   }

   }
