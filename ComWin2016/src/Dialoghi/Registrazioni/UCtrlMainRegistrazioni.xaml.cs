/*
 * Hosts the entry panels for price list items and their measurements, and hands their work to a
 * GestioneDialogoInputEpAndMisure built for this control. Construction registers the control with
 * the currently selected job entry before the manager is created. Focus or pointer entry on either
 * query panel resizes it to the control height. Switching document tabs toggles between price list
 * mode and measurement mode.
 */
using ComWin2016.GestoreDialoghi.Registrazioni;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ComWin2016.Dialoghi.Registrazioni
{
    /// <summary>
    /// Logica di interazione per UCtrlMainRegistrazioni.xaml
    /// </summary>
    public partial class UCtrlMainRegistrazioni : UserControl
    {
        private GestioneDialogoInputEpAndMisure _gstDlgInputEpAndMisure;

        internal GestioneDialogoInputEpAndMisure PTRGestioneDlgInputEpAndMisure
        {
            get { return _gstDlgInputEpAndMisure; }
        }


        public UCtrlMainRegistrazioni()
        {
            InitializeComponent();

            // Registered by name on the job entry at MainWindow.IDLavoroSelezionato, so the
            // control belongs to whichever job is selected when it is built.
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].
                AddPtrUserControl(this, "UCtrlMainRegistrazioni");

            _gstDlgInputEpAndMisure = new GestioneDialogoInputEpAndMisure(this);

        }


        private void lyPnlElencoPrezzi_GotFocus(object sender, RoutedEventArgs e)
        {
            // Passes the current ActualHeight each time, so the panel size follows any change in
            // the control height.
            _gstDlgInputEpAndMisure.AggiustaDimensioniUCtrlQueryEP(this.ActualHeight);
        }


        private void lyPnlElencoPrezzi_MouseEnter(object sender, MouseEventArgs e)
        {
            _gstDlgInputEpAndMisure.AggiustaDimensioniUCtrlQueryEP(this.ActualHeight);
        }

        private void lyPnlVociElementari_GotFocus(object sender, RoutedEventArgs e)
        {
            _gstDlgInputEpAndMisure.AggiustaDimensioniUCtrlQueryAP(this.ActualHeight);
        }

        private void lyPnlVociElementari_MouseEnter(object sender, MouseEventArgs e)
        {
            _gstDlgInputEpAndMisure.AggiustaDimensioniUCtrlQueryAP(this.ActualHeight);
        }

        private void docGrpTipoDati_SelectedItemChanged(object sender, DevExpress.Xpf.Docking.Base.SelectedItemChangedEventArgs e)
        {
            // Skips the first selection, which has no previous item, and any change to an empty
            // selection.
            if (e.OldItem !=null)
            {
                if (e.Item != null)
                {
                    if(e.Item==docPnlElencoPrezzi)
                    {
                        lyPnlElencoPrezzi.IsEnabled = true;
                        lyPnlVociElementari.IsEnabled = true;
                        _gstDlgInputEpAndMisure.AttivaControlliEP();
                    }
                    else
                    {
                        // Any tab other than the price list panel disables both query panels,
                        // switches to measurement input and refreshes the article list.
                        lyPnlElencoPrezzi.IsEnabled = false;
                        lyPnlVociElementari.IsEnabled = false;
                        _gstDlgInputEpAndMisure.AttivaControlliMisure();
                        _gstDlgInputEpAndMisure.AggiornaElencoArticoliEPRegistrazioni();
                    }
                }
            }
        }

        internal void DisposeDati()
        {
            _gstDlgInputEpAndMisure.DisposeDati();
        }

        internal void AggiornaDialogoCambioDtg()
        {
            _gstDlgInputEpAndMisure.AggiornaDialogoCambioDtg();
        }

    }
}
