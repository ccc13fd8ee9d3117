using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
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
   /// PVT LookupEditDevEx
   /// </summary>
   class PvtLookUpEditDevEx : PvtVirtualDevEx
   {
      /// <summary>
      /// Text field backed by a LookUpEdit instead of a TextEdit, with text forced to uppercase.
      /// </summary>
      public PvtLookUpEditDevEx(GestoreInputVirtual iv, int top, int left, int whidth, int nCharMax) : base(iv, top, left, whidth, nCharMax, 0, 0)
      {
         Init();
      }

      private void Init()
      {
         TypePvt = "Pvt";
         TextEditorLookUpEdit.CharacterCasing = CharacterCasing.Upper;
      }

      void PvtLookUpEditDevEx_Spin(object sender, SpinEventArgs e)
      {
         // Spin events on masked editors are turned into up/down row navigation instead of
         // changing the value.
         if (e.Source is LookUpEdit && ((LookUpEdit)(e.Source)).MaskType != MaskType.None)
         {
            e.Handled = true;
            if (e.IsSpinUp)
            {
               PtrGestoreInput.SelezMv(Key.Up);
            }
            else
            {
               PtrGestoreInput.SelezMv(Key.Down);
            }
         }
      }
      /// <summary>
      /// Allocazione controllo LookUpEditDevEx
      /// </summary>
      public override void Alloca()
      {  // cosi di base è messo a 30 !!!!
         // Replaces the base TextEdit allocation, so TextEditor stays null and the base methods
         // must check which editor exists.
         Height = altezzaControllo;
         Width = larghezzaControllo;
         TextEditorLookUpEdit = new LookUpEdit();
         // Fixed editor height of 23, which fits the default border height of 30.
         TextEditorLookUpEdit.Height = 23;
         Child = TextEditorLookUpEdit;
         BorderThickness = new Thickness(1, 1, 1, 1);
         BorderBrush = Brushes.Silver;
         TextEditorLookUpEdit.PreviewKeyDown += new KeyEventHandler(TextEditor_PreviewKeyDown);
         TextEditorLookUpEdit.Spin += new SpinEventHandler(PvtLookUpEditDevEx_Spin);

         TextEditorLookUpEdit.GotFocus += new RoutedEventHandler(TextEditor_GotFocus);
         TextEditorLookUpEdit.LostFocus += new RoutedEventHandler(TextEditor_LostFocus);
      }
      /// <summary>
      /// Serve per le ctrl db su PreviewKeyDown del ctrl padre
      /// </summary>
      /// <returns></returns>
      public override bool IsFocusedTextEditor()
      {
         return TextEditorLookUpEdit.IsKeyboardFocusWithin;
      }
      /// <summary>
      /// Serve per le ctrl db su interrogazioni del ctrl di stato
      /// </summary>
      /// <returns></returns>
      public override bool GetEnable()
      {
         return TextEditorLookUpEdit.IsEnabled;
      }
      public override string GetTextChar()
      {
         return TextEditorLookUpEdit.Text;
      }

      public override void SetFocus()
      {
         TextEditorLookUpEdit.Focus();
         // Selects all the text on entry, so typing overwrites the old value.
         TextEditorLookUpEdit.SelectAll();
      }
   }
}
