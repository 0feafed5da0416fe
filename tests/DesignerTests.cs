/*
 * Tests the two form designers, FormDesignerCtrl and frmReprintFormDesigner, against an in-memory
 * IPrintForm. The tests call the controls' protected event handlers by name, through Raise and the
 * Ui helpers, instead of sending real input. They then read the results back from the box
 * controls, the property text boxes, the panel bounds and the printed page. Between them they
 * check dragging and handle resizing, edits from the property bar, zoom about the scroll position,
 * centring of the drawing panel, writing items back unscaled, paper size and orientation, and
 * where printed text lands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using CalriTia.ReprintedForm;
using Talmevik.Common;
using Xunit;

namespace CalriTia.Tests
{
    public class DesignerTests
    {
        /// <summary>
        /// In-memory form with 850x1100 defaults. Setting Width, Height or HideBackground raises
        /// PropertyChanged with that property's name, so a designer bound to the form can be seen
        /// reacting to later changes, as the checks near the end of the first test do.
        /// </summary>
        private class PrintForm : IPrintForm
        {
            private int _width = 850, _height = 1100;
            private bool _hide;
            public event PropertyChangedEventHandler PropertyChanged;
            public int Width { get { return _width; } set { _width = value; Changed("Width"); } }
            public int Height { get { return _height; } set { _height = value; Changed("Height"); } }
            public bool HideBackground { get { return _hide; } set { _hide = value; Changed("HideBackground"); } }
            public Font Font { get; set; }
            public Image Image { get; set; }
            public List<PrintFormItem> Items { get; set; }
            public string Data { get; set; }
            private void Changed(string name) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)); }
        }

        /// <summary>
        /// Three items. The note sits at Top 50, so scrolling down by 100 puts it at -50, which the
        /// zoom test relies on.
        /// </summary>
        private static PrintForm NewForm()
        {
            return new PrintForm
            {
                Font = new Font(FontFamily.GenericSansSerif, 12),
                Image = new Bitmap(850, 1100),
                Items = new List<PrintFormItem>
                {
                    new PrintFormItem { Name = "patient", Text = "John Doe", Left = 150, Top = 170, Width = 200, Height = 30 },
                    new PrintFormItem { Name = "date", Text = "2024-03-05", Left = 150, Top = 370, Width = 120, Height = 30 },
                    new PrintFormItem { Name = "note", Text = "n", Left = 400, Top = 50, Width = 100, Height = 30 },
                }
            };
        }

        /// <summary>
        /// Invokes a non-public instance method that takes a single EventArgs, such as OnLeave,
        /// with EventArgs.Empty, as if that event had fired. If no such method exists, GetMethod
        /// returns null and the call throws.
        /// </summary>
        private static void Raise(Control control, string handler)
        {
            control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(EventArgs) }, null)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        private static string Places(Panel panel)
        {
            return string.Join(" ", panel.Controls.OfType<TextBox>().Select(b => b.Name + b.Text + "@" + b.Left + "," + b.Top + "," + b.Width + "x" + b.Height));
        }

        [Fact]
        public void FormDesignerShowsTheFormsBoxesAndEditsThemFromThePropertyBar()
        {
            PrintForm form = NewForm();
            FormDesignerCtrl designer = new FormDesignerCtrl();
            Ui.Show(designer, host =>
            {
                designer.PrintForm = form;
                Panel pn = Ui.Find<Panel>(designer, "pnDraw");
                PictureBox picture = Ui.Find<PictureBox>(designer, "pictureBox_medicalForm");
                Assert.Equal("patientJohn Doe@150,170,200x30 date2024-03-05@150,370,120x30 noten@400,50,100x30", Places(pn));
                Assert.Equal(12, pn.Controls[0].Font.Size);
                using (Graphics g = designer.CreateGraphics())
                    Assert.Equal(new Size((int)(850 * g.DpiX / 100), (int)(1100 * g.DpiY / 100)), picture.Image.Size);

                TextBox date = (TextBox)pn.Controls["date"], name = Ui.Find<TextBox>(designer, "textBox_tbName");
                TextBox left = Ui.Find<TextBox>(designer, "textBox_tbX"), top = Ui.Find<TextBox>(designer, "textBox_tbY");
                // Pressing on patient first means the property fields must then switch over to
                // date.
                Ui.Mouse(pn.Controls["patient"], "OnMouseDown", new Point(5, 5));
                Ui.Mouse(date, "OnMouseDown", new Point(5, 5));
                Assert.Equal("date 150 370", name.Text + " " + left.Text + " " + top.Text);
                // The mouse goes down at (5,5) and comes up at (25,15), a drag of (20,10). Traced
                // through, 150+20 gives 170 and 370+10 gives 380.
                Ui.Mouse(date, "OnMouseMove", new Point(25, 15));
                Ui.Mouse(date, "OnMouseUp", new Point(25, 15));
                Assert.Equal("170 380", left.Text + " " + top.Text);

                // The typed Left only takes effect when the box is left, which Raise simulates.
                left.Text = "300";
                Raise(left, "OnLeave");
                Assert.Equal(new Point(300, 380), date.Location);
                // The handle with Tag 0 is dragged from (3,3) to (-7,-2), a move of (-10,-5).
                // Traced through, 300-10 gives 290 and 380-5 gives 375.
                Label corner = pn.Controls.OfType<Label>().First(h => (int)h.Tag == 0);
                Ui.Mouse(corner, "OnMouseDown", new Point(3, 3));
                Ui.Mouse(corner, "OnMouseMove", new Point(-7, -2));
                Ui.Mouse(corner, "OnMouseUp", new Point(-7, -2));
                Assert.Equal("290 375", left.Text + " " + top.Text);
                name.Text = "when";
                Raise(name, "OnLeave");
                Assert.Equal("when", date.Name);

                // Delete removes the box currently selected, which is date.
                Ui.Click(host, "Delete");
                Assert.False(pn.Controls.Contains(date));
                // The name typed after the delete is the one "Add Text" gives the new box. That
                // box has no text and sits at 10,10 with a size of 100x25.
                name.Text = "sign";
                Raise(name, "OnLeave");
                Ui.Click(host, "Add Text");
                Assert.Equal("patientJohn Doe@150,170,200x30 noten@400,50,100x30 sign@10,10,100x25", Places(pn));

                form.HideBackground = true;
                Assert.False(picture.Visible);
                // The panel ends up 26 pixels wider than the form: 600 gives 626.
                form.Width = 600;
                Assert.Equal(626, pn.Width);
                Ui.Click(host, "Delete All");
                // Delete All removes every box and handle, and keeps only the background picture.
                Assert.Equal(new Control[] { picture }, pn.Controls.Cast<Control>());
            });
        }

        [Fact]
        public void PanelsAreCentredBelowTheirBarsOrShrunkToFit()
        {
            PrintForm form = NewForm();
            form.Width = 600;
            form.Height = 400;
            FormDesignerCtrl designer = new FormDesignerCtrl();
            Ui.Show(designer, host =>
            {
                designer.PrintForm = form;
                Panel pn = Ui.Find<Panel>(designer, "pnDraw");
                int bar = Ui.Find<Panel>(designer, "panel_tbProperties").Height;
                Size client = designer.ClientSize;
                // The 600x400 form gives a 626x426 panel. It is centred across the client width
                // less 5, and vertically in the space between two bar heights. For example, with a
                // client of 800x600 and a bar of 40, left is (800-5-626)/2 = 84 and top is
                // 45+(600-80-5-426)/2 = 45+44 = 89.
                Assert.Equal(new Rectangle((client.Width - 5 - 626) / 2, bar + 5 + (client.Height - 2 * bar - 5 - 426) / 2, 626, 426), pn.Bounds);

                // A form taller than the space pins the panel 5 below the bar and shrinks its
                // height to fit. AutoScrollMinSize keeps the form's own 600x1100, so the panel
                // scrolls instead.
                form.Height = 1100;
                Assert.Equal(new Rectangle((client.Width - 5 - 626) / 2, bar + 5, 626, client.Height - 2 * bar - 15), pn.Bounds);
                Assert.Equal(new Size(600, 1100), pn.AutoScrollMinSize);
            });

            using (frmReprintFormDesigner window = new frmReprintFormDesigner())
            {
                window.Show();
                window.ClientSize = new Size(1200, 1000);
                Panel pn = Ui.Find<Panel>(window, "pnDraw");
                int grid = Ui.Find<PropertyGrid>(window, "propertyGrid1").Width, bar = Ui.Find<Panel>(window, "pnButtons").Height;
                // In the reprint designer, the panel is centred to the right of the property grid.
                // With a grid 200 wide and a bar of 40, left is 205+(1200-200-5-826)/2 = 289 and
                // top is 45+(1000-40-5-626)/2 = 209.
                Assert.Equal(new Rectangle(grid + 5 + (1200 - grid - 5 - 826) / 2, bar + 5 + (1000 - bar - 5 - 626) / 2, 826, 626), pn.Bounds);
            }
        }

        [Fact]
        public void ZoomScalesAboutTheScrolledOriginAndUpdateFormDataWritesUnscaledItems()
        {
            PrintForm form = NewForm();
            FormDesignerCtrl designer = new FormDesignerCtrl();
            Ui.Show(designer, host =>
            {
                designer.PrintForm = form;
                Panel pn = Ui.Find<Panel>(designer, "pnDraw");
                PictureBox picture = Ui.Find<PictureBox>(designer, "pictureBox_medicalForm");
                Size image = picture.Image.Size;
                // Scrolling 100 down shifts every box 100 up, so the note moves from 50 to -50.
                pn.AutoScrollPosition = new Point(0, 100);
                Assert.Equal(100, pn.VerticalScroll.Value);
                Assert.Equal("patientJohn Doe@150,70,200x30 date2024-03-05@150,270,120x30 noten@400,-50,100x30", Places(pn));

                // Positions are doubled in form coordinates and the scroll offset is then taken
                // off. Patient's top 170 becomes 340-100 = 240, date's 370 becomes 640, and the
                // note's 50 becomes 0. Sizes and the 12-point font double as well.
                designer.scaleValue = 2;
                designer.doZoomScreen();
                Assert.Equal("patientJohn Doe@300,240,400x60 date2024-03-05@300,640,240x60 noten@800,0,200x60", Places(pn));
                Assert.Equal(24, pn.Controls[0].Font.Size);
                Assert.Equal(new Size(image.Width * 2, image.Height * 2), picture.Image.Size);

                // before holds the list read before the call. Equal XML means the zoomed, scrolled
                // boxes were written back at their unscaled form positions.
                List<PrintFormItem> before = form.Items;
                designer.UpdateFormData();
                Func<List<PrintFormItem>, string> xml = items => Talmevik.Common.Ultility.XmlSerializeUtil.SerializeToString(items);
                Assert.Equal(xml(before), xml(form.Items));

                // Here the scale is set before the form is loaded. Writing back must still give
                // the stored values, not doubled ones.
                FormDesignerCtrl reopened = new FormDesignerCtrl { scaleValue = 2 };
                reopened.PrintForm = form;
                reopened.UpdateFormData();
                Assert.Equal(xml(before), xml(form.Items));
            });
        }

        [Fact]
        public void ReprintDesignerSizesThePaperEditsBoxesAndPrintsTheirText()
        {
            string image = Path.Combine(Path.GetTempPath(), "designer-background.png");
            // A 40x30 background image is saved to a temporary file, for the open dialog further
            // down to load.
            new Bitmap(40, 30).Save(image);
            using (frmReprintFormDesigner window = new frmReprintFormDesigner())
            {
                window.Show();
                PrintForm form = NewForm();
                // The note is dropped, leaving two items. The reprint designer's boxes show no
                // text, so Places gives only names.
                form.Items.RemoveAt(2);
                window.PrintForm = form;
                Panel pn = Ui.Find<Panel>(window, "pnDraw");
                Assert.Equal("patient@150,170,200x30 date@150,370,120x30", Places(pn));

                ComboBox paper = Ui.Find<ComboBox>(window, "cbPaperSize");
                // Reads the window's private print document, to compare the paper list with its
                // printer's paper sizes.
                PrintDocument doc = (PrintDocument)typeof(frmReprintFormDesigner).GetField("_printDoc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
                Assert.Equal(doc.PrinterSettings.PaperSizes.Cast<PaperSize>().Select(p => p.PaperName), paper.Items.Cast<PaperSize>().Select(p => p.PaperName));
                paper.SelectedIndex = paper.Items.Count - 1;
                Raise(paper, "OnSelectionChangeCommitted");
                PaperSize size = (PaperSize)paper.SelectedItem;
                Size pixels;
                // The panel's scroll size is the paper, given in hundredths of an inch, turned
                // into pixels at the window's DPI. Landscape swaps the width and height.
                using (Graphics g = window.CreateGraphics())
                    pixels = new Size((int)(size.Width * g.DpiX / 100), (int)(size.Height * g.DpiY / 100));
                Assert.Equal(pixels, pn.AutoScrollMinSize);
                Ui.Find<CheckBox>(window, "chkLandscape").Checked = true;
                Assert.Equal(new Size(pixels.Height, pixels.Width), pn.AutoScrollMinSize);

                // The callback is registered before the "..." click. It types the temporary
                // image's path into the open dialog and confirms it, which makes that image the
                // panel's background.
                Ui.OnDialog(dialog =>
                {
                    Ui.All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.Visible).Text = image;
                    Ui.Click(dialog, "Open");
                });
                Ui.Click(window, "...");
                Assert.Equal(new Size(40, 30), pn.BackgroundImage.Size);
                CheckBox hide = Ui.Find<CheckBox>(window, "chkHideBackground");
                // Hiding the background clears BackgroundImage, and unticking the box brings it
                // back.
                hide.Checked = true;
                Assert.Null(pn.BackgroundImage);
                hide.Checked = false;
                Assert.NotNull(pn.BackgroundImage);

                // Add puts in a box named Test at 10,10. The info text and the saved data below
                // show it.
                Ui.Click(window, "Add");
                Control patient = pn.Controls.OfType<TextBox>().First();
                // Pressing on a box selects it into the property grid. Delete then removes that
                // box.
                Ui.Mouse(patient, "OnMouseDown", new Point(3, 3));
                Assert.Same(patient, Ui.Find<PropertyGrid>(window, "propertyGrid1").SelectedObject);
                Ui.Click(window, "Delete");
                string info = null;
                Ui.OnDialog(dialog =>
                {
                    // The message box's text is read from its private field, and the box is then
                    // closed so the test can go on.
                    info = (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    dialog.Close();
                });
                Ui.Click(window, "Show info");
                // One line per remaining item, giving its name, Left and Top.
                Assert.Equal("date Left:150 Top:370" + Environment.NewLine + "Test Left:10 Top:10" + Environment.NewLine, info);

                IPrintForm read = window.PrintForm;
                Assert.Same(form, read);
                // Data holds the remaining items as an XML-serialized List of PrintFormItem, with
                // their unscaled bounds.
                List<PrintFormItem> items = (List<PrintFormItem>)new XmlSerializer(typeof(List<PrintFormItem>)).Deserialize(new StringReader(read.Data));
                Assert.Equal("date@150,370,120x30 Test@10,10,100x25", string.Join(" ", items.Select(i => i.Name + "@" + i.Left + "," + i.Top + "," + i.Width + "x" + i.Height)));

                PrintPreviewDialog preview = null;
                Ui.OnDialog(dialog =>
                {
                    // The inner callback catches the preview window that appears after the first
                    // dialog's OK, keeps it, and closes it.
                    Ui.OnDialog(shown => { preview = shown as PrintPreviewDialog; shown.Close(); });
                    Ui.Click(dialog, "OK");
                });
                Ui.Click(window, "Preview");
                Assert.Same(doc, preview.Document);
                // Previewing applies the chosen paper to the print document.
                Assert.Equal(size.PaperName, doc.DefaultPageSettings.PaperSize.PaperName);
                // A different paper is chosen before printing, and the print checks that it is the
                // one used.
                paper.SelectedIndex = paper.Items.Count - 2;
                Raise(paper, "OnSelectionChangeCommitted");

                // PreviewPrintController renders pages to images instead of a printer. Single
                // fails unless exactly one page came out.
                PreviewPrintController pages = new PreviewPrintController();
                doc.PrintController = pages;
                Ui.OnDialog(dialog => Ui.Click(dialog, "OK"));
                Ui.Click(window, "Print");
                Bitmap page = new Bitmap(pages.GetPreviewPageInfo().Single().Image);
                Assert.True(doc.DefaultPageSettings.Landscape);
                Assert.Equal(paper.Text, doc.DefaultPageSettings.PaperSize.PaperName);
                // The date text's ink starts at the item's position, 150,370, and the added Test
                // box's ink starts at 10,10.
                Assert.Equal(new Point(150, 370), Ink(page, new Rectangle(100, 300, 300, 150)));
                Assert.Equal(new Point(10, 10), Ink(page, new Rectangle(0, 0, 100, 50)));
            }
            // The temporary image is deleted only after the window is disposed.
            File.Delete(image);
        }

        // Top-left corner of the dark pixels inside the area, rounded down to tens (the glyphs' side bearings).
        private static Point Ink(Bitmap page, Rectangle area)
        {
            // A pixel counts as dark when its brightness is below 0.5.
            List<Point> dark = new List<Point>();
            for (int y = area.Top; y < area.Bottom; y++)
                for (int x = area.Left; x < area.Right; x++)
                    if (page.GetPixel(x, y).GetBrightness() < 0.5) dark.Add(new Point(x, y));
            // Rounding down to tens turns, say, (153,372) into (150,370). An area with no dark
            // pixels makes Min throw, which fails the test.
            return new Point(dark.Min(p => p.X) / 10 * 10, dark.Min(p => p.Y) / 10 * 10);
        }
    }
}
