// Stand-in for Microsoft Office interop (Excel), written from this project's callers. No COM and no Excel:
// a workbook keeps the values and formats written to its cells, SaveAs writes each sheet's values as
// tab-separated text (numbers shown through their NumberFormat, invariant culture), Open reads that text back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Keeps workbooks in memory only: formats are stored per cell and never saved, so a saved file
    /// holds just the shown text, and Open brings back values without any formats.
    /// </summary>
    public enum XlHAlign { xlHAlignLeft, xlHAlignCenter, xlHAlignRight, xlHAlignJustify }
    public enum XlVAlign { xlVAlignTop, xlVAlignCenter, xlVAlignBottom }
    public enum XlBorderWeight { xlThin, xlMedium, xlThick }
    public enum XlBordersIndex { xlEdgeLeft, xlEdgeTop, xlEdgeBottom, xlEdgeRight }
    public enum XlLineStyle { xlDouble }
    public enum XlFileFormat { xlWorkbookNormal }
    public enum XlSaveAsAccessMode { xlNoChange, xlShared }
    public enum XlSaveConflictResolution { xlLocalSessionChanges }

    public class Application
    {
        public Application() { Workbooks = new Workbooks(this); }
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; }
        internal Workbook ActiveWorkbook { get; set; }
        /// <summary>The sheets of the active workbook.</summary>
        public Sheets Worksheets => ActiveWorkbook.Worksheets;
        public void Quit() { while (Workbooks.Elenco.Count > 0) Workbooks.Elenco[0].Close(false); }
    }

    public class Workbooks
    {
        private readonly Application _app;
        internal readonly List<Workbook> Elenco = new List<Workbook>();
        internal Workbooks(Application app) { _app = app; }

        /// <summary>
        /// The template is ignored, and each new workbook starts with a single unnamed sheet.
        /// </summary>
        public Workbook Add(object template) => Attiva(new Workbook(_app, null));

        /// <summary>Reads a file written by SaveAs: one row a line, cells split by tabs, numbers as double.</summary>
        public Workbook Open(string fileName, params object[] opzioni)
        {
            // The options are ignored and only tab-separated text is read; NumberStyles.Any also
            // takes thousands separators, so text such as 1,234.50 reads back as the number
            // 1234.5.
            Workbook wb = new Workbook(_app, fileName);
            string[] righe = File.ReadAllLines(fileName);
            for (int r = 0; r < righe.Length; r++)
            {
                string[] valori = righe[r].Split('\t');
                for (int c = 0; c < valori.Length; c++)
                    if (valori[c] != "")
                        wb.Worksheets[1].Cella(r + 1, c + 1).Valore = double.TryParse(valori[c], NumberStyles.Any, CultureInfo.InvariantCulture, out double d) ? (object)d : valori[c];
            }
            return Attiva(wb);
        }

        private Workbook Attiva(Workbook wb)
        {
            Elenco.Add(wb);
            _app.ActiveWorkbook = wb;
            return wb;
        }
    }

    public class Workbook
    {
        internal readonly Application App;
        private string _nomeFile;
        internal Workbook(Application app, string nomeFile)
        {
            App = app;
            _nomeFile = nomeFile;
            Worksheets = new Sheets();
            Worksheets.Elenco.Add(new Worksheet(this));
        }
        public Sheets Worksheets { get; }
        public Sheets Sheets => Worksheets;

        public void Save() => SaveAs(_nomeFile);

        public void SaveAs(string fileName, params object[] opzioni)
        {
            StringBuilder testo = new StringBuilder();
            foreach (Worksheet foglio in Worksheets.Elenco) foglio.Scrivi(testo);
            File.WriteAllText(fileName, testo.ToString());
            _nomeFile = fileName;
        }

        public void Close(object saveChanges)
        {
            if (Equals(saveChanges, true)) Save();
            App.Workbooks.Elenco.Remove(this);
            if (App.ActiveWorkbook == this) App.ActiveWorkbook = App.Workbooks.Elenco.Count > 0 ? App.Workbooks.Elenco[App.Workbooks.Elenco.Count - 1] : null;
        }
    }

    public class Sheets
    {
        internal readonly List<Worksheet> Elenco = new List<Worksheet>();
        public int Count => Elenco.Count;
        /// <summary>By 1-based number or by name (any case); null when there is no such sheet.</summary>
        public Worksheet this[object indice] => indice is int n
            ? (n >= 1 && n <= Elenco.Count ? Elenco[n - 1] : null)
            : Elenco.Find(f => string.Equals(f.Name, indice as string, StringComparison.OrdinalIgnoreCase));
    }

    public class Worksheet
    {
        private readonly SortedDictionary<int, SortedDictionary<int, Cella>> _righe = new SortedDictionary<int, SortedDictionary<int, Cella>>();
        internal readonly Dictionary<int, object> LarghezzeColonne = new Dictionary<int, object>();
        internal readonly Dictionary<int, object> AltezzeRighe = new Dictionary<int, object>();
        internal Worksheet(Workbook parent) { Parent = parent; Range = new Ranges(this); }
        internal Workbook Parent { get; }
        /// <summary>
        /// A new sheet's name stays null rather than taking Excel's default sheet name, so a lookup
        /// by name finds it only after Name is set.
        /// </summary>
        public string Name { get; set; }
        /// <summary>Range["A1"], Range["A1:H3"], Range["B:B"], Range["4:4"], Range["A1", "H3"].</summary>
        public Ranges Range { get; }

        public void Activate() => Parent.App.ActiveWorkbook = Parent;

        internal Cella Cella(int riga, int colonna)
        {
            if (!_righe.TryGetValue(riga, out var riga0)) _righe[riga] = riga0 = new SortedDictionary<int, Cella>();
            if (!riga0.TryGetValue(colonna, out Cella cella)) riga0[colonna] = cella = new Cella();
            return cella;
        }

        /// <summary>Rows from 1 to the last one used, tabs between columns from 1 to the last one used in the row.</summary>
        internal void Scrivi(StringBuilder testo)
        {
            int ultima = 0;
            foreach (var riga in _righe) foreach (Cella c in riga.Value.Values) if (c.Valore != null) ultima = riga.Key;
            for (int r = 1; r <= ultima; r++)
            {
                string[] valori = new string[0];
                if (_righe.TryGetValue(r, out var celle))
                {
                    int ultimaColonna = 0;
                    foreach (var c in celle) if (c.Value.Valore != null) ultimaColonna = c.Key;
                    valori = new string[ultimaColonna];
                    for (int c = 1; c <= ultimaColonna; c++) valori[c - 1] = celle.TryGetValue(c, out Cella cella) ? cella.Testo() : "";
                }
                testo.Append(string.Join("\t", valori)).Append(Environment.NewLine);
            }
        }
    }

    public class Ranges
    {
        private readonly Worksheet _foglio;
        internal Ranges(Worksheet foglio) { _foglio = foglio; }
        public Range this[string indirizzo] => new Range(_foglio, indirizzo);
        public Range this[string cellaInizio, string cellaFine] => new Range(_foglio, cellaInizio + ":" + cellaFine);
    }

    internal class Cella
    {
        public object Valore;
        public readonly Dictionary<string, object> Formati = new Dictionary<string, object>();

        /// <summary>The value as the cell shows it; tabs and line breaks become spaces so the row stays one line.</summary>
        public string Testo()
        {
            string testo = Valore is double d && Formati.TryGetValue("NumberFormat", out object formato)
                ? d.ToString((string)formato, CultureInfo.InvariantCulture)
                : Convert.ToString(Valore, CultureInfo.InvariantCulture) ?? "";
            return testo.Replace("\r\n", " ").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }
    }

    /// <summary>
    /// A block of cells: "A1", "A1:H3", whole columns "B:B" (rows 0) or whole rows "4:4" (columns 0). Values
    /// and formats go to each cell of the block and are read from its first cell.
    /// </summary>
    public class Range
    {
        private readonly Worksheet _foglio;
        private readonly string _indirizzo;
        private readonly int _r1, _c1, _r2, _c2;

        internal Range(Worksheet foglio, string indirizzo)
        {
            _foglio = foglio;
            _indirizzo = indirizzo;
            string[] parti = indirizzo.Replace("$", "").Split(':');
            Punto(parti[0], out _r1, out _c1);
            Punto(parti[parti.Length - 1], out _r2, out _c2);
        }

        private static void Punto(string s, out int riga, out int colonna)
        {
            int i = 0;
            colonna = 0;
            for (; i < s.Length && char.IsLetter(s[i]); i++) colonna = colonna * 26 + char.ToUpperInvariant(s[i]) - 'A' + 1;
            riga = i < s.Length ? int.Parse(s.Substring(i)) : 0;
        }

        private IEnumerable<Cella> Celle()
        {
            // Whole-column addresses such as "B:B" have row 0 and whole-row ones column 0, so no
            // cells are yielded and values or formats set on them are dropped, unlike Excel.
            for (int r = _r1; r <= _r2 && r > 0; r++)
                for (int c = _c1; c <= _c2 && c > 0; c++)
                    yield return _foglio.Cella(r, c);
        }

        internal void Imposta(string formato, object valore) { foreach (Cella c in Celle()) c.Formati[formato] = valore; }
        /// <summary>
        /// A format never set reads as null instead of Excel's default, and a block with mixed
        /// formats reads its first cell's, where Excel gives null.
        /// </summary>
        internal object Legge(string formato) => _foglio.Cella(_r1, _c1).Formati.TryGetValue(formato, out object v) ? v : null;

        public object Value2
        {
            // Only the first cell is read, where Excel returns a two-dimensional array for a
            // block; a set puts the same object, even an array, into every cell.
            get => _foglio.Cella(_r1, _c1).Valore;
            set { foreach (Cella c in Celle()) c.Valore = value; }
        }
        /// <summary>The stand-in keeps each value as written, so Value reads what Value2 reads.</summary>
        public object Value => Value2;
        public object HorizontalAlignment { get => Legge(nameof(HorizontalAlignment)); set => Imposta(nameof(HorizontalAlignment), value); }
        public object VerticalAlignment { get => Legge(nameof(VerticalAlignment)); set => Imposta(nameof(VerticalAlignment), value); }
        public object WrapText { get => Legge(nameof(WrapText)); set => Imposta(nameof(WrapText), value); }
        public object NumberFormat { get => Legge(nameof(NumberFormat)); set => Imposta(nameof(NumberFormat), value); }
        public Font Font => new Font(this);
        public Interior Interior => new Interior(this);
        public Borders Borders => new Borders(this);

        /// <summary>The cells keep the merged block's address; the value stays in the first cell.</summary>
        public void Merge(object across) => Imposta("MergeArea", _indirizzo);

        public object ColumnWidth
        {
            get => _foglio.LarghezzeColonne.TryGetValue(_c1, out object v) ? v : null;
            set { for (int c = _c1; c <= _c2; c++) _foglio.LarghezzeColonne[c] = value; }
        }
        public object RowHeight
        {
            get => _foglio.AltezzeRighe.TryGetValue(_r1, out object v) ? v : null;
            set { for (int r = _r1; r <= _r2; r++) _foglio.AltezzeRighe[r] = value; }
        }
    }

    public class Font
    {
        private readonly Range _rng;
        internal Font(Range rng) { _rng = rng; }
        public object Bold { get => _rng.Legge("Font.Bold"); set => _rng.Imposta("Font.Bold", value); }
        public object Size { get => _rng.Legge("Font.Size"); set => _rng.Imposta("Font.Size", value); }
        public object Color { get => _rng.Legge("Font.Color"); set => _rng.Imposta("Font.Color", value); }
    }

    public class Interior
    {
        private readonly Range _rng;
        internal Interior(Range rng) { _rng = rng; }
        public object Color { get => _rng.Legge("Interior.Color"); set => _rng.Imposta("Interior.Color", value); }
    }

    /// <summary>Color and Weight of all four edges, or one edge through Borders[XlBordersIndex].</summary>
    public class Borders
    {
        private readonly Range _rng;
        internal Borders(Range rng) { _rng = rng; }
        public Border this[XlBordersIndex bordo] => new Border(_rng, "Border." + bordo);
        public object Color { set { foreach (XlBordersIndex b in Enum.GetValues(typeof(XlBordersIndex))) this[b].Color = value; } }
        public object Weight { set { foreach (XlBordersIndex b in Enum.GetValues(typeof(XlBordersIndex))) this[b].Weight = value; } }
    }

    public class Border
    {
        private readonly Range _rng;
        private readonly string _nome;
        internal Border(Range rng, string nome) { _rng = rng; _nome = nome; }
        internal object Color { set => _rng.Imposta(_nome + ".Color", value); }
        public object Weight { get => _rng.Legge(_nome + ".Weight"); set => _rng.Imposta(_nome + ".Weight", value); }
        public object LineStyle { get => _rng.Legge(_nome + ".LineStyle"); set => _rng.Imposta(_nome + ".LineStyle", value); }
    }
}
