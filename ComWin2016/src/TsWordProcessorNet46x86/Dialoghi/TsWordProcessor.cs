/*
 * Builds a rich text editor window on the application's dispatcher and offers document operations
 * for callers on any thread: each member that touches the window checks CheckAccess and, off the
 * UI thread, calls itself again through Invoke, returning its result. The bold, font and alignment
 * methods only record settings that the next ScriviTesto calls apply to the text they write. .rtf
 * and plain text go through TextRange, while .docx is read by parsing word/document.xml directly
 * and written as a minimal package holding only that part and its relationship.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;

namespace TsWordProcessorNet46x86.Dialoghi
{
    /// <summary>
    /// The built-in word processor, used in place of MS-Word when MS-Office is not in use: a
    /// window with a rich text editor that loads and saves .docx, .rtf and plain text, finds text
    /// and writes at the selection with the bold, font and alignment set before. The window lives
    /// on the program's UI thread, so that the old forms can use it from the worker of
    /// ProgressDialog.Execute: each member that touches it runs there.
    /// </summary>
    public class TsWordProcessor
    {
        #region Attributi & Proprieta'

        /// <summary>
        /// Every element and attribute name in the Docx region is built from this namespace, so W +
        /// "p" means w:p.
        /// </summary>
        static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        /// <summary>
        /// Taken from Application.Current in the constructor, so an Application must exist before
        /// the first instance is created.
        /// </summary>
        Dispatcher _dispatcher;
        Window _finestra;
        RichTextBox _rtb;
        /// <summary>
        /// Set by LoadDocumento and SalvaConNome; the Salva button saves under this name.
        /// </summary>
        string _nomeFile;
        // null leaves the formatting of the text around the selection.
        bool? _grassetto;
        string _nomeFont;
        /// <summary>
        /// In points; read only while _nomeFont is not null.
        /// </summary>
        int _dimensioneFont;
        TextAlignment? _allineamento;

        #endregion

        #region Costruttori

        public TsWordProcessor()
        {
            _dispatcher = Application.Current.Dispatcher;
            // Invoke blocks until the window is built, so _finestra and _rtb are set when the
            // constructor returns.
            _dispatcher.Invoke(() =>
            {
                _finestra = new Window { Title = "Word Processor", Width = 900, Height = 700 };
                _rtb = new RichTextBox { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, AcceptsTab = true };
                Button btnSalva = new Button { Content = "Salva", HorizontalAlignment = HorizontalAlignment.Left, Padding = new Thickness(8, 2, 8, 2) };
                // The lambda reads _nomeFile when clicked, so it uses the most recently loaded or
                // saved name.
                btnSalva.Click += (s, e) => SalvaConNome(_nomeFile);
                DockPanel pnl = new DockPanel();
                // The DockPanel's last child fills the remaining space, so the button sits on top
                // and the editor takes the rest.
                DockPanel.SetDock(btnSalva, Dock.Top);
                pnl.Children.Add(btnSalva);
                pnl.Children.Add(_rtb);
                _finestra.Content = pnl;
            });
            _nomeFile = "";
        }

        #endregion

        #region Gestione Documento

        public void Show()
        {
            _dispatcher.Invoke(() => _finestra.Show());
        }

        public void Close()
        {
            _dispatcher.Invoke(() => _finestra.Close());
        }

        /// <summary>
        /// Loads the document by its extension (.docx, .rtf, else plain text); false when the file
        /// does not exist.
        /// </summary>
        public bool LoadDocumento(string nFile)
        {
            // Off the UI thread, the call runs again on the dispatcher and its result is returned;
            // the same pattern opens every member that touches the window.
            if (!_dispatcher.CheckAccess()) return _dispatcher.Invoke(() => LoadDocumento(nFile));
            if (!File.Exists(nFile)) return false;
            _nomeFile = nFile;
            // A fresh document keeps no content from a previous file; CaricaDocx appends its
            // paragraphs to this empty one.
            _rtb.Document = new FlowDocument();
            string ext = Path.GetExtension(nFile).ToLower();
            if (ext == ".docx")
            {
                CaricaDocx(nFile);
            }
            else
            {
                using (FileStream fs = File.OpenRead(nFile))
                    new TextRange(_rtb.Document.ContentStart, _rtb.Document.ContentEnd).Load(fs, ext == ".rtf" ? DataFormats.Rtf : DataFormats.Text);
            }
            // The caret goes to the start, so a ScriviTesto before any search writes at the top.
            _rtb.Selection.Select(_rtb.Document.ContentStart, _rtb.Document.ContentStart);
            return true;
        }

        public void SalvaConNome(string nFile)
        {
            if (!_dispatcher.CheckAccess()) { _dispatcher.Invoke(() => SalvaConNome(nFile)); return; }
            string ext = Path.GetExtension(nFile).ToLower();
            if (ext == ".docx")
            {
                SalvaDocx(nFile);
            }
            else
            {
                // File.Create truncates an existing file.
                using (FileStream fs = File.Create(nFile))
                    new TextRange(_rtb.Document.ContentStart, _rtb.Document.ContentEnd).Save(fs, ext == ".rtf" ? DataFormats.Rtf : DataFormats.Text);
            }
            _nomeFile = nFile;
        }

        /// <summary>
        /// Selects the first occurrence of the text from the start of the document; the text must
        /// lie within one run of equal formatting.
        /// </summary>
        public bool CercaTesto(string testo)
        {
            if (!_dispatcher.CheckAccess()) return _dispatcher.Invoke(() => CercaTesto(testo));
            // GetNextContextPosition steps across element edges and text runs and returns null
            // past the end, which ends the loop.
            for (TextPointer p = _rtb.Document.ContentStart; p != null; p = p.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (p.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.Text) continue;
                // GetTextInRun stops at the next formatting change and the comparison is
                // case-sensitive, so "abc" stored as "ab" plus a bold "c" is not found.
                int i = p.GetTextInRun(LogicalDirection.Forward).IndexOf(testo, StringComparison.Ordinal);
                if (i < 0) continue;
                // i counts characters within this run's text, so the offset lands on the first
                // matched character.
                TextPointer inizio = p.GetPositionAtOffset(i);
                _rtb.Selection.Select(inizio, inizio.GetPositionAtOffset(testo.Length));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces the selection with the text and leaves the caret after it.
        /// </summary>
        public void ScriviTesto(string txt)
        {
            if (!_dispatcher.CheckAccess()) { _dispatcher.Invoke(() => ScriviTesto(txt)); return; }
            TextSelection sel = _rtb.Selection;
            // Setting Text replaces the selected content, and the selection then spans the new
            // text, so the formatting below touches only it.
            sel.Text = txt;
            if (_grassetto.HasValue)
                sel.ApplyPropertyValue(TextElement.FontWeightProperty, _grassetto.Value ? FontWeights.Bold : FontWeights.Normal);
            if (_nomeFont != null)
            {
                sel.ApplyPropertyValue(TextElement.FontFamilyProperty, new FontFamily(_nomeFont));
                // WPF sizes are in 1/96 inch and points in 1/72, so 12 pt becomes 16.
                sel.ApplyPropertyValue(TextElement.FontSizeProperty, _dimensioneFont * 96.0 / 72.0);
            }
            if (_allineamento.HasValue)
                sel.ApplyPropertyValue(Paragraph.TextAlignmentProperty, _allineamento.Value);
            // Collapsing to the end makes the next ScriviTesto append after this text instead of
            // replacing it.
            sel.Select(sel.End, sel.End);
        }

        public void NuovaRiga()
        {
            if (!_dispatcher.CheckAccess()) { _dispatcher.Invoke(() => NuovaRiga()); return; }
            // InsertParagraphBreak splits the paragraph at the selection end and returns the start
            // of the new paragraph, where the caret is placed.
            TextPointer p = _rtb.Selection.End.InsertParagraphBreak();
            _rtb.Selection.Select(p, p);
        }

        #endregion

        #region Formato

        public void AttivaGrassetto()
        {
            // Only recorded; text already written keeps its formatting.
            _grassetto = true;
        }

        public void DisattivaGrassetto()
        {
            _grassetto = false;
        }

        /// <param name="dimensione">points</param>
        public void AbilitaFont(string nomeFont, int dimensione)
        {
            _nomeFont = nomeFont;
            _dimensioneFont = dimensione;
        }

        public void DisattivaFont()
        {
            // The size stays stored but is ignored until AbilitaFont sets a name again.
            _nomeFont = null;
        }

        public void AbilitaAllineamentoCentrato()
        {
            _allineamento = TextAlignment.Center;
        }

        public void AbilitaAllineamentoSx()
        {
            _allineamento = TextAlignment.Left;
        }

        public void DisattivaAllineamento()
        {
            _allineamento = null;
        }

        #endregion

        #region Docx

        /// <summary>
        /// Reads the paragraphs of word/document.xml (those of tables too) with their alignment and
        /// the runs with bold, font and size; adjacent runs of equal formatting are joined so that
        /// a text split by Word can be found.
        /// </summary>
        void CaricaDocx(string nFile)
        {
            XDocument doc;
            // Only the part at /word/document.xml is read, so headers and styles are not loaded;
            // the XML is fully loaded before the package closes.
            using (Package pkg = Package.Open(nFile, FileMode.Open, FileAccess.Read))
                doc = XDocument.Load(pkg.GetPart(new Uri("/word/document.xml", UriKind.Relative)).GetStream());
            // Descendants also finds paragraphs inside table cells, which become plain consecutive
            // paragraphs.
            foreach (XElement p in doc.Descendants(W + "p"))
            {
                Paragraph par = new Paragraph();
                string jc = (string)p.Elements(W + "pPr").Elements(W + "jc").Attributes(W + "val").FirstOrDefault();
                // center maps to Center, right or end to Right, both to Justify; any other value
                // or none gives Left.
                par.TextAlignment = jc == "center" ? TextAlignment.Center : jc == "right" || jc == "end" ? TextAlignment.Right : jc == "both" ? TextAlignment.Justify : TextAlignment.Left;
                Run ultimo = null;
                foreach (XElement r in p.Descendants(W + "r"))
                {
                    XElement rPr = r.Element(W + "rPr");
                    // Only the run's direct properties count. A bare <w:b/> yields "1" (bold),
                    // <w:b w:val="0"/> yields "0", and no w:b yields "0".
                    string b = (string)rPr?.Element(W + "b")?.Attribute(W + "val") ?? (rPr?.Element(W + "b") != null ? "1" : "0");
                    string font = (string)rPr?.Element(W + "rFonts")?.Attribute(W + "ascii");
                    string sz = (string)rPr?.Element(W + "sz")?.Attribute(W + "val");
                    foreach (XElement t in r.Elements())
                    {
                        if (t.Name == W + "br" || t.Name == W + "cr")
                        {
                            par.Inlines.Add(new LineBreak());
                            // Clearing ultimo keeps text after a break from merging into the run
                            // before it.
                            ultimo = null;
                            continue;
                        }
                        if (t.Name != W + "t" && t.Name != W + "tab") continue;
                        string testo = t.Name == W + "tab" ? "\t" : t.Value;
                        Run run = new Run(testo) { FontWeight = b == "1" || b == "true" || b == "on" ? FontWeights.Bold : FontWeights.Normal };
                        if (font != null) run.FontFamily = new FontFamily(font);
                        // w:sz is in half-points: 24 means 12 pt, then 16 WPF units.
                        if (sz != null) run.FontSize = Convert.ToDouble(sz) / 2 * 96.0 / 72.0;
                        // Runs "ab" and "c" with equal weight, family and size become one Run
                        // "abc", which lets CercaTesto find text that Word split.
                        if (ultimo != null && ultimo.FontWeight == run.FontWeight && ultimo.FontFamily.Equals(run.FontFamily) && ultimo.FontSize == run.FontSize)
                        {
                            ultimo.Text += testo;
                            continue;
                        }
                        par.Inlines.Add(run);
                        ultimo = run;
                    }
                }
                _rtb.Document.Blocks.Add(par);
            }
        }

        void SalvaDocx(string nFile)
        {
            XElement body = new XElement(W + "body");
            // Only Paragraph blocks are written; lists, tables and other blocks are dropped.
            foreach (Paragraph par in _rtb.Document.Blocks.OfType<Paragraph>())
            {
                string jc = par.TextAlignment == TextAlignment.Center ? "center" : par.TextAlignment == TextAlignment.Right ? "right" : par.TextAlignment == TextAlignment.Justify ? "both" : "left";
                XElement p = new XElement(W + "p", new XElement(W + "pPr", new XElement(W + "jc", new XAttribute(W + "val", jc))));
                AggiungiRuns(p, par.Inlines);
                body.Add(p);
            }
            // FileMode.Create overwrites the file; the package gets only the main part plus the
            // package-level officeDocument relationship that points to it.
            using (Package pkg = Package.Open(nFile, FileMode.Create))
            {
                PackagePart part = pkg.CreatePart(new Uri("/word/document.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml");
                pkg.CreateRelationship(part.Uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
                using (Stream s = part.GetStream())
                    new XDocument(new XElement(W + "document", new XAttribute(XNamespace.Xmlns + "w", W.NamespaceName), body)).Save(s);
            }
        }

        void AggiungiRuns(XElement p, InlineCollection inlines)
        {
            foreach (Inline i in inlines)
            {
                // Span subclasses such as Bold are flattened into the same w:p; their runs report
                // the inherited weight, so bold still reaches w:b.
                if (i is Span span)
                {
                    AggiungiRuns(p, span.Inlines);
                }
                else if (i is LineBreak)
                {
                    p.Add(new XElement(W + "r", new XElement(W + "br")));
                }
                else if (i is Run run)
                {
                    XElement rPr = new XElement(W + "rPr",
                        new XElement(W + "rFonts", new XAttribute(W + "ascii", run.FontFamily.Source), new XAttribute(W + "hAnsi", run.FontFamily.Source)),
                        new XElement(W + "sz", new XAttribute(W + "val", Math.Round(run.FontSize * 72.0 / 96.0 * 2))));
                    if (run.FontWeight == FontWeights.Bold)
                        rPr.Element(W + "rFonts").AddAfterSelf(new XElement(W + "b"));
                    // xml:space="preserve" keeps leading and trailing spaces of the run text.
                    p.Add(new XElement(W + "r", rPr, new XElement(W + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), run.Text)));
                }
            }
        }

        #endregion
    }
}
