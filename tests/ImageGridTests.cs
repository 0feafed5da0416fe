/*
 * Exercises the thumbnail grid control against a temporary folder of small single-colour PNG
 * files, bound through a one-row table holding an image, file-name and tick column for each file.
 * Each test builds the files and table with the helpers, shows the control, then polls with a
 * message-pumping loop until the thumbnails appear before checking events, tick state and scroll
 * syncing. The folder's gate lets a test hold thumbnail creation so the wait and error images can
 * be observed. The constructor creates a uniquely named temp directory and Dispose deletes it
 * recursively, so each test instance works on its own files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace CalriTia.Tests
{
    public class ImageGridTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so every instance gets a distinct
        /// directory name.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "imagegrid-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// File fN is filled with colors[N], so Files can make at most five images; a sixth index
        /// would throw.
        /// </summary>
        private readonly Color[] colors = { Color.Red, Color.Green, Color.Blue, Color.Orange, Color.Purple };

        public ImageGridTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// The gate starts signalled, so thumbnails load freely until a test calls Reset on it.
        /// </summary>
        private class Folder : IDocumentContainer
        {
            public string Path;
            public ManualResetEvent Gate = new ManualResetEvent(true);
            /// <summary>
            /// Sorting by name makes list index i match file fi and table column number i + 1,
            /// which Table and the colour assertions rely on.
            /// </summary>
            public List<string> GetFileList() { return Directory.GetFiles(Path).OrderBy(f => f).ToList(); }
            /// <summary>
            /// The files already sit on disk, so the input name is returned as the extracted path.
            /// </summary>
            public string GetExtractedFile(string filename, string prefix = "") { return filename; }
            public Image CreateThumbnailFromFile(string filename, Size size)
            {
                // While the gate is reset, every thumbnail call blocks here. For a text file,
                // Image.FromFile throws, which is what drives the error-image case.
                Gate.WaitOne();
                // The Bitmap(Image, Size) constructor scales into a new bitmap, so the source can
                // be disposed at once and its file released.
                using (Image i = Image.FromFile(filename)) return new Bitmap(i, size);
            }
        }

        // One PNG per colour, in name order; a name in broken holds text instead.
        private Folder Files(int count, params int[] broken)
        {
            // Example: Files(3, 1) writes f0.png as a red 40x30 image, f1.png as text and f2.png
            // as a blue image.
            for (int i = 0; i < count; i++)
            {
                string path = Path.Combine(dir, "f" + i + ".png");
                if (broken.Contains(i)) File.WriteAllText(path, "not an image");
                else using (Bitmap b = new Bitmap(40, 30))
                {
                    using (Graphics g = Graphics.FromImage(b)) g.Clear(colors[i]);
                    b.Save(path, ImageFormat.Png);
                }
            }
            return new Folder { Path = dir };
        }

        // The host's one-row table: ImgN, FileN and SelN per file.
        private static DataTable Table(Folder folder)
        {
            // Columns are numbered from 1, so File1 holds files[0].
            List<string> files = folder.GetFileList();
            DataTable t = new DataTable();
            for (int i = 1; i <= files.Count; i++)
            {
                t.Columns.Add("Img" + i, typeof(Image));
                t.Columns.Add("File" + i, typeof(string));
                t.Columns.Add("Sel" + i, typeof(bool));
            }
            DataRow r = t.NewRow();
            // The Img columns are left unset and read DBNull until the control fills them; every
            // Sel starts false.
            for (int i = 1; i <= files.Count; i++) { r["File" + i] = files[i - 1]; r["Sel" + i] = false; }
            t.Rows.Add(r);
            return t;
        }

        private static ImageGridCtrl Grid(Folder folder, int height = 0)
        {
            return new ImageGridCtrl { DataTable = Table(folder), DocumentContainer = folder, Height = height };
        }

        private static object Img(ImageGridCtrl c, int n) { return c.DataTable.Rows[0]["Img" + n]; }

        private static bool Shows(ImageGridCtrl c, int n, Color color)
        {
            // The size check together with the pixel colour makes this pass only once the scaled
            // file image is in the cell. Pixel (32, 32) lies inside any thumbnail at least 33
            // pixels square.
            return Img(c, n) is Bitmap b && b.Size == c.ThumbnailSize && b.GetPixel(32, 32).ToArgb() == color.ToArgb();
        }

        private static void Click(ImageGridCtrl c, string key)
        {
            UltraGrid grid = c.ultraGrid;
            // Finds the UI element drawn for the cell and presses at its centre, so the grid's own
            // mouse handling runs as it would for a user.
            Rectangle r = grid.DisplayLayout.UIElement.GetDescendant(typeof(UIElement), grid.Rows[0].Cells[key]).Rect;
            Ui.Mouse(grid, "OnMouseDown", new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
            Ui.Mouse(grid, "OnMouseUp", new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
        }

        private static void Until(Func<bool> done)
        {
            // Polls up to 400 times at 20 ms, about eight seconds, pumping messages so work posted
            // back to the UI thread can run. The final assert turns a timeout into a failure.
            for (int i = 0; i < 400 && !done(); i++) { Application.DoEvents(); Thread.Sleep(20); }
            Assert.True(done());
        }

        private static void Wait(int ms)
        {
            // Runs ms / 20 rounds, e.g. 400 ms gives 20, to give any pending load a chance to
            // happen before asserting that nothing changed.
            for (int i = 0; i < ms / 20; i++) { Application.DoEvents(); Thread.Sleep(20); }
        }

        [Fact]
        public void ThumbnailsFillInClicksSelectAndCheckAndTwoGridsScrollTogether()
        {
            Folder folder = Files(5);
            ImageGridCtrl top = Grid(folder, 110), bottom = Grid(folder);
            top.Dock = DockStyle.Top;
            // Only top's scroll event feeds bottom's handler, so the test scrolls top and expects
            // bottom to follow.
            top.AfterColRegionScroll += bottom.ScrollHandler;
            List<string> shown = new List<string>();
            int checks = 0;
            top.OnImageSelected += (s, e) => shown.Add(e.FileName);
            top.OnItemCheckChanged += (s, e) => checks++;
            Panel panel = new Panel();
            panel.Controls.Add(bottom);
            // Top is added last, so it is docked first along the top edge, and bottom fills what
            // remains.
            panel.Controls.Add(top);
            bottom.Dock = DockStyle.Fill;
            Ui.Show(panel, form =>
            {
                Until(() => Enumerable.Range(1, 5).All(n => Shows(top, n, colors[n - 1]) && Shows(bottom, n, colors[n - 1])));
                // The file-name columns are expected to be hidden, leaving only image and tick
                // cells visible.
                Assert.Equal(new[] { "File1", "File2", "File3", "File4", "File5" }, top.ultraGrid.DisplayLayout.Bands[0].Columns.Cast<UltraGridColumn>().Where(c => c.Hidden).Select(c => c.Key));

                // Clicking an image cell should raise OnImageSelected with the second file's path.
                Click(top, "Img2");
                Assert.Equal(new[] { folder.GetFileList()[1] }, shown);
                Click(top, "Sel1");
                Assert.Equal(1, checks);
                Assert.Equal(new[] { folder.GetFileList()[0] }, top.GetSelectedFiles());

                // Pressing near the right end of the visible scroll bar steps the column region
                // right.
                HScrollBar bar = top.ultraGrid.Controls.OfType<HScrollBar>().Single(b => b.Visible);
                Point right = new Point(bar.Width - 5, bar.Height / 2);
                Ui.Mouse(bar, "OnMouseDown", right);
                Ui.Mouse(bar, "OnMouseUp", right);
                Ui.Pump();
                Assert.True(top.ultraGrid.ActiveColScrollRegion.Position > 0);
                // An equal position in bottom shows that the scroll was passed on through
                // ScrollHandler.
                Assert.Equal(top.ultraGrid.ActiveColScrollRegion.Position, bottom.ultraGrid.ActiveColScrollRegion.Position);
            }, 250, 300);
        }

        [Fact]
        public void Thumbnails_WaitImageWhileLoadingOneAtATimeAndErrorImageWhenContainerThrows()
        {
            // The middle file is made unreadable, and the gate is reset before the control exists,
            // so every thumbnail call is held.
            Folder folder = Files(3, 1);
            folder.Gate.Reset();
            ImageGridCtrl grid = Grid(folder);
            Ui.Show(grid, form =>
            {
                Image wait = null;
                // _waitImage is private, so it is read through reflection; the loop also waits
                // until that field has been set.
                Until(() => (wait = (Image)typeof(ImageGridCtrl).GetField("_waitImage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid)) != null && Img(grid, 1) == wait);
                Wait(400);
                // After 400 ms with the gate closed, cell 1 still shows the wait image and cell 2
                // is still DBNull, so loading is expected to go one file at a time.
                Assert.Same(wait, Img(grid, 1));
                Assert.Equal(DBNull.Value, Img(grid, 2));
                folder.Gate.Set();
                Until(() => Shows(grid, 3, colors[2]));
                Assert.True(Shows(grid, 1, colors[0]));
                // Cell 2 is expected to hold the control's private error image, because loading
                // the text file threw.
                Assert.Same(typeof(ImageGridCtrl).GetField("_errorImage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid), Img(grid, 2));

                // A new table after loading finished, at a new size: all load, the old table no longer rebinds.
                Wait(300);
                DataTable old = grid.DataTable;
                // The size is set before the new table is bound, so the reload is checked at
                // 48x48, including the error image's size.
                grid.ThumbnailSize = new Size(48, 48);
                grid.DataTable = Table(folder);
                Until(() => Shows(grid, 1, colors[0]) && Shows(grid, 3, colors[2]) && Img(grid, 2) is Image error && error.Size == grid.ThumbnailSize);
                int rebinds = 0;
                grid.ultraGrid.InitializeRow += (s, e) => rebinds++;
                // Editing the old table raises no InitializeRow, showing the control no longer
                // reacts to the table it replaced.
                old.Rows[0]["File1"] = "";
                Assert.Equal(0, rebinds);
            });
        }

        [Fact]
        public void Checks_SelectedFilesAreTheTickedOnesAndActiveFilesAreAll()
        {
            Folder folder = Files(3);
            List<string> files = folder.GetFileList();
            ImageGridCtrl grid = Grid(folder);
            int checks = 0;
            grid.OnItemCheckChanged += (s, e) => checks++;
            Ui.Show(grid, form =>
            {
                // Nothing is ticked at first, since Table sets every Sel column to false.
                Assert.Empty(grid.GetSelectedFiles());
                grid.SetSelect_UnSelect_All(true);
                Assert.Equal(files, grid.GetSelectedFiles());
                Assert.True(checks > 0);
                // Ticking all writes through to the bound table's columns.
                Assert.True((bool)grid.DataTable.Rows[0]["Sel2"]);
                Click(grid, "Sel2");
                Assert.Equal(new[] { files[0], files[2] }, grid.GetSelectedFiles());
                // GetActiveFile lists every file whether ticked or not.
                Assert.Equal(files, grid.GetActiveFile());
                grid.SetSelect_UnSelect_All(false);
                Assert.Empty(grid.GetSelectedFiles());
                Assert.Equal(files, grid.GetActiveFile());
                // A DBNull tick counts as unticked.
                grid.DataTable.Rows[0]["Sel2"] = DBNull.Value;
                grid.DataTable.Rows[0]["Sel3"] = true;
                Assert.Equal(new[] { files[2] }, grid.GetSelectedFiles());

                // Clone copies the columns but no rows, so both lists come back empty.
                grid.DataTable = grid.DataTable.Clone();
                Assert.Empty(grid.GetSelectedFiles());
                Assert.Empty(grid.GetActiveFile());
            });
        }

        [Fact]
        public void SelectFirstOrCurrentImageCell_FirstImageOfTheActiveRowElseTheCurrentImage()
        {
            Folder folder = Files(3);
            List<string> files = folder.GetFileList();
            ImageGridCtrl grid = Grid(folder);
            List<string> shown = new List<string>();
            grid.OnImageSelected += (s, e) => shown.Add(e.FileName);
            Ui.Show(grid, form =>
            {
                grid.ultraGrid.ActiveRow = grid.ultraGrid.Rows[0];
                // With an active row but no image cell chosen, the first image cell becomes active
                // and selected, and its file is reported.
                grid.SelectFirstOrCurrentImageCell();
                Assert.Equal(files[0], shown.Last());
                shown.Clear();
                UltraGridCell first = grid.ultraGrid.Rows[0].Cells["Img1"];
                Assert.Same(first, grid.ultraGrid.ActiveCell);
                Assert.Equal(new[] { first }, grid.ultraGrid.Selected.Cells);
                Click(grid, "Img3");
                grid.SelectFirstOrCurrentImageCell();
                // After clicking Img3, the call reports the current image again, so files[2]
                // appears twice.
                Assert.Equal(new[] { files[2], files[2] }, shown);
                Click(grid, "Sel1");
                grid.SelectFirstOrCurrentImageCell();
                // With a tick cell active, neither the click nor the call reports an image.
                Assert.Equal(2, shown.Count);
            });
        }
    }
}
