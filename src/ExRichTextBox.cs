using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalriTia
{
    /// <summary>
    /// RichTextBox that inserts plain text as RTF in a given font, finds text and moves the caret.
    /// </summary>
    public class ExRichTextBox : RichTextBox
    {
        /// <summary>
        /// Inserts the text at the caret (replacing any selection) and gives it the font, so it is
        /// kept in the RTF in that font; without a font it takes the formatting at the caret. The
        /// caret ends up after the inserted text. The text goes in plain and is formatted after,
        /// because Mono misplaces line breaks and the caret when RTF is inserted mid-text.
        /// </summary>
        public void InsertTextAsRtf(string text, Font font = null)
        {
            int start = this.SelectionStart;
            this.SelectedText = text;
            int end = this.SelectionStart;
            if (font != null)
            {
                this.Select(start, end - start);
                this.SelectionFont = font;
                this.Select(end, 0);
            }
        }

        /// <summary>
        /// Mono counts a line break in a selection as two characters, and can leave a selection
        /// empty when its length is set after another selection; so the length is read from the
        /// selected text and set from an empty selection.
        /// </summary>
        public override int SelectionLength
        {
            get { return this.SelectedText.Length; }
            set
            {
                base.SelectionLength = 0;
                base.SelectionLength = value;
            }
        }

        /// <summary>
        /// Position of the first occurrence of find at or after start, or -1; the selection is left
        /// as it is.
        /// </summary>
        public int FindText(string find, int start = 0)
        {
            return this.Text.IndexOf(find, start, StringComparison.Ordinal);
        }

        /// <summary>
        /// Puts the caret at position, selecting length characters from there; both are kept
        /// within the text.
        /// </summary>
        public void MoveCaret(int position, int length)
        {
            int textLength = this.Text.Length;
            position = Math.Max(0, Math.Min(position, textLength));
            this.Select(position, Math.Max(0, Math.Min(length, textLength - position)));
        }
    }
}
