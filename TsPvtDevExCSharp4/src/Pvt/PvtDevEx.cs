/*
 * A plain text field. It passes zero decimals and the caller's height to the base. An hCtrl of 0
 * keeps the base default height of 30. Init then labels the type "Pvt".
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
   public class PvtDevEx : PvtVirtualDevEx
   {
      public PvtDevEx(GestoreInputVirtual iv, int top, int left, int whidth, int nCharMax, int hCtrl) : base(iv, top, left, whidth, nCharMax, 0, hCtrl)
      {
         Init();
      }

      private void Init()
      {
         TypePvt = "Pvt";
      }
   }
}
