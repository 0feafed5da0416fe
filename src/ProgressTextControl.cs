/*
 * Extends a TX Text Control editor into a notes document divided into sections, each headed by one
 * of the keywords in ProgressText.Keywords. Plain-text lookups go through RefineText, so searches
 * treat CRLF and LF line breaks alike. FindText and GetTextByKey turn a keyword into a span that
 * runs up to the nearest following keyword or to the end of the text. AddNotes, UpdateText and
 * Replace build on those spans: they insert a new bold keyword heading, append to an existing
 * section, or overwrite a section's content. Every write first moves the caret or selection and
 * then goes through InsertTextAsRtf or LoadRtf at that point, so the order of MoveCaret, Select
 * and insert calls matters.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using TXTextControl;
using System.Drawing;

namespace CalriTia
{
    public class ProgressTextControl : TXTextControl.TextControl, IProgressTextControl
    {
        public const int MaxFindTextLength = 99;

        public ProgressTextControl()
            : base()
        {
            // Forces the control to be created at construction, before it is placed on a form.
            // With KeepTextOrder false, new sections are placed by keyword order rather than at
            // the end.
            CreateControl();
            this.KeepTextOrder = false;
        }

        #region Public properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Rtf
        {
            get
            {
                var rtf = string.Empty;
                // Any exception from Save is swallowed, so the getter yields an empty string
                // instead of throwing.
                try
                {
                    this.Save(out rtf, TXTextControl.StringStreamType.RichTextFormat);
                }
                catch { }
                return rtf;
            }

            set
            {
                // Selecting and clearing everything first makes the loaded RTF replace the
                // document; a null or empty value leaves the document empty.
                this.SelectAll();
                this.Clear();
                if (!string.IsNullOrEmpty(value))
                {
                    this.Load(value, TXTextControl.StringStreamType.RichTextFormat);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedText
        {
            get
            {
                // A null selection text becomes an empty string, and CRLF pairs come back as
                // single LF characters.
                var s = this.Selection.Text;
                if (s != null)
                {
                    return RefineText(s);
                }
                else
                {
                    return string.Empty;
                }
            }

            set
            {
                this.Selection.Text = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedRtf
        {
            get
            {
                var rtf = string.Empty;
                // Only the current selection is saved; unlike Rtf, exceptions from Save are not
                // caught here.
                this.Selection.Save(out rtf, TXTextControl.StringStreamType.RichTextFormat);
                return rtf;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Font SelectionFont
        {
            get
            {
                var sel = this.Selection;
                // Size is held in twentieths of a point, as InsertTextAsRtf writes it, so 210
                // gives 10.5.
                return new Font(sel.FontName, sel.FontSize / 20f);
            }
        }

        public int SelectionStart
        {
            get
            {
                return this.Selection.Start;
            }
        }

        public int SelectionLength
        {
            get
            {
                return this.Selection.Length;
            }
        }

        #endregion

        #region IProgressTextControl members

        /// <summary>
        /// When true, AddNewNote always puts a new section at the end of the text instead of
        /// ordering it by its position in ProgressText.Keywords.
        /// </summary>
        public bool KeepTextOrder { get; set; }

        public int FindText(string find, int start = 0)
        {
            find = RefineText(find);
            var text = RefineText(this.Text);
            // Returns -1 when absent; string.IndexOf with a start index uses a culture-sensitive
            // comparison and throws if start exceeds the text length.
            return text.IndexOf(find, start);
        }

        public void InsertTextAsRtf(string text, Font font = null)
        {
            // Writes text over the current selection, applying the font first when one is given so
            // the new text takes it, then collapses the selection to just after the insert so
            // consecutive calls append in order; a caret at 10 with text "abc" ends at 13.
            var sel = this.Selection;

            var i = sel.Start;
            if (font != null)
            {
                sel.FontName = font.Name;
                // The cast truncates: 10.53 pt gives 210.6, stored as 210.
                sel.FontSize = (int)(font.SizeInPoints * 20);
                sel.Bold = font.Bold;
                sel.Italic = font.Italic;
            }
            sel.Text = text;
            this.Selection = new Selection(i + text.Length, 0);
        }

        public void MoveCaret(int position)
        {
            // Positions past the end are clamped to the end; negative values pass through
            // unchanged.
            if (position > this.Text.Length)
            {
                position = this.Text.Length;
            }

            var pos = new InputPosition(position);
            this.InputPosition = pos;
        }

        public string GetTextByKey(string keyword, bool includeKeyword, bool getRtf = false)
        {
            string s = string.Empty;
            // The section runs from the keyword, or from just after it when includeKeyword is
            // false, to the earliest other keyword found from one character past its start. For
            // "A\nx\nB\ny" and keyword "A", B is at 4, so idx becomes 1 with length 3, giving
            // "\nx\n". The span is left selected as a side effect, and an empty result also means
            // the keyword was not found.
            int idx = FindText(keyword, 0);
            if (idx >= 0)
            {
                int i = idx + 1;
                int pos = -1;
                for (int j = 0; j < ProgressText.Keywords.Count; j++)
                {
                    if (ProgressText.Keywords[j] != keyword)
                    {
                        var posNextKeyword = FindText(ProgressText.Keywords[j], i);
                        // Only matches after position 0 count, and the smallest one wins.
                        if (posNextKeyword > 0)
                        {
                            if (pos == -1)
                            {
                                pos = posNextKeyword;
                            }
                            else if (pos > 0 && posNextKeyword < pos)
                            {
                                pos = posNextKeyword;
                            }
                        }
                    }
                }

                if (pos == -1)
                {
                    // No later keyword, so the section reaches the end of the normalised text.
                    pos = RefineText(this.Text).Length;
                }

                if ((idx + keyword.Length - 1) <= pos)
                {
                    if (!includeKeyword)
                    {
                        idx = idx + keyword.Length;
                    }
                    var length = pos - idx;
                    this.Select(idx, length);
                    if (!getRtf)
                    {
                        s = this.SelectedText;
                    }
                    else
                    {
                        s = this.SelectedRtf;
                    }
                }
            }
            return s;
        }

        public void LoadRtf(string rtf)
        {
            // Loads at the current selection rather than replacing the document, so callers
            // position the caret before calling it.
            this.Selection.Load(rtf, TXTextControl.StringStreamType.RichTextFormat);
        }

        /// <summary>
        /// Agrega el texto recibido al final del texto
        /// </summary>
        /// <param name="text">Texto que se quiere agregar</param>
        /// <param name="isRtf">Indica si el texto está en RTF</param>
        /// <param name="title">Titulo de la nota</param>
        public void AppendText(string text, string title = "", bool isRtf = false)
        {
            // Writes ProgressText.Entry, plus an optional title line, in a bold form of the
            // selection font at the end, then writes the body in the control's Font or loads it as
            // RTF.
            this.MoveCaret(this.Text.Length);

            var selectionFont = this.SelectionFont;
            var font = new Font(selectionFont, FontStyle.Bold);
            // SelectionFont builds a new Font on every call, so it is disposed once the bold copy
            // exists; the copy is disposed after InsertTextAsRtf has applied its name, size and
            // style.
            selectionFont.Dispose();
            var newEntryMessage = ProgressText.Entry;
            if (!string.IsNullOrEmpty(title))
            {
                newEntryMessage += title + "\n";
            }
            this.InsertTextAsRtf(newEntryMessage, font);
            font.Dispose();
            if (isRtf)
            {
                this.LoadRtf(text);
            }
            else
            {
                this.InsertTextAsRtf(text, this.Font);
            }
        }

        public void Replace(string find, string text, string keyword, bool isRtf)
        {
            var pos = -1;
            var full = RefineText(this.Text);
            if (!string.IsNullOrEmpty(find))
            {
                find = RefineText(find);
                pos = full.IndexOf(find, Math.Max(0, FindText(keyword)));
            }

            if (pos < 0)
            {
                this.AddNotes(keyword, text, isRtf, true);
            }
            else
            {
                // A newline is added after the replacement unless the match ends the text or is
                // already followed by "\n\n". For a 20-character text with a match at 5 of length
                // 10, inx is 15, and a newline is added unless characters 15 and 16 are both LF.
                var inx = pos + find.Length;
                var addNewLine = false;
                if (inx < full.Length)
                {
                    addNewLine = true;
                    if ((inx + 1) < full.Length)
                    {
                        addNewLine = full.Substring(inx, 2) != "\n\n";
                    }
                }
                this.Select(pos, find.Length);
                if (isRtf)
                {
                    this.LoadRtf(text);
                }
                else
                {
                    this.SelectedText = text;
                }

                if (addNewLine)
                {
                    this.InsertTextAsRtf("\n");
                }
            }
        }

        public void UpdateText(string keyword, string text, bool isRtf)
        {
            // An empty result, whether the section is missing or has no content, routes to
            // AddNotes, which creates the section or appends to it.
            var noteContent = GetTextByKey(keyword, false);
            if (noteContent == "")
            {
                //There is not a Note with the keyword, so must to create a new note with the keyword
                this.AddNotes(keyword, text, isRtf);
            }
            else
            {
                this.Replace(noteContent, text, keyword, isRtf);
            }
        }

        public void AddNotes(string keyword, string note, bool isRtf, bool allowDuplicated = true)
        {
            // With allowDuplicated false, the note is skipped when the section's text already
            // contains it. Keywords not in ProgressText.Keywords throw; otherwise the section is
            // created or extended.
            note = RefineText(note);
            if (!allowDuplicated)
            {
                var exist = this.GetTextByKey(keyword, false).Contains(note);
                if (exist)
                {
                    return;
                }
            }

            if (!ProgressText.Keywords.Contains(keyword))
            {
                throw new InvalidOperationException("Keyword is not defined");
            }

            if (this.FindText(keyword, 0) == -1)
            {
                this.AddNewNote(keyword, note, isRtf);
            }
            else
            {
                this.AddTextToExistNote(keyword, note, isRtf);
            }
        }

        private void AddTextToExistNote(string keyword, string note, bool isRtf)
        {
            // The whole section including its heading is located so the note lands as its last
            // line.
            var source = this.GetTextByKey(keyword, true);
            var position = this.FindText(source, 0);
            position = position + source.Length;

            this.MoveCaret(position);

            var addNewLine = false;
            if (!source.EndsWith("\n"))
            {
                this.InsertTextAsRtf("\n");
                position++;
                this.MoveCaret(position);
                addNewLine = true;
            }

            // The length before inserting lets the note's inserted length be measured afterwards,
            // which also works for RTF; position 30 with lengths 50 then 62 puts the caret at 42.
            var length = this.Text.Length;
            if (isRtf)
            {
                this.LoadRtf(note);
            }
            else
            {
                this.InsertTextAsRtf(note);
            }

            if (!addNewLine)
            {
                this.MoveCaret(position + this.Text.Length - length);
                this.InsertTextAsRtf("\n");
            }
        }

        private void AddNewNote(string keyword, string note, bool isRtf)
        {
            // The new section goes before the first present section whose keyword is at or after
            // this one in ProgressText.Keywords; otherwise it goes after the section of the
            // nearest earlier keyword present, and otherwise at the end. KeepTextOrder forces the
            // end.
            var index = ProgressText.Keywords.IndexOf(keyword);
            var position = 0;
            int i;
            var haveNextKeyword = false;

            if (!this.KeepTextOrder)
            {
                for (i = index; i < ProgressText.Keywords.Count; i++)
                {
                    position = this.FindText(ProgressText.Keywords[i]);
                    if (position >= 0)
                    {
                        haveNextKeyword = true;
                        break;
                    }
                }

                if (position < 0)
                {
                    for (i = index - 1; i >= 0; i--)
                    {
                        position = this.FindText(ProgressText.Keywords[i]);
                        if (position >= 0)
                        {
                            position += this.GetTextByKey(ProgressText.Keywords[i], true).Length;
                            break;
                        }
                    }
                }

                if (position < 0)
                {
                    position = this.Text.Length;
                }
            }
            else
            {
                position = this.Text.Length;
            }
            this.MoveCaret(position);
            this.InsertTextAsRtf("\n", this.Font);
            // Only the written heading is trimmed of surrounding LF characters; the lookups above
            // used the keyword as given.
            keyword = keyword.Trim(new char[] { '\n' });

            var fontKeyword = new Font(this.Font, FontStyle.Bold);
            this.InsertTextAsRtf(keyword, fontKeyword);
            this.InsertTextAsRtf("\n", this.Font);
            if (isRtf)
            {
                this.LoadRtf(note);
            }
            else
            {
                this.InsertTextAsRtf(note, this.Font);
            }
            // A following section exists, so a newline keeps the note separate from it.
            if (haveNextKeyword)
            {
                this.InsertTextAsRtf("\n", this.Font);
            }
        }

        #endregion

        private string RefineText(string s)
        {
            // Null becomes empty and CRLF becomes LF; a lone CR is left as it is.
            if (s == null)
            {
                s = string.Empty;
            }
            s = s.Replace("\r\n", "\n");
            return s;
        }

        public void DisposeControl()
        {
            this.Dispose();
        }

        /// <summary>
        /// The explicit interface member routes IProgressTextControl.Select to the base TextControl
        /// selection.
        /// </summary>
        void IProgressTextControl.Select(int start, int length)
        {
            base.Select(start, length);
        }
    }
}
