/*
 * Modal password prompt. The OK button sets DialogResult true and closes the window, and the
 * caller then reads Password, which returns the text box contents.
 */
using System.Windows;

using DevExpress.Xpf.Core;

namespace ComWin2016.Dialoghi.Utility
{
    public partial class DlgRichiestaPassword : DXWindow
    {

        public string Password
        {
            get
            {
                return txtEDPassword.Text;
            }
        }

        public DlgRichiestaPassword()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
