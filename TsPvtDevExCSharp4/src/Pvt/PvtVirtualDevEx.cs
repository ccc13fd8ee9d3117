using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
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
   /// PvtVirtualDevEx class
   /// </summary>
   public class PvtVirtualDevEx : Border
   {
      #region dati privati
      // tipologia ctrl Pvti , Pvd
      private string tpPvt;
      /// <summary>
      /// Range limits for numeric fields; when both are 0, the range check is off.
      /// </summary>
      private Double vNumericoMin, vNumericoMax;
      // 
      private TextEdit txtBox;     // si crea ctrl cross
      private LookUpEdit txtLookUpEdit;   // creo in alternativa un ctrl per il db
                                          // dati 
      private int topControllo, leftControllo, numMaxChrControllo, nCifreDecimali;

      private GestoreInputVirtual ptrGstInput;
      private bool enChecking;
      /// <summary>
      /// Height starts at 30 in Init and is overwritten only by a non-zero hCtrl or by Set.
      /// </summary>
      protected int altezzaControllo, larghezzaControllo;
      #endregion

      #region attributi ---------------------------------------------------
      public string TypePvt { get { return tpPvt; } set { tpPvt = value; } }
      public Double ValoreNumericoMinimo { get { return vNumericoMin; } set { vNumericoMin = value; } }
      public Double ValoreNumericoMassimo { get { return vNumericoMax; } set { vNumericoMax = value; } }
      public TextEdit TextEditor
      {
         get { return txtBox; }
         set { txtBox = value; }
      }
      public LookUpEdit TextEditorLookUpEdit
      {
         get { return txtLookUpEdit; }
         set { txtLookUpEdit = value; }
      }
      public GestoreInputVirtual PtrGestoreInput
      {
         get { return ptrGstInput; }
      }
      public bool EnabledChecking
      {
         get { return enChecking; }
         set { enChecking = value; }
      }
      public int NumeroMaxChrControllo
      {
         get { return numMaxChrControllo; }
         set { numMaxChrControllo = value; }
      }
      /// <summary>
      ///  numero cifre decimali solo per i ctrl Pvr (reali)
      /// </summary>
      public int NumeroCifreDecimali
      {
         get { return nCifreDecimali; }      // 123 .456
         set { nCifreDecimali = value; }
      }
      #endregion

      #region
      /// <summary>
      /// costruttori
      /// </summary>
      /// <param name="iv"></param>
      /// <param name="top"></param>
      /// <param name="left"></param>
      /// <param name="whidth"></param>
      /// <param name="nCharMax"></param>
      /// <param name="dec"></param>
      public PvtVirtualDevEx(GestoreInputVirtual iv, int top, int left, int whidth, int nCharMax, int dec, int hCtrl)
      {
         // Order matters: Init sets the default height of 30, hCtrl overrides it, Alloca builds
         // the editor using that height, and Set then sizes and positions it. Swapping these steps
         // would leave the editor null or wrongly sized.
         Init();
         if (hCtrl != 0)
         {
            altezzaControllo = hCtrl;
         }
         Alloca();
         // The manager is assigned after Alloca, so no handler can use PtrGestoreInput before
         // construction ends.
         ptrGstInput = iv;
         Set(top, left, whidth, altezzaControllo, nCharMax, dec);
      }
      #endregion


      private void Init()
      {
         TypePvt = "PvtVirtual";
         ValoreNumericoMinimo = 0;
         ValoreNumericoMassimo = 0;
         TextEditor = null;
         topControllo = 0;
         leftControllo = 0;
         larghezzaControllo = 0;
         altezzaControllo = 30;
         NumeroMaxChrControllo = 0;
         ptrGstInput = null;
         EnabledChecking = true;
      }


      #region set
      private void Set(int top, int left, int whidth, int h, int nCharMax, int dec)
      {  // size/posizioni del ctrl 
         topControllo = top;
         leftControllo = left;
         altezzaControllo = h;
         larghezzaControllo = whidth;
         NumeroMaxChrControllo = nCharMax;
         NumeroCifreDecimali = dec;
         // dati ctrl
         if (TextEditor != null)
         {
            // The editor is made 2 pixels narrower than the border, matching the 1-pixel border on
            // each side.
            TextEditor.Width = larghezzaControllo - 2;
            TextEditor.MaxLength = nCharMax;
         }
         else
         {
            TextEditorLookUpEdit.Width = larghezzaControllo - 2;
            TextEditorLookUpEdit.MaxLength = nCharMax;
         }
         // 
         Height = altezzaControllo;
         Width = larghezzaControllo;

         // Sistemo il border
         Canvas.SetTop(this, topControllo);
         Canvas.SetLeft(this, leftControllo);
         Width = larghezzaControllo;
      }

      /// <summary>
      ///  testo stringa del controllo
      /// </summary>
      /// <param name="str"></param>
      public virtual void SetText(string str)
      {
         if (TextEditor != null)
         {
            if (!string.IsNullOrEmpty(str))
            {
               TextEditor.Text = str;
            }
            else
            {
               TextEditor.Text = "";
            }
         }
         else
         {
            // The LookUpEdit branch is taken when Alloca was overridden and no TextEdit exists.
            if (!string.IsNullOrEmpty(str))
            {
               TextEditorLookUpEdit.Text = str;
            }
            else
            {
               TextEditorLookUpEdit.Text = "";
            }
         }
      }
      /// <summary>
      /// testo intero in stringa del controllo
      /// </summary>
      /// <param name="v"></param>
      public virtual void SetText(int v)
      {
         // The int, double, bool and date overloads use TextEditor only, so on a LookUpEdit field
         // they throw NullReferenceException.
         TextEditor.Text = v.ToString();
      }
      /// <summary>
      /// testo double il rapr formattari del ctrl ne setta la stringa
      /// </summary>
      /// <param name="v"></param>
      public virtual void SetText(double v)
      {
         if (NumeroCifreDecimali != 0)
         {
            // With dec 2, 3.14159 gives "3.14" or "3,14" depending on the current culture.
            TextEditor.Text = string.Format("{0:F" + NumeroCifreDecimali.ToString() + "}", v);
         }
         else
         {
            TextEditor.Text = v.ToString();
         }
      }
      /// <summary>
      /// set bool S/N
      /// </summary>
      /// <param name="v"></param>
      public virtual void SetText(bool v)
      {
         if (v)
         {
            // Writes S or N, which are the values read back by PvsDevEx.GetTextBool.
            TextEditor.Text = "S";
         }
         else
         {
            TextEditor.Text = "N";
         }
      }
      /// <summary>
      ///  set data tsdata in stringa del controllo
      /// </summary>
      /// <param name="v"></param>
      public virtual void SetText(ElreDex.Date.TsCsDate v)
      {
         // v must not be null; an empty date clears the field.
         if (!v.IsEmpty())
         {
            TextEditor.Text = v.ToStringa;
         }
         else
         {
            TextEditor.Text = "";
         }
      }
      #endregion

      #region get
      /// <summary>
      /// In attesa di aggiornamento LookupEditDevEx (perr l'ora lo faccio in questo solo per log)
      /// </summary>
      /// <returns></returns>
      public virtual string GetTextChar()
      {
         return TextEditor.Text;
      }
      #endregion

      #region gestione eventi keydown, focus in/out ....
      /// <summary>
      /// padre apposito per tastiera 
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      public virtual void TextEditor_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         bool NonBlocca = true;
         // Tab and Enter must pass CheckValue and then the manager's TsAction; if either fails,
         // the key is swallowed and focus stays on the field.
         if (e.Key == Key.Tab || e.Key == Key.Return)
         {
            if (CheckValue() == false)
            {  // esco ma lascio il focus dov'è
               NonBlocca = false;
            }
            else
            {  // ripristino dati
               // Refreshes the manager's active row and column before TsAction runs.
               PtrGestoreInput.GetCellaAttiva();
               // eseguo ts_action x fare ulteriori controlli
               NonBlocca = PtrGestoreInput.TsAction();
            }
         }
         if (NonBlocca)
         {
            // The key goes on to the editor only when SelezMv returns false.
            e.Handled = !PtrGestoreInput.SelezMv(e.Key);
         }
         else
         {
            e.Handled = true;
         }
      }
      void TextEditor_Spin(object sender, SpinEventArgs e)
      {
         // Spin is turned into navigation only for masked editors; plain text editors keep their
         // default spin behaviour.
         if (e.Source is TextEdit && ((TextEdit)(e.Source)).MaskType != MaskType.None)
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
      public virtual void SetFocus()
      {
         TextEditor.Focus();
         TextEditor.SelectAll();
      }
      public virtual bool IsFocusedTextEditor()
      {
         return TextEditor.IsKeyboardFocusWithin;
      }
      /// <summary>
      /// Interlacci abilitazione input
      /// </summary>
      /// <returns></returns>
      public virtual bool GetEnable()
      {
         return TextEditor.IsEnabled;
      }
      /// <summary>
      /// Restituisce la coordinata (utilizzabile per ctrl attraverso il setleft)
      /// </summary>
      /// <returns></returns>
      public double Left()
      {
         return Canvas.GetLeft(this);
      }

      #region Metodi Virtuali 
      /// <summary>
      /// metodo virtuale F per allocare il controllo
      /// </summary>
      public virtual void Alloca()
      {
         // Cio fa da bordo del tx, mi serve per colorare ad esempio l'entrata
         Height = altezzaControllo;
         Width = larghezzaControllo;
         TextEditor = new TextEdit();
         TextEditor.MaskType = MaskType.None;
         TextEditor.MaskUseAsDisplayFormat = false;
         // The default height of 30 gives a 23-pixel editor; custom heights, such as for memo
         // fields, keep an 8-pixel margin.
         TextEditor.Height = altezzaControllo == 30 ? 23 : altezzaControllo - 8; // x memo
         Child = TextEditor;
         BorderThickness = new Thickness(1, 1, 1, 1);
         BorderBrush = Brushes.Silver;
         TextEditor.PreviewKeyDown += new KeyEventHandler(TextEditor_PreviewKeyDown);
         TextEditor.Spin += new SpinEventHandler(TextEditor_Spin);
         TextEditor.GotFocus += new RoutedEventHandler(TextEditor_GotFocus);
         TextEditor.LostFocus += new RoutedEventHandler(TextEditor_LostFocus);
      }
      /// <summary>
      /// Highlights the field with a yellow background while it has focus; LostFocus restores
      /// white.
      /// </summary>
      public virtual void TextEditor_GotFocus(object sender, RoutedEventArgs e)
      {
         if (TextEditor != null)
         {
            TextEditor.Background = Brushes.Yellow;
         }
         else
         {
            TextEditorLookUpEdit.Background = Brushes.Yellow;
         }
      }
      public virtual void TextEditor_LostFocus(object sender, RoutedEventArgs e)
      {
         if (TextEditor != null)
         {
            TextEditor.Background = Brushes.White;
         }
         else
         {
            TextEditorLookUpEdit.Background = Brushes.White;
         }
      }
      /// <summary>
      /// metodo virtuale F per il controllo prima dell'uscita se tutti i valori del ctrl sono corretti
      /// </summary>
      /// <returns></returns>
      public virtual bool IsValoriCorretti()
      {
         // Disabling checking skips CheckValue entirely.
         if (EnabledChecking == false)
         {
            return true;
         }
         return CheckValue();
      }
      /// <summary>
      ///  ritorna come int il valore inserito
      /// </summary>
      /// <returns></returns>
      public virtual int GetTextInt()
      {
         // The base-class getters return neutral values; GetTextDate returns null, so callers must
         // use the matching subclass.
         return 0;
      }
      /// <summary>
      ///  ritorna come double il valore formattata del controllo
      /// </summary>
      /// <returns></returns>
      public virtual double GetTextDouble()
      {
         return 0;
      }
      /// <summary>
      ///  la data in formato TsDate di questo controllo
      /// </summary>
      /// <returns></returns>
      public virtual ElreDex.Date.TsCsDate GetTextDate()
      {
         return null;
      }
      /// <summary>
      ///  ritorna come bool il valore inserito
      /// </summary>
      /// <returns></returns>
      public virtual bool GetTextBool()
      {
         return false;
      }
      /// <summary>
      /// Controllo se il valore in textbox risponde al controllo di range obbligatorio su v. Minimo e Massimo
      /// </summary>
      /// <returns></returns>
      public virtual bool CheckValue()
      {  
          return true;
      }

      #endregion
      #endregion
   }
}
