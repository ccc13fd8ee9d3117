/*
 * A date entry field for day/month/year text. The constructor asks the base for at most 10
 * characters, with no decimals and the default height. The base constructor has already built the
 * TextEdit, so Init and SettaDatiDefault can set its type label and mask. GetTextDate turns the
 * text into a TsCsDate. IsValoriCorretti blocks leaving the field when a date is filled in but not
 * valid.
 */
using System.Text;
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
   public class PvdDevEx : PvtVirtualDevEx
   {
      public PvdDevEx(GestoreInputVirtual iv , int top, int left, int whidth) : base(iv, top, left, whidth, 10, 0, 0)
      { // data
         Init();
         SettaDatiDefault();
      }

      private void Init()
      {
         TypePvt = "Pvd";
      }

      #region gestione formato data
      /// <summary>
      ///  Imposta formato data dd/mm/yyyy
      /// </summary>
      public void SettaDatiDefault()
      {
         // DateTimeMaskManaged (.NET), EN("MM/dd/yyyy"), IT("dd/MM/yyyy")
         TextEditor.MaskType = MaskType.RegEx;
         // The mask only fixes the shape: two digits, a slash, a month whose first digit is 0 or
         // 1, a slash, then four digits. Real day and month ranges are checked in
         // IsValoriCorretti.
         TextEditor.Mask = @"[0-9][0-9]/[0-1][0-9]/[0-9][0-9][0-9][0-9]";
         TextEditor.MaskUseAsDisplayFormat = true;
      }
      /// <summary>
      /// Ritorna un oggetto TsDate - messo come virtuale per har le init adeguate
      /// </summary>
      /// <returns></returns>
      public override ElreDex.Date.TsCsDate GetTextDate()
      {
         ElreDex.Date.TsCsDate tsCsData = new ElreDex.Date.TsCsDate();
         if (!string.IsNullOrEmpty(TextEditor.Text))
         {
            // devo fare il replace dei .
            StringBuilder appoggio = new StringBuilder(TextEditor.Text);
            for (int i = 0; i < appoggio.Length; i++)
            {
               // Dot and dash separators are turned into slashes, so dotted or dashed input is
               // parsed the same as slashed input.
               if (appoggio[i] == '.' || appoggio[i] == '-')
               {
                  appoggio[i] = '/';
               }
            }
            tsCsData.Set(appoggio.ToString());
         }
         return tsCsData;
      }
      public override bool IsValoriCorretti()
      {  /// caso 'P'
         if (EnabledChecking)
         {
            ElreDex.Date.TsCsDate Data = new ElreDex.Date.TsCsDate();
            Data.Set(TextEditor.Text);
            // An empty field passes; only a filled-in, incorrect date shows the error and returns
            // false. This override replaces the base logic, so CheckValue is not called.
            if (!Data.IsEmpty() && !Data.IsDataCorrect)
            {
               MessageBox.Show("La data inserita non è corretta !", "Errore", MessageBoxButton.OK, MessageBoxImage.Hand);
               return false;
            }
         }
         return true;
      }
      #endregion 

   }
}
