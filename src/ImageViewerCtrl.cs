/*
 * Shows one bitmap with zoom, drag panning, quarter-turn rotation and automatic fitting, and draws
 * it in OnPaint scaled by the zoom and shifted by Origin. Setting the image, zoom, origin, fit
 * option or scrollbar and stretch flags, and resizing, all lead to UpdateView. UpdateView refits
 * the zoom while fitting is on, picks the scrollbars to show, clamps Origin into the scaled image
 * and syncs the bars. Setting Image or calling ZoomToCurrentSize turns fitting on, and any zoom
 * through SetZoom turns it off. Rotation turns the bitmap in place and counts the turns so
 * RestoreOrigineImage can undo them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalriTia
{
    public class ImageViewerCtrl : UserControl
    {
        public enum eAutoFit
        {
            All,
            Width,
            Height
        }

        #region Variables
        private Bitmap _image;
        /// <summary>
        /// Quarter turns to the right applied since the image was set, kept in 0 to 3.
        /// </summary>
        private int _turns;
        private Image _initialImage;
        /// <summary>
        /// Screen pixels per image pixel.
        /// </summary>
        private double _zoom = 1;
        /// <summary>
        /// In zoomed-image pixels, the same unit as the scrollbar values.
        /// </summary>
        private Point _origin;
        /// <summary>
        /// While true, UpdateView recomputes _zoom from the client size on every call, resizes
        /// included.
        /// </summary>
        private bool _fitting;
        private bool _panning;
        /// <summary>
        /// The mouse location and origin at button down; each move is measured from these, not from
        /// the previous move.
        /// </summary>
        private Point _panStart;
        private Point _panOrigin;
        private bool _scrollbarsVisible = true;
        private bool _stretchImageToFit;
        private eAutoFit _autoFit = eAutoFit.All;
        private bool _displayTakenDate;
        private DateTime? _takenDate;
        private readonly HScrollBar _hBar = new HScrollBar();
        private readonly VScrollBar _vBar = new VScrollBar();
        #endregion

        public ImageViewerCtrl()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            PanButton = MouseButtons.Left;
            PanMode = true;
            ZoomOnMouseWheel = true;
            _hBar.Dock = DockStyle.Bottom;
            _vBar.Dock = DockStyle.Right;
            _hBar.Visible = false;
            _vBar.Visible = false;
            // A bar's value is already a zoomed-image coordinate, so it becomes the matching
            // Origin coordinate unchanged.
            _hBar.Scroll += delegate { Origin = new Point(_hBar.Value, _origin.Y); };
            _vBar.Scroll += delegate { Origin = new Point(_origin.X, _vBar.Value); };
            Controls.Add(_hBar);
            Controls.Add(_vBar);
        }

        #region Properties
        public Bitmap Image
        {
            get { return _image; }
            set
            {
                // Only the reference is stored, so rotating turns the caller's bitmap object too.
                _image = value;
                _turns = 0;
                _origin = Point.Empty;
                _fitting = true;
                UpdateView();
            }
        }

        // The image as shown now, rotation included: rotation turns the bitmap itself.
        public Bitmap CurrentImage
        {
            get { return _image; }
        }

        public string FileName { get; set; }

        // Shown while there is no image.
        public Image Initialimage
        {
            get { return _initialImage; }
            set { _initialImage = value; Invalidate(); }
        }

        public double ZoomFactor
        {
            get { return _zoom; }
            // Anchored at the view's top-left, so the image point at that corner stays there.
            set { SetZoom(value, Point.Empty); }
        }

        // The point of the zoomed image shown at the top-left corner of the view.
        public Point Origin
        {
            get { return _origin; }
            set { _origin = value; UpdateView(); }
        }

        public eAutoFit CurrentAutoFitOption
        {
            get { return _autoFit; }
            set { _autoFit = value; UpdateView(); }
        }

        // Whether fitting may enlarge an image beyond its actual size.
        public bool StretchImageToFit
        {
            get { return _stretchImageToFit; }
            set { _stretchImageToFit = value; UpdateView(); }
        }

        public bool ScrollbarsVisible
        {
            get { return _scrollbarsVisible; }
            set { _scrollbarsVisible = value; UpdateView(); }
        }

        public MouseButtons PanButton { get; set; }

        public bool PanMode { get; set; }

        public bool ZoomOnMouseWheel { get; set; }

        public bool DisplayTakenDate
        {
            get { return _displayTakenDate; }
            set { _displayTakenDate = value; Invalidate(); }
        }

        public DateTime? TakenDate
        {
            get { return _takenDate; }
            set { _takenDate = value; Invalidate(); }
        }
        #endregion

        #region Zoom and rotation
        public void ZoomIn()
        {
            SetZoom(_zoom * 1.25, ViewCenter);
        }

        public void ZoomOut()
        {
            SetZoom(_zoom / 1.25, ViewCenter);
        }

        // Actual size, first orientation.
        public void RestoreOrigineImage()
        {
            // Undoes the counted turns with the remaining turns to a full circle: with _turns 1
            // the cast gives 3 (Rotate270FlipNone), and with 3 it gives 1 (Rotate90FlipNone).
            if (_image != null && _turns != 0)
                _image.RotateFlip((RotateFlipType)(4 - _turns));
            _turns = 0;
            _origin = Point.Empty;
            SetZoom(1, Point.Empty);
        }

        public void ZoomToCurrentSize(eAutoFit fit)
        {
            _origin = Point.Empty;
            _fitting = true;
            CurrentAutoFitOption = fit;
        }

        public void RotateLeft()
        {
            // A left turn is counted as three right turns, so _turns stays in 0 to 3.
            Rotate(RotateFlipType.Rotate270FlipNone, 3);
        }

        public void RotateRight()
        {
            Rotate(RotateFlipType.Rotate90FlipNone, 1);
        }

        // Quarter turns to the right are counted so the first orientation can be restored.
        private void Rotate(RotateFlipType type, int quarterTurns)
        {
            if (_image == null)
                return;
            _image.RotateFlip(type);
            _turns = (_turns + quarterTurns) % 4;
            UpdateView();
        }

        // Keeps the image point under anchor (a point of the view) in place.
        private void SetZoom(double zoom, Point anchor)
        {
            zoom = Math.Max(0.02, Math.Min(32, zoom));
            double f = zoom / _zoom;
            // The anchor point keeps its place on screen: zooming from 1 to 2 with origin X 100
            // and anchor X 200, the image point at 300 moves to 600, and the new origin
            // (100+200)*2-200 = 400 puts it back at 200.
            _origin = new Point((int)((_origin.X + anchor.X) * f) - anchor.X, (int)((_origin.Y + anchor.Y) * f) - anchor.Y);
            _zoom = zoom;
            // A chosen zoom stops fitting, so a later resize keeps it.
            _fitting = false;
            UpdateView();
        }
        #endregion

        #region Layout and painting
        private Size ScaledSize
        {
            get
            {
                Bitmap img = CurrentImage;
                return img == null ? Size.Empty : new Size((int)(img.Width * _zoom), (int)(img.Height * _zoom));
            }
        }

        private Size ViewSize
        {
            get
            {
                return new Size(ClientSize.Width - (_vBar.Visible ? _vBar.Width : 0),
                    ClientSize.Height - (_hBar.Visible ? _hBar.Height : 0));
            }
        }

        private Point ViewCenter
        {
            get { return new Point(ViewSize.Width / 2, ViewSize.Height / 2); }
        }

        // Fits the image when a fit is active, then places the scrollbars and keeps Origin inside the image.
        private void UpdateView()
        {
            Bitmap img = CurrentImage;
            Size client = ClientSize;
            if (img != null && _fitting && client.Width > 0 && client.Height > 0)
            {
                // For a 1600x900 image in an 800x600 client, zw is 0.5 and zh about 0.67, so All
                // takes 0.5 and the whole image shows.
                double zw = (double)client.Width / img.Width, zh = (double)client.Height / img.Height;
                double z = _autoFit == eAutoFit.All ? Math.Min(zw, zh) : _autoFit == eAutoFit.Width ? zw : zh;
                // The other side overflows: leave room for its scrollbar.
                if (_scrollbarsVisible && _autoFit == eAutoFit.Width && img.Height * z > client.Height)
                    z = (double)(client.Width - _vBar.Width) / img.Width;
                if (_scrollbarsVisible && _autoFit == eAutoFit.Height && img.Width * z > client.Width)
                    z = (double)(client.Height - _hBar.Height) / img.Height;
                // Without StretchImageToFit the fit zoom is capped at 1, so a small image stays at
                // actual size; the 0.02 floor matches SetZoom.
                _zoom = Math.Max(0.02, _stretchImageToFit ? z : Math.Min(1, z));
            }

            Size s = ScaledSize;
            bool h = _scrollbarsVisible && s.Width > client.Width;
            bool v = _scrollbarsVisible && s.Height > client.Height;
            // One bar takes room from the other side, so each side is checked again against the
            // space left once the other bar shows.
            v = v || (h && s.Height > client.Height - _hBar.Height);
            h = h || (v && s.Width > client.Width - _vBar.Width);
            _hBar.Visible = h;
            _vBar.Visible = v;

            Size view = ViewSize;
            // Min then Max keeps Origin between 0 and the scaled size minus the view; an image
            // smaller than the view gets 0.
            _origin = new Point(Math.Max(0, Math.Min(_origin.X, s.Width - view.Width)),
                Math.Max(0, Math.Min(_origin.Y, s.Height - view.Height)));
            // The bars are set after the clamp, because ScrollBar.Value must lie between Minimum
            // and Maximum.
            SetBar(_hBar, s.Width, view.Width, _origin.X);
            SetBar(_vBar, s.Height, view.Height, _origin.Y);
            Invalidate();
        }

        private static void SetBar(ScrollBar bar, int total, int view, int value)
        {
            if (!bar.Visible)
                return;
            bar.Minimum = 0;
            // With Maximum total-1 and LargeChange view, the highest value a user can scroll to is
            // total-view, the same limit as the clamp on Origin.
            bar.Maximum = Math.Max(0, total - 1);
            bar.LargeChange = Math.Max(1, view);
            bar.SmallChange = Math.Max(1, view / 10);
            bar.Value = value;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateView();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Bitmap img = CurrentImage;
            if (img != null)
            {
                Size s = ScaledSize;
                // Drawing at minus Origin puts the Origin point at the view's top-left corner.
                e.Graphics.DrawImage(img, new Rectangle(-_origin.X, -_origin.Y, s.Width, s.Height));
            }
            else if (_initialImage != null)
            {
                // Drawn centered at its own size, unscaled.
                e.Graphics.DrawImage(_initialImage, (ClientSize.Width - _initialImage.Width) / 2,
                    (ClientSize.Height - _initialImage.Height) / 2, _initialImage.Width, _initialImage.Height);
            }

            if (_displayTakenDate && _takenDate.HasValue)
            {
                string text = _takenDate.Value.ToString("g");
                Size size = TextRenderer.MeasureText(text, Font);
                Size view = ViewSize;
                // Placed 4 pixels in from the bottom-right of the view, so a visible scrollbar
                // does not cover it.
                TextRenderer.DrawText(e.Graphics, text, Font, new Point(view.Width - size.Width - 4, view.Height - size.Height - 4),
                    Color.Yellow, Color.Black);
            }
        }
        #endregion

        #region Panning and mouse wheel
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Taking focus lets the control receive the wheel events that follow.
            Focus();
            if (PanMode && e.Button == PanButton && CurrentImage != null)
            {
                _panning = true;
                _panStart = e.Location;
                _panOrigin = _origin;
                Cursor = Cursors.Hand;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_panning)
                Origin = new Point(_panOrigin.X + _panStart.X - e.X, _panOrigin.Y + _panStart.Y - e.Y);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_panning)
            {
                _panning = false;
                Cursor = Cursors.Default;
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (ZoomOnMouseWheel && CurrentImage != null)
                SetZoom(e.Delta > 0 ? _zoom * 1.25 : _zoom / 1.25, e.Location);
        }
        #endregion
    }
}
