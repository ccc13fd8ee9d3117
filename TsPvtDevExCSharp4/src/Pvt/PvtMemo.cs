/*
 * A multi-line text field built on PvtDevEx. It turns on wrapping, an automatic vertical scroll
 * bar and top-aligned content. It relabels the type "PvtMemo".
 */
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
   class PvtMemo : PvtDevEx
   {
      /// <summary>
      /// The base Alloca sets the editor height to hCtrl minus 8 when hCtrl is not 30. For example,
      /// 100 gives an editor 92 high.
      /// </summary>
      public PvtMemo(GestoreInputVirtual iv, int top, int left, int whidth, int nCharMax, int hCtrl) : base(iv, top, left, whidth, nCharMax, hCtrl)
      {
         Init();
      }

      private void Init()
      {
         TypePvt = "PvtMemo";
         TextEditor.TextWrapping = TextWrapping.Wrap;
         TextEditor.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
         TextEditor.VerticalContentAlignment = VerticalAlignment.Top;
      }
   }
}
