/*
 * Tests how DataControl binds child controls to an object's properties by control name, how the
 * numeric editor filter maps null and zero, and how RecipientCtrl selects and removes whole
 * addresses. Controls are driven with raw window messages sent straight into Control.WndProc by
 * reflection, so keys, typed characters and clicks arrive as from the window system without going
 * through a queue. Bound values are checked after form.ValidateChildren.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace CalriTia.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Each property pairs with a control named by a prefix plus the property name, such as
        /// txtName or nchMember. Note and Shoe cover the skipped case and the non-nullable case.
        /// </summary>
        public class Person
        {
            public string Name { get; set; }
            public DateTime? BirthDate { get; set; }
            public bool Active { get; set; }
            public int Colour { get; set; }
            public int? Age { get; set; }
            public string Kind { get; set; }
            public DateTime? Visit { get; set; }
            public bool? Member { get; set; }
            public int Shoe { get; set; }
            public string Note { get; set; }
            public string Region { get; set; }
        }

        /// <summary>
        /// Editors inside a panel check that binding reaches nested controls. The _extra panel
        /// checks that underscore-named containers are skipped.
        /// </summary>
        class PersonControl : DataControl
        {
            public PersonControl(params Control[] extra)
            {
                Panel numbers = new Panel { Name = "pnlNumbers", Top = 200, Height = 60, Width = 300 };
                numbers.Controls.Add(new UltraNumericEditor { Name = "numAge", Width = 100 });
                numbers.Controls.Add(new UltraNumericEditor { Name = "numShoe", Top = 30, Width = 100 });
                Panel hidden = new Panel { Name = "_extra", Top = 270, Height = 30 };
                hidden.Controls.Add(new TextBox { Name = "txtNote" });
                // Extra controls passed in come after these, so a test can add a binding that has
                // no matching property.
                Control[] all = { new TextBox { Name = "txtName" }, new CalendarPopup { Name = "calBirthDate" }, new UltraCheckEditor { Name = "chkActive" },
                    new ColorPickerControl { Name = "clpColour" }, new UltraComboEditor { Name = "cboKind" }, new UltraDateTimeEditor { Name = "calVisit" },
                    new UltraCheckEditor { Name = "nchMember" }, numbers, hidden };
                foreach (Control c in all.Concat(extra))
                {
                    // Controls without a Top are stacked 30 pixels apart by index, while the two
                    // panels keep 200 and 270.
                    if (c.Top == 0) c.Top = Controls.Count * 30;
                    Controls.Add(c);
                }
            }

            /// <summary>
            /// Write-only bridge so tests can assign DataSource from outside.
            /// </summary>
            public object Source { set => DataSource = value; }
        }

        [Fact]
        public void DataControlShowsEachPropertyAndWritesEditsBack()
        {
            // Member is left null, so its checkbox should show Indeterminate, and Region East
            // should show as the combo's text.
            Person ann = new Person { Name = "Ann", BirthDate = new DateTime(1983, 4, 5), Active = true, Colour = Color.Red.ToArgb(), Age = 41, Kind = "A", Visit = new DateTime(2024, 6, 7), Region = "East" };
            UltraCombo region = new UltraCombo { Name = "cboRegion", Items = { "North", "East" } };
            PersonControl host = new PersonControl(region);
            Ui.Show(host, form =>
            {
                host.Source = ann;
                Assert.Equal("Ann", Box(host, "txtName").Text);
                Assert.Equal(ann.BirthDate, Ui.Find<CalendarPopup>(host, "calBirthDate").Value);
                Assert.True(Ui.Find<UltraCheckEditor>(host, "chkActive").Checked);
                Assert.Equal(CheckState.Indeterminate, Ui.Find<UltraCheckEditor>(host, "nchMember").CheckState);
                Assert.Equal(Color.Red.ToArgb(), Ui.Find<ColorPickerControl>(host, "clpColour").Color);
                Assert.Equal("41", Box(host, "numAge").Text);
                Assert.Equal("A", Box(host, "cboKind").Text);
                Assert.Equal(ann.Visit.Value.ToString(), Box(host, "calVisit").Text);
                Assert.Equal("dd/mm/yyyy", Ui.Find<UltraDateTimeEditor>(host, "calVisit").MaskInput);
                Assert.Equal("East", region.Text);

                Retype(Box(host, "txtName"), "Bob");
                // Dates are typed in the current culture's short format so they parse back.
                Retype(Box(host, "calBirthDate"), new DateTime(1990, 2, 3).ToShortDateString());
                Retype(Box(host, "numAge"), "42");
                Retype(Box(host, "cboKind"), "B");
                Retype(Box(host, "calVisit"), new DateTime(2025, 1, 2).ToShortDateString());
                region.Focus();
                // Up moves the region from East to the earlier item, North.
                Key(region, Keys.Up);
                // Clicking toggles Active from true to false, and Member from Indeterminate to
                // true.
                ClickOn(Ui.Find<UltraCheckEditor>(host, "chkActive"), new Point(5, 5));
                ClickOn(Ui.Find<UltraCheckEditor>(host, "nchMember"), new Point(5, 5));
                // Past the first three text boxes come the boxes used as red, green and blue.
                // Setting red to 0 and blue to 255, with green already 0, turns red into blue.
                Ui.OnDialog(dialog =>
                {
                    TextBox[] rgb = Ui.All(dialog).OfType<TextBox>().Skip(3).ToArray();
                    Retype(rgb[0], "0");
                    Retype(rgb[2], "255");
                    rgb[1].Focus();
                    Ui.Click(dialog, "OK");
                });
                // No control is named button1 here, so it belongs to one of the editors. Its click
                // is expected to open the dialog handled above.
                Ui.Find<Button>(host, "button1").PerformClick();
                // Validation writes the edits back into ann before the comparison.
                form.ValidateChildren();

                Assert.Equal(new object[] { "Bob", new DateTime(1990, 2, 3), false, Color.Blue.ToArgb(), 42, "B", new DateTime(2025, 1, 2), true, "North" },
                    new object[] { ann.Name, ann.BirthDate, ann.Active, ann.Colour, ann.Age, ann.Kind, ann.Visit, ann.Member, ann.Region });
            });
        }

        [Fact]
        public void EmptiedNullableAndStringEditorsWriteNullOtherTypesKeepTheirParsing()
        {
            Person ann = new Person { BirthDate = new DateTime(1983, 4, 5), Age = 41, Kind = "A", Visit = new DateTime(2024, 6, 7), Shoe = 38 };
            PersonControl host = new PersonControl();
            Ui.Show(host, form =>
            {
                host.Source = ann;
                // Emptied int?, string and DateTime? editors are expected to write null. The int
                // Shoe keeps 38 because an empty value does not parse.
                foreach (string name in new[] { "numAge", "cboKind", "calVisit", "numShoe" }) Retype(Box(host, name), "");
                form.ValidateChildren();
                Assert.Null(ann.Age);
                Assert.Null(ann.Kind);
                Assert.Null(ann.Visit);
                Assert.Equal(38, ann.Shoe);
                Retype(Box(host, "numShoe"), "39");
                form.ValidateChildren();
                Assert.Equal(39, ann.Shoe);
            });
        }

        [Fact]
        public void WithoutSourcePrefixedControlsAreDisabledUnderscoreChildrenSkippedMissingFieldsNamed()
        {
            PersonControl host = new PersonControl();
            Ui.Show(host, form =>
            {
                host.Source = new Person { Note = "seen" };
                // txtNote sits under the underscore panel, so Note is never shown.
                Assert.Equal("", Box(host, "txtNote").Text);
                // With no source, every prefixed editor must be disabled, while the skipped
                // txtNote stays enabled.
                host.Source = null;
                foreach (string name in new[] { "txtName", "calBirthDate", "chkActive", "clpColour", "numAge", "cboKind", "calVisit", "nchMember" })
                    Assert.False(Ui.All(host).First(c => c.Name == name).Enabled, name);
                Assert.True(Ui.Find<TextBox>(host, "txtNote").Enabled);
            });
            // A control with no matching property makes setting the source throw, with the
            // control's name in the message.
            foreach (Control missing in new Control[] { new TextBox { Name = "txtNickname" }, new UltraNumericEditor { Name = "numHeight" } })
            {
                PersonControl odd = new PersonControl(missing);
                Ui.Show(odd, form => Assert.Contains(missing.Name, Assert.ThrowsAny<Exception>(() => odd.Source = new Person()).Message));
            }
        }

        public class Counter
        {
            public int? Count { get; set; }
        }

        class CounterControl : DataControl
        {
            public CounterControl()
            {
                Panel outer = new Panel { Name = "pnlOuter", Dock = DockStyle.Fill };
                Panel inner = new Panel { Name = "pnlInner", Height = 40, Dock = DockStyle.Top };
                inner.Controls.Add(new UltraNumericEditor { Name = "numCount", Width = 100 });
                outer.Controls.Add(inner);
                outer.Controls.Add(new UltraNumericEditor { Name = "spare", Top = 60 });
                outer.Controls.Add(new TextBox { Name = "comment", Top = 90 });
                Controls.Add(outer);
            }

            public object Source { set => DataSource = value; }
        }

        [Fact]
        public void NumericFilterOnNestedEditorsShowsNullAsZeroAndWritesZeroAsNull()
        {
            Counter counter = new Counter();
            CounterControl host = new CounterControl();
            Ui.Show(host, form =>
            {
                UltraNumericEditorDataFilter.ApplyDataFilter(form);
                // ApplyDataFilter must reach every numeric editor in the form, nested or not and
                // whatever its name, making each one nullable with the filter.
                Assert.All(Ui.All(form).OfType<UltraNumericEditor>(), e => Assert.True(e.Nullable && e.DataFilter is UltraNumericEditorDataFilter));
                host.Source = counter;
                // A null Count shows as 0, and later 0.00 is stored back as null.
                Assert.Equal("0", Box(host, "numCount").Text);
                Retype(Box(host, "numCount"), "5");
                form.ValidateChildren();
                Assert.Equal(5, counter.Count);
                Retype(Box(host, "numCount"), "0.00");
                form.ValidateChildren();
                Assert.Null(counter.Count);
            });
        }

        [Fact]
        public void RecipientClickSelectsAnAddressAndBackspaceOrDeleteRemovesIt()
        {
            RecipientCtrl recipients = new RecipientCtrl();
            Ui.Show(recipients, form =>
            {
                TextBox box = Box(recipients, null);
                Retype(box, "ann@x.org;bob@y.org");
                ClickOn(box, box.GetPositionFromCharIndex(12));
                Assert.Equal("bob@y.org", box.SelectedText);
                // With the caret at the end, 19, Backspace removes the last address but keeps the
                // semicolon.
                recipients.SelectionStart = 19;
                Key(box, Keys.Back);
                Assert.Equal("ann@x.org;", recipients.Text);
                // Delete at 0 removes the first address, leaving only the separator.
                recipients.SelectionStart = 0;
                Key(box, Keys.Delete);
                Assert.Equal(";", recipients.Text);
            });
        }

        [Fact]
        public void RecipientCaretStaysWhereTheRemovedAddressBegan()
        {
            RecipientCtrl recipients = new RecipientCtrl();
            Ui.Show(recipients, form =>
            {
                TextBox box = Box(recipients, null);
                // The first address runs from 0 to 18 with ; at 19, and the second from 20 to 41
                // with ; at 42.
                Retype(box, "ann.lee@example.org;bob_k@mail.example.com;cy@z.io");
                recipients.SelectionStart = 42;
                // Backspace at 42 removes the second address and leaves the caret at 20, where
                // that address began.
                Key(box, Keys.Back);
                Assert.Equal(20, recipients.SelectionStart);
                // Delete at 5 removes the first address, so the caret goes to 0.
                recipients.SelectionStart = 5;
                Key(box, Keys.Delete);
                Assert.Equal(";;cy@z.io", recipients.Text);
                Assert.Equal(0, recipients.SelectionStart);
            });
        }

        /// <summary>
        /// A click at either end of an address selects it. A click at the text's end, between two
        /// semicolons or in ann;bob selects nothing. Backspace at 9 or 10 removes the first
        /// address, Delete at the end changes nothing, and in ann;bob the keys remove a single
        /// character.
        /// </summary>
        [Theory]
        [InlineData("ann@x.org;bob@y.org", 0, "", "ann@x.org")]
        [InlineData("ann@x.org;bob@y.org", 9, "", "ann@x.org")]
        [InlineData("ann@x.org;bob@y.org", 10, "", "bob@y.org")]
        [InlineData("ann@x.org;bob@y.org", 19, "", "")]
        [InlineData(";ann@x.org", 1, "", "ann@x.org")]
        [InlineData("ann@x.org;;bob@y.org", 10, "", "")]
        [InlineData("ann;bob", 5, "", "")]
        [InlineData("ann@x.org;bob@y.org", 9, "Back", ";bob@y.org")]
        [InlineData("ann@x.org;bob@y.org", 10, "Back", ";bob@y.org")]
        [InlineData("ann@x.org;bob@y.org", 19, "Delete", "ann@x.org;bob@y.org")]
        [InlineData("ann;bob", 3, "Back", "an;bob")]
        [InlineData("ann;bob", 0, "Delete", "nn;bob")]
        public void RecipientAddressFoundAtTheEndsAndAroundSemicolons(string text, int caret, string key, string expected)
        {
            RecipientCtrl recipients = new RecipientCtrl();
            Ui.Show(recipients, form =>
            {
                TextBox box = Box(recipients, null);
                recipients.Text = text;
                if (key == "")
                {
                    // GetPositionFromCharIndex gives no point for the index past the last
                    // character, so the end case clicks near the right edge instead.
                    ClickOn(box, caret < text.Length ? box.GetPositionFromCharIndex(caret) : new Point(box.Width - 5, 1));
                    Assert.Equal(expected, box.SelectedText);
                }
                else
                {
                    recipients.SelectionStart = caret;
                    Key(box, (Keys)Enum.Parse(typeof(Keys), key));
                    Assert.Equal(expected, recipients.Text);
                }
            });
        }

        // The editor's own text box (the named control itself when it is one).
        static TextBox Box(Control parent, string name)
        {
            Control c = name == null ? parent : Ui.All(parent).First(x => x.Name == name);
            return c as TextBox ?? Ui.All(c).OfType<TextBox>().First();
        }

        static void Send(Control c, int msg, int wParam, int lParam = 0)
        {
            // Calls the protected WndProc directly, so each message is handled before Send
            // returns. Reading Handle creates the window if needed.
            typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { Message.Create(c.Handle, msg, (IntPtr)wParam, (IntPtr)lParam) });
        }

        // A key as the window system sends it: key down, the character it types (Backspace's too), key up.
        static void Key(Control c, Keys key)
        {
            Send(c, 0x100, (int)key);
            // Backspace also needs its character message, so the extra 8 is sent. Other keys here
            // send only down and up.
            if (key == Keys.Back) Send(c, 0x102, 8);
            Send(c, 0x101, (int)key);
        }

        // Focuses the box, selects its text and types over it (Backspace for none).
        static void Retype(TextBox box, string text)
        {
            box.Focus();
            box.SelectAll();
            // Backspace clears the selection when there is nothing to type.
            if (text == "") Key(box, Keys.Back);
            // Characters go in as character messages only, without key down or up.
            foreach (char ch in text) Send(box, 0x102, ch);
        }

        static void ClickOn(Control c, Point at)
        {
            // Mouse messages carry y in the high word of lParam and x in the low word.
            int lParam = ((at.Y + 3) << 16) | (at.X + 1);
            // Left button down with the left-button flag set, then up with no flags.
            Send(c, 0x201, 1, lParam);
            Send(c, 0x202, 0, lParam);
        }
    }
}
