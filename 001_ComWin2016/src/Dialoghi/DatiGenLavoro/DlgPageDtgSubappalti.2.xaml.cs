using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    public class RowDetailContainerControl: ContentControl
    {
        public RowDetailContainerControl()
        {
            // Makes the control look up its default theme style under its own type rather than
            // ContentControl's.
            DefaultStyleKeyHelper.SetDefaultStyleKey(this, typeof (RowDetailContainerControl));
        }
    }
}
