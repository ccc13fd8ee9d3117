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
   /// Empty type with no members; nothing in the program refers to it.
   /// </summary>
   public class PvtVirtual
   {
      public PvtVirtual()
         : base()
      {
      }
   }


}
