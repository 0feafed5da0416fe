/*
 * Tests two pickers through their dialogs. The colour picker should open its dialog at the
 * control's colour, leave the colour alone on Cancel, and store and raise the chosen colour on OK.
 * The calendar popup should show dates in short form, clear on null or invalid input, commit typed
 * text on leave, and open its calendar just below itself at the current value.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CalriTia.Tests
{
    public class PickerTests
    {
        [Fact]
        public void ColorPickerOpensAtItsColourAndOkSetsTheChosenOne()
        {
            // Color is held as an ARGB integer.
            ColorPickerControl picker = new ColorPickerControl { Color = Color.Blue.ToArgb() };
            Color raised = Color.Empty;
            picker.ColorChange += (s, e) => raised = e.Color;
            Ui.Show(picker, form =>
            {
                string[] startRgb = null;
                Ui.OnDialog(dialog =>
                {
                    // After the first three text boxes come the red, green and blue fields, which
                    // should read 0, 0 and 255 for blue.
                    startRgb = Ui.All(dialog).OfType<TextBox>().Skip(3).Select(t => t.Text).ToArray();
                    Ui.Click(dialog, "Cancel");
                });
                Ui.Find<Button>(picker, "button1").PerformClick();
                Assert.Equal(new[] { "0", "0", "255" }, startRgb);
                // Cancel leaves ColorChange unraised.
                Assert.Equal(Color.Empty, raised);

                Ui.OnDialog(dialog => Ui.Click(dialog, "OK"));
                // OnDoubleClick is protected, so it is invoked through reflection; double-clicking
                // should open the same dialog.
                picker.GetType().GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(picker, new object[] { EventArgs.Empty });
                Assert.Equal(Color.Blue.ToArgb(), raised.ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), picker.Color);
            });
        }

        [Fact]
        public void CalendarPopupTakesDatesClearsOtherTextAndCommitsOnLeave()
        {
            CalendarPopup popup = new CalendarPopup();
            TextBox box = Ui.Find<TextBox>(popup, "txDate");
            popup.Value = new DateTime(2024, 3, 5, 14, 0, 0);
            // The time of day is dropped and only the short date is shown.
            Assert.Equal(new DateTime(2024, 3, 5).ToShortDateString(), box.Text);
            popup.Text = null;
            // A null text clears both the value and the box.
            Assert.Equal(new object[] { null, "" }, new object[] { popup.Value, box.Text });
            popup.Value = "not a date";
            // A value that is not a date is stored as null and the box is cleared.
            Assert.Null(popup.Value);
            Assert.Equal("", box.Text);
            popup.Text = "bad";
            Assert.Null(popup.Value);

            Ui.Show(popup, form =>
            {
                box.Text = new DateTime(2023, 1, 2).ToShortDateString();
                // The leave handler is private and is invoked directly to commit the typed text.
                popup.GetType().GetMethod("txDate_Leave", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(popup, new object[] { box, EventArgs.Empty });
                Assert.Equal(new DateTime(2023, 1, 2), popup.Value);

                Point below = Point.Empty;
                Ui.OnDialog(dialog =>
                {
                    below = dialog.Location;
                    MonthCalendar calendar = Ui.All(dialog).OfType<MonthCalendar>().First();
                    // The calendar should open on the date committed above.
                    Assert.Equal(new DateTime(2023, 1, 2), calendar.SelectionStart);
                    dialog.Close();
                });
                Ui.Find<Button>(popup, "btPopup").PerformClick();
                Assert.Equal(new DateTime(2023, 1, 2), popup.Value);
                Point expected = popup.Parent.PointToScreen(popup.Location);
                // The calendar window should sit 2 pixels below the popup's bottom edge, in screen
                // coordinates.
                Assert.Equal(expected.Y + popup.Height + 2, below.Y);

                Ui.OnDialog(dialog =>
                {
                    MonthCalendar calendar = Ui.All(dialog).OfType<MonthCalendar>().First();
                    // Scans every pixel of the calendar for a point whose hit test is a date cell
                    // for the target day.
                    Point day = Enumerable.Range(0, calendar.Width * calendar.Height)
                        .Select(i => new Point(i % calendar.Width, i / calendar.Width))
                        .First(pt => calendar.HitTest(pt).HitArea == MonthCalendar.HitArea.Date && calendar.HitTest(pt).Time == new DateTime(2023, 1, 20));
                    Ui.Mouse(calendar, "OnMouseDown", day);
                    Ui.Mouse(calendar, "OnMouseUp", day);
                });
                Ui.Find<Button>(popup, "btPopup").PerformClick();
                // Clicking a day should make it the popup's value.
                Assert.Equal(new DateTime(2023, 1, 20), popup.Value);
            });
        }
    }
}
