/*
 * Lists the files of an IDocumentContainer as thumbnails in a left-hand list and shows the
 * selected one in one of several viewers stacked in panel1: the TIFF image viewer, the text
 * control for rtf, doc, docx, txt and HTML text, and a PDF ActiveX viewer or a WebBrowser when
 * that viewer cannot be created. A selection change starts extraction of the file on a thread-pool
 * thread through a delegate's BeginInvoke, and the completion callback marshals the extracted path
 * back to the UI thread for ShowDocument. ShowDocument hides every viewer, picks a document type
 * from the extension or, failing that, from the file content, and shows the matching viewer. A 500
 * ms timer fills in missing thumbnails one item at a time, guarded by _isLoading. Printing either
 * sends the visible viewer to the printer or loads every image file into _printStack and prints
 * one per page, while events let the host set a patient image, send email, hide the preview or
 * keep a rotated image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Drawing.Printing;
using System.Threading;


using Talmevik.Common.Ultility;
using TXTextControl;
using StreamType = TXTextControl.StreamType;

using AxAcroPDFLib;
using Infragistics.Win.UltraWinListView;
using Talmevik.Common.Utility;
using Talmevik.Common;

namespace CalriTia
{
    public partial class DocumentViewerCtrl : UserControl
    {
        /// <summary>
        /// Holds the PDF ActiveX viewer; CreatepdfViewer leaves it null and creates _webCtrl
        /// instead when creation throws, and PDF display and printing branch on which of the two is
        /// non-null.
        /// </summary>
        private AxAcroPDF _pdfViewer = null;
        private WebBrowser _webCtrl = null;
        /// <summary>
        /// Images queued by PrintAllImages; PrintImagePage pops one per printed page.
        /// </summary>
        private Stack<Image> _printStack;
        /// <summary>
        /// Extracted path of the document last passed to ShowDocument; btnSaveChanged_Click hands
        /// it to OnFileNameChanged as the old file name.
        /// </summary>
        private string _currentFileName = string.Empty;
        /// <summary>
        /// Source of the file list, the extracted files and the thumbnails; replacing it reloads
        /// the list.
        /// </summary>
        private IDocumentContainer _container = null;

        /// <summary>
        /// Created in DocumentViewerCtrl_Load, so no thumbnails load before the control is first
        /// loaded.
        /// </summary>
        private System.Windows.Forms.Timer _timer = null;

        /// <summary>
        /// The Hide Preview button is shown only when this has a handler at the time the control
        /// loads.
        /// </summary>
        public EventHandler OnHidePreviewPanel;

        /// <summary>
        /// Decides whether the bottom button bar appears once an item is selected; the constructor
        /// sets it to true.
        /// </summary>
        public bool VisibleActionPanel
        {
            get;
            set;
        }

        /// <summary>
        /// Creates the stack on first use and empties it, so each print run starts with only its
        /// own images.
        /// </summary>
        private void ResetPrintStack()
        {
            if (_printStack == null) { _printStack = new Stack<Image>(); }

            _printStack.Clear();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get
            {
                if (this.lvFiles.SelectedItems.Count == 0) { return -1; }

                return (this.lvFiles.SelectedItems[0].Index);
            }
            set
            {
                if (value < lvFiles.Items.Count)
                {
                    lvFiles.SelectedItems.Clear();
                    lvFiles.SelectedItems.Add(lvFiles.Items[value]);
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDocumentContainer DocumentContainer
        {
            get
            {
                return (_container);
            }
            set
            {
                if (value != null)
                {
                    if (_container != value)
                    {
                        _container = value;
                        RefeshFileList();
                        SetSelectFile();
                    }
                }
            }
        }

        /// <summary>
        /// Extracted path that arrived before the control had a window handle;
        /// DocumentViewerCtrl_Load shows it once the control loads.
        /// </summary>
        private string defer = "";

        /// <summary>
        /// Signature of OnFileNameChanged, which receives the viewer's current image and the
        /// previously shown file path.
        /// </summary>
        public delegate void ImageFileChanged(Image image, string oldFileName);

        /// <summary>
        /// Passes the names to the TIFF viewer in the order new, old; any exception is shown to the
        /// user instead of being rethrown.
        /// </summary>
        public void UpdateImage(string oldFileName, string newFileName)
        {
            try
            {
                _tiffViewerCtrl.UpdateImage(newFileName, oldFileName);
            }
            catch (Exception ex)
            { 
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public bool NeedClearCache { get; set; }

        /// <summary>
        /// RefeshFileList shows the list and splitter only when this is true and the container has
        /// more than one file.
        /// </summary>
        public bool ShowList
        {
            get;
            set;
        }

        /// <summary>
        /// The getter reads only btSetImage, while the setter shows or hides both the set-image and
        /// keep-rotation buttons together.
        /// </summary>
        public bool ShowButtonSetImage
        {
            get
            {
                return btSetImage.Visible;
            }
            set
            {
                btSetImage.Visible = value;
                btnSaveImage.Visible = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run first because every later step uses controls it creates.
        /// The text control is made read-only and created up front, the PDF viewer is added to
        /// panel1, and HideControls then hides all viewers so nothing is shown until a file is
        /// selected.
        /// </summary>
        public DocumentViewerCtrl()
        {
            InitializeComponent();

            lbInfo.LinkClicked += new LinkLabelLinkClickedEventHandler(lbInfo_LinkClicked);
            VisibleActionPanel = true;
            _currentFileName = string.Empty;
            ShowButtonSetImage = false;
            _container = null;
            _textCtrl.EditMode = EditMode.ReadOnly;
            _textCtrl.HideSelection = false;
            _textCtrl.CreateControl();

            ShowList = true;

            CreatepdfViewer();
            HideControls();
            this.Disposed += DocumentViewerCtrl_Disposed;
        }

        /// <summary>
        /// Disposes the viewers that are not already disposed and clears the fields so later code
        /// sees null instead of a disposed control.
        /// </summary>
        private void DocumentViewerCtrl_Disposed(object sender, EventArgs e)
        {
            if (this._pdfViewer != null && !this._pdfViewer.IsDisposed)
            {
                this._pdfViewer.Dispose();
                this._pdfViewer = null;
            }

            if (this._textCtrl != null && !this._textCtrl.IsDisposed)
            {
                this._textCtrl.Dispose();
                this._textCtrl = null;
            }

            if (this._tiffViewerCtrl != null && !this._tiffViewerCtrl.IsDisposed)
            {
                this._tiffViewerCtrl.Dispose();
                this._tiffViewerCtrl = null;
            }
            
        }

        /// <summary>
        /// Builds the PDF ActiveX control by hand with its state read from the resources and docks
        /// it in panel1. Any exception is logged and replaced by a docked WebBrowser, which ShowPdf
        /// then uses to display PDFs.
        /// </summary>
        private void CreatepdfViewer()
        {
            try
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentViewerCtrl));
                this._pdfViewer = new AxAcroPDFLib.AxAcroPDF();
                ((System.ComponentModel.ISupportInitialize)(this._pdfViewer)).BeginInit();
                this._pdfViewer.Enabled = true;
                this._pdfViewer.Location = new System.Drawing.Point(224, 341);
                this._pdfViewer.Name = "_pdfViewer";
                this._pdfViewer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_pdfViewer.OcxState")));
                this._pdfViewer.Size = new System.Drawing.Size(178, 130);
                this._pdfViewer.Dock = DockStyle.Fill;
                this._pdfViewer.CreateControl();
                this.panel1.Controls.Add(this._pdfViewer);
                ((System.ComponentModel.ISupportInitialize)(this._pdfViewer)).EndInit();
            }
            catch (Exception ex)
            {
                LogService.Error("Can't create pdf viewer", ex);
                this._pdfViewer = null;
                this._webCtrl = new WebBrowser();
                this.panel1.Controls.Add(this._webCtrl);
                _webCtrl.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// Empties only the list; the viewers keep whatever they last showed.
        /// </summary>
        public void Clear()
        {
            lvFiles.Items.Clear();
        }

        /// <summary>
        /// Tag keeps the full path, which extraction, printing and SetSelectFile's name matching
        /// all read; Value is the bare name shown under the item.
        /// </summary>
        public void AddFile(string s)
        {
            UltraListViewItem item = new UltraListViewItem();
            item.Tag = s;
            item.Value = Path.GetFileNameWithoutExtension(s);

            // Non-image files get a fixed icon by casting the type to an int index into imgList,
            // so the enum's numeric values must line up with the image order set in the designer.
            // Image files keep a null image, which is what OnTimer looks for when it loads
            // thumbnails.
            eDocumentType type = GetDocumentType(Path.GetExtension(s).ToLower().Trim());
            if (type != eDocumentType.Image)
            {
                item.Appearance.Image = imgList.Images[(int)type];
            }

            lvFiles.Items.Add(item);
        }

        /// <summary>
        /// Unlike the DocumentContainer setter, this selects defaultFile even when the container is
        /// unchanged or null is passed. The name is compared with each item's Tag exactly, and when
        /// no item matches the first file is selected.
        /// </summary>
        public void SetDisplayDocument(IDocumentContainer container, string defaultFile)
        {
            if (container != null)
            {
                if (_container != container)
                {
                    _container = container;
                    RefeshFileList();
                }
            }

            SetSelectFile(defaultFile);
        }

        /// <summary>
        /// Extraction runs on a thread-pool thread; FinishExtractUnknowTypeFile then opens the
        /// result with the program the shell associates with it. The external-program button and
        /// the lbInfo link reuse this handler.
        /// </summary>
        private void lvFiles_DoubleClick(object sender, EventArgs e)
        {
            if (this.lvFiles.SelectedItems.Count > 0)
            {
                string filename = (string)(this.lvFiles.SelectedItems[0].Tag);
                var extract = new Func<string, string>(ExtractFile);
                extract.BeginInvoke(filename, FinishExtractUnknowTypeFile, null);
            }
        }

        /// <summary>
        /// Button visibility is decided from the event subscribers present at load time, so a
        /// handler added after the control loads does not reveal its button. Index 0 of cbPrintMode
        /// is the first designer item, "Keep aspect ratio".
        /// </summary>
        private void DocumentViewerCtrl_Load(object sender, EventArgs e)
        {
            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = 500;
            _timer.Tick += new EventHandler(OnTimer);
            _timer.Enabled = true;
            cbPrintMode.SelectedIndex = 0;
            this.btSetImage.Visible = this.OnSetPatientImage != null;
            this.btnSenEmail.Visible = this.OnSendEmail != null;
            this.btnHidePreview.Visible = OnHidePreviewPanel != null;
            btnSaveImage.Visible = true;
            // Shows a document whose extraction finished before the control had a handle.
            if (!string.IsNullOrWhiteSpace(defer))
            {
                this.ShowDocument(defer);
            }
        }

        private void DocumentViewerCtrl_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Uses the same path as double-clicking the list.
        /// </summary>
        private void btViewByExternalProgram_Click(object sender, EventArgs e)
        {
            this.lvFiles_DoubleClick(sender, e);
        }

        /// <summary>
        /// An empty selection clears the info label, hides every viewer and the button bar.
        /// Otherwise the bar is shown if allowed, extraction starts in the background and the
        /// navigation controls are updated at once, before the document itself appears.
        /// </summary>
        private void lvFiles_ItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            UltraListViewSelectedItemsCollection items = e.SelectedItems;

            if (items.Count == 0)
            {
                this.lbInfo.Text = string.Empty;
                this.HideControls();
                this._flowLayoutPanel.Visible = false;
                return;
            }

            this._flowLayoutPanel.Visible = this.VisibleActionPanel;

            string filename = (string)(items[0].Tag);

            GetDocumentType(Path.GetExtension(filename).Trim());
            // Visible only until ShowDocument sends lbInfo behind the viewer it shows.
            this.lbInfo.Text = "Loading document, please wait ...";
            this.lbInfo.BringToFront();
            
            var extract = new Func<string, string>(this.ExtractFile);
            extract.BeginInvoke(filename, FinishExtractFile, null);

            int count = this.lvFiles.Items.Count;
            if (count == 0 || items.Count == 0) { return; }

            int index = items[0].Index;

            // With three files and the first selected, the label reads "1 of 3", Next is enabled
            // and Prev is disabled; with a single file the print-all button and navigation panel
            // are hidden.
            if (count > 1)
            {
                this.btPrintAll.Visible = true;
                pnNavigate.Visible = true;
                this.lbDocNo.Text = String.Format("{0} of {1}", index + 1, count);
                this.btNext.Enabled = index + 1 < count;
                this.btPrev.Enabled = index > 0;
            }
            else
            {
                this.btPrintAll.Visible = false;
                pnNavigate.Visible = false;
                this.lbDocNo.Text = string.Empty;
            }
        }

        /// <summary>
        /// With nothing selected this selects the first file; on the last file it does nothing.
        /// </summary>
        private void btNext_Click(object sender, EventArgs e)
        {
            if (lvFiles.Items.Count == 0) { return; }
            if (lvFiles.SelectedItems.Count == 0)
            {
                lvFiles.SelectedItems.Add(lvFiles.Items[0], true);
                return;
            }

            int i = lvFiles.SelectedItems[0].Index;
            if (i + 1 < lvFiles.Items.Count)
            {
                lvFiles.SelectedItems.Add(lvFiles.Items[i + 1], true);
            }
        }

        /// <summary>
        /// With nothing selected this also selects the first file; on the first file it does
        /// nothing.
        /// </summary>
        private void btPrev_Click(object sender, EventArgs e)
        {

            if (lvFiles.Items.Count == 0) { return; }

            if (lvFiles.SelectedItems.Count == 0)
            {
                lvFiles.SelectedItems.Add(lvFiles.Items[0], true);
                return;
            }

            int i = lvFiles.SelectedItems[0].Index;

            if (i > 0)
            {
                lvFiles.SelectedItems.Add(lvFiles.Items[i - 1], true);
            }
        }

        public delegate void SetPatientImageHandler(Bitmap img);
        public event SetPatientImageHandler OnSetPatientImage;

        /// <summary>
        /// Sends a clone of the viewer's image, so the handler gets its own copy that is
        /// independent of the image shown in the viewer.
        /// </summary>
        private void btSetImage_Click(object sender, EventArgs e)
        {
            if (this.OnSetPatientImage != null)
            {
                this.OnSetPatientImage((Bitmap)this._tiffViewerCtrl.ImageViewerCtrl.Image.Clone());
            }
        }

        /// <summary>
        /// Drops the container and hides the list without clearing items or viewers; because
        /// _container becomes null, the next container assigned always reloads.
        /// </summary>
        public void ClearContainer()
        {
            _container = null;
            lvFiles.Visible = false;
        }

        /// <summary>
        /// Rebuilds the items from the container's current list. An empty list shows a warning and
        /// hides the list, and the list is shown only for more than one file when ShowList allows
        /// it.
        /// </summary>
        private void RefeshFileList()
        {
            lock (lvFiles)
            {
                Clear();
                if (_container != null)
                {
                    List<string> list = _container.GetFileList();

                    if (list.Count > 0)
                    {
                        foreach (string st in list)
                        {
                            AddFile(st);
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, "File not found.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    bool visible = ShowList && list.Count > 1;
                    lvFiles.Visible = visible;
                    splitter1.Visible = visible;
                }
            }
        }

        /// <summary>
        /// Selects the item whose Tag equals fileName, or index 0 when fileName is null or not
        /// found; nothing is selected when the container has no files.
        /// </summary>
        private void SetSelectFile(string fileName = null)
        {
            if (_container.GetFileList().Count > 0)
            {
                int idx = 0;
                if (fileName != null)
                {
                    UltraListViewItem item = lvFiles.Items.OfType<UltraListViewItem>().Where(it => it.Tag != null && (string)it.Tag == fileName).FirstOrDefault();
                    if (item != null)
                    {
                        idx = item.Index;
                    }
                }
                SelectedIndex = idx;
            }
        }

        /// <summary>
        /// Hides every viewer so the next one shown is the only visible child. The WebBrowser is
        /// also sent to about:blank so a previous PDF stops displaying, and the set-image button
        /// and print-mode box are hidden until ShowTiff shows them again.
        /// </summary>
        public void HideControls()
        {
            _textCtrl.Visible = false;

            _tiffViewerCtrl.Visible = false;
            if (_webCtrl != null)
            {
                _webCtrl.Visible = false;
                _webCtrl.Navigate("about:blank");
            }
            btSetImage.Visible = false;
            cbPrintMode.Visible = false;
            if (_pdfViewer != null)
            {
                _pdfViewer.Visible = false;
            }
        }

        /// <summary>
        /// Content whose first non-blank text starts with &lt;HTML&gt; in any case is loaded as
        /// HTML, with &lt;STRONG&gt; and &lt;Strong&gt; tags rewritten to red; every other file is
        /// loaded as plain text. For example "  &lt;html&gt;&lt;body&gt;" passes the check because
        /// of TrimStart and ToUpper.
        /// </summary>
        private void ShowRawText(string filename)
        {
            string content = File.ReadAllText(filename);
            if (content.TrimStart().ToUpper().StartsWith("<HTML>"))
            {
                content = content.Replace("<STRONG>", "<STRONG style = \"color:Red\">").Replace("<Strong>", "<STRONG style = \"color:Red\">");
                this._textCtrl.Load(content, StringStreamType.HTMLFormat);
            }
            else
            {
                this._textCtrl.Load(content, StringStreamType.PlainText);
            }
            this.ShowChildControl(this._textCtrl);
            ShowButtonSetImage = false;
        }

        /// <summary>
        /// ShowDocument passes the lowercased extension, so ".rtx" falls to the default case and is
        /// read as RTF first.
        /// </summary>
        private void ShowRtf(string filename, string defaultExt = null)
        {
            FileStream fStream = File.OpenRead(filename);

            string ext = null;
            if (defaultExt != null) { ext = defaultExt; }
            else
            {
                ext = Path.GetExtension(filename).Trim();
            }
            TXTextControl.LoadSettings loadSettings = new LoadSettings();
            string triedFormats = string.Empty;
            // Tries the extension's own format first (rtf for any other extension), then moves
            // through rtf, doc, docx and back to rtf until one loads or all three have been tried.
            // The loop ends on the first load that does not throw.
            while (true)
            {
                // Appends every format tried to one string, each ended by ';' so that ".doc" is not
                // found in ".docx", and the Contains checks below can tell which formats have
                // already been attempted.
                triedFormats += ext + ";";

                try
                {
                    switch (ext)
                    {
                        case ".rtf":
                        default:
                            this._textCtrl.Load(fStream, StreamType.RichTextFormat, loadSettings);
                            break;
                        case ".doc":
                            this._textCtrl.Load(fStream, StreamType.MSWord, loadSettings);
                            break;
                        case ".docx":
                            this._textCtrl.Load(fStream, StreamType.WordprocessingML, loadSettings);
                            break;
                    }
                    break;
                }
                catch (Exception ex)
                {
                    // Only that error code moves on to another format; any other exception is
                    // logged and ends the loop. A ".docx" file that fails every format tries
                    // ".docx", then ".rtf", then ".doc", and stops because all three are in
                    // triedFormats.
                    if (ex.Message.Contains("(01-1D01)")) // is of unrecognized format
                    {
                        if (ext == ".rtf" && !triedFormats.Contains(".doc;"))
                        {
                            // try doc
                            ext = ".doc";
                            // A failed load may have moved the stream position, so it is rewound
                            // before each new attempt.
                            fStream.Seek(0, SeekOrigin.Begin);
                        }
                        else if (ext == ".doc" && !triedFormats.Contains(".docx"))
                        {
                            ext = ".docx";
                            fStream.Seek(0, SeekOrigin.Begin);
                        }
                        else if (!triedFormats.Contains(".rtf"))
                        {
                            ext = ".rtf";
                            fStream.Seek(0, SeekOrigin.Begin);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        LogService.Error("Load rtf Error", ex);
                        break;
                    }
                }
            }

            TXTextControl.Page lastPage = this._textCtrl.GetPages()[1];
            if (lastPage != null && lastPage.Length < 5)
            {
                lastPage.Select();
                this._textCtrl.Selection.Text = string.Empty;
            }

            this.ShowChildControl(this._textCtrl);

            // The same stream serves every retry and is closed only after the document is
            // displayed.
            fStream.Close();
            ShowButtonSetImage = false;
        }

        /// <summary>
        /// Uses the ActiveX viewer when it exists; otherwise the WebBrowser is stopped if busy and
        /// pointed at the file. A relative path cannot form an absolute Uri, so that case throws
        /// and is only logged.
        /// </summary>
        private void ShowPdf(string filename)
        {
            try
            {
                if (_pdfViewer != null)
                {
                    _pdfViewer.LoadFile(filename);
                    ShowChildControl(_pdfViewer);
                    ShowButtonSetImage = false;
                }
                else
                {
                    if (_webCtrl.IsBusy) { _webCtrl.Stop(); }

                    ShowChildControl(_webCtrl);
                    _webCtrl.Url = new Uri(filename, UriKind.Absolute);
                    ShowButtonSetImage = false;
                }
            }
            catch (Exception ex)
            {
                LogService.Error("Load Pdf Error", ex);
            }
        }

        /// <summary>
        /// Print mode and, when a handler for OnSetPatientImage exists, the set-image buttons are
        /// shown only for images, which are the only documents those controls act on.
        /// </summary>
        private void ShowTiff(string filename)
        {
            try
            {
                this.ShowChildControl(this._tiffViewerCtrl);
                _tiffViewerCtrl.Filename = filename;
                this.cbPrintMode.Visible = true;
                if (this.OnSetPatientImage != null)
                {
                    ShowButtonSetImage = true;
                }
            }
            catch (Exception ex)
            {
                LogService.Error("Load image Error", ex);
            }            
        }

        /// <summary>
        /// A file with no extension or ".tmp" is copied to a name built from its bare file name
        /// plus the extension MimeTypeHelper finds in its content. That name has no directory, so
        /// the copy goes to the current working directory; for "C:\x\abc.tmp" found to be ".pdf"
        /// the copy is "abc.pdf". An existing copy is reused rather than overwritten. Errors appear
        /// in a message box.
        /// </summary>
        public static void ShowByExternalProgram(string filename)
        {
            try
            {
                string ext = Path.GetExtension(filename);
                if (string.IsNullOrEmpty(ext) || ext == ".tmp")
                {
                    string mimeType = MimeTypeHelper.GetExtensionExactly(filename);
                    if (!string.IsNullOrEmpty(mimeType))
                    {
                        string newfilename = Path.GetFileNameWithoutExtension(filename) + mimeType;
                        if (!File.Exists(newfilename))
                        {
                            File.Copy(filename, newfilename);
                        }
                        filename = newfilename;
                    }
                }
                if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
                {
                    // Opens the file with the program the shell associates with its extension.
                    System.Diagnostics.Process.Start(filename);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; any error is shown and null is returned, which both
        /// completion callbacks treat as nothing to show.
        /// </summary>
        private string ExtractFile(string filename)
        {
            try
            {
                return _container.GetExtractedFile(filename, "");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error occurs when reading document file." + Environment.NewLine + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Runs on the worker thread when extraction ends; AsyncResult gives back the original
        /// delegate so EndInvoke can collect the path. Without a window handle the path cannot be
        /// marshalled, so it is kept in defer for DocumentViewerCtrl_Load. Invoke blocks this
        /// worker thread until ShowDocument finishes on the UI thread.
        /// </summary>
        private void FinishExtractFile(IAsyncResult ar)
        {
            var result = ar as System.Runtime.Remoting.Messaging.AsyncResult;
            if (result != null)
            {
                var extract = result.AsyncDelegate as Func<string, string>;
                if (extract != null)
                {
                    var filename = extract.EndInvoke(ar);
                    if (!string.IsNullOrEmpty(filename))
                    {
                        if (this.IsHandleCreated)
                        {
                            var action = new Action<string>(ShowDocument);
                            if (this.InvokeRequired)
                            {
                                this.Invoke(action, filename);
                            }
                            else
                            {
                                ShowDocument(filename);
                            }
                        }
                        else
                        {
                            defer = filename;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like FinishExtractFile but hands the path to ShowByExternalProgram, and ignores every
        /// exception, including one raised by EndInvoke.
        /// </summary>
        private void FinishExtractUnknowTypeFile(IAsyncResult ar)
        {
            try
            {
                var result = ar as System.Runtime.Remoting.Messaging.AsyncResult;
                if (result != null)
                {
                    var extract = result.AsyncDelegate as Func<string, string>;
                    if (extract != null)
                    {
                        var filename = extract.EndInvoke(ar);
                        if (!string.IsNullOrEmpty(filename))
                        {
                            var action = new Action<string>(ShowByExternalProgram);
                            if (this.InvokeRequired)
                            {
                                this.Invoke(action, filename);
                            }
                            else
                            {
                                ShowByExternalProgram(filename);
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
            }
        }

        /// <summary>
        /// Hides all viewers and sends lbInfo to the back before showing the viewer for the file's
        /// type. For an unknown type lbInfo keeps its link text, which lbInfo_LinkClicked matches
        /// to open the file externally. Any exception ends in a generic message, and an empty path
        /// shows "File not valid" with a warning.
        /// </summary>
        public void ShowDocument(string filename)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                try
                {
                    HideControls();
                    lbInfo.SendToBack();
                    using (new CursorEx())
                    {
                        string fileExt = Path.GetExtension(filename).ToLower().Trim();
                        eDocumentType docType = GetDocumentTypeFromFile(filename);
                        _currentFileName = filename;

                        switch (docType)
                        {
                            case eDocumentType.Unknow:
                                lbInfo.Text = "No Viewer is available for this format, use External Viewer?";
                                ShowButtonSetImage = false;
                                break;
                            case eDocumentType.Image:
                                ShowTiff(filename);
                                break;
                            case eDocumentType.Pdf:
                                // Invoke runs ShowPdf directly when already on the UI thread,
                                // which is where ShowDocument is called from.
                                this.Invoke(new Action<string>(ShowPdf), filename);
                                ShowButtonSetImage = false;
                                break;
                            case eDocumentType.Rtf:
                                ShowRtf(filename, fileExt);
                                break;
                            case eDocumentType.Txt:
                                ShowRawText(filename);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Can not view document.");
                }
            }
            else
            {
                HideControls();
                lbInfo.Text = "File not valid";
                MessageBox.Show(this, "File not found.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Reacts only while the label holds the exact text set for unknown types in ShowDocument,
        /// so the two strings must stay identical.
        /// </summary>
        private void lbInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (lbInfo.Text == "No Viewer is available for this format, use External Viewer?")
            {
                lvFiles_DoubleClick(sender, e);
            }
        }

        /// <summary>
        /// For example "scan" has no extension, so GetDocumentType returns Unknow and the type is
        /// taken from the extension MimeTypeHelper finds in the file content.
        /// </summary>
        public static eDocumentType GetDocumentTypeFromFile(string filename)
        {
            string ext = Path.GetExtension(filename).ToLower().Trim();
            eDocumentType type = GetDocumentType(ext);

            if (type == eDocumentType.Unknow)
            {
                ext = MimeTypeHelper.GetExtensionExactly(filename);
                if (ext != null)
                {
                    type = GetDocumentType(ext);
                }
            }

            return type;
        }

        /// <summary>
        /// Image extensions from GeneralUtils are checked before the switch. ".rtx", ".doc" and
        /// ".docx" all map to Rtf, which ShowRtf handles; " .DOCX " becomes ".docx" and yields Rtf.
        /// </summary>
        public static eDocumentType GetDocumentType(string ext)
        {

            if (string.IsNullOrEmpty(ext)) { return eDocumentType.Unknow; }

            ext = ext.ToLower().Trim();

            eDocumentType type = eDocumentType.Unknow;

            if (GeneralUtils.ImageExtensions.Contains(ext))
            {
                type = eDocumentType.Image;
            }
            else
            {
                switch (ext)
                {
                    case ".pdf":
                        type = eDocumentType.Pdf;
                        break;
                    case ".rtf":
                    case ".rtx":
                    case ".doc":
                    case ".docx":
                        type = eDocumentType.Rtf;
                        break;
                    case ".txt":
                        type = eDocumentType.Txt;
                        break;
                }
            }

            return type;
        }

        public void btPrint_Click(object sender, EventArgs e)
        {
            if (this.lvFiles.SelectedItems.Count == 0)
            {
                return;
            }
            var item = this.lvFiles.SelectedItems[0];
            PrintSelectedItem(item);
        }

        /// <summary>
        /// Prints through whichever viewer is visible, checked in the order PDF viewer, WebBrowser,
        /// image viewer, text control. The cast of cbPrintMode's index relies on its items matching
        /// the order of eImagePrintMode.
        /// </summary>
        private void PrintSelectedItem(UltraListViewItem item)
        {
            if (item.Tag != null)
            {
                string filename = (string)(item.Tag);

                if (_pdfViewer != null && _pdfViewer.Visible)
                {
                    _pdfViewer.printWithDialog();
                }
                else if (_webCtrl != null && _webCtrl.Visible)
                {
                    _webCtrl.Print();
                }
                else if (_tiffViewerCtrl.Visible)
                {
                    _tiffViewerCtrl.PrintMode = (eImagePrintMode)cbPrintMode.SelectedIndex;
                    _tiffViewerCtrl.Print();
                }
                else if (_textCtrl.Visible)
                {
                    _textCtrl.Print(filename);
                }
            }
        }

        /// <summary>
        /// Shows a wait cursor during PrintAllImages and restores the previous cursor in finally,
        /// even when printing throws.
        /// </summary>
        private void btPrintAll_Click(object sender, EventArgs e)
        {
            Cursor cursor = this.Cursor;
            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                this.PrintAllImages();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                this.Cursor = cursor;
            }
        }

        /// <summary>
        /// A file counts as an image when its listed extension says so or when its extracted copy
        /// is detected as one; with no images no dialog appears. Each image is extracted again when
        /// loaded, and every image is held in memory until its page prints.
        /// </summary>
        private void PrintAllImages()
        {
            if (lvFiles.Items.Count == 0) { return; }

            List<string> files = new List<string>();
            for (int i = 0; i < lvFiles.Items.Count; i++)
            {
                string filename = (string)(lvFiles.Items[i].Tag);
                if (GetDocumentType(Path.GetExtension(filename).Trim()) == eDocumentType.Image)
                {
                    files.Add(filename);
                }
                else if (GetDocumentTypeFromFile(_container.GetExtractedFile(filename, "")) == eDocumentType.Image)
                {
                    files.Add(filename);
                }
            }

            if (files.Count == 0)
            {
                return;
            }

            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                this.ResetPrintStack();

                foreach (string f in Enumerable.Reverse(files))
                {
                    // All images are loaded before printing starts. They are pushed last first,
                    // so the stack gives files A, B and C back as A, B, C.
                    _printStack.Push(System.Drawing.Image.FromFile(_container.GetExtractedFile(f, "")));
                }

                PrintDocument toPrint = new PrintDocument();
                toPrint.PrinterSettings = printDialog.PrinterSettings;
                toPrint.PrintPage += new PrintPageEventHandler(this.PrintImagePage);
                // Print returns after all pages have been produced, so the images left afterwards
                // can be disposed here.
                toPrint.Print();
                // Images a cancelled print left on the stack are released too.
                while (_printStack.Count > 0) _printStack.Pop().Dispose();
            }
        }

        /// <summary>
        /// Each page draws the whole next image stretched over the full page bounds, regardless of
        /// the selected print mode. HasMorePages stays true while images remain, so three images
        /// give three pages.
        /// </summary>
        private void PrintImagePage(object o, PrintPageEventArgs e)
        {
            Rectangle rec = e.PageBounds;

            if (_printStack != null && _printStack.Count > 0)
            {
                Image image = _printStack.Pop();
                try
                {
                    e.Graphics.DrawImage(image, rec, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                }
                catch (Exception ex)
                { LogService.Logger.Fatal(ex); }
                image.Dispose();
                e.HasMorePages = _printStack.Count > 0;
            }
        }

        /// <summary>
        /// True while a thumbnail load is running; OnTimer sets it on the UI thread and
        /// GetThumbnailCompleted clears it.
        /// </summary>
        private bool _isLoading = false;

        /// <summary>
        /// Does nothing while the control or list is hidden, the list is empty or a load is
        /// running. Otherwise the first item with no image starts a background load, so each tick
        /// starts at most one.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            if (!this.Visible || !this.lvFiles.Visible || lvFiles.Items.Count == 0 || _isLoading) { return; }

            PerformanceCounterHelper.Instance.LogPerformance("Document view ctrl OnTimer start");
            for (int i = 0; i < lvFiles.Items.Count; i++)
            {
                var item = lvFiles.Items[i];
                if (item.Tag != null && item.Appearance.Image == null)
                {
                    var filename = (string)(item.Tag);
                    _isLoading = true;
                    var getThumbnail = new Func<string, Image>(this.GetThumnail);
                    getThumbnail.BeginInvoke(filename, GetThumbnailCompleted, item);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread with the icon-view size, 64 by 64 in the designer. A
        /// missing container yields null, which leaves the item without an image so a later tick
        /// tries again; a failed thumbnail falls back to imgList image 1.
        /// </summary>
        private Image GetThumnail(string filename)
        {
            if (_container == null || this.Disposing)
            {
                return null;
            }
            try
            {
                return _container.CreateThumbnailFromFile(filename, lvFiles.ViewSettingsIcons.ImageSize);
            }
            catch
            {
                return imgList.Images[1];
            }
        }

        /// <summary>
        /// Runs on the worker thread, takes the item from AsyncState and sets its image through the
        /// list's UI thread when required.
        /// </summary>
        private void GetThumbnailCompleted(IAsyncResult ar)
        {
            try
            {
                if (this.Disposing || this.IsDisposed) return;
                var result = ar as System.Runtime.Remoting.Messaging.AsyncResult;
                if (result != null && result.IsCompleted)
                {
                    var func = result.AsyncDelegate as Func<string, Image>;
                    var item = result.AsyncState as UltraListViewItem;
                    if (func != null && item != null)
                    {
                        Image thumb = func.EndInvoke(ar);
                        if (this.lvFiles.InvokeRequired)
                        {
                            var action = new Action<UltraListViewItem, Image>(this.SetItemImage);
                            this.lvFiles.Invoke(action, item, thumb);
                        }
                        else
                        {
                            item.Appearance.Image = thumb;
                        }
                    }
                    // Cleared here so the next tick can start a load for another item.
                    _isLoading = false;
                }
            }
            catch (Exception ex)
            {
                LogService.Error("DocumentViewerCtrl: GetThumbnailCompleted method error. ", ex);
            }
        }

        private void SetItemImage(UltraListViewItem item, Image img)
        {
            item.Appearance.Image = img;
        }

        /// <summary>
        /// Sizes up to 32 pixels wide give a 100-pixel list, larger ones 150; for example 64 by 64
        /// gives 150.
        /// </summary>
        public void SetThumbnailSize(Size size)
        {
            lvFiles.ViewSettingsThumbnails.ImageSize = size;
            if (size.Width <= 32)
            {
                lvFiles.Width = 100;
            }
            else
            {
                lvFiles.Width = 150;
            }
        }

        /// <summary>
        /// Brings the control above lbInfo and the other viewers and fills panel1.
        /// </summary>
        private void ShowChildControl(Control ctrl)
        {
            ctrl.Visible = true;
            ctrl.Location = new Point(0, 0);
            ctrl.Size = panel1.Size;
            ctrl.BringToFront();
            ctrl.Dock = DockStyle.Fill;
        }

        public delegate void SetSendEmail();
        /// <summary>
        /// Raised by the Email button, which is shown only when this has a handler at load time.
        /// </summary>
        public event SetSendEmail OnSendEmail;

        #region "droplist"
        private void btnSenEmail_Click(object sender, EventArgs e)
        {
            if (this.OnSendEmail != null)
            {
                OnSendEmail();
            }
        }
        #endregion 

        /// <summary>
        /// The first visible child of panel1, in Controls order, is resized to the panel and
        /// brought to the front after each size change.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Control control = null;
            foreach (Control con in this.panel1.Controls)
            {
                if (con.Visible)
                {
                    control = con;
                    break;
                }
            }
            if (control != null)
            {
                control.Location = new Point(0, 0);
                control.Size = panel1.Size;
                control.BringToFront();
            }
        }

        /// <summary>
        /// Forwards the button's click to the host through OnHidePreviewPanel.
        /// </summary>
        private void btnHidePreview_Click(object sender, EventArgs e)
        {
            if (this.OnHidePreviewPanel != null)
            {
                this.OnHidePreviewPanel(sender, e);
            }
        }

        public event ImageFileChanged OnFileNameChanged;

        /// <summary>
        /// Raised by the "Keep rotation" button with the viewer's current image and the path last
        /// shown.
        /// </summary>
        private void btnSaveChanged_Click(object sender, EventArgs e)
        {
            if (this.OnFileNameChanged != null)
            {
                this.OnFileNameChanged(this._tiffViewerCtrl.ImageViewerCtrl.CurrentImage, this._currentFileName);
            }
        }

        /// <summary>
        /// The timer is disabled before disposal so no later tick starts a thumbnail load on a
        /// disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (this._timer != null))
            {
                this._timer.Enabled = false ;
                this._timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
