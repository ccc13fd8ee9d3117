using DevExpress;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ComWin2016.Dialoghi.Info
{
    /// <summary>
    /// Interaction logic for DlgWinInfoApplicazione.xaml
    /// </summary>
    public partial class DlgWinInfoApplicazione : DXWindow
    {
        public DlgWinInfoApplicazione()
        {
            InitializeComponent();
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {           
            // Each lookup takes element [0], so the assembly must carry every one of these
            // attributes, or an IndexOutOfRangeException is thrown while loading.
            txtBlkNomeProgramma.Text = ((System.Reflection.AssemblyTitleAttribute)System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false)[0]).Title;
            txtBlkCopyright.Text = ((System.Reflection.AssemblyCopyrightAttribute)System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright;
            txtBlkProdottoDa.Text = ((System.Reflection.AssemblyCompanyAttribute)System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false)[0]).Company;
            // The trademark attribute's text is what fills the last-update field.
            txtBlkDataUAggiornamento.Text = ((System.Reflection.AssemblyTrademarkAttribute)System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyTrademarkAttribute), false)[0]).Trademark;
        }

        private void btnUscita_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void txtBlkUrlTorvomex_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ElreDex.ExecuteCommand.TsWindowsCommand.OpenUrl("http://www.produttore.example");
        }

        private void txtBlkUrlGarmeNix_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ElreDex.ExecuteCommand.TsWindowsCommand.OpenUrl("http://www.autore.example");
        }
    }
}
