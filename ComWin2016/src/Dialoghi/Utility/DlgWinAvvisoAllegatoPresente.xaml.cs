/*
 * Shows a source file and a target file side by side so the user can choose between them. The
 * constructor stores both paths, and Loaded opens them. If the target path contains ".PDF" in any
 * letter case, both go into PDF viewers on tab 1; otherwise both go into bitmap images on tab 0.
 * Keep sets DialogResult to true and Replace sets it to false.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

using DevExpress.Xpf.Core;

namespace ComWin2016.Dialoghi.Utility
{
    public partial class DlgWinAvvisoAllegatoPresente : DXWindow
    {
        string _nfileSource;
        string _nfileTarget;

        public DlgWinAvvisoAllegatoPresente(string fSource, string fTarget)
        {
            InitializeComponent();

            _nfileSource = fSource;
            _nfileTarget = fTarget;
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the target path picks the view, and it matches anywhere in the path, so
            // "a.pdf.jpg" also goes to the PDF tab.
            if (_nfileTarget.ToUpper().IndexOf(".PDF") != -1)
            {
                CaricaPDF();
            }
            else
            {
                CaricaIMG();
            }
        }
        void CaricaPDF()
        {
            tbGroup.SelectedTabIndex = 1;
            pdfLoadOrigine.OpenDocument(_nfileSource);
            pdfLoadDestinazione.OpenDocument(_nfileTarget);
        }
        void CaricaIMG()
        {
            tbGroup.SelectedTabIndex = 0;
            imgOrigine.Source = new BitmapImage(new Uri(_nfileSource));
            imgDestinazione.Source = new BitmapImage(new Uri(_nfileTarget));
        }

        private void btnMantieni_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnSostituisci_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
