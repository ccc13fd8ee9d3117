/*
 * A ribbon window that wraps a spreadsheet control and offers a small API for loading or creating
 * a workbook, choosing a current worksheet, writing and formatting cells, and saving. It caches
 * the workbook, its worksheet collection, the current worksheet and that sheet's index.
 * LoadDocumento or GeneraNuovoFoglio fills these caches, and the cell, row, column and border
 * methods all act on the cached current worksheet, so one of those two must run first. Alignment
 * and border options arrive as short string codes such as "DX", "CN" or "TOP", which private
 * helpers turn into control enums. Loading or creating also hooks the save options so the window
 * title follows the current file name.
 */
using DevExpress.Spreadsheet;
using DevExpress.Utils.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace TsTabellaExcelNet46x86.Dialoghi
{
    public partial class TsTabellaExcel : DXRibbonWindow
    {
        #region Attributi & Proprieta'

        /// <summary>
        /// The document shown by spreadsheetControl; null until LoadDocumento or GeneraNuovoFoglio
        /// assigns it.
        /// </summary>
        IWorkbook _workbook;
        public IWorkbook PtrWorkbook
        {
            get { return _workbook; }
        }

        WorksheetCollection _eWorksheet;
        public WorksheetCollection PtrWorksheetCollection
        {
            get { return _eWorksheet; }
        }

        Worksheet _worksheet;
        public Worksheet PtrWorksheet
        {
            get { return _worksheet; }
        }

        /// <summary>
        /// Index of the current worksheet, kept in step with _worksheet; -1 until a sheet is
        /// selected.
        /// </summary>
        int _posFoglioSelezionato;

        #endregion

        #region Costruttori

        public TsTabellaExcel()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so every cached reference starts as null even though
            // the control already holds a document.
            Init();
        }

        #endregion

        #region Gestione Menu' & Barre

        private void biExit_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Gestione Visualizzazione

        void Init()
        {
            _eWorksheet = null;
            _worksheet = null;
            _workbook = null;
            _posFoglioSelezionato = -1;
        }

        /// <summary>
        /// Maps a code to horizontal alignment: "DX" right, "CN" center, "SX" left, "JU" justify. A
        /// null, empty or unknown code leaves the range's alignment as it was.
        /// </summary>
        void AllineaTestoOrizzontale(Range rng, string allTesto)
        {
            if (!(String.IsNullOrEmpty(allTesto)))
            {
                switch (allTesto)
                {
                    case "DX":
                        rng.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Right;
                        break;
                    case "CN":
                        rng.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Center;
                        break;
                    case "SX":
                        rng.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Left;
                        break;
                    case "JU":
                        rng.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Justify;
                        break;
                }
            }
        }
        /// <summary>
        /// Vertical counterpart of AllineaTestoOrizzontale: "TOP", "CN" or "BOT". Any other value,
        /// including null or empty, leaves the vertical alignment as it was.
        /// </summary>
        void AllineaTestoVerticale(Range rng, string allTesto)
        {
            if (!(String.IsNullOrEmpty(allTesto)))
            {
                switch (allTesto)
                {
                    case "TOP":
                        rng.Alignment.Vertical = SpreadsheetVerticalAlignment.Top;
                        break;
                    case "CN":
                        rng.Alignment.Vertical = SpreadsheetVerticalAlignment.Center;
                        break;
                    case "BOT":
                        rng.Alignment.Vertical = SpreadsheetVerticalAlignment.Bottom;
                        break;
                }
            }
        }

        /// <summary>
        /// Reacts only to a change of CurrentFileName, for example after a save under a new name,
        /// and copies the new name into the title.
        /// </summary>
        private void DocumentSaveOptionsOnChanged(object sender, BaseOptionChangedEventArgs e)
        {
            if (e.Name == "CurrentFileName")
                this.Title = _workbook.Options.Save.CurrentFileName;
        }

        /// <summary>
        /// Detaching before attaching keeps a single subscription when this runs more than once for
        /// the same workbook. Both callers assign _workbook just before calling it.
        /// </summary>
        void AbilitaEventi()
        {
            if (_workbook != null)
                _workbook.Options.Save.Changed -= new BaseOptionChangedEventHandler(DocumentSaveOptionsOnChanged);
            _workbook.Options.Save.Changed += new BaseOptionChangedEventHandler(DocumentSaveOptionsOnChanged);

            // The Changed event fires only on later changes, so the title is set here for the file
            // already loaded.
            this.Title = _workbook.Options.Save.CurrentFileName;
        }

        public void ShowNormale()
        {
            // The state is set before Show so the window opens directly in normal size.
            this.WindowState = System.Windows.WindowState.Normal;
            this.Show();
        }

        public void ShowMaximized()
        {
            this.WindowState = System.Windows.WindowState.Maximized;
            this.Show();
        }

        #endregion

        #region Lettura File e Gestione Fogli di Lavoro

        /// <summary>
        /// Loads the file into the control, caches the resulting document, then makes the first
        /// worksheet current when the workbook has any. Any exception is shown in a message box and
        /// returned as false instead of propagating.
        /// </summary>
        public bool LoadDocumento(string file)
        {
            try
            {
                spreadsheetControl.LoadDocument(file);
                _workbook = spreadsheetControl.Document;
                AbilitaEventi();

                _eWorksheet = _workbook.Worksheets;

                // If the workbook has no sheets, _worksheet and the index keep whatever values
                // they had before.
                if (_eWorksheet.Count != 0)
                {
                    this._posFoglioSelezionato = 0;
                    _worksheet = _eWorksheet[0];
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "TsTabellaExcel - LoadDocumento", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        public void SalvaConNome(string nomeFileTarget)
        {
            // The format depends only on whether ".XLSX" appears anywhere in the name, ignoring
            // case. For example, "report.xlsx" saves as Xlsx, while "report.xls" or "report.csv"
            // saves as legacy Xls.
            if (nomeFileTarget.ToUpper().IndexOf(".XLSX") == -1)
                spreadsheetControl.SaveDocument(nomeFileTarget, DocumentFormat.Xls);
            else
                spreadsheetControl.SaveDocument(nomeFileTarget, DocumentFormat.Xlsx);
        }

        /// <summary>
        /// When nothing is cached yet, it binds to the control's current document first, so sheets
        /// can be built without loading a file. The new sheet is appended and becomes current: with
        /// 3 existing sheets it lands at index 3.
        /// </summary>
        public void GeneraNuovoFoglio(string nome)
        {
            if (_eWorksheet == null)
            {
                _workbook = spreadsheetControl.Document;
                AbilitaEventi();
                _eWorksheet = _workbook.Worksheets;
            }
            _eWorksheet.Add(nome);
            _worksheet = _eWorksheet[_eWorksheet.Count - 1];
            this._posFoglioSelezionato = _eWorksheet.Count - 1;
        }

        /// <summary>
        /// Any pos greater than Count - 1 returns false and leaves the current sheet unchanged.
        /// Otherwise that sheet becomes current.
        /// </summary>
        public bool SelezionaFoglio(int pos)
        {
            if (pos <= (_eWorksheet.Count - 1))
            {
                _posFoglioSelezionato = pos;
                _worksheet = _eWorksheet[pos];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Names are compared in upper case, so "Foglio1" matches "FOGLIO1". The first match wins;
        /// with no match it returns false and the current sheet stays as it was.
        /// </summary>
        public bool SelezionaFoglio(string nome)
        {
            int posF = -1;
            for (int i = 0; i < _eWorksheet.Count; i++)
                if (String.Compare(_eWorksheet[i].Name.ToUpper(), nome.ToUpper()) == 0)
                {
                    posF = i;
                    break;
                }

            if (posF != -1)
            {
                _posFoglioSelezionato = posF;
                _worksheet = _eWorksheet[posF];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the cell's CellValue whatever its kind, and reports the kind in tipo: 1 for
        /// text, 2 for numeric, 3 for date-time, and -1 otherwise, for example for an empty,
        /// boolean or error value.
        /// </summary>
        public object SelezionaCella(string nomeCella, out int tipo)
        {
            CellValue cv1 = _worksheet[nomeCella].Value;
            CellValue cv2 = _worksheet[nomeCella].Value;
            tipo = -1;
            if (cv2 != null)
            {
                if (cv2.IsText)
                {
                    tipo = 1;
                    return cv1;
                }
                if (cv2.IsNumeric)
                {
                    tipo = 2;
                    return cv1;
                }
                if (cv2.IsDateTime)
                    tipo = 3;
            }
            return cv1;
        }

        /// <summary>
        /// Uses the object's own ToString, so the text depends on the runtime type, such as the
        /// CellValue returned by SelezionaCella.
        /// </summary>
        public string GetStringa(object v)
        {
            return v.ToString();
        }
        public double GetDouble(object v)
        {
            // The comma is replaced with a dot before parsing with the invariant culture. For
            // example, both "12,5" and "12.5" read as 12.5 whatever the current culture is.
            return (double.Parse(v.ToString().Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture));
        }
        #endregion

        #region Stampa Singole Celle

        /// <summary>
        /// Writes the text, then applies formatting. Bold is only ever switched on, so passing
        /// false keeps existing bold, while wrap is always set to the given value. Empty alignment
        /// codes leave the alignment untouched.
        /// </summary>
        public void AssegnaValore(string nomeCella, string valore, bool textWrap = false, string allTestoH = "", string allTestoV = "", bool bold = false)
        {
            _worksheet[nomeCella].Value = valore;

            Range range = _worksheet[nomeCella];

            if (bold) range.Font.Bold = true;
            _worksheet[nomeCella].Alignment.WrapText = textWrap;
            this.AllineaTestoOrizzontale(range, allTestoH);
            this.AllineaTestoVerticale(range, allTestoV);
        }

        /// <summary>
        /// Writes only the value; the cell's number format and style are not changed.
        /// </summary>
        public void AssegnaValore(string nomeCella, DateTime valore)
        {
            _worksheet[nomeCella].Value = valore;
        }

        /// <summary>
        /// With decimali -1 the existing number format is kept. Otherwise a format is built:
        /// decimali 2 with sepMigliaia gives "#,##0.00", and decimali 0 without it gives "0".
        /// </summary>
        public void AssegnaValore(string nomeCella, double valore, int decimali = -1, bool sepMigliaia = false, string lineStyle = "")
        {
            _worksheet[nomeCella].Value = valore;

            Cell cell = _worksheet.Cells[nomeCella];
            if (decimali != -1)
            {
                string money = "";
                if (sepMigliaia) money = "#,##";
                money += "0";
                if (decimali != 0)
                    money += "." + "0".PadLeft(decimali, '0');
                cell.NumberFormat = money;
            }
            // A non-empty lineStyle draws only the top border of this cell, thin, or double when
            // lineStyle is "D", via BordaCella and BordaSingolaCella.
            if (!(String.IsNullOrEmpty(lineStyle)))
                this.BordaCella(nomeCella, nomeCella, Color.Black, 0, "TOP", lineStyle);
        }

        #endregion

        #region Formattatura Fogli/Colonne/Righe/Celle

        public void LarghezzaColonna(string colonna, double larghezza)
        {
            // Width is measured in characters, not in the workbook's current unit.
            this._worksheet.Columns[colonna].WidthInCharacters = larghezza;
        }

        /// <summary>
        /// Heights of zero or less are ignored. For a positive h, the workbook unit is switched to
        /// points so h is read as points, then set to centimeters afterward, whatever it was
        /// before.
        /// </summary>
        public void AltezzaRiga(string riga, double h)
        {
            if (h > 0)
            {
                _workbook.Unit = DevExpress.Office.DocumentUnit.Point;
                 _worksheet.Rows[riga].RowHeight = h;
                _workbook.Unit = DevExpress.Office.DocumentUnit.Centimeter;
            }
        }

        public void UnisciCelle(string cellaInizio, string cellaFine, Color coloreSfondo, string allineaTesto, string testo,
            bool grassetto, int sizeTesto, Color coloreTesto)
        {
            // cellaInizio and cellaFine are joined into an A1-style range reference such as
            // "A1:C2".
            Range range = _worksheet[cellaInizio + ":" + cellaFine];
            range.Merge();    // the Merge() method merges cells in the specified range into one cell

            range.Font.Color = coloreTesto;

            // Unlike AllineaTestoOrizzontale there is no empty-string guard here, but an empty or
            // unknown code simply matches no case and leaves the alignment unchanged.
            switch (allineaTesto)
            {
                case "DX":
                    range.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Right;
                    break;
                case "CN":
                    range.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Center;
                    break;
                case "SX":
                    range.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Left;
                    break;
                case "JU":
                    range.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Justify;
                    break;
            }
            // The text goes into cellaInizio, the top-left cell that holds the merged content,
            // with wrapping turned on. The font is set afterward, so bold, size and color apply to
            // the whole merged range.
            this.AssegnaValore(cellaInizio, testo, true);

            range.Font.Bold = grassetto;
            range.Font.Size = sizeTesto;
            range.Font.Color = coloreTesto;
        }

        /// <summary>
        /// With tuttiBordi, every border of the range, inside ones included, first gets the color
        /// and a dashed style, then the four outer sides are restyled. In either branch,
        /// spessoreBordo 0 gives Thin and any other value gives Medium; the false branch changes
        /// line styles only, not color.
        /// </summary>
        public void BordaCelle(string cellaInizio, string cellaFine, Color coloreBordo,
            int spessoreBordo, bool tuttiBordi = true, string lineStyle = "")
        {
            Range range = _worksheet[cellaInizio + ":" + cellaFine];

            if (tuttiBordi)
            {
                range.Borders.SetAllBorders(coloreBordo, BorderLineStyle.Dashed);
                if (spessoreBordo == 0)
                {
                    range.Borders.RightBorder.LineStyle = BorderLineStyle.Thin;
                    range.Borders.LeftBorder.LineStyle = BorderLineStyle.Thin;
                    range.Borders.TopBorder.LineStyle = BorderLineStyle.Thin;
                    range.Borders.BottomBorder.LineStyle = BorderLineStyle.Thin;
                }
                else
                {
                    range.Borders.RightBorder.LineStyle = BorderLineStyle.Medium;
                    range.Borders.LeftBorder.LineStyle = BorderLineStyle.Medium;
                    range.Borders.TopBorder.LineStyle = BorderLineStyle.Medium;
                    range.Borders.BottomBorder.LineStyle = BorderLineStyle.Medium;
                }
            }
            else
            {
                if (spessoreBordo == 0)
                {
                    range.Borders.RightBorder.LineStyle = BorderLineStyle.Thin;
                    range.Borders.LeftBorder.LineStyle = BorderLineStyle.Thin;
                    range.Borders.TopBorder.LineStyle = BorderLineStyle.Thin;
                    range.Borders.BottomBorder.LineStyle = BorderLineStyle.Thin;
                }
                else
                {
                    range.Borders.RightBorder.LineStyle = BorderLineStyle.Medium;
                    range.Borders.LeftBorder.LineStyle = BorderLineStyle.Medium;
                    range.Borders.TopBorder.LineStyle = BorderLineStyle.Medium;
                    range.Borders.BottomBorder.LineStyle = BorderLineStyle.Medium;
                }
            }
        }

        /// <summary>
        /// An empty bordo outlines the range as BordaCelle does with tuttiBordi. Otherwise only one
        /// side is styled: "TOP", "BOT", "SX" or "DX". Any other code changes nothing.
        /// </summary>
        public void BordaCella(string cellaInizio, string cellaFine, Color coloreBordo,
            int spessoreBordo, string bordo = "", string lineStyle = "")
        {
            Range range = _worksheet[cellaInizio + ":" + cellaFine];

            if (String.IsNullOrEmpty(bordo))
            {
                range.Borders.SetAllBorders(coloreBordo, BorderLineStyle.Dashed);
                if (spessoreBordo == 0)
                {
                    range.Borders.RightBorder.LineStyle = BorderLineStyle.Thin;
                    range.Borders.LeftBorder.LineStyle = BorderLineStyle.Thin;
                    range.Borders.TopBorder.LineStyle = BorderLineStyle.Thin;
                    range.Borders.BottomBorder.LineStyle = BorderLineStyle.Thin;
                }
                else
                {
                    range.Borders.RightBorder.LineStyle = BorderLineStyle.Medium;
                    range.Borders.LeftBorder.LineStyle = BorderLineStyle.Medium;
                    range.Borders.TopBorder.LineStyle = BorderLineStyle.Medium;
                    range.Borders.BottomBorder.LineStyle = BorderLineStyle.Medium;
                }
            }
            else
            {
                if (bordo == "TOP")
                    this.BordaSingolaCella(range.Borders.TopBorder, spessoreBordo, lineStyle);
                else if (bordo == "BOT")
                    this.BordaSingolaCella(range.Borders.BottomBorder, spessoreBordo, lineStyle);
                else if (bordo == "SX")
                    this.BordaSingolaCella(range.Borders.LeftBorder, spessoreBordo, lineStyle);
                else if (bordo == "DX")
                    this.BordaSingolaCella(range.Borders.RightBorder, spessoreBordo, lineStyle);
            }
        }

        /// <summary>
        /// A stileLine of "D" yields a double line whatever the thickness. Otherwise spBordo 0
        /// gives Thin and any other value gives Medium.
        /// </summary>
        private void BordaSingolaCella(Border brd, int spBordo, string stileLine)
        {
            if (stileLine == "D") brd.LineStyle = BorderLineStyle.Double;
            else brd.LineStyle = spBordo == 0 ? BorderLineStyle.Thin : BorderLineStyle.Medium;
        }
        #endregion
    }
}
