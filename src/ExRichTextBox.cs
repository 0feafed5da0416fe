using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace CalriTia
{
    /// <summary>
    /// RichTextBox that inserts plain text as RTF in a given font, finds text and moves the caret.
    /// </summary>
    public class ExRichTextBox : RichTextBox
    {
        /// <summary>
        /// Inserts the text at the caret (replacing any selection) in the given font, or in the
        /// font at the caret when none is given; the caret ends up after the inserted text.
        /// </summary>
        public void InsertTextAsRtf(string text, Font font = null)
        {
            if (font == null)
                font = this.SelectionFont ?? this.Font;

            StringBuilder rtf = new StringBuilder();
            rtf.Append(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil\fcharset0 ");
            rtf.Append(font.Name);
            rtf.Append(@";}}\f0\fs");
            rtf.Append(((int)Math.Round(font.SizeInPoints * 2)).ToString(CultureInfo.InvariantCulture));
            if (font.Bold)
                rtf.Append(@"\b");
            if (font.Italic)
                rtf.Append(@"\i");
            if (font.Underline)
                rtf.Append(@"\ul");
            if (font.Strikeout)
                rtf.Append(@"\strike");
            rtf.Append(' ');

            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                    rtf.Append('\\').Append(c);
                else if (c == '\n')
                    rtf.Append(@"\par ");
                else if (c == '\t')
                    rtf.Append(@"\tab ");
                else if (c == '\r')
                    continue;
                else if (c > 127)
                    rtf.Append(@"\u").Append(((short)c).ToString(CultureInfo.InvariantCulture)).Append('?');
                else
                    rtf.Append(c);
            }
            rtf.Append('}');

            this.SelectedRtf = rtf.ToString();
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
