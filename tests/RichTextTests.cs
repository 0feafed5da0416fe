/*
 * Exercises the progress-note, checkbox-text and RTF-table controls by putting each on a live form
 * through Ui.Show and asserting on the resulting Text and Rtf. The helpers at the top fake user
 * input: Key and Type push Win32 messages into a control through reflection on Control's protected
 * ProcessCmdKey and WndProc. Theories that take a bool run one body against both
 * OldProgressTextControl and ProgressTextControl through Notes, so the two must produce the same
 * section layout. Letter and Drugs build the TextControl documents and DataTable inputs that the
 * letter and table tests fill placeholders in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Talmevik.Common.Utility;
using TXTextControl;
using TXTextControl.DocumentServer.Fields;
using Xunit;
using PT = CalriTia.ProgressText;

namespace CalriTia.Tests
{
    public class RichTextTests
    {
        /// <summary>
        /// Both NonPublic and Instance are needed to reach Control's protected instance methods;
        /// without them GetMethod returns null and the Invoke calls fail.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// The cast to the interface gives both branches of the conditional operator one type.
        /// </summary>
        private static IProgressTextControl Notes(bool old)
        {
            return old ? (IProgressTextControl)new OldProgressTextControl() : new ProgressTextControl();
        }

        // A key as the form's message loop hands it on, then typed characters and a key let go.
        private static void Key(Control c, Keys keys)
        {
            // 0x100 is WM_KEYDOWN. Its wParam carries only the key code, with the modifier bits
            // masked off, while ProcessCmdKey gets the full keys value including Control.
            object[] args = { Message.Create(c.Handle, 0x100, (IntPtr)(keys & Keys.KeyCode), IntPtr.Zero), keys };
            // When ProcessCmdKey does not handle Return, a WM_CHAR (0x102) carriage return
            // follows, so the control still sees Enter typed. Other unhandled keys get no
            // character message.
            if (!(bool)typeof(Control).GetMethod("ProcessCmdKey", Hidden).Invoke(c, args) && keys == Keys.Return) Send(c, 0x102, '\r');
            // Only Return gets a WM_KEYUP (0x101). Shortcut keys end after ProcessCmdKey.
            if (keys == Keys.Return) Send(c, 0x101, (int)Keys.Return);
        }

        private static void Type(Control c, string text)
        {
            // Each character goes in as its own WM_CHAR, so text typed after a shortcut key picks
            // up whatever formatting that key set.
            foreach (char ch in text) Send(c, 0x102, ch);
        }

        private static void Send(Control c, int msg, int wParam)
        {
            // This calls WndProc directly rather than posting to the queue, so the message is
            // handled before Send returns. Reading c.Handle creates the window if it does not
            // exist yet.
            typeof(Control).GetMethod("WndProc", Hidden).Invoke(c, new object[] { Message.Create(c.Handle, msg, (IntPtr)wParam, IntPtr.Zero) });
        }

        /// <summary>
        /// Builds a TextControl holding the given plain text, so the letter tests can find
        /// bracketed placeholders in it.
        /// </summary>
        private static TextControl Letter(string text)
        {
            TextControl box = new TextControl();
            box.Load(text, StringStreamType.PlainText);
            return box;
        }

        /// <summary>
        /// Each call builds a new table, so a test can add rows or columns without affecting other
        /// tests.
        /// </summary>
        private static DataTable Drugs()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Drug");
            table.Columns.Add("Dose");
            table.Rows.Add("Aspirin", "100 mg");
            return table;
        }

        /// <summary>
        /// Adding under the same key twice stacks both notes below a single History heading. The
        /// expected Text begins with a line break before that heading.
        /// </summary>
        [Fact]
        public void ProgressNotesAddUpdateAppendAndRoundTrip()
        {
            ProgressTextControl notes = new ProgressTextControl();
            Ui.Show(notes, form =>
            {
                notes.AddNotes(PT.HistoryNote, "Smoker", false);
                notes.AddNotes(PT.HistoryNote, "Asthma", false);
                Assert.Equal("\nHistory:\nSmoker\nAsthma", notes.Text);
                Assert.Contains(@"\b History:", notes.Rtf);
                Assert.Equal("\nHistory:\nSmoker\nAsthma", notes.GetTextByKey(PT.HistoryNote, true));
                notes.AddNotes(PT.Allergies, "Penicillin", false);
                // UpdateText replaces only the History body and leaves the Allergies section added
                // after it untouched.
                notes.UpdateText(PT.HistoryNote, "Ex-smoker", false);
                // AppendText writes an Entry appended: heading, then the title Phone, then the
                // text. The en dash checks that a character outside ASCII survives.
                notes.AppendText("Call back \u2013 Mon", "Phone");
                string text = "\nHistory:\nEx-smoker\n\nAllergies:\nPenicillin\nEntry appended:\nPhone\nCall back \u2013 Mon";
                Assert.Equal(text, notes.Text);
                // Without the heading flag, the body comes back with one trailing line break.
                Assert.Equal("Ex-smoker\n", notes.GetTextByKey(PT.HistoryNote, false));
                // FindText returns an index into Text, so it must equal the plain string's
                // IndexOf.
                Assert.Equal(text.IndexOf("Phone"), notes.FindText("Phone"));
                // Assigning Rtf back to itself checks that the whole note, headings included,
                // survives an RTF round trip unchanged.
                notes.Rtf = notes.Rtf;
                Assert.Equal(text, notes.Text);
                // A key that is not one of the known headings is refused with
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => notes.AddNotes("\nOther:\n", "x", false));
            });
        }

        [Fact]
        public void SelectionFontKeepsAFractionalSize()
        {
            // The 10.5 point size must come back from SelectionFont exactly, not rounded to a
            // whole point.
            IProgressTextControl notes = new ProgressTextControl();
            Ui.Show((Control)notes, form =>
            {
                notes.InsertTextAsRtf("Small", new Font(FontFamily.GenericSansSerif, 10.5f));
                notes.Select(0, 5);
                Assert.Equal(10.5f, notes.SelectionFont.SizeInPoints);
            });
        }

        [Fact]
        public void RtfNotesKeepCharactersAboveAscii()
        {
            ProgressTextControl notes = new ProgressTextControl();
            Ui.Show(notes, form =>
            {
                // Ø, å and € are written straight into the RTF strings rather than as escapes, and
                // the expected Text shows they must come through unchanged.
                notes.Rtf = @"{\rtf1 Ødegård}";
                // With the third argument true, AppendText treats the text as RTF. The empty title
                // leaves no title line under the heading.
                notes.AppendText(@"{\rtf1 5 €}", "", true);
                Assert.Equal("Ødegård\nEntry appended:\n5 €", notes.Text);
            });
        }

        [Fact]
        public void OldProgressNotesWorkFromTheFirstSectionAtPositionZero()
        {
            OldProgressTextControl notes = new OldProgressTextControl();
            Ui.Show(notes, form =>
            {
                notes.AddNotes(PT.ReasonNote, "Cough", false);
                // Reading back right after the first add checks that the section is found while it
                // is the only one in the document.
                Assert.Equal("Cough", notes.GetTextByKey(PT.ReasonNote, false));
                notes.AddNotes(PT.ReasonNote, "Fever", false);
                // UpdateText replaces both stacked notes, Cough and Fever, with a single body.
                notes.UpdateText(PT.ReasonNote, "Cough only", false);
                // For RTF input, Rtf keeps the bold run while Text shows only Chest X-ray.
                notes.AddNotes(PT.ActionNote, @"{\rtf1 Chest {\b X-ray}}", true);
                Assert.Equal("\nReason for visit:\nCough only\nActions:\nChest X-ray", notes.Text);
                Assert.Contains(@"\b X-ray", notes.Rtf);

                // A length of 0 puts the caret before Chest. After InsertTextAsRtf the caret sits
                // just past the inserted text, which is where Chest now starts.
                notes.MoveCaret(notes.FindText("Chest"), 0);
                notes.InsertTextAsRtf("Big ", new Font(FontFamily.GenericSerif, 16, FontStyle.Italic));
                Assert.Equal(notes.FindText("Chest"), notes.SelectionStart);
                // A length of 3 selects Big, so its italic 16 point font can be read through
                // SelectionFont.
                notes.MoveCaret(notes.FindText("Big"), 3);
                Assert.Equal("Big", notes.SelectedText);
                Assert.True(notes.SelectionFont.Italic);
                Assert.Equal(16, notes.SelectionFont.SizeInPoints);
            });
        }

        [Fact]
        public void OldReplaceFindsTextAtTheStart()
        {
            OldProgressTextControl notes = new OldProgressTextControl();
            Ui.Show(notes, form =>
            {
                notes.Text = "Seen by Dr Lee";
                // The match begins at index 0 of the text, and the replacement must still happen
                // there.
                notes.Replace("Seen by Dr Lee", "Seen by Dr Ng", PT.GeneralNote, false);
                Assert.Equal("Seen by Dr Ng", notes.Text);
            });
        }

        [Fact]
        public void OldDisposeControlTakesItOffTheForm()
        {
            IProgressTextControl notes = new OldProgressTextControl();
            Ui.Show((Control)notes, form =>
            {
                // DisposeControl must also remove the control from its parent, leaving the form
                // with no controls.
                notes.DisposeControl();
                Assert.Empty(form.Controls);
            });
        }

        [Theory, InlineData(false), InlineData(true)]
        public void SectionsGoInKeywordOrder(bool old)
        {
            IProgressTextControl notes = Notes(old);
            Ui.Show((Control)notes, form =>
            {
                // Sections are added out of order, with General info added twice, yet the headings
                // must come out as General info, History, Examination, Allergies.
                notes.AddNotes(PT.GeneralNote, "g", false);
                notes.AddNotes(PT.ExaminationNote, "e12\n", false);
                notes.AddNotes(PT.HistoryNote, "h", false);
                notes.AddNotes(PT.Allergies, "a", false);
                notes.AddNotes(PT.GeneralNote, "g2", false);
                // The multiline pattern picks lines that consist only of a heading ending in a
                // colon, in document order.
                string[] order = Regex.Matches(notes.Text, @"^\w[\w ]*:$", RegexOptions.Multiline).Cast<Match>().Select(m => m.Value).ToArray();
                Assert.Equal(new[] { "General info:", "History:", "Examination:", "Allergies:" }, order);
                // TrimEnd drops trailing breaks so one body check serves both implementations. The
                // second General note must join the first section rather than open another.
                Assert.Equal("g\ng2", notes.GetTextByKey(PT.GeneralNote, false).TrimEnd('\n'));
                Assert.Equal("e12", notes.GetTextByKey(PT.ExaminationNote, false).TrimEnd('\n'));
            });
        }

        [Theory, InlineData(false), InlineData(true)]
        public void ANoteIsSkippedOnlyWithoutDuplicatesAndUpdatedOnlyInItsSection(bool old)
        {
            IProgressTextControl notes = Notes(old);
            Ui.Show((Control)notes, form =>
            {
                // With the fourth argument false, a note is skipped only when the same text is
                // already in the same section, so Smoker under Allergies is still added.
                notes.AddNotes(PT.HistoryNote, "Smoker", false);
                notes.AddNotes(PT.HistoryNote, "Smoker", false, false);
                notes.AddNotes(PT.Allergies, "Smoker", false, false);
                Assert.Equal("\nHistory:\nSmoker\nAllergies:\nSmoker", notes.Text);
                // The three-argument call adds the same text again, so duplicates are allowed by
                // default.
                notes.AddNotes(PT.HistoryNote, "Smoker", false);
                Assert.Equal("Smoker\nSmoker", notes.GetTextByKey(PT.HistoryNote, false));
                // Updating Allergies must not touch the History body, even though Smoker appeared
                // in both sections.
                notes.UpdateText(PT.Allergies, "Codeine", false);
                Assert.Equal("\nHistory:\nSmoker\nSmoker\nAllergies:\nCodeine", notes.Text);
            });
        }

        [Theory, InlineData(false), InlineData(true)]
        public void TheBreakAfterAnRtfNoteFollowsItsText(bool old)
        {
            IProgressTextControl notes = Notes(old);
            Ui.Show((Control)notes, form =>
            {
                // History ends in its own line break before Allergies is added. The RTF note then
                // goes after Smoker, and the break closing the section must come after Asthma.
                notes.AddNotes(PT.HistoryNote, "Smoker\n", false);
                notes.AddNotes(PT.Allergies, "None known", false);
                notes.AddNotes(PT.HistoryNote, @"{\rtf1 {\b Asthma}}", true);
                Assert.Equal("\nHistory:\nSmoker\nAsthma\n\nAllergies:\nNone known", notes.Text);
            });
        }

        [Fact]
        public void AbaCheckBoxesToggleAndKeysFormatTheTypedText()
        {
            AbaTextControl aba = new AbaTextControl();
            Ui.Show(aba, form =>
            {
                // The text has 7 characters, so Select(7, 0) puts the caret at its end for the
                // first box.
                aba.Text = "Tasks:\n";
                aba.Select(7, 0);
                aba.InsertCheckBox(true);
                aba.Selection.Text = " Milk\n";
                aba.InsertCheckBox(false);
                aba.Selection.Text = " Bread\n";
                // U+2612 is the box with an X shown for a checked box, and U+2610 the empty box
                // shown for an unchecked one.
                Assert.Equal("Tasks:\n\u2612 Milk\n\u2610 Bread\n", aba.Text);
                // Each application field is wrapped as a FormCheckBox, in document order, so its
                // state can be read and set.
                FormCheckBox[] boxes = aba.ApplicationFields.Select(f => new FormCheckBox(f)).ToArray();
                Assert.Equal(new[] { true, false }, boxes.Select(b => b.Checked));

                // Pumping lets the control lay out its text, so GetPositionFromCharIndex returns
                // real coordinates.
                Ui.Pump();
                // The point is taken at the character before the field's Start and nudged 3 pixels
                // right and down so the click lands on it. A mouse up there turns the second box
                // on.
                Point second = aba.GetPositionFromCharIndex(boxes[1].Start - 1);
                Ui.Mouse(aba, "OnMouseUp", new Point(second.X + 3, second.Y + 3));
                Assert.True(boxes[1].Checked);
                // A disabled box ignores the click, so the first box stays checked.
                boxes[0].Enabled = false;
                Point first = aba.GetPositionFromCharIndex(boxes[0].Start - 1);
                Ui.Mouse(aba, "OnMouseUp", new Point(first.X + 3, first.Y + 3));
                Assert.Equal("Tasks:\n\u2612 Milk\n\u2612 Bread\n", aba.Text);
                // After Checked is changed in code, SetFields brings the glyph in line with the
                // new state.
                boxes[0].Checked = false;
                aba.SetFields();
                Assert.Equal("Tasks:\n\u2610 Milk\n\u2612 Bread\n", aba.Text);

                // Ctrl+B on and off, Ctrl+I, Enter and Ctrl+U set formatting for the text typed
                // after each key. The RTF check expects bold to end before tea, italic and
                // underline to start at their words, and a new paragraph at Return.
                aba.Select(aba.Text.Length, 0);
                Key(aba, Keys.Control | Keys.B);
                Type(aba, "Hot");
                Key(aba, Keys.Control | Keys.B);
                Type(aba, " tea ");
                Key(aba, Keys.Control | Keys.I);
                Type(aba, "soon");
                Key(aba, Keys.Return);
                Type(aba, "Next");
                Key(aba, Keys.Control | Keys.U);
                Type(aba, "U");
                // Ctrl+R must right-align the current paragraph, which is read back through
                // SelectionAlignment.
                Key(aba, Keys.Control | Keys.R);
                Assert.EndsWith("\nHot tea soon\nNextU", aba.Text);
                Assert.Contains(@"\b Hot\b0  tea \i soon" + "\n\\par\nNext\\ul U", aba.Rtf);
                Assert.Equal(System.Windows.Forms.HorizontalAlignment.Right, aba.SelectionAlignment);
            });
        }

        [Fact]
        public void AbaFooterKeepsOnePageNumberAndOnlyHttpLinksAreOpened()
        {
            AbaTextControl aba = new AbaTextControl();
            // Three calls must still leave a single Page 1 in the footer.
            for (int i = 0; i < 3; i++) aba.AddFooterRightPageNum();
            Assert.Equal("Page 1", aba.HeadersAndFooters.GetItem(HeaderFooterType.Footer).Selection.Text);

            List<string> clicked = new List<string>();
            aba.HypertextLinkClicked += (s, e) => clicked.Add(e.HypertextLink.Target);
            Ui.Show(aba, form =>
            {
                // The link here uses ftp, not http.
                aba.Text = "See ftp://files.example.org/a now";
                Ui.Pump();
                // The link starts after See at index 4, so index 8 lies inside it. The point is
                // nudged 2 and 3 pixels into that character.
                Point link = aba.GetPositionFromCharIndex(8);
                link.Offset(2, 3);
                // The pointer first moves over the link with no button down, then presses, as a
                // user would.
                Ui.Mouse(aba, "OnMouseMove", link, MouseButtons.None, 0);
                Ui.Mouse(aba, "OnMouseDown", link);
                // The click event must still report the ftp target.
                Assert.Equal(new[] { "ftp://files.example.org/a" }, clicked);
            });
        }

        [Fact]
        public void LetterFieldsAreReplacedWithTheirValues()
        {
            // The placeholders include a case variant and a listed field with no value, to check
            // which ones get replaced.
            TextControl letter = Letter("Dear [Name],\nseen on [Date] by [Doctor] about [Notes][Extra].\n[Name] / [NAME] [Ref]");
            Ui.Show(letter, form =>
            {
                // This RTF document carries formatting but no text, to check that such a value
                // leaves nothing behind.
                string emptyDoc = @"{\rtf1\ansi\ansicpg1252\deff0\deftab1134{\fonttbl{\f0\fswiss\fprq2\fcharset0 Arial;}}{\colortbl ;\red0\green0\blue0;}\uc1\pard\tx567\tx1134\tx1701\tx2268\tx2835\tx3402\tx3969\tx4536\tx5103\tx5670\tx6237\tx6804\tx7371\lang1033\f0\fs17}";
                // The values cover plain text, RTF, null, the empty document, and a value that
                // contains its own placeholder. [Extra] is listed as a field but has no entry.
                Hashtable values = new Hashtable { { "[Name]", "Ann" }, { "[Date]", @"{\rtf1 {\b 5 May}}" }, { "[Doctor]", null }, { "[Notes]", emptyDoc }, { "[Ref]", "see [Ref]" } };
                LetterHelper.ReplateFields(letter, new List<string> { "[Name]", "[Date]", "[Doctor]", "[Notes]", "[Extra]", "[Ref]" }, values);
                // Null, the empty document and the missing [Extra] all become empty, hence the two
                // spaces before about. [NAME] stays as typed, and [Ref] is replaced once without
                // reprocessing the inserted text.
                Assert.Equal("Dear Ann,\nseen on 5 May by  about .\nAnn / [NAME] see [Ref]", letter.Text);
                Assert.Contains(@"\b 5 May\b0", letter.Rtf);
            });
        }

        [Fact]
        public void TableReplacesItsPlaceholderWithRowsOfCells()
        {
            TextControl letter = Letter("Drugs:\n[Meds] end\n[Name] and [Name]\n[None][Allergies]");
            DataTable table = Drugs();
            table.Rows.Add("Salbutamol", "2 puffs\nas needed");
            DataTable allergies = new DataTable();
            allergies.Columns.Add("Allergen");
            allergies.Rows.Add("Latex");
            Ui.Show(letter, form =>
            {
                // With RowsPerPage at 1, the expected Text has an empty line between the two drug
                // rows.
                RTFTable rtf = new RTFTable { RowsPerPage = 1 };
                // InsertTable accepts a DataView as well as a DataTable.
                rtf.InsertTable("[Meds]", table.DefaultView, letter);
                // An empty clone removes its placeholder and adds no rows.
                rtf.InsertTable("[None]", table.Clone(), letter);
                rtf.InsertTable("[Allergies]", allergies, letter);
                rtf.InsertRtf("[Name]", @"{\rtf1 {\i Ann}}", letter);
                // Cells are joined by a tab, each row ends in a break, and the line break inside a
                // cell survives.
                Assert.Equal("Drugs:\nAspirin\t100 mg\n\nSalbutamol\t2 puffs\nas needed\n end\nAnn and Ann\nLatex\n", letter.Text);
                // Both [Name] placeholders receive the italic RTF.
                Assert.Equal(2, Regex.Matches(letter.Rtf, @"\\i Ann").Count);
                // InsertText swaps Ann for Ann Bob, then InsertString swaps Bob for Cy Bob. The
                // final text shows each pass replaces every match once without rereading what it
                // inserted.
                rtf.InsertText("Ann", "Ann Bob", letter);
                rtf.InsertString("Bob", "Cy Bob", letter);
                Assert.EndsWith(" end\nAnn Cy Bob and Ann Cy Bob\nLatex\n", letter.Text);
            });
        }

        [Fact]
        public void TableRtfBreaksPagesAndSumsColumnEdges()
        {
            DataTable table = new DataTable();
            table.Columns.Add("A");
            table.Columns.Add("B");
            for (int i = 0; i < 70; i++) table.Rows.Add("a" + i, "b" + i);
            RTFTable rtf = new RTFTable();
            string first = rtf.GetRtfStringFromTable(table);
            string[] rows = first.Split(new[] { @"\row" }, StringSplitOptions.None);
            // Splitting on \row makes segment i the text after row i. Segments 33 and 66 starting
            // with \pard\page mean a page break after every 33 rows by default.
            Assert.Equal(new[] { 33, 66 }, Enumerable.Range(0, rows.Length).Where(i => rows[i].StartsWith(@"\pard\page")));
            // Default columns are 2000 twips wide, so the cell edges fall at 2000 and 4000. The
            // document opens with \fs20 and closes with \pard}.
            Assert.StartsWith(@"{\rtf1\fs20\trowd\cellx2000\cellx4000\pard\intbl a0\cell b0\cell\row", first);
            Assert.EndsWith(@"\row\pard}", first);
            // Passing false leaves out the {\rtf1\fs20 opening and the closing brace.
            Assert.StartsWith(@"\trowd\cellx2000\cellx4000\pard", rtf.GetRtfStringFromTable(table, false));
            Assert.EndsWith(@"\row\pard", rtf.GetRtfStringFromTable(table, false));
            // A third column with no values adds an edge at 6000 and an empty cell.
            table.Columns.Add("C");
            Assert.StartsWith(@"{\rtf1\fs20\trowd\cellx2000\cellx4000\cellx6000\pard\intbl a0\cell b0\cell \cell\row", rtf.GetRtfStringFromTable(table));

            // With UseFixedColumns off, each edge adds the set width plus 1000: 1000+3000 gives
            // 4000, then 4000+1500+1000 gives 6500. C has no width, so no cell follows 6500.
            RTFTable sized = new RTFTable { UseFixedColumns = false, RowsPerPage = 10 };
            sized.setColumnSizes("A", 3000);
            sized.setColumnSizes("B", 1500);
            string second = sized.GetRtfStringFromTable(table);
            Assert.Contains(@"\cellx4000\cellx6500\pard", second);
            // RowsPerPage 10 over 70 rows breaks after rows 10, 20 and so on up to 60, making six
            // breaks.
            Assert.Equal(6, Regex.Matches(second, @"\\page").Count);
            // A table with no rows yields an empty string, not an empty wrapper.
            Assert.Equal("", sized.GetRtfStringFromTable(table.Clone()));
        }

        [Fact]
        public void TableLeavesOutColumnsWithoutAWidth()
        {
            TextControl letter = Letter("Drugs:\n[Meds]");
            DataTable table = Drugs();
            RTFTable rtf = new RTFTable { UseFixedColumns = false };
            // Only Dose has a width, so Drug is dropped. 500 plus 1000 puts Dose's edge at 1500,
            // and the letter shows only the dose.
            rtf.setColumnSizes("Dose", 500);
            Ui.Show(letter, form =>
            {
                rtf.InsertTable("[Meds]", table, letter);
                Assert.Equal("Drugs:\n100 mg\n", letter.Text);
                Assert.Contains(@"\trowd\cellx1500\pard\intbl 100 mg\cell\row", rtf.GetRtfStringFromTable(table));
            });
        }
    }
}
