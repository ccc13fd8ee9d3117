// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.PdfViewer, .Xpf.RichEdit, XtraRichEdit.API.Native), written from this project's callers.
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.Xpf.PdfViewer
{
    /// <summary>Shows a pdf file; keeps the file it was given.</summary>
    public class PdfViewerControl : Control
    {
        static readonly DependencyProperty DocumentSourceProperty = DependencyProperty.Register("DocumentSource", typeof(object), typeof(PdfViewerControl));
        public object DocumentSource { get { return GetValue(DocumentSourceProperty); } set { SetValue(DocumentSourceProperty, value); } }
        public void OpenDocument(string filePath) { DocumentSource = filePath; }
    }
}

namespace DevExpress.Xpf.RichEdit
{
    /// <summary>Rich text editor over a WPF rich text box: RtfText and Text read and write its document.</summary>
    public class RichEditControl : RichTextBox
    {
        public RichEditControl() { Document = new Document(this); }
        public new Document Document { get; }

        public string RtfText
        {
            get { return Document.Range.GetText(DataFormats.Rtf); }
            set { Document.Range.SetText(DataFormats.Rtf, value); }
        }

        public string Text
        {
            get { return Document.Range.GetText(DataFormats.Text); }
            set { Document.Range.SetText(DataFormats.Text, value); }
        }
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>A part of a document.</summary>
    public class DocumentRange
    {
        internal DocumentRange(TextRange range) { TextRange = range; }
        internal TextRange TextRange { get; }

        internal string GetText(string format)
        {
            if (format == DataFormats.Text) return TextRange.Text;
            using (var s = new MemoryStream()) { TextRange.Save(s, format); return Encoding.Default.GetString(s.ToArray()); }
        }

        internal void SetText(string format, string text)
        {
            if (format == DataFormats.Text) { TextRange.Text = text ?? ""; return; }
            using (var s = new MemoryStream(Encoding.Default.GetBytes(text ?? ""))) TextRange.Load(s, format);
        }
    }

    /// <summary>The document of a rich edit control.</summary>
    public class Document
    {
        readonly RichTextBox box;
        internal Document(RichTextBox box) { this.box = box; }

        internal DocumentRange Range { get { return new DocumentRange(new TextRange(box.Document.ContentStart, box.Document.ContentEnd)); } }
        public DocumentRange Selection { get { return new DocumentRange(new TextRange(box.Selection.Start, box.Selection.End)); } }
        public void SelectAll() { box.SelectAll(); }

        /// <summary>Appends the content of a range (of this or another document) at the end.</summary>
        public void AppendDocumentContent(DocumentRange range)
        {
            string rtf = range.GetText(DataFormats.Rtf);
            new DocumentRange(new TextRange(box.Document.ContentEnd, box.Document.ContentEnd)).SetText(DataFormats.Rtf, rtf);
        }
    }
}
