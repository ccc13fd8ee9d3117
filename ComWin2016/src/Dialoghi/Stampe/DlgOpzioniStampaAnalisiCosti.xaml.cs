/*
 * Code-behind for a print-options user control that only loads its XAML content and offers
 * DisposeDati, the same cleanup entry the other print-option controls expose.
 */
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;

namespace ComWin2016.Dialoghi.Stampe {
    /// <summary>
    /// Interaction logic for DlgOpzioniStampaAnalisiCosti.xaml
    /// </summary>
    public partial class DlgOpzioniStampaAnalisiCosti : UserControl {
        public DlgOpzioniStampaAnalisiCosti(ComWin2016.Calcoli.Gestione.Lavoro ptr) {
            InitializeComponent();
        }

        public void DisposeDati() {
            
        }
    }
}
