// Stand-in for TX Text Control's selection (TXTextControl.Selection): the selected range of a
// RichTextBox, or a start and length to be selected. Font sizes are in twentieths of a point.
using System.Drawing;
using System.Windows.Forms;

namespace TXTextControl
{
    public enum FontUnderlineStyle { None, Single }
    public enum HorizontalAlignment { Left, Center, Right, Justify }

    public class Selection
    {
        private readonly TextControl box;
        private readonly int start, length;

        public Selection(int start, int length)
        {
            this.start = start;
            this.length = length;
        }

        internal Selection(TextControl box) { this.box = box; }

        public int Start
        {
            get { return box == null ? start : box.SelectionStart; }
            set { box.Select(value, 0); }
        }

        public int Length { get { return box == null ? length : box.SelectionLength; } }

        public string Text
        {
            get { return box.SelectedText; }
            set
            {
                int at = box.SelectionStart;
                box.SelectedText = value;
                box.Select(at + value.Length, 0);
            }
        }

        private Font Font { get { return box.HasCaretFormat ? box.CaretFont : box.SelectionFont ?? box.Font; } }

        // A RichTextBox keeps no format at an empty selection, so the control keeps it for the
        // text put in there next.
        private void SetFont(Font font)
        {
            if (box.SelectionLength > 0)
                box.SelectionFont = font;
            else
            {
                KeepAtCaret();
                box.CaretFont = font;
            }
        }

        private void KeepAtCaret()
        {
            if (box.HasCaretFormat) return;
            box.CaretFont = Font;
            box.CaretColor = box.SelectionColor;
            box.CaretAt = box.SelectionStart;
        }

        private void SetStyle(FontStyle style, bool on)
        {
            SetFont(new Font(Font, on ? Font.Style | style : Font.Style & ~style));
        }

        public bool Bold
        {
            get { return Font.Bold; }
            set { SetStyle(FontStyle.Bold, value); }
        }

        public bool Italic
        {
            get { return Font.Italic; }
            set { SetStyle(FontStyle.Italic, value); }
        }

        public FontUnderlineStyle Underline
        {
            get { return Font.Underline ? FontUnderlineStyle.Single : FontUnderlineStyle.None; }
            set { SetStyle(FontStyle.Underline, value == FontUnderlineStyle.Single); }
        }

        public string FontName
        {
            get { return Font.Name; }
            set { SetFont(new Font(value, Font.SizeInPoints, Font.Style)); }
        }

        public int FontSize
        {
            get { return (int)System.Math.Round(Font.SizeInPoints * 20); }
            set { SetFont(new Font(Font.Name, value / 20f, Font.Style)); }
        }

        public Color ForeColor
        {
            get { return box.HasCaretFormat ? box.CaretColor : box.SelectionColor; }
            set
            {
                if (box.SelectionLength > 0)
                    box.SelectionColor = value;
                else
                {
                    KeepAtCaret();
                    box.CaretColor = value;
                }
            }
        }

        /// <summary>
        /// This property is read-only in this stub, whereas TX Text Control's Selection also lets
        /// TextBackColor be set.
        /// </summary>
        public Color TextBackColor { get { return box.SelectionBackColor; } }

        // A RichTextBox has no named styles.
        public string FormattingStyle { get { return string.Empty; } }

        public ParagraphFormat ParagraphFormat { get { return new ParagraphFormat(box); } }

        // Replaces the selection with the RTF; the caret ends after it.
        public void Load(string text, StringStreamType type)
        {
            // The type argument is ignored here and the text is always read as RTF. TX Text
            // Control's Selection.Load reads the text in the format it is given.
            box.LoadAtSelection(text);
        }

        public void Save(out string text, StringStreamType type)
        {
            // This always writes RTF, whatever the type asks for. TX Text Control's Selection.Save
            // writes the format it is given.
            text = TextControl.WrittenRtf(box.SelectedRtf, box.SelectedText);
        }
    }

    public class ParagraphFormat
    {
        private readonly RichTextBox box;
        internal ParagraphFormat(RichTextBox box) { this.box = box; }

        // A RichTextBox cannot justify, so Justify aligns left.
        public HorizontalAlignment Alignment
        {
            set
            {
                box.SelectionAlignment = value == HorizontalAlignment.Right ? System.Windows.Forms.HorizontalAlignment.Right
                    : value == HorizontalAlignment.Center ? System.Windows.Forms.HorizontalAlignment.Center
                    : System.Windows.Forms.HorizontalAlignment.Left;
            }
        }
    }
}
