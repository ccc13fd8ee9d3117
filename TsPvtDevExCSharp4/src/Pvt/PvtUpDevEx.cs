/*
 * An upper-case text field. It passes height 0 so the base default of 30 applies. Init then
 * relabels the type and forces upper casing on the TextEdit.
 */
using System.Windows.Controls;
using System.Windows;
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
   public class PvtUpDevEx : PvtDevEx
   {
      public PvtUpDevEx(GestoreInputVirtual iv, int top, int left, int whidth, int nCharMax) : base(iv, top, left, whidth, nCharMax, 0)
      {
         Init();
      }

      private void Init()
      {
         TypePvt = "PvtUp";
         // PvsDevEx derives from this class, so its S/N input is upper-cased too.
         TextEditor.CharacterCasing = CharacterCasing.Upper;
      }
   }
}
