/*
 * Exercises the static grid helpers UltraGridUtil and GeneralControlUtils on real UltraGrid
 * instances. The tests cover number formatting and cell navigation, a filter condition that
 * compares date columns by day, layouts saved to the registry or to a Layouts folder and loaded
 * back, sorting and selecting a new row, Excel export read back with NPOI, and making a form
 * read-only. Each test instance gets its own temp folder, and Dispose removes it along with the
 * registry value named by Stored, so saved layouts do not carry between tests. Grid, Widths and
 * Shown build grids and turn columns and filtered rows into strings for the assertions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Talmevik.Common.Ultility;
using Xunit;
using Op = Infragistics.Win.UltraWinGrid.FilterComparisionOperator;

namespace CalriTia.Tests
{
    public class GridUtilTests : IDisposable
    {
        /// <summary>
        /// When is nullable so one entry can have no date at all.
        /// </summary>
        public class Entry
        {
            public string Name { get; set; }
            public decimal Amount { get; set; }
            public DateTime? When { get; set; }
        }

        /// <summary>
        /// Value name the layouts are saved under.
        /// </summary>
        const string Stored = "GridUtilTests";
        /// <summary>
        /// Unique per test instance, so parallel or repeated runs never share files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "gridutil-" + Guid.NewGuid().ToString("N"));

        public GridUtilTests() { Directory.CreateDirectory(dir); }
        public void Dispose()
        {
            Directory.Delete(dir, true);
            // OpenSubKey gives null when the key is absent, which ?. skips; DeleteValue with false
            // ignores a missing value.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Talmevik\GridSettings", true)) key?.DeleteValue(Stored, false);
        }

        /// <summary>
        /// Two entries share a day at different hours, one has no date and Amount 0, and one falls
        /// on a later day.
        /// </summary>
        static List<Entry> Entries() => new List<Entry>
        {
            new Entry { Name = "Rent", Amount = 1234.5m, When = new DateTime(2024, 5, 3, 14, 30, 0) },
            new Entry { Name = "Refund", Amount = -1234.5m, When = new DateTime(2024, 5, 3, 9, 0, 0) },
            new Entry { Name = "None" },
            new Entry { Name = "Later", Amount = 10m, When = new DateTime(2024, 6, 1) },
        };

        // A host's grid: its InitializeLayout gives a caption.
        static UltraGrid Grid(object source)
        {
            UltraGrid grid = new UltraGrid();
            // InitializeLayout runs when DataSource is set, so every grid built here shows Name as
            // "Item" before any stored layout is loaded.
            grid.InitializeLayout += (s, e) => e.Layout.Bands[0].Columns["Name"].Header.Caption = "Item";
            grid.DataSource = source;
            return grid;
        }

        /// <summary>
        /// Visible columns as "Caption=Width" in visible order, e.g. "When=0 Item=0 Amount=140";
        /// widths read 0 on a grid never shown.
        /// </summary>
        static string Widths(UltraGrid grid) => string.Join(" ", grid.DisplayLayout.Bands[0].Columns.Where(c => !c.Hidden).OrderBy(c => c.Header.VisiblePosition).Select(c => c.Header.Caption + "=" + c.Width));
        /// <summary>
        /// Names of the rows that pass all filters, joined by commas.
        /// </summary>
        static string Shown(UltraGrid grid) => string.Join(",", grid.Rows.GetFilteredInNonGroupByRows().Select(r => r.Cells["Name"].Value));
        static TextBox Editor(UltraGrid grid) => Ui.All(grid).OfType<TextBox>().FirstOrDefault(t => t.Visible);
        /// <summary>
        /// Only KeyDown is raised, which is enough for Enter and the arrow keys here.
        /// </summary>
        static void Key(Control control, Keys key) =>
            control.GetType().GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(key) });

        // Clicks the cell; given a text, types it in the editor that opens and presses Enter.
        static void Type(UltraGrid grid, UltraGridRow row, string key, string text = null)
        {
            // The click lands 5 pixels inside the cell's top-left corner; with no text it only
            // activates the cell.
            Rectangle r = grid.DisplayLayout.UIElement.GetDescendant(typeof(UIElement), row.Cells[key]).Rect;
            Ui.Mouse(grid, "OnMouseDown", new Point(r.X + 5, r.Y + 5));
            if (text == null) return;
            Editor(grid).Text = text;
            Key(Editor(grid), Keys.Enter);
        }

        [Fact]
        public void UltraGridUtilFormatsAFinancialGridAndTurnsATypedDateIntoADayFilter()
        {
            List<Entry> entries = Entries();
            Ui.Show(new Panel(), form =>
            {
                UltraGrid grid = new UltraGrid { Dock = DockStyle.Fill };
                grid.InitializeLayout += (s, e) => UltraGridUtil.GridInitializeLayout(e, "Amount");
                // This handler is what turns a date typed in the filter row into a day filter.
                grid.AfterRowFilterChanged += UltraGridUtil.AfterRowFilterChanged;
                form.Controls.Add(grid);
                grid.DataSource = entries;
                grid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
                grid.DisplayLayout.Override.CellClickAction = CellClickAction.Edit;
                // Called twice to show that a second call leaves the same format and alignment as
                // one call.
                UltraGridUtil.FormatFinacialGrid(grid);
                UltraGridUtil.FormatFinacialGrid(grid);
                UltraGridUtil.ShowFilterRow(grid);
                UltraGridColumn amount = grid.DisplayLayout.Bands[0].Columns["Amount"];
                // Thousands separators and two decimals, negatives in parentheses and zero as a
                // blank: 1234.5 gives "1,234.50", −1234.5 gives "(1,234.50)" and 0 gives " "; the
                // values are right-aligned.
                Assert.Equal("1,234.50|(1,234.50)| |10.00|Right", string.Join("|", entries.Select(x => x.Amount.ToString(amount.Format))) + "|" + amount.CellAppearance.TextHAlign);

                // "lots" is not a decimal, so Amount keeps 1234.5.
                Type(grid, grid.Rows[0], "Amount", "lots");
                Assert.Equal(1234.5m, entries[0].Amount);
                Type(grid, grid.Rows[0], "Name");
                // Right moves to Amount and Down to the next row, with the editor kept open each
                // time.
                Key(Editor(grid), Keys.Right);
                Assert.True(Editor(grid) != null && grid.ActiveCell.Column.Key == "Amount");
                Key(Editor(grid), Keys.Down);
                Assert.True(Editor(grid) != null && grid.ActiveCell.Row.Index == 1);

                Type(grid, grid.Rows.FilterRow, "When", "2024-05-03");
                // The typed date is replaced by a single CustomFilterCondition that keeps both
                // entries on that day, whatever their hours.
                Assert.IsType<CustomFilterCondition>(Assert.Single(grid.DisplayLayout.Bands[0].ColumnFilters["When"].FilterConditions));
                Assert.Equal("Rent,Refund", Shown(grid));
                // An unknown column key throws instead of being ignored.
                Assert.Throws<KeyNotFoundException>(() => UltraGridUtil.GridInitializeLayout(new InitializeLayoutEventArgs(grid.DisplayLayout), "Nope"));
                // A null grid is accepted without throwing.
                UltraGridUtil.ShowFilterRow(null);
            });
        }

        [Fact]
        public void StoredLayoutLoadsBackOnAFreshGridUnlessItLacksAVisibleColumn()
        {
            UltraGrid grid = Grid(Entries());
            UltraGridBand band = grid.DisplayLayout.Bands[0];
            band.Columns["Amount"].Width = 140;
            // VisiblePosition −1 moves When to the front.
            band.Columns["When"].Header.VisiblePosition = -1;
            band.Columns["Name"].Header.Caption = "Renamed";
            band.Columns["Amount"].Hidden = true;
            band.ColumnFilters["Name"].FilterConditions.Add(new FilterCondition(band.Columns["Name"], Op.StartsWith, "Re"));
            UltraGridUtil.SaveGridLayout(Stored, grid);
            Assert.Equal("Rent,Refund", Shown(grid));

            UltraGrid fresh = Grid(Entries());
            Assert.True(UltraGridUtil.LoadGridLayout(Stored, fresh));
            // The fresh grid gets back the order and Amount's 140 width; the caption stays the
            // host's "Item", and Amount is visible again.
            Assert.Equal("When=0 Item=0 Amount=140", Widths(fresh));
            UltraGridUtil.ClearGridLayout(Stored, fresh);
            Assert.False(UltraGridUtil.LoadGridLayout(Stored, fresh));
            // A truncated, unparsable stored layout makes the load report false.
            RegistryHelper.SaveSettingAsObject("GridSettings", Stored, "<Layout><Band><Column Key=\"Amount\" Width=\"oops\"");
            Assert.False(UltraGridUtil.LoadGridLayout(Stored, fresh));

            // This layout comes from a grid with no When column.
            UltraGrid shorter = Grid(new[] { new { Name = "", Amount = 0m } }.ToList());
            shorter.DisplayLayout.Bands[0].Columns["Amount"].Width = 333;
            UltraGridUtil.SaveGridLayout(Stored, shorter);
            UltraGrid missing = Grid(Entries());
            missing.DisplayLayout.Bands[0].Columns["Name"].Width = 55;
            Assert.True(UltraGridUtil.LoadGridLayout(Stored, missing));
            // The load still reports true, yet Name keeps its own 55, Amount lacks the saved 333
            // and the original order stays.
            Assert.Equal("Item=55 Amount=0 When=0", Widths(missing));

            DataTable wide = new DataTable();
            // Eighty columns make a much longer stored layout; Column79's width still comes back.
            for (int i = 0; i < 80; i++) wide.Columns.Add("Column" + i);
            UltraGrid many = new UltraGrid { DataSource = wide };
            many.DisplayLayout.Bands[0].Columns["Column79"].Width = 222;
            UltraGridUtil.SaveGridLayout(Stored, many);
            Assert.True(UltraGridUtil.LoadGridLayout(Stored, many = new UltraGrid { DataSource = wide }));
            Assert.Equal(222, many.DisplayLayout.Bands[0].Columns["Column79"].Width);
        }

        [Fact]
        public void DateFilterComparesDaysAndLeavesEmptyAndNonDateCasesToTheirRules()
        {
            UltraGrid grid = new UltraGrid { DataSource = Entries() };
            UltraGridBand band = grid.DisplayLayout.Bands[0];
            Func<string, Op, string, string> shown = (key, op, value) =>
            {
                // Filters are cleared first, so each call tests one condition alone.
                band.ColumnFilters.ClearAllFilters();
                band.ColumnFilters[key].FilterConditions.Add(new CustomFilterCondition(band.Columns[key], op, value));
                return Shown(grid);
            };
            // day is a bare date and late is that date at 23:00; comparisons use only the day, so
            // both name the same day.
            const string day = "2024-05-03", late = day + " 23:00";
            Assert.Equal("Rent,Refund", shown("When", Op.Equals, day));
            Assert.Equal("Rent,Refund", shown("When", Op.Contains, late));
            // NotEquals and GreaterThan keep only the later entry; the undated entry fails every
            // date comparison.
            Assert.Equal("Later", shown("When", Op.NotEquals, day));
            Assert.Equal("Later", shown("When", Op.GreaterThan, late));
            Assert.Equal("Rent,Refund,Later", shown("When", Op.GreaterThanOrEqualTo, day));
            Assert.Equal("", shown("When", Op.LessThan, day));
            Assert.Equal("Rent,Refund", shown("When", Op.LessThanOrEqualTo, late));
            // An empty value filters nothing, while a non-date value drops only the undated entry.
            Assert.Equal("Rent,Refund,None,Later", shown("When", Op.Equals, ""));
            Assert.Equal("Rent,Refund,Later", shown("When", Op.Equals, "soon"));
            // On a non-date column the condition keeps every row.
            Assert.Equal("Rent,Refund,None,Later", shown("Name", Op.Equals, "Rent"));
            DataTable table = new DataTable { Columns = { "Name", { "When", typeof(DateTime) } } };
            table.Rows.Add("Rent", new DateTime(2024, 5, 3));
            table.Rows.Add("None", DBNull.Value);
            grid.DataSource = table;
            // In a DataTable, the DBNull date is excluded like the null one.
            Assert.Equal("Rent", shown("When", Op.Equals, day));
        }

        [Fact]
        public void GeneralControlUtilsSortsTheNewRowKeepsLayoutsAndExportsToExcel()
        {
            // 7 and 40 share no factor, so the names N00..N39 each occur once. For example, i = 40
            // gives name N00, Amount 40 and day 40 % 28 + 1 = 13 at 15:45, which the first
            // exported row holds after sorting.
            BindingList<Entry> entries = new BindingList<Entry>(Enumerable.Range(1, 40).Select(i => new Entry { Name = "N" + (i * 7 % 40).ToString("00"), Amount = i, When = new DateTime(2024, 1, i % 28 + 1, 15, 45, 0) }).ToList());
            // Where the code writes: the runner's domain base has no trailing separator under Mono.
            string layouts = AppDomain.CurrentDomain.BaseDirectory + "Layouts", xls = Path.Combine(dir, "entries.xls");
            // The Layouts folder is removed afterwards only if this test created it.
            bool made = !Directory.Exists(layouts);
            Ui.Show(new Panel(), form =>
            {
                UltraGrid grid = new UltraGrid { Dock = DockStyle.Fill };
                grid.InitializeLayout += (s, e) =>
                {
                    e.Layout.Bands[0].Columns["Name"].SortIndicator = SortIndicator.Ascending;
                    e.Layout.Bands[0].Columns["When"].Format = "MM/dd/yyyy hh:mm tt";
                    // Loading inside InitializeLayout re-applies the saved layout each time the
                    // grid is rebound.
                    GeneralControlUtils.LoadLayout(e, Stored);
                };
                form.Controls.Add(grid);
                grid.DataSource = entries;
                // An empty grid with no active row must not throw.
                GeneralControlUtils.SelectAndSortNewRow(new UltraGrid { DataSource = new List<Entry>() });
                UltraGridBand band = grid.DisplayLayout.Bands[0];
                UltraGridRow added = band.AddNew();
                GeneralControlUtils.SelectAndSortNewRow(grid);
                Assert.Same(added, grid.ActiveRow);
                added.Cells["Name"].Value = "N35a";
                GeneralControlUtils.SelectAndSortNewRow(grid, added);
                // "N35a" sorts after N00..N35, which are 36 rows, so it lands at index 36.
                Assert.True(grid.ActiveRow == added && added.Selected && added.Index == 36);
                Assert.Contains(grid.ActiveRowScrollRegion.VisibleRows, v => v.Row == added);

                band.Columns["Amount"].Width = 150;
                // Rebinding fires InitializeLayout again, so LoadLayout restores the saved width
                // of 150.
                try { GeneralControlUtils.SaveLayout(grid, Stored); grid.DataSource = entries.ToList(); }
                finally { File.Delete(Path.Combine(layouts, Stored)); if (made) Directory.Delete(layouts); }
                Assert.Equal(150, band.Columns["Amount"].Width);
                Ui.OnDialog(dialog => Ui.Click(dialog, "Cancel"));
                GeneralControlUtils.ExportGridToExcel("Entries", grid);
                // A cancelled save dialog writes no file.
                Assert.False(File.Exists(xls));

                string proposed = null;
                Ui.OnDialog(dialog =>
                {
                    ComboBox name = Ui.All(dialog).OfType<ComboBox>().First(c => c.Text.StartsWith("Entries_"));
                    // The proposed name is "Entries_" plus the short date with slashes turned into
                    // underscores, in the user's Personal folder.
                    proposed = name.Text + " in " + Ui.All(dialog).First(c => c.GetType().Name == "DirComboBox").Text;
                    name.Text = Path.Combine(dir, "entries");
                    Ui.Click(dialog, "Save");
                });
                GeneralControlUtils.ExportGridToExcel("Entries", grid);
                Assert.Equal("Entries_" + DateTime.Now.ToShortDateString().Replace("/", "_") + " in " + Path.GetFileName(Environment.GetFolderPath(Environment.SpecialFolder.Personal)), proposed);
                using (FileStream stream = File.OpenRead(xls))
                {
                    ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                    // The first sheet row holds the column captions.
                    Assert.Equal(new[] { "Name", "Amount", "When" }, sheet.GetRow(0).Cells.Select(c => c.StringCellValue));
                    ICell[] first = sheet.GetRow(1).Cells.ToArray();
                    Assert.True(first[0].StringCellValue == "N00" && first[1].NumericCellValue == 40 && first[2].DateCellValue == new DateTime(2024, 1, 13, 15, 45, 0));
                    // The .NET format's "tt" appears as Excel's "AM/PM".
                    Assert.Equal("MM/dd/yyyy hh:mm AM/PM", first[2].CellStyle.GetDataFormatString());
                    // LastRowNum is zero-based: the header plus 40 entries plus the added row
                    // gives 41.
                    Assert.Equal(41, sheet.LastRowNum);
                }
                // A non-nullable DateTime column with no Format set still exports with the same
                // date format.
                grid.DataSource = entries.Select(x => new { x.Name, When = x.When.GetValueOrDefault() }).ToList();
                Ui.OnDialog(dialog => { Ui.All(dialog).OfType<ComboBox>().First(c => c.Text.StartsWith("Entries_")).Text = Path.Combine(dir, "dates"); Ui.Click(dialog, "Save"); });
                GeneralControlUtils.ExportGridToExcel("Entries", grid);
                using (FileStream stream = File.OpenRead(Path.Combine(dir, "dates.xls")))
                    Assert.Equal("MM/dd/yyyy hh:mm AM/PM", new HSSFWorkbook(stream).GetSheetAt(0).GetRow(1).GetCell(1).CellStyle.GetDataFormatString());
                object message = null;
                // The message text is read from the message box's private msgbox_text field.
                Ui.OnDialog(dialog => { message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog); Ui.Click(dialog, "OK"); });
                GeneralControlUtils.ExportGridToExcel("Entries", new UltraGrid { DataSource = new List<Entry>() });
                Assert.Equal("Grid has no records to export.", message);
            });
        }

        [Fact]
        public void MakeReadOnlyLocksEveryKindOfControlButThoseNamed()
        {
            UltraGrid grid = new UltraGrid { DataSource = Entries() };
            UltraTextEditor editor = new UltraTextEditor { ButtonsRight = { new EditorButton() } };
            UltraCombo combo = new UltraCombo { ButtonsLeft = { new EditorButton() } };
            TextBox note = new TextBox(), kept = new TextBox();
            Button go = new Button(), stay = new Button { Name = "stay" };
            GroupBox box = new GroupBox { Controls = { note, go, stay } }, keep = new GroupBox { Name = "keep", Controls = { kept } };
            Panel host = new Panel { Controls = { grid, editor, combo, box, keep } };
            Ui.Show(host, form =>
            {
                // Controls named "keep" or "stay", including those inside "keep", are left as they
                // are.
                GeneralControlUtils.MakeReadOnly(form, new[] { "keep", "stay" });
                UltraGridOverride o = grid.DisplayLayout.Override;
                Assert.True(o.AllowAddNew == AllowAddNew.No && o.AllowDelete == DefaultableBoolean.False && o.AllowUpdate == DefaultableBoolean.False);
                Assert.All(grid.DisplayLayout.Bands[0].Columns, c => Assert.Equal(Activation.NoEdit, c.CellActivation));
                Assert.True(editor.ReadOnly && !editor.ButtonsRight[0].Enabled && combo.ReadOnly && !combo.ButtonsLeft[0].Enabled);
                // The nested TextBox turns read-only and the button is disabled, while the group
                // box and host stay enabled.
                Assert.True(note.ReadOnly && !go.Enabled && box.Enabled && host.Enabled);
                Assert.True(stay.Enabled && !kept.ReadOnly && keep.Enabled);
            });
        }
    }
}
