/*
 * Exercises the document viewing controls in a shown form: the TIFF viewer's zoom, rotation,
 * paging and printing, and the document viewer's file list, type detection and per-type display.
 * Each test writes its own TIFF, PNG and text files into a fresh temporary folder and hands that
 * folder to the viewer through a small container class. Private controls and fields are reached by
 * reflection through F. Work the viewer finishes later on the message loop is awaited with Until,
 * which pumps events while it polls. Printing is checked by drawing one page onto a bitmap, or by
 * reading the PostScript that a print-to-file run writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using Xunit;

namespace CalriTia.Tests
{
    public class DocumentTests : IDisposable
    {
        /// <summary>
        /// A unique folder name per instance. Because xUnit creates an instance for each test,
        /// tests never see each other's files, and Folder's listing holds only what the current
        /// test wrote.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "doctests-" + Guid.NewGuid().ToString("N"));

        public DocumentTests() { Directory.CreateDirectory(dir); }

        /// <summary>
        /// The delete is recursive, so subfolders such as the empty one made in the unknown-format
        /// test go too.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Container over a plain directory. The files are already on disk, so extraction hands
        /// back the given path unchanged and ignores the prefix.
        /// </summary>
        private class Folder : IDocumentContainer
        {
            public string Path;
            /// <summary>
            /// Sorted by full path so the viewer's list order is predictable: a, b, c in the
            /// multi-file tests.
            /// </summary>
            public List<string> GetFileList() { return Directory.GetFiles(Path).OrderBy(f => f).ToList(); }
            public string GetExtractedFile(string filename, string prefix = "") { return filename; }
            /// <summary>
            /// Loads inside a using so the source file is released, and returns a new bitmap scaled
            /// to the requested size.
            /// </summary>
            public Image CreateThumbnailFromFile(string filename, Size size) { using (Image i = Image.FromFile(filename)) return new Bitmap(i, size); }
        }

        /// <summary>
        /// Reads a private instance field by name through reflection and casts it. A wrong name
        /// makes GetField return null and the call throw, so a renamed field fails the test loudly.
        /// </summary>
        private static T F<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Polls up to 400 times with 20 ms pauses, about 8 seconds, calling DoEvents so queued UI
        /// work can run. The final assert fails the test if the condition never held.
        /// </summary>
        private static void Until(Func<bool> done)
        {
            for (int i = 0; i < 400 && !done(); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            Assert.True(done());
        }

        // An uncompressed RGB TIFF, one grey page per value.
        private string Tiff(string name, int width, int height, params byte[] greys)
        {
            // All pages share the width and height. Every pixel byte of a page is the same grey,
            // so its red, green and blue all equal that value.
            string path = Path.Combine(dir, name);
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                // Little-endian byte order mark followed by the TIFF magic number 42.
                w.Write(new byte[] { 0x49, 0x49, 42, 0 });
                // Offset of the first image file directory, which starts right after this 8-byte
                // header.
                w.Write(8);
                for (int p = 0; p < greys.Length; p++)
                {
                    // Each directory starts where the stream stands: a 2-byte entry count, nine
                    // 12-byte entries and a 4-byte next offset. The three bits-per-sample shorts
                    // follow at bits, then the pixels at data. For a first page of 1000 by 300
                    // this gives bits = 8 + 2 + 108 + 4 = 122, data = 128 and size = 900000.
                    int bits = (int)w.BaseStream.Position + 2 + 9 * 12 + 4, data = bits + 6, size = width * height * 3;
                    // Each row holds tag, field type (3 short, 4 long), count and value. The tags
                    // are width, height, bits per sample (pointing at the three shorts because
                    // they do not fit in the value field), no compression, RGB, strip offset,
                    // three samples per pixel, one strip holding every row, and its byte count.
                    int[,] tags = { { 256, 4, 1, width }, { 257, 4, 1, height }, { 258, 3, 3, bits }, { 259, 3, 1, 1 }, { 262, 3, 1, 2 },
                        { 273, 4, 1, data }, { 277, 3, 1, 3 }, { 278, 4, 1, height }, { 279, 4, 1, size } };
                    w.Write((short)9);
                    // Each value is written as a 4-byte int. For short fields the little-endian
                    // low half comes first, which is where the value belongs.
                    for (int t = 0; t < 9; t++) { w.Write((short)tags[t, 0]); w.Write((short)tags[t, 1]); w.Write(tags[t, 2]); w.Write(tags[t, 3]); }
                    // The next directory follows this page's pixels, at 900128 in the example
                    // above. A 0 ends the chain after the last page.
                    w.Write(p + 1 < greys.Length ? data + size : 0);
                    // Eight bits for each of the three samples, stored at offset bits.
                    w.Write(new byte[] { 8, 0, 8, 0, 8, 0 });
                    w.Write(Enumerable.Repeat(greys[p], size).ToArray());
                }
            }
            return path;
        }

        private string Png(string name, int width, int height, Color color)
        {
            string path = Path.Combine(dir, name);
            using (Bitmap b = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(b)) g.Clear(color);
                b.Save(path, ImageFormat.Png);
            }
            return path;
        }

        private string Text(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void TiffViewerZoomsRotatesFitsAndUpdatesTheImage()
        {
            TiffFileViewerCtrl viewer = new TiffFileViewerCtrl();
            Ui.Show(viewer, form =>
            {
                ImageViewerCtrl view = viewer.ImageViewerCtrl;
                // Three pages are written, and the viewer is expected to show the first one, grey
                // 40.
                viewer.Filename = Tiff("scan.tif", 1000, 300, 40, 120, 200);
                Assert.Equal(new Size(1000, 300), view.Image.Size);
                Assert.Equal(40, view.Image.GetPixel(5, 5).R);
                Func<string, ToolStripButton> button = n => F<ToolStripButton>(viewer, n);

                // Starting from 100 percent puts the checks around a factor of 1: one zoom in goes
                // above it and two zoom outs go below it.
                button("btZoom100").PerformClick();
                button("btZoomIn").PerformClick();
                Assert.True(view.ZoomFactor > 1);
                button("btZoomOut").PerformClick();
                button("btZoomOut").PerformClick();
                Assert.True(view.ZoomFactor < 1);
                button("btBestFit").PerformClick();
                // Best fit must keep the scaled width inside the client area.
                Assert.True(view.CurrentImage.Width * view.ZoomFactor <= view.ClientSize.Width);
                button("btRotateRight").PerformClick();
                // Rotation swaps the current image's width and height, so 1000 by 300 becomes 300
                // by 1000.
                Assert.Equal(new Size(300, 1000), view.CurrentImage.Size);
                button("btFitHeight").PerformClick();
                // Fit height scales the 1000-pixel height to at most the client height, allowing
                // up to 20 pixels less.
                Assert.InRange(1000 * view.ZoomFactor, view.ClientSize.Height - 20, view.ClientSize.Height);
                button("btRotateLeft").PerformClick();
                button("btRotateLeft").PerformClick();
                button("btZoom100").PerformClick();
                Assert.Equal(new Size(1000, 300), view.CurrentImage.Size);
                Assert.Equal(1, view.ZoomFactor);

                string newer = Png("new.png", 50, 70, Color.Red);
                // UpdateImage gets the new file and the viewer's current path. The new bytes are
                // expected to be copied over the current path and the view reloaded from it, so
                // the file name stays the same.
                viewer.UpdateImage(newer, viewer.Filename);
                Assert.Equal(File.ReadAllBytes(newer), File.ReadAllBytes(viewer.Filename));
                Assert.Equal(new Size(50, 70), view.Image.Size);
                Assert.Equal(viewer.Filename, view.FileName);
            });
        }

        [Fact]
        public void PageBarCountsPagesStopsAtTheEndsAndHidesForOnePage()
        {
            TiffFileViewerCtrl viewer = new TiffFileViewerCtrl();
            Ui.Show(viewer, form =>
            {
                // The status label and panel are private fields read through reflection.
                Label page = F<Label>(viewer, "lbPage");
                Control bar = F<Control>(viewer, "pnStatus");
                viewer.Filename = Tiff("three.tif", 20, 10, 40, 120, 200);
                Assert.True(bar.Visible);
                Assert.Equal("Page 1 of 3", page.Text);
                // Three Next clicks from page 1 of 3 must stop at page 3.
                for (int i = 0; i < 3; i++) F<Button>(viewer, "btNext").PerformClick();
                Assert.Equal("Page 3 of 3", page.Text);
                // Page 3 was written with grey 200.
                Assert.Equal(200, viewer.ImageViewerCtrl.Image.GetPixel(1, 1).R);
                F<Button>(viewer, "btPrev").PerformClick();
                Assert.Equal("Page 2 of 3", page.Text);
                Assert.Equal(120, viewer.ImageViewerCtrl.Image.GetPixel(1, 1).R);

                // An update with fewer pages is shown from its first page with its own count.
                viewer.UpdateImage(Tiff("two.tif", 20, 10, 60, 80), viewer.Filename);
                Assert.Equal("Page 1 of 2", page.Text);
                F<Button>(viewer, "btNext").PerformClick();
                F<Button>(viewer, "btNext").PerformClick();
                Assert.Equal("Page 2 of 2", page.Text);
                Assert.Equal(80, viewer.ImageViewerCtrl.Image.GetPixel(1, 1).R);

                // A file that cannot be read leaves no page to turn to, and once mended loads under the same name.
                string broken = Text("broken.tif", "not an image");
                Assert.ThrowsAny<Exception>(() => viewer.Filename = broken);
                // After the failed load, Prev must still click without error.
                F<Button>(viewer, "btPrev").PerformClick();
                // Overwrites the broken file in place with a one-page TIFF of grey 90.
                File.Copy(Tiff("one.tif", 20, 10, 90), broken, true);
                viewer.Filename = broken;
                // A single page hides the page bar, and Next keeps that page shown.
                Assert.False(bar.Visible);
                F<Button>(viewer, "btNext").PerformClick();
                Assert.Equal(90, viewer.ImageViewerCtrl.Image.GetPixel(1, 1).R);

                // With no image shown, printing gives a blank page.
                string output = Path.Combine(dir, "blank.ps");
                // A fresh viewer that never loaded an image prints to a file. The PostScript then
                // names no image width, which is how the blank page is detected.
                new TiffFileViewerCtrl().SilentPrint(new PrinterSettings { PrinterName = "PDF", PrintToFile = true, PrintFileName = output });
                Assert.DoesNotMatch("/Width", File.ReadAllText(output));
            });
        }

        // Prints one page onto a bitmap where one pixel stands for 1/100 inch; the image is 100 dpi.
        private static Bitmap PrintPage(eImagePrintMode mode, int width, int height)
        {
            TiffFileViewerCtrl viewer = new TiffFileViewerCtrl { PrintMode = mode };
            Bitmap image = new Bitmap(width, height);
            // A black image on a white page, so any dark pixel counts as ink.
            using (Graphics g = Graphics.FromImage(image)) g.Clear(Color.Black);
            image.SetResolution(100, 100);
            // Puts the image on the private print stack directly, so PrintImagePage runs without a
            // print dialog.
            viewer.GetType().GetField("_printStack", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(viewer, new Stack<Image>(new[] { image }));
            Bitmap page = new Bitmap(120, 120);
            page.SetResolution(100, 100);
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                // The margins run from 10 to 110 on a 120 by 120 page. At 100 dpi each image pixel
                // covers one page pixel, so positions can be read straight from the image size.
                PrintPageEventArgs e = new PrintPageEventArgs(g, new Rectangle(10, 10, 100, 100), new Rectangle(0, 0, 120, 120), null);
                // Invokes the private page handler with a null sender. With one image on the stack
                // it must report no more pages.
                viewer.GetType().GetMethod("PrintImagePage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewer, new object[] { null, e });
                Assert.False(e.HasMorePages);
            }
            return page;
        }

        [Fact]
        public void PrintModesShrinkToTheMarginsStretchOrKeepTheActualSize()
        {
            // A pixel counts as ink when its red is below 128.
            Func<Bitmap, int, int, bool> ink = (b, x, y) => b.GetPixel(x, y).R < 128;
            // A 200 by 100 image scales by 0.5 into the 100 by 100 margin box, becoming 100 by 50
            // at (10,10) and covering x 10 to 110 and y 10 to 60. So (108,58) is inked, with no
            // ink right of 110, below 60 or left of 10.
            Bitmap keep = PrintPage(eImagePrintMode.KeepAspectRatio, 200, 100);
            Assert.True(ink(keep, 108, 58));
            Assert.False(ink(keep, 112, 20));
            Assert.False(ink(keep, 20, 62));
            Assert.False(ink(keep, 8, 20));
            // A 40 by 30 image already fits and is not enlarged, so it covers 10 to 50 by 10 to
            // 40.
            Bitmap small = PrintPage(eImagePrintMode.KeepAspectRatio, 40, 30);
            Assert.True(ink(small, 48, 38));
            Assert.False(ink(small, 52, 42));
            // Stretch fills the whole page, with ink reaching (118,118), outside the margins.
            Bitmap stretch = PrintPage(eImagePrintMode.StretchToPage, 200, 100);
            Assert.True(ink(stretch, 118, 118));
            // Actual size keeps 200 by 100 pixels. Ink at y 98 and none at y 102 put its top at
            // the page edge rather than at the margin.
            Bitmap actual = PrintPage(eImagePrintMode.ActualSize, 200, 100);
            Assert.True(ink(actual, 118, 98));
            Assert.False(ink(actual, 20, 102));
        }

        [Fact]
        public void DocumentViewerShowsEachFileOfTheFolderInItsViewer()
        {
            // Sorted names make the list a.png, b.rtf, c.txt, covering the image, RTF and
            // plain-text paths.
            Png("a.png", 80, 60, Color.Blue);
            Text("b.rtf", @"{\rtf1\ansi Letter {\b text}\par}");
            Text("c.txt", "Plain notes");
            DocumentViewerCtrl viewer = new DocumentViewerCtrl();
            Bitmap patient = null;
            // Captures the image the viewer hands out as the patient image.
            viewer.OnSetPatientImage += img => patient = img;
            Ui.Show(viewer, form =>
            {
                TiffFileViewerCtrl tiff = F<TiffFileViewerCtrl>(viewer, "_tiffViewerCtrl");
                AbaTextControl text = F<AbaTextControl>(viewer, "_textCtrl");
                UltraListView list = F<UltraListView>(viewer, "lvFiles");
                Label number = F<Label>(viewer, "lbDocNo");
                viewer.DocumentContainer = new Folder { Path = dir };
                // Loading finishes through the message loop, so checks wait with Until.
                Until(() => tiff.Visible && tiff.ImageViewerCtrl.Image != null);
                Assert.Equal(3, list.Items.Count);
                Assert.Equal("1 of 3", number.Text);
                // Thumbnails can arrive after the first document shows, and the first one must be
                // 64 pixels wide.
                Until(() => list.Items[0].Appearance.Image != null && list.Items[0].Appearance.Image.Width == 64);

                F<Button>(viewer, "btSetImage").PerformClick();
                // The handed-out image must be a separate object from the one on screen, though of
                // the same 80 by 60 size.
                Assert.NotSame(tiff.ImageViewerCtrl.Image, patient);
                Assert.Equal(new Size(80, 60), patient.Size);

                F<Button>(viewer, "btNext").PerformClick();
                // The RTF shows as its plain text in the text control, and the image viewer is
                // hidden.
                Until(() => text.Visible && text.Text.StartsWith("Letter text"));
                Assert.False(tiff.Visible);
                Assert.Equal("2 of 3", number.Text);
                F<Button>(viewer, "btNext").PerformClick();
                Until(() => text.Text == "Plain notes");
                // A third Next on the last file leaves the index at 2 and the button disabled.
                F<Button>(viewer, "btNext").PerformClick();
                Assert.Equal(2, viewer.SelectedIndex);
                Assert.False(F<Button>(viewer, "btNext").Enabled);

                // Setting SelectedIndex directly switches back to the image viewer.
                viewer.SelectedIndex = 0;
                Until(() => tiff.Visible && !text.Visible);
                Assert.Equal("1 of 3", number.Text);
            });
        }

        [Fact]
        public void DocumentViewerPutsTheCursorBackOnceTheDocumentShows()
        {
            Png("a.png", 8, 8, Color.Blue);
            DocumentViewerCtrl viewer = new DocumentViewerCtrl();
            Ui.Show(viewer, form =>
            {
                TiffFileViewerCtrl tiff = F<TiffFileViewerCtrl>(viewer, "_tiffViewerCtrl");
                viewer.DocumentContainer = new Folder { Path = dir };
                Until(() => tiff.Visible && tiff.ImageViewerCtrl.Image != null);
                // After the image shows, the current cursor must not be the wait cursor.
                Assert.NotSame(Cursors.WaitCursor, Cursor.Current);
            });
        }

        [Fact]
        public void DocumentTypeComesFromTheExtensionThenFromTheContent()
        {
            // Extension matching ignores surrounding spaces and case. .docx maps to Rtf, and null
            // or an unlisted extension maps to Unknow.
            Assert.Equal(eDocumentType.Image, DocumentViewerCtrl.GetDocumentType(" .JPG "));
            Assert.Equal(eDocumentType.Pdf, DocumentViewerCtrl.GetDocumentType(".pdf"));
            Assert.Equal(eDocumentType.Rtf, DocumentViewerCtrl.GetDocumentType(".docx"));
            Assert.Equal(eDocumentType.Txt, DocumentViewerCtrl.GetDocumentType(".txt"));
            Assert.Equal(eDocumentType.Unknow, DocumentViewerCtrl.GetDocumentType(null));
            Assert.Equal(eDocumentType.Unknow, DocumentViewerCtrl.GetDocumentType(".xyz"));

            // With an odd or missing extension, the file's first bytes decide: PNG and TIFF
            // signatures give Image, %PDF gives Pdf and {\rtf gives Rtf.
            Assert.Equal(eDocumentType.Image, DocumentViewerCtrl.GetDocumentTypeFromFile(Png("noext", 4, 4, Color.Red)));
            Assert.Equal(eDocumentType.Image, DocumentViewerCtrl.GetDocumentTypeFromFile(Tiff("scan.dat", 4, 4, 9)));
            Assert.Equal(eDocumentType.Pdf, DocumentViewerCtrl.GetDocumentTypeFromFile(Text("paper", "%PDF-1.4\n")));
            Assert.Equal(eDocumentType.Rtf, DocumentViewerCtrl.GetDocumentTypeFromFile(Text("letter.tmp", @"{\rtf1 x}")));
            // A known extension wins over content, so a .txt starting with %PDF stays Txt.
            Assert.Equal(eDocumentType.Txt, DocumentViewerCtrl.GetDocumentTypeFromFile(Text("notes.txt", "%PDF-1.4\n")));
            // An unrecognised header with no known extension gives Unknow.
            Assert.Equal(eDocumentType.Unknow, DocumentViewerCtrl.GetDocumentTypeFromFile(Text("data", "PK\u0003\u0004 not a zip")));
        }

        [Fact]
        public void DocHoldingRtfFallsBackHtmlTextShowsAsHtmlUnknownOffersTheExternalViewer()
        {
            // Five files in name order: RTF in a .doc, HTML with leading spaces in a .txt, binary
            // in a .xyz, RTF in a .rtx, and RTF with no extension.
            Text("a.doc", @"{\rtf1\ansi Old {\i letter}\par}");
            Text("b.txt", "  <html><body>Result: <STRONG>high</STRONG></body></html>");
            Text("c.xyz", "\u0001\u0002 binary");
            Text("d.rtx", @"{\rtf1\ansi Memo {\i eight} here.\par}");
            Text("e", @"{\rtf1\ansi Reply {\b nine} here.\par}");
            DocumentViewerCtrl viewer = new DocumentViewerCtrl();
            Ui.Show(viewer, form =>
            {
                AbaTextControl text = F<AbaTextControl>(viewer, "_textCtrl");
                LinkLabel info = F<LinkLabel>(viewer, "lbInfo");
                viewer.DocumentContainer = new Folder { Path = dir };
                Until(() => text.Visible && text.Text.StartsWith("Old letter"));
                viewer.SelectedIndex = 1;
                // HTML inside a .txt is expected to show rendered, so the tags vanish and only the
                // text remains.
                Until(() => text.Visible && text.Text.Trim() == "Result: high");
                viewer.SelectedIndex = 2;
                // An unknown format hides the text control and offers the external viewer through
                // the info link label.
                Until(() => info.Text == "No Viewer is available for this format, use External Viewer?");
                Assert.False(text.Visible);
                viewer.SelectedIndex = 3;
                // Both the .rtx file and the extensionless file are expected to show as RTF text.
                Until(() => text.Visible && text.Text.Trim() == "Memo eight here.");
                viewer.SelectedIndex = 4;
                Until(() => text.Visible && text.Text.Trim() == "Reply nine here.");

                string title = null;
                // Records the title of the next dialog and closes it so the test is not blocked.
                Ui.OnDialog(d => { title = d.Text; d.Close(); });
                Directory.CreateDirectory(Path.Combine(dir, "empty"));
                // An empty folder is expected to raise a Warning dialog and leave nothing
                // selected.
                viewer.DocumentContainer = new Folder { Path = Path.Combine(dir, "empty") };
                Assert.Equal("Warning", title);
                Assert.Equal(-1, viewer.SelectedIndex);
            });
        }

        [Fact]
        public void PrintAllImagesPrintsThemInTheListsOrder()
        {
            // The widths 30, 40 and 50 identify each page in the PostScript output.
            Png("a.png", 30, 9, Color.Red);
            Png("b.png", 40, 9, Color.Yellow);
            Png("c.png", 50, 9, Color.Cyan);
            string output = Path.Combine(dir, "all.ps");
            DocumentViewerCtrl viewer = new DocumentViewerCtrl();
            Ui.Show(viewer, form =>
            {
                viewer.DocumentContainer = new Folder { Path = dir };
                // Mono's print dialog prints to the file, a PostScript that names each page's image width.
                Ui.OnDialog(d =>
                {
                    ((PrintDialog)F<CommonDialog>(d, "owner")).PrinterSettings.PrintFileName = output;
                    // The checkbox is found by its caption, with the ampersand mnemonic included.
                    Ui.All(d).OfType<CheckBox>().First(c => c.Text == "Print to fil&e").Checked = true;
                    Ui.Click(d, "OK");
                });
                F<Button>(viewer, "btPrintAll").PerformClick();
                // Joins every /Width value in file order. The string 30 40 50 means the pages were
                // printed in the list's a, b, c order.
                Assert.Equal("30 40 50", string.Join(" ", Regex.Matches(File.ReadAllText(output), @"/Width (\d+)").Cast<Match>().Select(m => m.Groups[1].Value)));
            });
        }
    }
}
