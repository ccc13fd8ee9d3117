using System.Windows;
using System.Windows.Controls;

namespace ComWin2016.Dialoghi.Appoggio
{
    /// <summary>
    /// Editor del testo formattato (RTF) delle descrizioni: redCtrl contiene il testo, btnEDIT porta il cursore nell'editor
    /// </summary>
    public partial class UCtrlRichEditControl : UserControl
    {
        public UCtrlRichEditControl()
        {
            InitializeComponent();
        }

        private void btnEDIT_Click(object sender, RoutedEventArgs e)
        {
            redCtrl.Focus();
        }
    }
}
