/*
 * Displays image thumbnails in the first row of a bound DataTable and lets the user pick and check
 * them. Columns are paired by key: an "Img" column shows a thumbnail, the matching "File" column
 * holds its path, and a "Sel" column holds a check box. Setting DataTable binds the grid and
 * restarts the timer that Load creates. Each tick starts one background thumbnail load through the
 * IDocumentContainer, and the result is written back into the DataRow. The table's ColumnChanged
 * handler then rebinds the grid. Activating an image cell raises OnImageSelected with the paired
 * file path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using Infragistics.Win.UltraWinGrid;
using System.Drawing;
using Infragistics.Win;
using System.IO;
using Talmevik.Common.Ultility;

namespace CalriTia
{
    public partial class ImageGridCtrl : UserControl
    {
        #region private data members
        /// <summary>
        /// Drives the grid's row height, the image column width, the size of the placeholder
        /// bitmaps and the size asked of the container; the constructor sets it to 64 by 64.
        /// </summary>
        Size _thumbnailSize;
        Image _waitImage;
        Image _errorImage;
        DataTable _dt;
        /// <summary>
        /// Created only in Load, and only when thumbnail loading is enabled, so it can be null
        /// here; the DataTable setter and Dispose check for that.
        /// </summary>
        Timer _timer;
        /// <summary>
        /// Set before a thumbnail request starts and cleared when it completes; while it is set,
        /// timer ticks return early, so a new load waits for the previous one to finish.
        /// </summary>
        bool _isLoading = false;
        /// <summary>
        /// While null, ticks do nothing and LoadThumbnail returns null; the DocumentContainer
        /// setter ignores null, so once set it cannot be cleared through that property.
        /// </summary>
        IDocumentContainer _container;
        #endregion
        #region events
        // file selected event

        public event EventHandler<FileSelectArgs> OnImageSelected;

        //  check box selection changed event
        public event EventHandler<EventArgs> OnItemCheckChanged;

        // column scroll event to sync with html viewer control
        public event EventHandler<ColScrollRegionEventArgs> AfterColRegionScroll;

        #endregion

        #region Public Properties
        /// <summary>
        /// Refreshed after every change to a column of the bound table, so this outside cell
        /// redraws along with the grid.
        /// </summary>
        public UltraGridCell HostCell { get; set; }
        
        /// <summary>
        /// Fixed in the constructor; Load reads it to decide whether the thumbnail timer exists at
        /// all.
        /// </summary>
        public bool EnableThumbnailLoading { get; private set; }

        public Size ThumbnailSize
        {
            get { return _thumbnailSize; }
            set
            {
                // Only a real change resizes rows and drops the cached wait and error images, so the
                // next use rebuilds them at the new size. Neither is disposed, as cells may still
                // show them.
                if (_thumbnailSize != value)
                {
                    _thumbnailSize = value;
                    ultraGrid.DisplayLayout.Override.DefaultRowHeight = _thumbnailSize.Height;
                    _waitImage = null;
                    _errorImage = null;
                }
            }
        }

        /// <summary>
        /// Built lazily from the Wait resource at the current thumbnail size and shown in a cell
        /// while its real thumbnail loads.
        /// </summary>
        private Image WaitImage
        {
            get
            {
                if (_waitImage == null)
                    _waitImage = new Bitmap(Properties.Resources.Wait, _thumbnailSize.Width, _thumbnailSize.Height);
                return _waitImage;
            }
        }

        /// <summary>
        /// Built lazily at the current thumbnail size and cached until the size changes.
        /// </summary>
        private Image ErrorImage
        {
            get
            {
                if (_errorImage == null)
                    _errorImage = new Bitmap(Properties.Resources.unknown, _thumbnailSize.Width, _thumbnailSize.Height);
                return _errorImage;
            }
        }

        public DataTable DataTable
        {
            get
            {
                return _dt;
            }
            set
            {
                // The old table's handler is removed, so only the bound table rebinds the grid.
                // The thumbnail timer, once Load has created it, starts again for the new table.
                if (_dt != null) _dt.ColumnChanged -= DataTable_ColumnChanged;
                _dt = value;
                ultraGrid.DataSource = _dt;
                _dt.ColumnChanged += DataTable_ColumnChanged;
                if (_timer != null) _timer.Enabled = true;
            }
        }

        /// <summary>
        /// so that when any of the image column value has changed, corresponding
        /// thumbnail cell will automatically refresh itself
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // This also runs when check-box edits reach the table, not only when images arrive.
            ultraGrid.DataBind();
            HostCell?.Refresh();
        }
        #endregion


        /// <summary>
        /// Assigning ThumbnailSize goes through its setter, which also sets the grid's default row
        /// height to 64; passing false means Load creates no timer, so image cells are never
        /// filled.
        /// </summary>
        public ImageGridCtrl(bool enableThumbnailLoading = true)
        {
            InitializeComponent();
            _container = null;
            ThumbnailSize = new Size(64, 64); 
            EnableThumbnailLoading = enableThumbnailLoading;
        }

        #region Grid event handlers
        /// <summary>
        /// Columns are classified by substring of their key: any key containing "File" is hidden,
        /// "Img" gets the thumbnail width, and "Sel" gets 25 pixels. A key matching several of
        /// these gets each treatment in that order.
        /// </summary>
        private void ultraGrid_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {

            UltraGridBand band = e.Layout.Bands[0];
            band.ColHeadersVisible = false;
            band.Override.AllowUpdate = DefaultableBoolean.True;
            band.Override.RowSelectors = DefaultableBoolean.False;
            foreach (var col in band.Columns.OfType<UltraGridColumn>().Where(c=> c.Key.Contains("File")))
            {
                col.Hidden = true;
            }
            foreach (var col in band.Columns.OfType<UltraGridColumn>().Where(c => c.Key.Contains("Img")))
            {
                col.Width = this.ThumbnailSize.Width;
            }
            foreach (var col in band.Columns.OfType<UltraGridColumn>().Where(c => c.Key.Contains("Sel")))
            {
                col.Width = 25;
            }
            

        }

        private void ultraGrid_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
        {
           
        }

        /// <summary>
        /// An image column is mapped to its file column by replacing "Img" with "File" in the key,
        /// so "Img3" reads "File3" in the same row; activating a cell in any other column raises
        /// nothing.
        /// </summary>
        private void ultraGrid_AfterCellActivate(object sender, EventArgs e)
        {
            UltraGrid grid = sender as UltraGrid;
            if (grid == null)
                return;

            UltraGridCell cell = grid.ActiveCell;
            if (cell == null || !cell.Column.Key.Contains("Img"))
                return;

            // this find out the file selected and raise event so that
            // this file can be displayed in other viewers
            string fileName = cell.Column.Key.Replace("Img", "File");
            string file = (string)cell.Row.Cells[fileName].Value;

            if (!String.IsNullOrEmpty(file) && OnImageSelected != null)
            {
                OnImageSelected(this, new FileSelectArgs(file));
            }
        }

        private void ultraGrid_AfterRowActivate(object sender, EventArgs e)
        {
        }

        private void ultraGrid_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// When no cell is active, the first column whose key starts with "Img" in the active row
        /// becomes the active and only selected cell. The selection event is then raised either
        /// way, so listeners get the current image even when nothing changed.
        /// </summary>
        public void SelectFirstOrCurrentImageCell()
        {
            if (ultraGrid.ActiveCell == null)
            {
                // highlite the first image cell if it is not selected
                UltraGridRow row = ultraGrid.ActiveRow;
                if (row != null)
                {
                    // select the first image cell
                    UltraGridCell cell = row.Cells.OfType<UltraGridCell>().Where(c => c.Column.Key.StartsWith("Img")).FirstOrDefault();
                    if (cell != null)
                    {
                        ultraGrid.ActiveCell = cell;
                        ultraGrid.Selected.Cells.Clear();
                        ultraGrid.Selected.Cells.Add(cell);
                    }
                }
            }
            PerformActiveCellEventHandler();
        }

        /// <summary>
        /// Calls the activation handler directly with the grid as sender, raising OnImageSelected
        /// for the current active cell without a grid event.
        /// </summary>
        public void PerformActiveCellEventHandler()
        {
            ultraGrid_AfterCellActivate(ultraGrid, EventArgs.Empty);
        }

        /// <summary>
        /// Only the first row is read. Each "Sel" column whose value is true yields the file of its
        /// paired column, for example "Sel2" gives "File2", in column order; an empty grid gives an
        /// empty list.
        /// </summary>
        public List<string> GetSelectedFiles()
        {
            List<string> files = new List<string>();
            if (ultraGrid.Rows.Count == 0)
                return files;

            UltraGridRow row = ultraGrid.Rows[0];
            // A check box value that is not a bool, such as DBNull, counts as unchecked.
            var cells = row.Cells.OfType<UltraGridCell>().Where(c=> c.Column.Key.StartsWith("Sel") && c.Value is true).ToList();
            foreach (var cell in cells)
            {
                // get the file and add to output
                string fileName = cell.Column.Key.Replace("Sel", "File");
                files.Add((string)row.Cells[fileName].Value);
            }
            return files;
        }

        /// <summary>
        /// Lists the paired file of every "Sel" column in the first row, checked or not, in column
        /// order.
        /// </summary>
        public List<string> GetActiveFile()
        {
            List<string> files = new List<string>();
            if (ultraGrid.Rows.Count == 0)
                return files;

            UltraGridRow row = ultraGrid.Rows[0];
            var cells = row.Cells.OfType<UltraGridCell>().Where(c => c.Column.Key.StartsWith("Sel")).ToList();
            foreach (var cell in cells)
            {
                // get the file and add to output
                string fileName = cell.Column.Key.Replace("Sel", "File");
                files.Add((string)row.Cells[fileName].Value);
            }
            return files;
        }

        /// <summary>
        /// Writes the same bool into every check-box cell, then UpdateData commits the edits to the
        /// bound table.
        /// </summary>
        public void SetSelect_UnSelect_All(bool select)
        {
            foreach(var cell in GetAllCheckboxCell())
            {
                cell.Value = select;
            }
            ultraGrid.UpdateData();
        }

        /// <summary>
        /// An empty grid yields an empty list, never null.
        /// </summary>
        public List<UltraGridCell> GetAllCheckboxCell()
        {
            List<UltraGridCell> cells = new List<UltraGridCell>();
            if (ultraGrid.Rows.Count > 0)
            {
                UltraGridRow row = ultraGrid.Rows[0];
                cells.AddRange(row.Cells.OfType<UltraGridCell>().Where(c => c.Column.Key.StartsWith("Sel")));
            }
            return cells;
        }

        public IDocumentContainer DocumentContainer
        {
            get { return _container; }
            set
            {
                if (value != null && value != _container)
                {
                    _container = value;
                }
            }
        }
        #endregion
        /// <summary>
        /// Each tick finds the first image cell in the first row that still holds DBNull and starts
        /// loading its thumbnail. When no such cell remains, the timer stops until a new table is
        /// set. The early returns skip a tick while the control is hidden or disposing, has no
        /// container or rows, or is mid-load, and leave the timer running.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            PerformanceCounterHelper.Instance.LogPerformance("ImageGridCtrl OnTimer start");

            if (this.Disposing)
                return;

            if (!this.Visible)
                return;

            if (_container == null)
                return;

            // check if some other task is still loading items
            if (_isLoading)
                return;

            if (ultraGrid == null)
                return;

            if (ultraGrid.Rows.Count == 0)
                return;

            try
            {
                lock (ultraGrid)
                {
                    UltraGridRow row = ultraGrid.Rows[0];

                    // get the first cell that is not already loaded
                    UltraGridCell cell = row.Cells.OfType<UltraGridCell>().Where(c => c.Column.Key.StartsWith("Img") && c.Value == DBNull.Value).FirstOrDefault();
                    if (cell != null)
                    {
                        // A cell holding no file gives null, which loads as the error image.
                        string file = row.Cells[cell.Column.Key.Replace("Img", "File")].Value as string;

                        // first set placeholder image
                        Action<UltraGridCell, Image> setItemDelegate = SetItemImage;
                        // After the placeholder is written, the cell is no longer DBNull, so later
                        // ticks do not choose it again.
                        ultraGrid.BeginInvoke(setItemDelegate, cell, WaitImage);

                        // asynchronously generate thumbnail; the next tick waits for it
                        _isLoading = true;
                        Func<string, Image> loadThumbnailDelegate = LoadThumbnail;
                        // The cell travels as the async state, so the completion callback knows
                        // where to put the image.
                        loadThumbnailDelegate.BeginInvoke(file, GetThumbnailCompleted, cell);
                    }
                    else
                    {
                        // no more images to load... disable the timer
                        _timer.Enabled = false;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs on a delegate worker thread. An exception from the container yields the shared
        /// ErrorImage, and a missing container or a disposing control yields null.
        /// </summary>
        private Image LoadThumbnail(string file)
        {
            _isLoading = true;
            if (_container == null || this.Disposing)
                return null;

            try
            {
                return _container.CreateThumbnailFromFile(file, ThumbnailSize);
            }
            catch
            {
                return ErrorImage;
            }
        }

        /// <summary>
        /// Recovers the delegate and the target cell from the AsyncResult and ends the call to get
        /// the image. The image is written on the grid's thread, marshalled with Invoke when called
        /// from a worker. Clearing _isLoading afterwards lets the next tick move on to the
        /// following cell.
        /// </summary>
        private void GetThumbnailCompleted(IAsyncResult ar)
        {
            try
            {
                if ((this.Disposing) || (this.IsDisposed))
                    return;

                System.Runtime.Remoting.Messaging.AsyncResult result = ar as System.Runtime.Remoting.Messaging.AsyncResult;
                if (result != null && result.IsCompleted)
                {
                    Func<string, Image> del = result.AsyncDelegate as Func<string, Image>;
                    UltraGridCell cell = result.AsyncState as UltraGridCell;
                    if (del != null && cell != null && !cell.Disposed)
                    {
                        Image img = del.EndInvoke(ar);
                        // use delegate to set the result on synchronization context
                        if (ultraGrid.InvokeRequired)
                        {

                            Action<UltraGridCell, Image> setItemDelegate = SetItemImage;
                            ultraGrid.Invoke(setItemDelegate, cell, img);
                        }
                        else
                        {
                            SetItemImage(cell, img);
                        }
                    }
                    _isLoading = false;
                }
            }
            catch (Exception ex)
            {
                LogService.Error("ImageGridCtrl: GetThumbnailCompleted method error. ", ex);
            }
        }

        /// <summary>
        /// Writes through the bound DataRow rather than the grid cell, so the table's ColumnChanged
        /// handler rebinds the grid to show it; the grid's rows must therefore come from a
        /// DataTable.
        /// </summary>
        private void SetItemImage(UltraGridCell cell, Image img)
        {
            DataRow row = (cell.Row.ListObject as DataRowView).Row;
            row[cell.Column.Key] = img;
        }

        /// <summary>
        /// The 100 ms timer starts only once the control has loaded, and each tick starts at most
        /// one load.
        /// </summary>
        private void ImageGridCtrl_Load(object sender, EventArgs e)
        {
            if (this.EnableThumbnailLoading)
            {
                _timer = new Timer();
                _timer.Interval = 100;
                _timer.Tick += new EventHandler(this.OnTimer);
                _timer.Enabled = true;
            }
        }

        /// <summary>
        /// The column is not checked, so listeners are told of an update to any cell, not only to
        /// check boxes.
        /// </summary>
        private void ultraGrid_AfterCellUpdate(object sender, CellEventArgs e)
        {
            // raise events to update the selection count
            if (OnItemCheckChanged != null)
            {
                OnItemCheckChanged(this, EventArgs.Empty);
            }
        }


        private void ultraGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
        }

        /// <summary>
        /// Forwards the scroll with the grid as sender, so a listener can read the new position
        /// from the event's region.
        /// </summary>
        private void ultraGrid_AfterColRegionScroll(object sender, ColScrollRegionEventArgs e)
        {
            if (this.AfterColRegionScroll != null)
                AfterColRegionScroll(sender, e);
        }

        /// <summary>
        /// Copies another control's column scroll position onto this grid; subscribing it to
        /// another control's AfterColRegionScroll keeps the two aligned horizontally.
        /// </summary>
        public void ScrollHandler(object sender, ColScrollRegionEventArgs e)
        {
            ultraGrid.ActiveColScrollRegion.Position = e.ColScrollRegion.Position;
        }
    }

    /// <summary>
    /// Carries the path read from the paired file column; the private setter fixes it at
    /// construction.
    /// </summary>
    public class FileSelectArgs : EventArgs
    {
        public string FileName { get; private set; }

        public FileSelectArgs(string file)
        {
            this.FileName = file;
        }
    }
}
