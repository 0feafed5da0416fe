/*
 * Keeps a rich-text progress log in sections, each starting with a keyword from
 * ProgressText.Keywords, and edits it by moving the caret and inserting plain or RTF text there.
 * GetTextByKey finds a section's span; AddNotes uses it to skip duplicates and find a section's
 * end, and UpdateText reads a body with it before handing off to Replace or AddNotes. Most methods
 * move the caret or selection as a side effect, so each insertion lands where the previous step
 * left it. Every RTF note enters through the clipboard in LoadRtf.
 */
using System.Windows.Forms;

namespace CalriTia
{
    public class OldProgressTextControl : ExRichTextBox, IProgressTextControl
    {

        /// <summary>
        /// Pastes at the caret, or over the current selection, by way of the clipboard, so the
        /// clipboard holds this RTF afterwards and its earlier contents are gone.
        /// </summary>
        public void LoadRtf(string rtf)
        {
            Clipboard.SetData(DataFormats.Rtf, rtf);
            this.Paste();
        }

        public void AddNotes(string keyword, string note, bool isRtf, bool allowDuplicated = true)
        {
            // With duplicates disallowed, the note is dropped when the section body already
            // contains it as a substring.
            if (!allowDuplicated)
            {
                string cur = GetTextByKey(keyword, false);
                if (cur.Contains(note))
                    return;
            }

            if (!ProgressText.Keywords.Contains(keyword))
            {
                throw new System.InvalidOperationException("Keyword is not defined");
            }

            int index = ProgressText.Keywords.IndexOf(keyword);

            // A missing section goes in keyword-list order: before the first later keyword
            // present, else after the whole section of the nearest earlier keyword present, else
            // at the end. With Keywords A, B, C and only A and C in the text, B goes just before
            // C; with only A present, it goes after A's section.
            if (FindText(keyword, 0) == -1)
            {
                int caret = 0;
                for (int k = index; k < ProgressText.Keywords.Count; k++)
                {
                    caret = FindText(ProgressText.Keywords[k], 0);
                    if (caret >= 0)
                        break;
                }

                if (caret < 0)
                {
                    for (int k = index - 1; k >= 0; k--)
                    {
                        caret = FindText(ProgressText.Keywords[k], 0);
                        if (caret >= 0)
                        {
                            // Adds that section's length, keyword included, to reach its end
                            // rather than its start.
                            caret += GetTextByKey(ProgressText.Keywords[k], true).Length;
                            break;
                        }
                    }
                }

                if (caret < 0)
                    caret = Text.Length;

                MoveCaret(caret, 0);
                // A new section is a newline, the bold keyword with newlines trimmed from both
                // ends, another newline, then the note.
                this.InsertTextAsRtf("\n", this.Font);
                keyword = keyword.Trim('\n');

                System.Drawing.Font font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
                this.InsertTextAsRtf(keyword, font);
                this.InsertTextAsRtf("\n", this.Font);
                if (isRtf)
                {
                    LoadRtf(note);
                }
                else
                {
                    this.InsertTextAsRtf(note, this.Font);
                }
            }
            else
            {
                // The section's end is the first occurrence of its text plus its length.
                string cur = GetTextByKey(keyword, true);
                int caret = this.Text.IndexOf(cur);
                caret = caret + cur.Length;
                MoveCaret(caret, 0);

                bool inserted = false;
                // Keeps one newline between the old body and the note: if the body lacks a
                // trailing newline, one goes before the note and none after; otherwise the note
                // follows the existing newline and a new one follows it, so the next keyword still
                // starts a line.
                if (!cur.EndsWith("\n"))
                {
                    this.InsertTextAsRtf("\n");
                    caret++;
                    MoveCaret(caret, 0);
                    inserted = true;
                }
                int length = Text.Length;
                if (isRtf)
                {
                    LoadRtf(note);
                }
                else
                {
                    this.InsertTextAsRtf(note);
                }
                if (!inserted)
                {
                    // The trailing newline lands right after the text the note added, which for
                    // RTF is shorter than the markup.
                    MoveCaret(caret + Text.Length - length, 0);
                    this.InsertTextAsRtf("\n");
                }
            }
        }

