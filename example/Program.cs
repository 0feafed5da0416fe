// Example: a window with two tabs over the folder named on the command line: a GridView listing
// its files, and a DocumentViewerCtrl showing them through a folder-backed IDocumentContainer.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalriTia;

namespace Example
{
    /// <summary>
    /// The shape of each grid row, one per file of the folder.
    /// </summary>
    public class FileRow
    {
        public string Name { get; set; }
        public long Size { get; set; }
        public DateTime Modified { get; set; }
    }

    /// <summary>The files of one folder: the path is the extracted file, thumbnails are scaled from the image.</summary>
    public class FolderContainer : IDocumentContainer
    {
        private readonly string _folder;

        public FolderContainer(string folder)
        {
            _folder = folder;
        }

        public List<string> GetFileList()
        {
            // Full paths sorted by the default string order, which within one folder orders them
            // by file name.
            return Directory.GetFiles(_folder).OrderBy(f => f).ToList();
        }

        public string GetExtractedFile(string filename, string prefix = "")
        {
            // Path.GetFileName drops any folder part, so a bare name or a full path both resolve
            // into this folder; prefix is not used.
            return Path.Combine(_folder, Path.GetFileName(filename));
        }

        public Image CreateThumbnailFromFile(string filename, Size size)
        {
            // Image.FromFile keeps the file open until the image is disposed, so the using
            // releases it once the scaled copy exists; the copy is scaled to exactly size,
            // whatever the image's proportions.
            using (Image image = Image.FromFile(GetExtractedFile(filename)))
            {
                return new Bitmap(image, size);
            }
        }
    }

    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Without an argument the current directory is shown.
            string folder = args.Length > 0 ? args[0] : Environment.CurrentDirectory;
            Application.EnableVisualStyles();

            Form form = new Form { Text = "CalriTia example: " + folder, Size = new Size(900, 650) };
            TabControl tabs = new TabControl { Dock = DockStyle.Fill };
            TabPage filesPage = new TabPage("Files");
            TabPage viewerPage = new TabPage("Viewer");
            tabs.TabPages.Add(filesPage);
            tabs.TabPages.Add(viewerPage);
            form.Controls.Add(tabs);

            GridView grid = new GridView { Dock = DockStyle.Fill };
            filesPage.Controls.Add(grid);
            // The grid gets a list of FileRow values sorted by name, taken once and not refreshed.
            grid.DataSource = new DirectoryInfo(folder).GetFiles().OrderBy(f => f.Name)
                .Select(f => new FileRow { Name = f.Name, Size = f.Length, Modified = f.LastWriteTime }).ToList();

            DocumentViewerCtrl viewer = new DocumentViewerCtrl { Dock = DockStyle.Fill };
            viewerPage.Controls.Add(viewer);
            // The container is assigned when the form loads, after the viewer has been placed on
            // its page.
            form.Load += (s, e) => viewer.DocumentContainer = new FolderContainer(folder);

            Application.Run(form);
        }
    }
}
