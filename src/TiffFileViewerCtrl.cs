/*
 * Shows a multi-page image file one page at a time inside an ImageViewerCtrl, with a toolbar on
 * the right for zoom, rotation, fitting and printing, and a panel at the bottom for paging.
 * Setting Filename or calling UpdateImage loads a FreeImageBitmap, records its frame count and
 * resets the page index to zero. RefeshImage then selects the current frame, turns it into a
 * Bitmap and hands it to the viewer, disposing the Bitmap shown before. Printing pushes the shown
 * Bitmap onto _printStack, and PrintImagePage pops one image per printed page. ReLayout resizes
 * the viewer whenever the control's size changes or the toolbar or page panel is shown or hidden.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using FreeImageAPI;
using System.IO;
using Talmevik.Common.Utility;
using CalriTia.Properties;

namespace CalriTia
{
    public partial class TiffFileViewerCtrl : UserControl
	{
		#region Variables
		private string _filename;
        /// <summary>
        /// Frame count of _bitmap, or 0 when nothing is loaded; _curPage is a zero-based index, and
        /// RefeshImage only draws while it is below this count.
        /// </summary>
        private int _numOfPage;
        private int _curPage;
        /// <summary>
        /// Holds the decoded file while it is shown; each page reaches the viewer as a Bitmap from
        /// ToBitmap, which a later RefeshImage or UpdateImage disposes.
        /// </summary>
        private FreeImageBitmap _bitmap;
		/// <summary>
		/// Images waiting to be printed; PrintImagePage pops one per page, so several pushed images
		/// would print last-in first-out.
		/// </summary>
		private Stack<Image> _printStack;
		#endregion

        /// <summary>
        /// Chooses how PrintImagePage scales the image; the constructor sets KeepAspectRatio.
        /// </summary>
        public eImagePrintMode PrintMode { get; set; }

		#region Properties
		public string Filename
        {
			get { return _filename; }
            set
            {
                // A load happens when the name changes, or when the same name is set again while
                // no bitmap is held, for example after ReleaseResource; null is ignored.
                if ((value != null && value != _filename) ||
                    ( _bitmap == null && value != null ))
                {
                    _filename = value;
                    if (_bitmap != null)
                        _bitmap.Dispose();
                    // Cleared before the load, so a file that cannot be decoded leaves no disposed
                    // bitmap to page through, and setting its name again retries it.
                    _bitmap = null;
                    _numOfPage = 0;

                    _bitmap = new FreeImageBitmap(_filename);
                    this._numOfPage = _bitmap.FrameCount;
                    // Every newly loaded file starts on its first page; RefeshImage then shows it
                    // and sets up the page label.
                    _curPage = 0;
                    RefeshImage();
                }
            }
		}

        /// <summary>
        /// Frees only the decoded file; the Bitmap already in the viewer stays on screen, and
        /// because _bitmap becomes null, setting the same Filename again reloads it.
        /// </summary>
        public void ReleaseResource()
        {
            if (_bitmap != null)
            {
                _bitmap.Dispose();
                _bitmap = null;
            }
        }
        /// <summary>
        /// Copies the file to the old file's location and shows it on the screen.
        /// </summary>
        public void UpdateImage(string fileName, string oldFileName)
        {
            if (_bitmap != null)
            {
                _bitmap.Dispose();
                _bitmap = null;
            }
            // No page is left to turn to until the copy loads.
            _numOfPage = 0;
            // The viewer's image is detached before it is disposed, so the viewer never holds a
            // disposed Bitmap.
            if (imageViewerCtrl1.Image != null)
            {
                Bitmap img = imageViewerCtrl1.Image;
                imageViewerCtrl1.Image = null;
                img.Dispose();
            }
            // If either name is empty, nothing is copied or loaded and the control is left with no
            // image; File.Copy overwrites oldFileName.
            if (!String.IsNullOrEmpty(fileName) && !String.IsNullOrEmpty(oldFileName))
            {
                File.Copy(fileName, oldFileName, true);
                _filename = oldFileName;
                _bitmap = new FreeImageAPI.FreeImageBitmap(oldFileName);
                // The copy may hold fewer pages than the file shown before, so it is shown from
                // its first page with its own page count and name.
                this._numOfPage = _bitmap.FrameCount;
                _curPage = 0;
                RefeshImage();
            }
        }
		private void RefeshImage()
		{
			// With nothing loaded (_numOfPage 0) or an index past the last frame, the screen is
			// left as it is.
			if (_curPage < _numOfPage)
			{
                if (!Visible)
                    Visible = true;

				// The page panel appears only for multi-page files; for example, _curPage 2 of 5
				// frames reads "Page 3 of 5". Showing or hiding the panel raises VisibleChanged,
				// which runs ReLayout again.
				if (_numOfPage > 1)
				{
					pnStatus.Visible = true;
					lbPage.Text = String.Format("Page {0} of {1}", _curPage+1, _numOfPage);
				}
				else
					pnStatus.Visible = false;

                // Picks which frame ToBitmap converts, so it has to come before the conversion
                // below.
                _bitmap.SelectActiveFrame(_curPage);
                if (imageViewerCtrl1.Image != null)
                {
                    Bitmap img = imageViewerCtrl1.Image;
                    imageViewerCtrl1.Image = null;
                    img.Dispose();
                }
                imageViewerCtrl1.FileName = this.Filename;
                imageViewerCtrl1.Image = _bitmap.ToBitmap();
			}
		}

        /// <summary>
        /// Hiding the toolbar raises VisibleChanged, and the handler wired in the constructor gives
        /// the toolbar's width back to the viewer.
        /// </summary>
        public bool ToolbarVisible
        {
            get { return toolStrip1.Visible; }
            set { toolStrip1.Visible = value; }
        }

        #endregion

        /// <summary>
        /// Any exception from the viewer's reset is swallowed, so callers never see an error from
        /// it.
        /// </summary>
        public void RestoreOrigineImage()
        {
            try
            {
                imageViewerCtrl1.RestoreOrigineImage();
            }
            catch (Exception)
            {
            }
        }
        public ImageViewerCtrl ImageViewerCtrl
        {
            get { return imageViewerCtrl1; }
        }
        public TiffFileViewerCtrl()
		{
			InitializeComponent();

            PrintMode = eImagePrintMode.KeepAspectRatio;
			// Both bars share one handler, so showing or hiding either one recomputes the viewer's
			// size.
			toolStrip1.VisibleChanged+= new EventHandler(toolStrip1_VisibleChanged);
			pnStatus.VisibleChanged += new EventHandler(toolStrip1_VisibleChanged);

            // Disposing the control also releases the decoded file through ReleaseResource.
            Disposed += new EventHandler(TiffFileViewerCtrl_Disposed);
		}

        void TiffFileViewerCtrl_Disposed(object sender, EventArgs e)
        {
            ReleaseResource();
        }

		void toolStrip1_VisibleChanged(object sender, EventArgs e)
		{
			ReLayout();
		}

		private void btZoomIn_Click(object sender, EventArgs e)
		{
			this.imageViewerCtrl1.ZoomIn();
		}

		private void btZoomOut_Click(object sender, EventArgs e)
		{
			this.imageViewerCtrl1.ZoomOut();
		}

		private void btZoom100_Click(object sender, EventArgs e)
		{
			this.imageViewerCtrl1.RestoreOrigineImage();
		}

		private void btRotateLeft_Click(object sender, EventArgs e)
		{
			this.imageViewerCtrl1.RotateLeft();
		}

		private void btRotateRight_Click(object sender, EventArgs e)
		{
			this.imageViewerCtrl1.RotateRight();
		}

		/// <summary>
		/// Creates the stack on first use and empties it, so images left over from an earlier job
		/// are not printed.
		/// </summary>
		private void ResetPrintStack()
		{
			if (_printStack == null)
				_printStack = new Stack<Image>();
			_printStack.Clear();
		}
		private void btPrint_Click(object sender, EventArgs e)
		{
			Print();
		}

        /// <summary>
        /// Prints the shown image on the given printer with no dialog; if the printer name or
        /// settings are not valid, it shows a message and prints nothing. Because the passed object
        /// is assigned, its Copies is set to 1.
        /// </summary>
        public void SilentPrint(PrinterSettings printerSetting)
        {
            PrintDocument pd = new PrintDocument();
            pd.PrinterSettings = printerSetting;
            if (!GeneralUtils.IsPrinterValid(pd.PrinterSettings.PrinterName) ||
                !pd.PrinterSettings.IsValid)
            {
                MessageBox.Show(string.Format("The printer {0} is not valid.", pd.PrinterSettings.PrinterName));
                pd.Dispose();
                return;
            }
            pd.PrinterSettings.Copies = 1;
            ResetPrintStack();
            // The shown Bitmap is pushed as it is, including any rotation applied in the viewer,
            // so the printout matches the screen. With no image shown, nothing is pushed.
            if (imageViewerCtrl1.Image != null)
                _printStack.Push(imageViewerCtrl1.Image);
            pd.PrintPage += new PrintPageEventHandler(PrintImagePage);
            pd.Print();
            pd.Dispose();
        }
		/// <summary>
		/// Follows the same flow as SilentPrint, but the printer and copies come from a
		/// PrintDialog; cancelling the dialog prints nothing.
		/// </summary>
		public void Print()
		{
            PrintDialog printDialog1 = new PrintDialog();
            if (printDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				PrintDocument pd = new PrintDocument();
				pd.PrinterSettings = printDialog1.PrinterSettings;
				ResetPrintStack();
				if (imageViewerCtrl1.Image != null)
					_printStack.Push(imageViewerCtrl1.Image);
				pd.PrintPage += new PrintPageEventHandler(PrintImagePage);
                if (!GeneralUtils.IsPrinterValid(pd.PrinterSettings.PrinterName) ||
                    !pd.PrinterSettings.IsValid)
                {
                    MessageBox.Show(string.Format("The printer {0} is not valid.", pd.PrinterSettings.PrinterName));
                    pd.Dispose();
                    printDialog1.Dispose();
                    return;
                }
                pd.Print();
                pd.Dispose();
			}
            printDialog1.Dispose();
		}
		/// <summary>
		/// PrintDocument calls this once per page; it draws one popped image and asks for another
		/// page while images remain. With an empty stack it draws nothing and the job ends.
		/// </summary>
		private void PrintImagePage(object o, System.Drawing.Printing.PrintPageEventArgs e)
		{
			Rectangle bounds = e.PageBounds;

			if (_printStack.Count > 0)
			{
				Image Img = _printStack.Pop();

                switch (PrintMode)
                {
                    case eImagePrintMode.KeepAspectRatio:
                        // Converts pixels to hundredths of an inch, the unit of MarginBounds; for
                        // example, 1700 px at 200 dpi gives 850.
                        float width = ((float)Img.Width * 100) / Img.HorizontalResolution;
                        float height = ((float)Img.Height * 100) / Img.VerticalResolution;
                        float zwidth = width / e.MarginBounds.Width;
                        float zheight = height / e.MarginBounds.Height;
                        // Only shrinks, so an image that fits inside the margins prints at its
                        // physical size. The larger ratio wins so that both sides fit: width 1000
                        // and height 1100 in an 800 by 1000 margin give ratios 1.25 and 1.1, so
                        // both are divided by 1.25 to get 800 by 880.
                        if (zwidth > 1 || zheight > 1)
                        {
                            if (zwidth > zheight)
                            {
                                width = width / zwidth;
                                height = height / zwidth;
                            }
                            else
                            {
                                width = width / zheight;
                                height = height / zheight;
                            }
                        }
                        e.Graphics.DrawImage(Img, e.MarginBounds.Left, e.MarginBounds.Top, (int)width, (int)height);

                        break;
                    case eImagePrintMode.StretchToPage:
                        // Stretches the whole image over the full page bounds, ignoring the
                        // margins and the aspect ratio.
                        e.Graphics.DrawImage(Img, bounds, new Rectangle(0,0, Img.Width, Img.Height), GraphicsUnit.Pixel);
                        break;
                    case eImagePrintMode.ActualSize:
                        // Draws at the page origin at the image's physical size, so any part
                        // beyond the page is cut off.
                        e.Graphics.DrawImage(Img, 0, 0);
                        break;
                }

                // With the single image pushed by Print or SilentPrint, this is false after the
                // first page.
                e.HasMorePages = _printStack.Count > 0;
			}
		}

		#region Autofit
		/// <summary>
		/// Each fit button zooms the viewer once to its current size; eAutoFit picks whether the
		/// whole image, its width or its height must fit.
		/// </summary>
		private void btBestFit_Click(object sender, EventArgs e)
		{
            imageViewerCtrl1.ZoomToCurrentSize(ImageViewerCtrl.eAutoFit.All);
		}

		private void btFitWidth_Click(object sender, EventArgs e)
		{
            imageViewerCtrl1.ZoomToCurrentSize(ImageViewerCtrl.eAutoFit.Width);
		}
		private void btFitHeight_Click(object sender, EventArgs e)
		{
            imageViewerCtrl1.ZoomToCurrentSize(ImageViewerCtrl.eAutoFit.Height);
		}
        #endregion

        #region Multipage - Previous/Next
        private void btPrev_Click(object sender, EventArgs e)
        {
            // Kept at the first page; at either end the paging buttons do nothing.
            if (_curPage > 0)
            {
                _curPage--;
                RefeshImage();
            }
        }

        private void btNext_Click(object sender, EventArgs e)
        {
            // For a one-page or unloaded file, _numOfPage - 1 is at most 0, so nothing happens.
            if (_curPage < (_numOfPage - 1))
            {
                _curPage++;
                RefeshImage();
            }
        }
        #endregion

		/// <summary>
		/// Gives the viewer the area left after the toolbar on the right and the page panel at the
		/// bottom; for example, 504 by 413 with both shown gives 472 by 384. While the control is
		/// hidden it returns early, and the size is set at the next resize or bar visibility
		/// change.
		/// </summary>
		private void ReLayout()
		{
			if (!Visible)
				return;

			int newWidth = Width;
			if (toolStrip1.Visible)
				newWidth -= toolStrip1.Width;

			int newHeight = Height;
			if (pnStatus.Visible)
				newHeight -= pnStatus.Height;

			this.imageViewerCtrl1.Location = new Point(0, 0);
			this.imageViewerCtrl1.Size = new Size(newWidth, newHeight);
		}

		private void TiffFileViewerCtrl_SizeChanged(object sender, EventArgs e)
		{
			ReLayout();
		}

        /// <summary>
        /// Disposes the Bitmap still shown in the viewer and the decoded file along with the
        /// designer components, before the base class disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                Bitmap img = imageViewerCtrl1.Image;
                if (img != null)
                    img.Dispose();
                if (_bitmap != null)
                    _bitmap.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