        /// <summary>
        /// Adds an entry at the very end: a bold header of ProgressText.Entry, plus the title and a
        /// newline when a title is given, then the text. The bold font comes from SelectionFont
        /// after the caret reaches the end.
        /// </summary>
        public void AppendText(string text, string title = "", bool isRtf = false)
        {
            MoveCaret(this.Text.Length, 0);

            System.Drawing.Font font = new System.Drawing.Font(this.SelectionFont, System.Drawing.FontStyle.Bold);
            
            string nl = ProgressText.Entry;
            if (!string.IsNullOrEmpty(title))
                nl += title + "\n";
            this.InsertTextAsRtf(nl, font);
            if (isRtf)
            {
                LoadRtf(text);
            }
            else
            {
                InsertTextAsRtf(text, this.Font);
            }
        }

        /// <summary>
        /// Returns the text from this keyword up to the earliest other keyword found after it, or
        /// to the end; empty when the keyword is missing. The selection is changed as a side effect.
        /// </summary>
        public string GetTextByKey(string keyword, bool includeKeyword, bool getRtf = false)
        {
            string ret = string.Empty;
            int start = FindText(keyword, 0);
            if (start >= 0)
            {
                // Other keywords are searched from one past this keyword's start and the keyword
                // itself is skipped, so the section ends at the nearest following keyword,
                // whatever its place in the list.
                int searchStart = start + 1;
                int next = -1;
                for (int j = 0; j < ProgressText.Keywords.Count; j++)
                {
                    if (ProgressText.Keywords[j] != keyword)
                    {
                        int cur = FindText(ProgressText.Keywords[j], searchStart);
                        if (cur > 0)
                        {
                            if (next == -1)
                                next = cur;
                            else if (next > 0 && cur < next)
                                next = cur;
                        }
                    }
                }

                if (next == -1)
                    next = Text.Length;

                // The span is kept only when the next keyword starts no earlier than this
                // keyword's last character. For a 6-character keyword at 10 and the next at 40,
                // the span is 10 to 40 (length 30), or 16 to 40 (length 24) without the keyword.
                if (start + keyword.Length - 1 <= next)
                {
                    if (!includeKeyword)
                        start = start + keyword.Length;
                    int length = next - start;
                    this.SelectionStart = start;
                    this.SelectionLength = length;
                    if (!getRtf)
                        ret = this.SelectedText;
                    else
                        ret = this.SelectedRtf;
                }
            }
            return ret;
        }
        public void MoveCaret(int position)
        {
            this.MoveCaret(position, 0);
        }


        public void Replace(string find, string text, string keyword, bool isRtf)
        {
            // An empty find string adds the text to the keyword's section instead, duplicates
            // allowed.
            if(find==string.Empty)
            {
                AddNotes(keyword, text, isRtf, true);
                return;
            }

            int findCaret = Text.IndexOf(find, System.Math.Max(0, FindText(keyword, 0)));
            // Only the first occurrence from the keyword on (from the start when the keyword is
            // absent) is replaced, so the same text in an earlier section is left alone.
            if (findCaret >= 0)
            {
                // Selecting the match lets the paste or the SelectedText assignment overwrite
                // exactly those characters.
                this.SelectionStart = findCaret;
                this.SelectionLength = find.Length;
                if (isRtf)
                {
                    LoadRtf(text);
                }
                else
                {
                    this.SelectedText = text;
                }
            }
        }

        /// <summary>
        /// An empty body (missing section or nothing after the keyword) goes to AddNotes; otherwise
        /// Replace swaps the body, searched from the keyword on. The body runs up to the next
        /// keyword, so a newline ending it is replaced too.
        /// </summary>
        public void UpdateText(string keyword, string text, bool isRtf)
        {
            string find = GetTextByKey(keyword, false);
            if (find == "")
            {
                AddNotes(keyword, text, isRtf, true);
            }
            else
            {
                Replace(find, text, keyword, isRtf);
            }
        }

        public void DisposeControl()
        { this.Dispose(); }

        #region Interface Members
        void IProgressTextControl.Select(int start, int length)
        {
            this.Select(start, length);
        }
        string IProgressTextControl.SelectedRtf
        {
            get
            {
                return SelectedRtf;
            }
        }
        System.Drawing.Font IProgressTextControl.SelectionFont
        {
            get
            {
                return SelectionFont;
            }
        }
        int IProgressTextControl.SelectionStart
        {
            get
            {
                return SelectionStart;
            }
        }
        #endregion
    }
}
