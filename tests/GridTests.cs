/*
 * Drives the grid views on a shown form with simulated mouse, key and toolbar input, then checks
 * the rows, the current item, the events and the toolbar state. People and Picker subclass the two
 * views: People counts the save, cancel and refresh calls the view makes, and Picker records its
 * item actions. Person and Sms supply the rows. The static helpers find a grid, a toolbar item or
 * the on-screen middle of a cell. Enter raises the protected key handlers through reflection.
 * GridView.ShowFilterRow and ReadOnlyGridView.ShowFilterRow are static and shared across tests, so
 * every test that sets one puts it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Talmevik.Common;
using Talmevik.Core.Gui;
using Xunit;

namespace CalriTia.Tests
{
    public class GridTests
    {
        /// <summary>
        /// Row type for the views; the bool Selected becomes the check column that the read-only
        /// grid toggles on a click.
        /// </summary>
        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
            public bool Selected { get; set; }
        }

        /// <summary>
        /// Message row for the SMS view; Direction is fixed, and the dates let the view order
        /// messages newest first.
        /// </summary>
        public class Sms : ISMSMessage
        {
            public string Phone { get; set; }
            public string Message { get; set; }
            public DateTime CreatedDate { get; set; }
            public DateTime Timestamp { get; set; }
            public string Direction => "In";
        }

        /// <summary>
        /// Editable GridView whose overrides only count calls, so a test can check how many times
        /// the view saved, cancelled or refreshed.
        /// </summary>
        class People : GridView
        {
            public int Saves, Cancels, Refreshes;
            /// <summary>
            /// When set, SaveData counts the call and then throws this, which lets a test drive the
            /// view's save-error dialog path.
            /// </summary>
            public Exception SaveError;

            public People(bool edit)
            {
                // A single flag switches editing, adding and deleting together; false gives a
                // browse-only view where Enter and a double click select items.
                _canEdit = _canAddNew = _canDelete = edit;
                ultraToolbarsManager1.Tools["tbDelete"].SharedProps.Visible = edit;
            }

            public UltraGrid Grid => _ultraGrid;
            /// <summary>
            /// Saves is incremented before the throw, so a failed save is counted too.
            /// </summary>
            public override void SaveData() { Saves++; if (SaveError != null) throw SaveError; }
            public override void CancelData() => Cancels++;
            public override void RefreshData() => Refreshes++;
        }

        /// <summary>
        /// Each item action appends one letter, so the string shows both which actions ran and in
        /// what order, e.g. "ade" for add, delete, edit.
        /// </summary>
        class Picker : ReadOnlyGridView
        {
            public string Calls = "";
            protected override void AddNewItem() => Calls += "a";
            protected override void DeleteItem() => Calls += "d";
            protected override void EditItem() => Calls += "e";
        }

        /// <summary>
        /// Names run P1..Pn and ages 21..20+n; Persons(3) gives P1/21, P2/22, P3/23, all with
        /// Selected false.
        /// </summary>
        static List<Person> Persons(int count) => Enumerable.Range(1, count).Select(i => new Person { Name = "P" + i, Age = 20 + i }).ToList();

        static UltraGrid GridOf(Control view) => Ui.All(view).OfType<UltraGrid>().First();
        /// <summary>
        /// Matches a toolbar item by its Text; First throws if no strip holds such an item.
        /// </summary>
        static ToolStripItem Tool(Control view, string text) => Ui.All(view).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).First(i => i.Text == text);
        /// <summary>
        /// Enabled state of First, Prev, Next and Last in that order; on the first of several rows
        /// the views give {false, false, true, true}.
        /// </summary>
        static bool[] Navigation(Control view) => new[] { "First", "Prev", "Next", "Last" }.Select(t => Tool(view, t).Enabled).ToArray();

        /// <summary>
        /// The row is found by its bound ListObject, so the item must be in the grid's top-level
        /// rows.
        /// </summary>
        static Point At(UltraGrid grid, object item, string key) => Middle(grid, grid.Rows.First(r => r.ListObject == item).Cells[key]);

        // The middle of the element that shows the cell, header or group-by box.
        static Point Middle(UltraGrid grid, object context)
        {
            // The element is looked up by its context object, so the cell or header must currently
            // be laid out on screen; the Rect is in grid coordinates.
            Rectangle rect = grid.DisplayLayout.UIElement.GetDescendant(typeof(UIElement), context).Rect;
            // Integer halves: a rect at X 10 with Width 81 gives X 50.
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        // Presses Enter: KeyDown, then KeyPress.
        static void Enter(Control control)
        {
            // Each handler is picked by its exact argument type and invoked directly. KeyDown goes
            // first and KeyPress second, the order a real key press takes.
            foreach (EventArgs e in new EventArgs[] { new KeyEventArgs(Keys.Enter), new KeyPressEventArgs('\r') })
                control.GetType().GetMethod(e is KeyEventArgs ? "OnKeyDown" : "OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        // Clicks a point (a cell) and types into the editor it opens, then presses Enter.
        static void Type(UltraGrid grid, Point at, string text)
        {
            Ui.Mouse(grid, "OnMouseDown", at);
            // The only visible TextBox after the click is the cell editor the grid opened; First
            // throws if the click opened none.
            TextBox editor = Ui.All(grid).OfType<TextBox>().First(t => t.Visible);
            editor.Text = text;
            Enter(editor);
        }

        // Holds Shift in Mono's keyboard state, as a pressed key leaves it, for Control.ModifierKeys.
        static void Shift(bool down)
        {
            // Given a Type, reads a static field; given an object, reads its instance field.
            Func<object, string, object> field = (o, name) => (o as Type ?? o.GetType()).GetField(name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o is Type ? null : o);
            // Walks from the XplatUI driver to its keyboard state. The byte set next uses the high
            // bit 0x80 to mark the key as down, and that state is what Control.ModifierKeys
            // reports.
            object keyboard = field(field(typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI"), "driver"), "Keyboard");
            ((byte[])field(keyboard, "key_state_table"))[(int)Keys.ShiftKey] = (byte)(down ? 0x80 : 0);
        }

        [Fact]
        public void GridViewBrowsesAListAndRunsItsToolbar()
        {
            // false: a browse-only view, so Enter and double clicks select items instead of
            // editing them.
            People view = new People(false);
            List<Person> rows = Persons(5);
            int changes = 0, picks = 0;
            view.CurrentItemChanged += (s, e) => changes++;
            view.ItemSelected += (s, e) => picks++;
            // Set before the view is shown; the finally block resets it for the other tests.
            GridView.ShowFilterRow = true;
            try
            {
                Ui.Show(view, form =>
                {
                    view.DataSource = rows;
                    UltraGrid grid = view.Grid;
                    // Binding makes the first row active, selected and current.
                    Assert.True(grid.ActiveRow.Selected && view.CurrentItem == rows[0]);
                    Assert.Equal("5 Items", view.StatusBarInfo);
                    // Binding already raised CurrentItemChanged, so the count restarts to measure
                    // the Next click alone.
                    changes = 0;
                    Tool(view, "Next").PerformClick();
                    Assert.Same(rows[1], view.CurrentItem);
                    Assert.Equal(1, changes);
                    Tool(view, "Last").PerformClick();
                    Assert.Same(rows[4], view.CurrentItem);

                    // A right click also moves the current item to the clicked row.
                    Ui.Mouse(grid, "OnMouseDown", At(grid, rows[2], "Age"), MouseButtons.Right);
                    Assert.Same(rows[2], view.CurrentItem);
                    Ui.Mouse(grid, "OnMouseDoubleClick", At(grid, rows[3], "Name"), clicks: 2);
                    Enter(grid);
                    // The double click and the Enter each raise ItemSelected once, giving 2.
                    Assert.Equal(2, picks);
                    view.SetInputOnFilterColumn("Name");
                    Assert.True(Ui.All(grid).OfType<TextBox>().First().Focused);

                    // The filter row starts on, so Filter toggles it off; Group likewise hides the
                    // group-by box.
                    Tool(view, "Filter").PerformClick();
                    Assert.Null(grid.Rows.FilterRow);
                    Tool(view, "Group").PerformClick();
                    Assert.True(grid.DisplayLayout.GroupByBox.Hidden);
                    Tool(view, "Refresh").PerformClick();
                    Assert.Equal(1, view.Refreshes);
                    Form preview = null;
                    // The callback is set up before Print is pressed; it keeps the dialog it gets
                    // and closes it.
                    Ui.OnDialog(dialog => { preview = dialog; dialog.Close(); });
                    Tool(view, "Print").PerformClick();
                    Assert.IsType<PrintPreviewDialog>(preview);
                });
            }
            finally
            {
                GridView.ShowFilterRow = false;
            }
        }

        [Fact]
        public void GridViewMadeAfterShowFilterRowFiltersATypedDay()
        {
            // The flag is set before the view is built, so the view has its filter row from
            // construction on.
            GridView.ShowFilterRow = true;
            try
            {
                People view = new People(false);
                // i % 2 is 1 for odd i, so rows 1, 3 and 5 fall on the later day and rows 2 and 4
                // on the earlier one, each at a different minute.
                var rows = Enumerable.Range(1, 5).Select(i => new { Name = "P" + i, Joined = new DateTime(2024, 5, 2 + i % 2, 9, i, 0) }).ToList();
                Ui.Show(view, form =>
                {
                    view.DataSource = rows;
                    Type(view.Grid, Middle(view.Grid, view.Grid.Rows.FilterRow.Cells["Joined"]), "2024-05-03");
                    // A bare date typed into a DateTime column's filter cell is expected to match
                    // the whole day, whatever each row's time of day.
                    Assert.Equal(new object[] { rows[0], rows[2], rows[4] }, view.Grid.Rows.GetFilteredInNonGroupByRows().Select(r => r.ListObject));
                });
            }
            finally
            {
                GridView.ShowFilterRow = false;
            }
        }

        [Fact]
        public void GridViewGroupsByAHeaderDroppedOnTheGroupByBoxAndAddUngroups()
        {
            People view = new People(true);
            List<Person> rows = Persons(5);
            // Ages 21..25 become 1, 0, 1, 0, 1, giving two groups.
            rows.ForEach(p => p.Age %= 2);
            Ui.Show(view, form =>
            {
                view.DataSource = rows;
                UltraGrid grid = view.Grid;
                // Pressing on the Age header and releasing over the group-by box drags the column
                // into grouping.
                Ui.Mouse(grid, "OnMouseDown", Middle(grid, grid.DisplayLayout.Bands[0].Columns["Age"]));
                Ui.Mouse(grid, "OnMouseUp", Middle(grid, grid.DisplayLayout.GroupByBox));
                Assert.Equal(new[] { false, false }, grid.Rows.Select(r => r.IsDataRow));
                // The age-0 group comes first, and rows[1] is its first member.
                Assert.Same(rows[1], view.GetFirstVisibleRow().ListObject);
                Tool(view, "Add").PerformClick();
                // After Add the top level holds six data rows and no group rows, so adding cleared
                // the grouping.
                Assert.Equal(6, grid.Rows.Count(r => r.IsDataRow));
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void NavigationDisablesFirstAndPrevOnTheFirstRowAndNextAndLastOnTheLast(bool filterRow)
        {
            People view = new People(false);
            Ui.Show(view, form =>
            {
                // Turning the filter row off before binding checks that it does not shift which
                // row counts as first.
                if (!filterRow) Tool(view, "Filter").PerformClick();
                view.DataSource = Persons(3);
                Assert.Equal(filterRow, view.Grid.Rows.FilterRow != null);
                // Three rows: First and Prev are off on the first row, all four are on in the
                // middle, and Next and Last are off on the last.
                Assert.Equal(new[] { false, false, true, true }, Navigation(view));
                Tool(view, "Next").PerformClick();
                Assert.Equal(new[] { true, true, true, true }, Navigation(view));
                Tool(view, "Next").PerformClick();
                Assert.Equal(new[] { true, true, false, false }, Navigation(view));
                Tool(view, "First").PerformClick();
                Assert.Equal(new[] { false, false, true, true }, Navigation(view));
            });
        }

        [Fact]
        public void EditBarFollowsAddEditSaveCancelAndDelete()
        {
            People view = new People(true);
            List<Person> rows = Persons(3);
            Ui.Show(view, form =>
            {
                view.DataSource = rows;
                UltraGrid grid = view.Grid;
                // The typed value reaches the bound object at once, and the view enters editing
                // with Cancel enabled.
                Type(grid, At(grid, rows[0], "Name"), "Zed");
                Assert.Equal("Zed", rows[0].Name);
                Assert.True(view.IsEditing() && Tool(view, "Cancel").Enabled);
                // "old" is not an int, so Age keeps its value of 21.
                Type(grid, At(grid, rows[0], "Age"), "old");
                Assert.Equal(21, rows[0].Age);
                Tool(view, "Update").PerformClick();
                Assert.Equal(1, view.Saves);
                Assert.False(view.IsEditing() || Tool(view, "Cancel").Enabled);

                // Add appends to the bound List itself and makes the new item current and in
                // editing.
                Tool(view, "Add").PerformClick();
                Assert.Equal(4, rows.Count);
                Assert.Same(rows[3], view.CurrentItem);
                Assert.True(view.IsEditing() && Tool(view, "Cancel").Enabled);

                // SaveData now throws; Update is expected to show a "Save change error" dialog and
                // to leave the view editing.
                view.SaveError = new Exception("disk full");
                string caption = null;
                Ui.OnDialog(dialog => { caption = dialog.Text; Ui.Click(dialog, "OK"); });
                Tool(view, "Update").PerformClick();
                Assert.Equal("Save change error", caption);
                Assert.True(view.IsEditing());
                // On closing, the first dialog is answered Yes to save; the save fails again, its
                // error dialog gets OK, and FormClosing returns false with editing kept.
                Ui.OnDialog(dialog => { Ui.Click(dialog, "Yes"); Ui.OnDialog(error => Ui.Click(error, "OK")); });
                Assert.False(view.FormClosing());
                Assert.True(view.IsEditing());
                view.SaveError = null;
                Tool(view, "Cancel").PerformClick();
                Assert.Equal(1, view.Cancels);
                // After Cancel the view leaves editing and Delete is disabled.
                Assert.False(view.IsEditing() || Tool(view, "Delete").Enabled);

                Tool(view, "Add").PerformClick();
                Ui.Mouse(grid, "OnMouseDown", At(grid, rows[1], "Age"), MouseButtons.Right);
                // Deleting the right-clicked rows[1] should make the following item current; it is
                // captured first because the list shifts. The count is unchanged by this Add and
                // Delete pair.
                Person next = rows[2];
                Ui.OnDialog(dialog => Ui.Click(dialog, "Yes"));
                Tool(view, "Delete").PerformClick();
                Assert.Equal(4, rows.Count);
                Assert.Same(next, view.CurrentItem);
                // While editing, a Cancel answer keeps the form open and a Yes lets it close and
                // ends editing.
                Ui.OnDialog(dialog => Ui.Click(dialog, "Cancel"));
                Assert.False(view.FormClosing());
                Ui.OnDialog(dialog => Ui.Click(dialog, "Yes"));
                Assert.True(view.FormClosing() && !view.IsEditing());
            });
        }

        // The first and last columns of dark pixels inside the rectangle, borders left out.
        static int[] Ink(Bitmap shot, Rectangle r)
        {
            // Only pixels 2 or more inside each edge are scanned, so cell borders never count; any
            // pixel with brightness under 0.5 marks its column as ink. Min throws if the area has
            // no ink.
            int[] xs = Enumerable.Range(r.Left + 2, r.Width - 4).Where(x => Enumerable.Range(r.Top + 2, r.Height - 4).Any(y => shot.GetPixel(x, y).GetBrightness() < 0.5)).ToArray();
            return new[] { xs.Min(), xs.Max() };
        }

        [Fact]
        public void GridViewDrawsAnAmpersandAsGivenAndAHeaderAlignedAsTheCodeSetsIt()
        {
            People view = new People(false);
            List<Person> rows = Persons(2);
            rows[1].Name = "Ames & Co";
            // Hooked before the grid is shown so the layout call runs when binding first builds
            // the band.
            view.Grid.InitializeLayout += (s, e) => UltraGridUtil.GridInitializeLayout(e, "Age");
            Ui.Show(view, form =>
            {
                view.DataSource = rows;
                UltraGrid grid = view.Grid;
                using (Bitmap shot = new Bitmap(grid.Width, grid.Height))
                using (Bitmap given = new Bitmap(200, 30))
                using (Graphics g = Graphics.FromImage(given))
                {
                    grid.DrawToBitmap(shot, new Rectangle(Point.Empty, shot.Size));
                    g.Clear(Color.White);
                    // Reference text drawn with the grid's font, where GDI+ draws the ampersand as
                    // a plain character.
                    g.DrawString("Ames & Co", grid.Font, Brushes.Black, 0, 5);
                    Rectangle header = grid.DisplayLayout.UIElement.GetDescendant(typeof(UIElement), grid.DisplayLayout.Bands[0].Columns["Age"]).Rect;
                    int[] age = Ink(shot, header), name = Ink(shot, grid.DisplayLayout.UIElement.GetDescendant(typeof(UIElement), grid.Rows[1].Cells["Name"]).Rect), text = Ink(given, new Rectangle(0, 0, 200, 30));
                    // Both sides are twice a centre: ink 140..162 in a header 100..200 gives 302 −
                    // 300 = 2, so the centres must lie within 2 pixels.
                    Assert.InRange(age[0] + age[1] - header.Left - header.Right, -4, 4);
                    // The cell's ink width must match the reference width within 2 pixels, as it
                    // does when the ampersand is drawn as a character.
                    Assert.InRange(name[1] - name[0], text[1] - text[0] - 2, text[1] - text[0] + 2);
                }
            });
        }

        // The text of a printed PDF, its spaces and line ends each made one space.
        static string PdfText(string file)
        {
            // -layout keeps the columns apart, and "-" sends the text to standard output; any run
            // of whitespace then becomes one space, so "Name   Age\n P1" reads "Name Age P1".
            using (Process process = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
                return Regex.Replace(process.StandardOutput.ReadToEnd(), @"\s+", " ").Trim();
        }

        [Fact]
        public void PrintInThePreviewPrintsTheHeaderAndRowsOnThePrinterChosen()
        {
            People view = new People(false);
            // The folder that the PDF printer queue writes its files to.
            string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            Directory.CreateDirectory(folder);
            // Files already there are ignored, so only the pages printed by this test are read.
            string[] before = Directory.GetFiles(folder);
            Ui.Show(view, form =>
            {
                view.DataSource = Persons(2);
                Ui.OnDialog(preview =>
                {
                    ToolBar bar = Ui.All(preview).OfType<ToolBar>().First();
                    // Set up before the preview's first toolbar button is pressed: it picks the
                    // "PDF" printer in the print dialog and confirms.
                    Ui.OnDialog(dialog => { Ui.All(dialog).OfType<ComboBox>().First().SelectedItem = "PDF"; Ui.Click(dialog, "OK"); });
                    typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(bar.Buttons[0]) });
                    preview.Close();
                });
                Tool(view, "Print").PerformClick();
            });
            // cups-pdf writes the file a moment later; other programs' pages may land there meanwhile.
            string page = "Name Age Selected P1 21 False P2 22 False";
            List<string> printed = new List<string>();
            // Up to 150 polls with 200 ms sleeps between them, about 30 seconds; the loop stops as
            // soon as the page text turns up.
            for (int i = 0; i < 150 && !printed.Contains(page); i++, Thread.Sleep(200))
                printed = Directory.GetFiles(folder).Except(before).Select(PdfText).ToList();
            Assert.Contains(page, printed);
        }

        [Fact]
        public void SmsViewShowsNewestFirstAndSelectsByItem()
        {
            SMSMessageView view = new SMSMessageView();
            List<ISMSMessage> messages = Enumerable.Range(1, 3)
                .Select(i => (ISMSMessage)new Sms { Phone = "555-" + i, Message = "Text " + i, CreatedDate = new DateTime(2024, 5, i), Timestamp = new DateTime(2024, 5, i, 9, 30, 0) }).ToList();
            int changes = 0, picks = 0;
            view.CurrentItemChanged += (s, e) => changes++;
            view.ItemSelected += (s, e) => picks++;
            Ui.Show(view, form =>
            {
                view.DataSource = messages;
                UltraGrid grid = GridOf(view);
                Assert.False(Ui.All(view).OfType<BindingNavigator>().First().Visible);
                // Only these three columns are visible, in VisiblePosition order.
                Assert.Equal(new[] { "Date", "Phone", "Message" }, grid.DisplayLayout.Bands[0].Columns.Where(c => !c.Hidden).OrderBy(c => c.Header.VisiblePosition).Select(c => c.Header.Caption));
                // Rows come newest first, the reverse of the list order.
                Assert.Equal(new[] { messages[2], messages[1], messages[0] }, view.GetVisibleRows().Select(r => r.ListObject));
                Assert.True(view.CurrentItem == messages[2] && view.IsRowVisible(view.GetFirstVisibleRow()));

                changes = 0;
                view.SelectRowByItem(messages[0]);
                Assert.Same(messages[0], view.CurrentItem);
                Assert.True(changes > 0);
                UltraGridBand band = grid.DisplayLayout.Bands[0];
                // Filtering out the "555-2" phone hides messages[1]; selecting a hidden item
                // leaves the current item unchanged.
                band.ColumnFilters["Phone"].FilterConditions.Add(new FilterCondition(band.Columns["Phone"], FilterComparisionOperator.NotEquals, "555-2"));
                view.SelectRowByItem(messages[1]);
                Assert.Same(messages[0], view.CurrentItem);

                Enter(grid);
                Ui.Mouse(grid, "OnMouseDoubleClick", At(grid, messages[2], "Message"), clicks: 2);
                // The Enter and the double click each raise ItemSelected once.
                Assert.Equal(2, picks);

                Ui.Mouse(grid, "OnMouseDown", Middle(grid, grid.Rows.FilterRow.Cells["Phone"]));
                // The text is set without Enter; the rows are expected to filter as the text
                // changes, leaving only the "555-3" message.
                Ui.All(grid).OfType<TextBox>().First(t => t.Visible).Text = "-3";
                Assert.Equal(new object[] { messages[2] }, view.GetVisibleRows().Select(r => r.ListObject));
            });
        }

        [Fact]
        public void ReadOnlyGridTogglesSelectedShiftClickChecksTheRangeAndFiltersBySearchMode()
        {
            Picker view = new Picker();
            List<Person> rows = Persons(5);
            Ui.Show(view, form =>
            {
                view.DataSource = rows;
                UltraGrid grid = GridOf(view);
                // Pressing the check cell toggles Selected on, and pressing it again toggles it
                // off.
                Ui.Mouse(grid, "OnMouseDown", At(grid, rows[1], "Selected"));
                Assert.True(rows[1].Selected);
                Ui.Mouse(grid, "OnMouseDown", At(grid, rows[1], "Selected"));
                Assert.False(rows[1].Selected);
                Ui.Mouse(grid, "OnMouseDown", At(grid, rows[1], "Name"));
                // Other cells are read-only, so pressing one opens no editor.
                Assert.DoesNotContain(Ui.All(grid).OfType<TextBox>(), t => t.Visible);

                rows[4].Selected = true;
                // This click checks rows[1] and becomes the anchor for the Shift-click range.
                Ui.Mouse(grid, "OnMouseDown", At(grid, rows[1], "Selected"));
                Shift(true);
                // Shift is held only for this click; the finally releases it so later input is
                // unshifted.
                try { Ui.Mouse(grid, "OnMouseDown", At(grid, rows[3], "Selected")); }
                finally { Shift(false); }
                // Rows 1 to 3 are checked, and rows[4], checked beforehand, ends unchecked.
                Assert.Equal(new[] { false, true, true, true, false }, rows.Select(r => r.Selected));

                view.SetToolbarVisible(true);
                foreach (string text in new[] { "Add new", "Delete", "Edit" }) Tool(view, text).PerformClick();
                Assert.Equal("ade", view.Calls);

                view.FilterVisible = true;
                // While the static ShowFilterRow is false, the view refuses to show its filter
                // row.
                Assert.False(view.FilterVisible);
                ReadOnlyGridView.ShowFilterRow = true;
                try
                {
                    view.SearchMode = FilterOperatorDefaultValue.StartsWith;
                    view.FilterVisible = true;
                    // X comes from the Name column, and Y lies 5 pixels inside the filter row.
                    Point filter = new Point(At(grid, rows[0], "Name").X, grid.DisplayLayout.UIElement.GetDescendant(typeof(RowUIElement), grid.Rows.FilterRow).Rect.Y + 5);
                    Type(grid, filter, "2");
                    // StartsWith: no name starts with "2", while "p2" matches P2 regardless of
                    // case.
                    Assert.Empty(view.GetVisibleRows());
                    Type(grid, filter, "p2");
                    Assert.Equal(new object[] { rows[1] }, view.GetVisibleRows().Select(r => r.ListObject));
                }
                finally
                {
                    ReadOnlyGridView.ShowFilterRow = false;
                }
            });
            // The toolbar actions only recorded letters, so the list still holds all five rows.
            Assert.Equal(5, rows.Count);
            // A table without a Selected column must show without throwing.
            Ui.Show(new Picker { DataSource = new DataTable { Columns = { "Name" } } }, form => { });
        }
    }
}
