// Stand-in for TX Text Control's word processor control (TXTextControl.TextControl): a
// System.Windows.Forms.RichTextBox with the members CalriTia calls. Text lines end in "\n".
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace TXTextControl
{
    public enum StringStreamType { RichTextFormat, PlainText, HTMLFormat }
    public enum StreamType { RichTextFormat, MSWord, WordprocessingML }
    [Flags]
    public enum FindOptions { MatchCase = 1, NoMessageBox = 2 }
    public enum EditMode { Edit, ReadOnly }
    public enum ViewMode { PrintLayout }

    public class LoadSettings { }

    public class InputPosition
    {
        internal readonly int Position;
        public InputPosition(int position) { Position = position; }
    }

    // Used as the printed page's margins, in hundredths of an inch.
    public class PageMargins
    {
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }

    public class DisplayColors
    {
        public Color DesktopColor { get; set; }
    }

    // The whole text is one page.
    public class Page
    {
        private readonly TextControl owner;
        internal Page(TextControl owner) { this.owner = owner; }
        public int Length { get { return owner.Text.Length; } }
        public void Select() { owner.SelectAll(); }
    }

    public class PageCollection
    {
        private readonly TextControl owner;
        internal PageCollection(TextControl owner) { this.owner = owner; }
        public Page this[int number]
        {
            get
            {
                if (number != 1) throw new ArgumentOutOfRangeException("number");
                return new Page(owner);
            }
        }
    }

    public class TextControl : RichTextBox
    {
        private string last = string.Empty;
        private bool ownEdit;
        internal int CaretAt = -1;
        internal Font CaretFont;
        internal Color CaretColor;

        public event TextFieldEventHandler TextFieldClicked;
        public event TextFieldEventHandler TextFieldCreated;
        public event HypertextLinkEventHandler HypertextLinkClicked;

        public TextControl()
        {
            ApplicationFields = new ApplicationFieldCollection(this);
        }

        public ApplicationFieldCollection ApplicationFields { get; private set; }
        public HeaderFooterCollection HeadersAndFooters { get; } = new HeaderFooterCollection();
        public PageMargins PageMargins { get; } = new PageMargins();
        public DisplayColors DisplayColors { get; } = new DisplayColors();
        public ViewMode ViewMode { get; set; }

        public EditMode EditMode
        {
            get { return ReadOnly ? EditMode.ReadOnly : EditMode.Edit; }
            set { ReadOnly = value == EditMode.ReadOnly; }
        }

        public Selection Selection
        {
            get { return new Selection(this); }
            set { Select(value.Start, value.Length); }
        }

        public InputPosition InputPosition
        {
            set { Select(value.Position, 0); }
        }

        // Mono's RichTextBox raises no TextChanged when its RTF is set.
        public new string Rtf
        {
            get { return base.Rtf; }
            set
            {
                base.Rtf = ReadableRtf(value);
                OnTextChanged(EventArgs.Empty);
            }
        }

        // Mono's RichTextBox counts a line break in a selection as two characters, and can leave
        // a selection empty when its length is set after another selection; so the length is
        // read from the selected text and set from an empty selection.
        public override int SelectionLength
        {
            get { return SelectedText.Length; }
            set
            {
                base.SelectionLength = 0;
                base.SelectionLength = value;
            }
        }

        public PageCollection GetPages() { return new PageCollection(this); }

        public int Find(string text, int start, FindOptions options)
        {
            var comparison = (options & FindOptions.MatchCase) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            int i = Text.IndexOf(text, start, comparison);
            if (i >= 0) Select(i, text.Length);
            return i;
        }

        public void Load(string text, StringStreamType type)
        {
            ApplicationFields.List.Clear();
            if (type == StringStreamType.RichTextFormat)
                Rtf = text;
            else if (type == StringStreamType.HTMLFormat)
                Text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Replace("\r\n", "\n");
            else
                Text = text.Replace("\r\n", "\n");
        }

        public void Save(out string text, StringStreamType type)
        {
            // Callers only save RTF.
            text = WrittenRtf(Rtf, Text);
        }

        public void Load(Stream stream, StreamType type, LoadSettings settings)
        {
            ApplicationFields.List.Clear();
            if (type == StreamType.RichTextFormat)
            {
                var bytes = new MemoryStream();
                stream.CopyTo(bytes);
                string rtf = Encoding.GetEncoding(28591).GetString(bytes.ToArray());
                if (!rtf.TrimStart().StartsWith("{\\rtf")) throw Unreadable();
                try { Rtf = rtf; }
                catch (Exception) { throw Unreadable(); }
            }
            else if (type == StreamType.WordprocessingML)
                Text = ReadDocx(stream);
            else
                throw Unreadable(); // binary Word documents cannot be read here
        }

        private static Exception Unreadable()
        {
            return new FormatException("The document is not of the given format (01-1D01).");
        }

        // The text of each paragraph of word/document.xml, one line each.
        private static string ReadDocx(Stream stream)
        {
            const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            try
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, true))
                {
                    var entry = zip.GetEntry("word/document.xml");
                    if (entry == null) throw Unreadable();
                    var lines = new List<StringBuilder>();
                    bool inText = false;
                    using (var reader = XmlReader.Create(entry.Open()))
                    {
                        while (reader.Read())
                        {
                            bool isW = reader.NamespaceURI == W;
                            if (reader.NodeType == XmlNodeType.Element && isW && reader.LocalName == "p")
                                lines.Add(new StringBuilder());
                            else if (reader.NodeType == XmlNodeType.Element && isW && reader.LocalName == "t")
                                inText = !reader.IsEmptyElement;
                            else if (reader.NodeType == XmlNodeType.EndElement && isW && reader.LocalName == "t")
                                inText = false;
                            else if (inText && lines.Count > 0 && (reader.NodeType == XmlNodeType.Text
                                || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace))
                                lines[lines.Count - 1].Append(reader.Value);
                        }
                    }
                    return string.Join("\n", lines);
                }
            }
            catch (InvalidDataException) { throw Unreadable(); }
            catch (XmlException) { throw Unreadable(); }
        }

        public void Print(string docName)
        {
            using (var doc = new PrintDocument())
            using (var dialog = new PrintDialog())
            {
                doc.DocumentName = docName;
                dialog.Document = doc;
                if (dialog.ShowDialog() != DialogResult.OK) return;
                doc.DefaultPageSettings.Margins = new Margins(PageMargins.Left, PageMargins.Right, PageMargins.Top, PageMargins.Bottom);
                string rest = Text;
                var format = new StringFormat(StringFormatFlags.LineLimit);
                doc.PrintPage += (s, e) =>
                {
                    int chars, lines;
                    e.Graphics.MeasureString(rest, Font, e.MarginBounds.Size, format, out chars, out lines);
                    e.Graphics.DrawString(rest.Substring(0, chars), Font, Brushes.Black, e.MarginBounds, format);
                    rest = rest.Substring(chars);
                    e.HasMorePages = chars > 0 && rest.Length > 0;
                };
                doc.Print();
            }
        }

        // Replaces a range for a field and moves the fields after it; the caret ends after text.
        internal void ReplaceForField(ApplicationField field, int start, int length, string text)
        {
            ownEdit = true;
            Select(start, length);
            Selection.Text = text;
            ownEdit = false;
            ApplicationFields.Shift(start, start + length, text.Length - length, field);
        }

        internal void RaiseTextFieldCreated(ApplicationField field)
        {
            TextFieldCreated?.Invoke(this, new TextFieldEventArgs(field));
        }

        // Mono's RichTextBox writes a character above U+00FF as \' with all its hex digits, which
        // reads back as other characters, and can end its RTF with one paragraph break more than
        // the text has; such characters are written as \u and that break goes, so the RTF reads
        // back as the same text.
        internal static string WrittenRtf(string rtf, string text)
        {
            foreach (char c in text.Where(c => c > 0xFF).Distinct().OrderByDescending(c => c))
                rtf = rtf.Replace("\\'" + ((int)c).ToString("X"), "\\uc1\\u" + (short)c + "?");
            if (Regex.Matches(rtf, @"\\par(?![a-z])").Count <= text.Count(c => c == '\n')) return rtf;
            return Regex.Replace(rtf, @"\\par(?![a-z])(?!.*\\par(?![a-z]))", "", RegexOptions.Singleline);
        }

        // Mono's RichTextBox reads a character above 0x7F in RTF as "?", so each is written as \u.
        private static string ReadableRtf(string rtf)
        {
            return Regex.Replace(rtf, @"[^\x00-\x7F]", m => "\\u" + (short)m.Value[0] + "?");
        }

        // Replaces the selection with the RTF; the caret ends after it. Mono's RichTextBox puts
        // RTF of several paragraphs in mid-text with the rest of the line in the wrong place, so
        // the text after the selection is taken off, the RTF goes in at the end and that text is
        // put back as RTF. Mono drops the breaks of table cells, so each cell but a row's last
        // ends in a tab.
        internal void LoadAtSelection(string rtf)
        {
            rtf = Regex.Replace(Regex.Replace(rtf, @"\\cell\s*(?=\\row(?![a-z]))", ""), @"\\cell(?![a-z])", "\\tab");
            int at = SelectionStart, end = at + SelectionLength, length = TextLength;
            ownEdit = true;
            CaretAt = -1;
            Select(end, length - end);
            string tail = SelectedText.Length > 0 ? WrittenRtf(SelectedRtf, SelectedText) : null;
            Select(at, length - at);
            SelectedText = "";
            SelectedRtf = ReadableRtf(rtf);
            int caret = TextLength;
            Select(caret, 0);
            if (tail != null)
            {
                // After a paragraph break that ends the RTF, Mono would put the tail on the line
                // before it; put in again as plain text, the break takes the tail right.
                if (Text.EndsWith("\n"))
                {
                    Select(caret - 1, 1);
                    SelectedText = "";
                    SelectedText = "\n";
                    Select(caret, 0);
                }
                SelectedRtf = tail;
            }
            Select(caret, 0);
            ownEdit = false;
            ApplicationFields.Shift(at, end, TextLength - length, null);
        }

        // The format set at the caret while nothing was selected.
        internal bool HasCaretFormat { get { return SelectionLength == 0 && SelectionStart == CaretAt; } }

        // Edits are found by comparing the text with the text before. Text put in where a format
        // was set at the caret takes that format. Other edits move the fields after the changed
        // range and drop the fields inside it.
        protected override void OnTextChanged(EventArgs e)
        {
            string now = Text;
            int max = Math.Min(now.Length, last.Length), p = 0, s = 0;
            while (p < max && now[p] == last[p]) p++;
            while (s < max - p && now[now.Length - 1 - s] == last[last.Length - 1 - s]) s++;
            if (!ownEdit)
                ApplicationFields.Shift(p, last.Length - s, now.Length - last.Length, null);
            last = now;
            if (p == CaretAt && now.Length - s > p)
            {
                int caret = SelectionStart;
                CaretAt = -1;
                Select(p, now.Length - s - p);
                SelectionFont = CaretFont;
                SelectionColor = CaretColor;
                Select(caret, 0);
            }
            base.OnTextChanged(e);
        }

        // Mono's RichTextBox gives typed text the format set at an empty selection, so a format
        // kept at the caret is handed to it just before a typed character goes in.
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (HasCaretFormat)
            {
                CaretAt = -1;
                SelectionFont = CaretFont;
                SelectionColor = CaretColor;
            }
            base.OnKeyPress(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Left) return;
            int i = GetCharIndexFromPosition(e.Location);
            var field = ApplicationFields.FirstOrDefault(f => i >= f.Start && i < f.Start + f.Text.Length);
            if (field != null) TextFieldClicked?.Invoke(this, new TextFieldEventArgs(field));
        }

        protected override void OnLinkClicked(LinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            HypertextLinkClicked?.Invoke(this, new HypertextLinkEventArgs(new HypertextLink(e.LinkText)));
        }
    }
}
