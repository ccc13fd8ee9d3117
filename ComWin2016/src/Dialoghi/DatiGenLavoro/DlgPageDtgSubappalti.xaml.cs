/*
 * Hosts a page whose data is loaded and saved by a manager built in the constructor from the page
 * itself and a Lavoro. FileToForm, FormToFile and DisposeDati forward to that manager, and
 * DisposeDati must come last because it drops the reference. Event handlers refresh the grid and
 * move focus on Tab.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.DtgLavoro;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    public partial class DlgPageDtgSubappalti: UserControl
    {
        private GestorePaginaDtgSubappalti _gstPgDtgSubappalti;

        public DlgPageDtgSubappalti(Lavoro ptr)
        {
            InitializeComponent();

            this._gstPgDtgSubappalti = new GestorePaginaDtgSubappalti(this, ptr);
        }
       
        private void txtEdLavoroInSubapp_LostFocus(object sender, RoutedEventArgs e)
        {
            // Re-reads the grid's data whenever this editor loses focus.
            grdCtrlDati.RefreshData();
        }
        
        public void FileToForm()
        {
            this._gstPgDtgSubappalti.FileToForm();
        }

        public void FormToFile()
        {
            this._gstPgDtgSubappalti.FormToFile();
        }

        public void DisposeDati()
        {
            this._gstPgDtgSubappalti.DisposeDati();
            // After this, FileToForm and FormToFile cannot be used, since the manager reference is
            // null.
            this._gstPgDtgSubappalti = null;
        }
      
        
        private void DateEdit_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                var element = sender as UIElement;
                if (element != null)
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            // Shift+Tab runs both branches: focus is first sent forward, then a backward move is
            // requested from the same sender.
            if (e.Key == Key.Tab)
            {
                if ((e.KeyboardDevice.IsKeyDown(Key.LeftShift))
                    || (e.KeyboardDevice.IsKeyDown(Key.RightShift)))
                {
                    var element = sender as UIElement;
                    if (element != null)
                        element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }
        }
    }

    public class RowDetailContainerControl: ContentControl
    {
        public RowDetailContainerControl()
        {
            // Setting its own type as the default style key lets a theme style keyed on this type
            // apply instead of ContentControl's.
            DefaultStyleKeyHelper.SetDefaultStyleKey(this, typeof (RowDetailContainerControl));
        }
    }
}
