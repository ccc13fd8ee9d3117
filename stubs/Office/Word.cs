// Stand-in for Microsoft Office interop (Word), written from this project's callers. No COM and no Word:
// a document keeps its text (read from the file by Open, written as plain text by SaveAs); the selection
// and Find work on that text, typing replaces the selection; fonts and alignment are only kept.
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Word
{
    public enum WdParagraphAlignment { wdAlignParagraphLeft, wdAlignParagraphCenter, wdAlignParagraphRight, wdAlignParagraphJustify }

    public class Application
    {
        public Application() { Documents = new Documents(this); Selection = new Selection(); }
        public bool Visible { get; set; }
        public Documents Documents { get; }
        public Selection Selection { get; }

        public void Quit(ref object saveChanges, ref object a2, ref object a3)
        {
            while (Documents.Elenco.Count > 0) Documents.Elenco[0].Close(ref saveChanges, ref a2, ref a3);
        }
    }

    public class Documents
    {
        private readonly Application _app;
        internal readonly List<Document> Elenco = new List<Document>();
        internal Documents(Application app) { _app = app; }

        public Document Open(ref object fileName, ref object a2, ref object a3, ref object a4, ref object a5, ref object a6,
            ref object a7, ref object a8, ref object a9, ref object a10, ref object a11, ref object a12, ref object a13,
            ref object a14, ref object a15, ref object a16)
        {
            Document doc = new Document(_app, (string)fileName);
            Elenco.Add(doc);
            _app.Selection.Imposta(new Range(doc, 0, 0));
            return doc;
        }
    }

    public class Document
    {
        internal readonly Application App;
        internal string Testo;
        private string _nomeFile;
        internal Document(Application app, string nomeFile) { App = app; _nomeFile = nomeFile; Testo = File.ReadAllText(nomeFile); }

        public Range Content => new Range(this, 0, Testo.Length);
        public Range Range(ref object start, ref object end) => new Range(this, (int)start, (int)end);

        public void SaveAs(ref object fileName, ref object a2, ref object a3, ref object a4, ref object a5, ref object a6,
            ref object a7, ref object a8, ref object a9, ref object a10, ref object a11, ref object a12, ref object a13,
            ref object a14, ref object a15, ref object a16)
        {
            _nomeFile = (string)fileName;
            File.WriteAllText(_nomeFile, Testo);
        }

        public void Close(ref object saveChanges, ref object a2, ref object a3)
        {
            if (Equals(saveChanges, true)) File.WriteAllText(_nomeFile, Testo);
            App.Documents.Elenco.Remove(this);
        }
    }

    public class Range
    {
        internal readonly Document Doc;
        internal Range(Document doc, int start, int end) { Doc = doc; Start = start; End = end; Find = new Find(this); }
        public int Start { get; internal set; }
        public int End { get; internal set; }
        public Find Find { get; }
        public void Select() => Doc.App.Selection.Imposta(this);
    }

    public class Find
    {
        private readonly Range _rng;
        internal Find(Range rng) { _rng = rng; }

        public void ClearFormatting() { }

        /// <summary>Looks for findText (case-sensitive) inside the range; when found the range moves onto it.</summary>
        public bool Execute(ref object findText, ref object a2, ref object a3, ref object a4, ref object a5, ref object a6,
            ref object a7, ref object a8, ref object a9, ref object a10, ref object a11, ref object a12, ref object a13,
            ref object a14, ref object a15)
        {
            string cerca = (string)findText;
            int pos = string.IsNullOrEmpty(cerca) ? -1 : _rng.Doc.Testo.IndexOf(cerca, _rng.Start, _rng.End - _rng.Start, System.StringComparison.Ordinal);
            if (pos < 0) return false;
            _rng.Start = pos;
            _rng.End = pos + cerca.Length;
            return true;
        }
    }

    /// <summary>The application's selection: a span of the active document's text, with the font and alignment set on it.</summary>
    public class Selection
    {
        private Document _doc;
        private int _start, _end;
        public Font Font { get; } = new Font();
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        internal void Imposta(Range rng) { _doc = rng.Doc; _start = rng.Start; _end = rng.End; }

        /// <summary>The text takes the selection's place; the selection becomes the point after it.</summary>
        public void TypeText(string text)
        {
            _doc.Testo = _doc.Testo.Remove(_start, _end - _start).Insert(_start, text);
            _start = _end = _start + text.Length;
        }

        public void TypeParagraph() => TypeText(System.Environment.NewLine);
    }

    public class Font
    {
        public int Bold { get; set; }
        public float Size { get; set; }
        public string Name { get; set; }
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment Alignment { get; set; }
    }
}
