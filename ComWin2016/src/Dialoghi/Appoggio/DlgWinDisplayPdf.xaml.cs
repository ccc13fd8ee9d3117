/*
 * Shows a PDF file in a DevExpress window: the constructor builds the XAML controls, then loads
 * the given file path into pdfView1.
 */
#region Using directives
using DevExpress.Xpf.Core;


using System.Windows;
using System.Windows.Controls;
#endregion

namespace ComWin2016.Dialoghi.Appoggio
    {
    public partial class DlgWinDisplayPdf : DXWindow
        {
        public DlgWinDisplayPdf(string nFilePdf)
            {
            InitializeComponent();
            pdfView1.OpenDocument(nFilePdf);
            } // DlgWinDisplayPdf
        } // Fine classe
    }
