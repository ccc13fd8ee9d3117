// Stand-in for the DevExpress WPF 17.2 spreadsheet (document API: workbook, worksheets, ranges, cells, values and
// formats), written from this project's callers (006 TsTabellaExcel). Cells keep in memory the values and formats
// written to them; a document is saved and loaded in a plain text form: one "[sheet]" line per worksheet, then one
// line per cell with a value: reference, kind (T text, N number, D date) and value, tab-separated.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.Office;
using DevExpress.Utils.Controls;

namespace DevExpress.Office
{
    /// <summary>
    /// Stands in for the spreadsheet document model. A Range, Cell, Column or Row is a short-lived
    /// view built from a reference string. Every write goes through Range.Scrivi into the owning
    /// Worksheet's dictionaries, keyed by zero-based (row, column), so views made at different
    /// times see the same cells. Workbook.Salva and Carica turn only the cell values into text and
    /// back, and Carica rebuilds the list of sheets.
    /// </summary>
    public enum DocumentUnit { Point, Centimeter }
}

namespace DevExpress.Utils.Controls
{
    public delegate void BaseOptionChangedEventHandler(object sender, BaseOptionChangedEventArgs e);

    public class BaseOptionChangedEventArgs : EventArgs
    {
        public BaseOptionChangedEventArgs(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace DevExpress.Spreadsheet
{
    public enum DocumentFormat { Xls, Xlsx }
    public enum SpreadsheetHorizontalAlignment { Left, Center, Right, Justify }
    public enum SpreadsheetVerticalAlignment { Bottom, Center, Top }
    public enum BorderLineStyle { Thin, Medium, Dashed, Double }

    public interface IWorkbook
    {
        DocumentOptions Options { get; }
        WorksheetCollection Worksheets { get; }
        DocumentUnit Unit { get; set; }
    }

    public class DocumentOptions
    {
        public DocumentSaveOptions Save { get; } = new DocumentSaveOptions();
    }

    public class DocumentSaveOptions
    {
        string _currentFileName = "";
        public event BaseOptionChangedEventHandler Changed;
        public string CurrentFileName
        {
            get { return _currentFileName; }
            set
            {
                if (value == _currentFileName) return;
                _currentFileName = value;
                Changed?.Invoke(this, new BaseOptionChangedEventArgs("CurrentFileName"));
            }
        }
    }

    class Workbook : IWorkbook
    {
        public DocumentOptions Options { get; } = new DocumentOptions();
        public WorksheetCollection Worksheets { get; }
        public DocumentUnit Unit { get; set; }

        public Workbook() { Worksheets = new WorksheetCollection(this); }

        /// <summary>
        /// Only cell values reach the file here. Fonts, alignment, borders, number formats, column
        /// widths, row heights and merged ranges stay in memory and are gone after Carica, whereas
        /// DevExpress writes them into xlsx and xls files.
        /// </summary>
        internal void Salva(string file)
        {
            var sb = new StringBuilder();
            foreach (Worksheet ws in Worksheets.Fogli)
            {
                sb.Append('[').Append(ws.Name).Append("]\n");
                foreach (var c in ws.Celle.OrderBy(k => k.Key.Item1).ThenBy(k => k.Key.Item2))
                {
                    object v = c.Value.TryGetValue("Value", out object cv) ? ((CellValue)cv)?.Valore : null;
                    if (v == null) continue;
                    string kind = v is string ? "T" : v is double ? "N" : "D";
                    string testo = v is DateTime d ? d.ToString("o") : v is double n ? n.ToString("R", CultureInfo.InvariantCulture)
                        : ((string)v).Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
                    sb.Append(Range.Nome(c.Key.Item1, c.Key.Item2)).Append('\t').Append(kind).Append('\t').Append(testo).Append('\n');
                }
            }
            File.WriteAllText(file, sb.ToString(), Encoding.UTF8);
            Options.Save.CurrentFileName = file;
        }

        internal void Carica(string file)
        {
            string[] righe = File.ReadAllText(file, Encoding.UTF8).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (righe.Length == 0 || !righe[0].StartsWith("[")) throw new InvalidDataException("'" + file + "' is not a document of this spreadsheet.");
            var fogli = new List<Worksheet>();
            foreach (string riga in righe)
            {
                if (riga.StartsWith("[") && riga.EndsWith("]")) { fogli.Add(new Worksheet(this, riga.Substring(1, riga.Length - 2))); continue; }
                string[] p = riga.Split('\t');
                CellValue v = p[1] == "N" ? double.Parse(p[2], CultureInfo.InvariantCulture)
                    : p[1] == "D" ? DateTime.Parse(p[2], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : (CellValue)Regex.Unescape(p[2]);
                fogli[fogli.Count - 1][p[0]].Value = v;
            }
            Worksheets.Fogli.Clear();
            Worksheets.Fogli.AddRange(fogli);
            Options.Save.CurrentFileName = file;
        }
    }

    public class WorksheetCollection
    {
        readonly Workbook _wb;
        internal readonly List<Worksheet> Fogli = new List<Worksheet>();
        internal WorksheetCollection(Workbook wb) { _wb = wb; }

        public int Count => Fogli.Count;
        public Worksheet this[int index] => Fogli[index];

        public Worksheet Add(string name)
        {
            var ws = new Worksheet(_wb, name);
            Fogli.Add(ws);
            return ws;
        }
    }

    public class Worksheet
    {
        internal readonly IWorkbook Workbook;
        /// <summary>Formats and value of each cell written, by (row, column), both from 0.</summary>
        internal readonly Dictionary<(int, int), Dictionary<string, object>> Celle = new Dictionary<(int, int), Dictionary<string, object>>();
        internal readonly Dictionary<int, double> Larghezze = new Dictionary<int, double>(), AltezzePunti = new Dictionary<int, double>();
        internal readonly List<Range> CelleUnite = new List<Range>();
        internal Worksheet(IWorkbook wb, string name) { Workbook = wb; Name = name; }

        public string Name { get; set; }
        /// <summary>A cell ("B3") or a range of cells ("A1:C1").</summary>
        public Range this[string reference] => new Range(this, reference);
        public CellCollection Cells => new CellCollection(this);
        public ColumnCollection Columns => new ColumnCollection(this);
        public RowCollection Rows => new RowCollection(this);
    }

    public class CellCollection
    {
        readonly Worksheet _ws;
        internal CellCollection(Worksheet ws) { _ws = ws; }
        public Cell this[string reference] => new Cell(_ws, reference);
    }

    public class ColumnCollection
    {
        readonly Worksheet _ws;
        internal ColumnCollection(Worksheet ws) { _ws = ws; }
        /// <summary>A column by its letters ("A").</summary>
        public Column this[string heading] => new Column(_ws, Range.Posizione(heading).Item2);
    }

    public class RowCollection
    {
        readonly Worksheet _ws;
        internal RowCollection(Worksheet ws) { _ws = ws; }
        /// <summary>A row by its number ("1" is the first).</summary>
        public Row this[string heading] => new Row(_ws, int.Parse(heading) - 1);
    }

    public class Column
    {
        readonly Worksheet _ws; readonly int _col;
        internal Column(Worksheet ws, int col) { _ws = ws; _col = col; }
        /// <summary>
        /// This stub only lets the width be set, and it never reads the width back or saves it; in
        /// DevExpress the property can also be read.
        /// </summary>
        public double WidthInCharacters { set { _ws.Larghezze[_col] = value; } }
    }

    public class Row
    {
        readonly Worksheet _ws; readonly int _row;
        internal Row(Worksheet ws, int row) { _ws = ws; _row = row; }
        double PuntiPerUnita => _ws.Workbook.Unit == DocumentUnit.Centimeter ? 72 / 2.54 : 1;
        /// <summary>The height in the workbook's unit.</summary>
        public double RowHeight { set { _ws.AltezzePunti[_row] = value * PuntiPerUnita; } }
    }

    public class Range
    {
        internal readonly Worksheet Foglio;
        internal readonly int Top, Left, Bottom, Right;

        internal Range(Worksheet ws, string reference)
        {
            Foglio = ws;
            string[] p = reference.Split(':');
            (Top, Left) = Posizione(p[0]);
            (Bottom, Right) = Posizione(p[p.Length - 1]);
        }

        /// <summary>"B12" gives (11, 1): row and column from 0; a missing part gives -1.</summary>
        internal static (int, int) Posizione(string rif)
        {
            rif = rif.Trim().Replace("$", "").ToUpperInvariant();
            int c = 0, i = 0;
            for (; i < rif.Length && char.IsLetter(rif[i]); i++) c = c * 26 + rif[i] - 'A' + 1;
            return (i < rif.Length ? int.Parse(rif.Substring(i)) - 1 : -1, c - 1);
        }

        internal static string Nome(int row, int col)
        {
            string s = "";
            for (int c = col + 1; c > 0; c = (c - 1) / 26) s = (char)('A' + (c - 1) % 26) + s;
            return s + (row + 1);
        }

        internal object Leggi(string chiave) =>
            Foglio.Celle.TryGetValue((Top, Left), out var f) && f.TryGetValue(chiave, out object v) ? v : null;

        /// <summary>Writes the value under the key in every cell of the range that the filter lets through.</summary>
        internal void Scrivi(string chiave, object valore, Func<int, int, bool> filtro = null)
        {
            for (int r = Top; r <= Bottom; r++)
                for (int c = Left; c <= Right; c++)
                    if (filtro == null || filtro(r, c))
                    {
                        if (!Foglio.Celle.TryGetValue((r, c), out var f)) Foglio.Celle[(r, c)] = f = new Dictionary<string, object>();
                        f[chiave] = valore;
                    }
        }

        public CellValue Value
        {
            get { return (CellValue)Leggi("Value") ?? CellValue.Empty; }
            set { Scrivi("Value", value); }
        }
        public string NumberFormat { set { Scrivi("NumberFormat", value); } }
        public SpreadsheetFont Font => new SpreadsheetFont(this);
        public Alignment Alignment => new Alignment(this);
        public Borders Borders => new Borders(this);

        /// <summary>The range becomes one cell: only the top-left cell keeps its value.</summary>
        public void Merge()
        {
            Scrivi("Value", null, (r, c) => r != Top || c != Left);
            Foglio.CelleUnite.Add(this);
        }
    }

    public class Cell : Range
    {
        internal Cell(Worksheet ws, string reference) : base(ws, reference) { }
    }

    public class CellValue
    {
        internal readonly object Valore;
        CellValue(object v) { Valore = v; }

        internal static readonly CellValue Empty = new CellValue(null);
        public bool IsText => Valore is string;
        public bool IsNumeric => Valore is double;
        public bool IsDateTime => Valore is DateTime;
        public override string ToString() => Valore?.ToString() ?? "";

        public static implicit operator CellValue(string v) => new CellValue(v);
        public static implicit operator CellValue(double v) => new CellValue(v);
        public static implicit operator CellValue(DateTime v) => new CellValue(v);
    }

    public class SpreadsheetFont
    {
        readonly Range _r;
        internal SpreadsheetFont(Range r) { _r = r; }
        public bool Bold { set { _r.Scrivi("Bold", value); } }
        public double Size { set { _r.Scrivi("Size", value); } }
        public Color Color { set { _r.Scrivi("Color", value); } }
    }

    public class Alignment
    {
        readonly Range _r;
        internal Alignment(Range r) { _r = r; }
        public SpreadsheetHorizontalAlignment Horizontal { set { _r.Scrivi("Horizontal", value); } }
        public SpreadsheetVerticalAlignment Vertical { set { _r.Scrivi("Vertical", value); } }
        public bool WrapText { set { _r.Scrivi("WrapText", value); } }
    }

    public class Borders
    {
        readonly Range _r;
        internal Borders(Range r) { _r = r; }
        public Border TopBorder => new Border(_r, "Top");
        public Border BottomBorder => new Border(_r, "Bottom");
        public Border LeftBorder => new Border(_r, "Left");
        public Border RightBorder => new Border(_r, "Right");

        /// <summary>Every side of every cell of the range, inside and outside.</summary>
        public void SetAllBorders(Color color, BorderLineStyle style)
        {
            foreach (string lato in new[] { "Top", "Bottom", "Left", "Right" })
            {
                _r.Scrivi(lato + "Style", style);
                _r.Scrivi(lato + "Color", color);
            }
        }
    }

    /// <summary>One side of a range: its cells on that edge.</summary>
    public class Border
    {
        readonly Range _r; readonly string _lato;
        internal Border(Range r, string lato) { _r = r; _lato = lato; }
        bool SulLato(int r, int c) => _lato == "Top" ? r == _r.Top : _lato == "Bottom" ? r == _r.Bottom : _lato == "Left" ? c == _r.Left : c == _r.Right;

        public BorderLineStyle LineStyle { set { _r.Scrivi(_lato + "Style", value, SulLato); } }
    }
}
