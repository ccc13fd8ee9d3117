// Stand-in for the DevExpress WPF 17.2 spreadsheet controls (SpreadsheetControl, its formula bar and the ribbon items
// of DevExpress.Xpf.Spreadsheet.UI), written from this project's callers (006 TsTabellaExcel.xaml and its code).
// The control holds one document (DevExpress.Spreadsheet stand-in) and loads and saves it in that plain text form.
using System.Windows;
using System.Windows.Controls;
using DevExpress.Spreadsheet;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Spreadsheet
{
    public class SpreadsheetControl : Control
    {
        readonly Workbook _document = new Workbook();
        public IWorkbook Document => _document;

        public void LoadDocument(string fileName) => _document.Carica(fileName);
        /// <summary>Both formats are written in the same plain text form.</summary>
        public void SaveDocument(string fileName, DocumentFormat format) => _document.Salva(fileName);
    }

    public class SpreadsheetFormulaBarControl : Control
    {
        public static readonly DependencyProperty SpreadsheetControlProperty = DependencyProperty.Register(
            nameof(SpreadsheetControl), typeof(SpreadsheetControl), typeof(SpreadsheetFormulaBarControl));
        public SpreadsheetControl SpreadsheetControl
        {
            get { return (SpreadsheetControl)GetValue(SpreadsheetControlProperty); }
            set { SetValue(SpreadsheetControlProperty, value); }
        }
    }
}

namespace DevExpress.Xpf.Spreadsheet.UI
{
    public class InsertFinancialFunctionsBarSubItem : BarSubItem { }
    public class InsertLogicalFunctionsBarSubItem : BarSubItem { }
    public class InsertTextFunctionsBarSubItem : BarSubItem { }
    public class InsertDateAndTimeFunctionsBarSubItem : BarSubItem { }
    public class InsertLookupAndReferenceFunctionsBarSubItem : BarSubItem { }
    public class InsertMathAndTrigonometryFunctionsBarSubItem : BarSubItem { }
    public class InsertStatisticalFunctionsBarSubItem : BarSubItem { }
    public class InsertEngineeringFunctionsBarSubItem : BarSubItem { }
    public class InsertCubeFunctionsBarSubItem : BarSubItem { }
    public class InsertInformationFunctionsBarSubItem : BarSubItem { }
    public class InsertCompatibilityFunctionsBarSubItem : BarSubItem { }
    public class InsertDefinedNamesBarSubItem : BarSubItem { }
    public class PaperKindBarListItem : BarLinkContainerItem { }
}
