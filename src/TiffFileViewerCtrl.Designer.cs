using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalriTia
{
    partial class TiffFileViewerCtrl
    {
        private IContainer components;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TiffFileViewerCtrl));
            this.toolStrip1 = new ToolStrip();
            this.lbInfo = new ToolStripLabel();
            this.btZoomIn = new ToolStripButton();
            this.btZoomOut = new ToolStripButton();
            this.btZoom100 = new ToolStripButton();
            this.btRotateLeft = new ToolStripButton();
            this.btRotateRight = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.btBestFit = new ToolStripButton();
            this.btFitWidth = new ToolStripButton();
            this.btFitHeight = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.btPrint = new ToolStripButton();
            this.pnStatus = new TableLayoutPanel();
            this.btNext = new Button();
            this.lbPage = new Label();
            this.btPrev = new Button();
            this.imageViewerCtrl1 = new CalriTia.ImageViewerCtrl();
            this.toolStrip1.SuspendLayout();
            this.pnStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = DockStyle.Right;
            this.toolStrip1.ImageScalingSize = new Size(24, 24);
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
                this.lbInfo,
                this.btZoomIn,
                this.btZoomOut,
                this.btZoom100,
                this.btRotateLeft,
                this.btRotateRight,
                this.toolStripSeparator2,
                this.btBestFit,
                this.btFitWidth,
                this.btFitHeight,
                this.toolStripSeparator3,
                this.btPrint});
            this.toolStrip1.Location = new Point(472, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(32, 384);
            this.toolStrip1.TabIndex = 4;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // lbInfo
            // 
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Size = new Size(29, 0);
            // 
            // btZoomIn
            // 
            this.btZoomIn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btZoomIn.Image = ((Image)(resources.GetObject("btZoomIn.Image")));
            this.btZoomIn.ImageTransparentColor = Color.Magenta;
            this.btZoomIn.Name = "btZoomIn";
            this.btZoomIn.Size = new Size(29, 28);
            this.btZoomIn.Text = "toolStripButton1";
            this.btZoomIn.ToolTipText = "Zoom in";
            this.btZoomIn.Click += new System.EventHandler(this.btZoomIn_Click);
            // 
            // btZoomOut
            // 
            this.btZoomOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btZoomOut.Image = ((Image)(resources.GetObject("btZoomOut.Image")));
            this.btZoomOut.ImageTransparentColor = Color.Magenta;
            this.btZoomOut.Name = "btZoomOut";
            this.btZoomOut.Size = new Size(29, 28);
            this.btZoomOut.Text = "toolStripButton2";
            this.btZoomOut.ToolTipText = "Zoom out";
            this.btZoomOut.Click += new System.EventHandler(this.btZoomOut_Click);
            // 
            // btZoom100
            // 
            this.btZoom100.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btZoom100.Image = ((Image)(resources.GetObject("btZoom100.Image")));
            this.btZoom100.ImageTransparentColor = Color.Magenta;
            this.btZoom100.Name = "btZoom100";
            this.btZoom100.Size = new Size(29, 28);
            this.btZoom100.Text = "toolStripButton5";
            this.btZoom100.ToolTipText = "Zoom 100%";
            this.btZoom100.Click += new System.EventHandler(this.btZoom100_Click);
            // 
            // btRotateLeft
            // 
            this.btRotateLeft.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btRotateLeft.Image = ((Image)(resources.GetObject("btRotateLeft.Image")));
            this.btRotateLeft.ImageTransparentColor = Color.Magenta;
            this.btRotateLeft.Name = "btRotateLeft";
            this.btRotateLeft.Size = new Size(29, 28);
            this.btRotateLeft.Text = "toolStripButton3";
            this.btRotateLeft.ToolTipText = "Rotate left";
            this.btRotateLeft.Click += new System.EventHandler(this.btRotateLeft_Click);
            // 
            // btRotateRight
            // 
            this.btRotateRight.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btRotateRight.Image = ((Image)(resources.GetObject("btRotateRight.Image")));
            this.btRotateRight.ImageTransparentColor = Color.Magenta;
            this.btRotateRight.Name = "btRotateRight";
            this.btRotateRight.Size = new Size(29, 28);
            this.btRotateRight.Text = "toolStripButton4";
            this.btRotateRight.ToolTipText = "Rotate right";
            this.btRotateRight.Click += new System.EventHandler(this.btRotateRight_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(29, 6);
            // 
            // btBestFit
            // 
            this.btBestFit.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btBestFit.Image = ((Image)(resources.GetObject("btBestFit.Image")));
            this.btBestFit.ImageTransparentColor = Color.White;
            this.btBestFit.Name = "btBestFit";
            this.btBestFit.Size = new Size(29, 28);
            this.btBestFit.Text = "Fit All";
            this.btBestFit.Click += new System.EventHandler(this.btBestFit_Click);
            // 
            // btFitWidth
            // 
            this.btFitWidth.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btFitWidth.Image = ((Image)(resources.GetObject("btFitWidth.Image")));
            this.btFitWidth.ImageTransparentColor = Color.White;
            this.btFitWidth.Name = "btFitWidth";
            this.btFitWidth.Size = new Size(29, 28);
            this.btFitWidth.Text = "Fit Width";
            this.btFitWidth.Click += new System.EventHandler(this.btFitWidth_Click);
            // 
            // btFitHeight
            // 
            this.btFitHeight.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btFitHeight.Image = ((Image)(resources.GetObject("btFitHeight.Image")));
            this.btFitHeight.ImageTransparentColor = Color.White;
            this.btFitHeight.Name = "btFitHeight";
            this.btFitHeight.Size = new Size(29, 28);
            this.btFitHeight.Text = "Fit Height";
            this.btFitHeight.Click += new System.EventHandler(this.btFitHeight_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(29, 6);
            // 
            // btPrint
            // 
            this.btPrint.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btPrint.Image = CalriTia.Properties.Resources.print;
            this.btPrint.ImageTransparentColor = Color.Magenta;
            this.btPrint.Name = "btPrint";
            this.btPrint.Size = new Size(29, 28);
            this.btPrint.Text = "Print";
            this.btPrint.ToolTipText = "Print";
            this.btPrint.Click += new System.EventHandler(this.btPrint_Click);
            // 
            // pnStatus
            // 
            this.pnStatus.ColumnCount = 5;
            this.pnStatus.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32.47863F));
            this.pnStatus.ColumnStyles.Add(new ColumnStyle());
            this.pnStatus.ColumnStyles.Add(new ColumnStyle());
            this.pnStatus.ColumnStyles.Add(new ColumnStyle());
            this.pnStatus.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32.47863F));
            this.pnStatus.Controls.Add(this.btNext, 3, 0);
            this.pnStatus.Controls.Add(this.lbPage, 1, 0);
            this.pnStatus.Controls.Add(this.btPrev, 2, 0);
            this.pnStatus.Dock = DockStyle.Bottom;
            this.pnStatus.Location = new Point(0, 384);
            this.pnStatus.Name = "pnStatus";
            this.pnStatus.RowCount = 1;
            this.pnStatus.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.pnStatus.Size = new Size(504, 29);
            this.pnStatus.TabIndex = 6;
            // 
            // btNext
            // 
            this.btNext.Location = new Point(292, 3);
            this.btNext.Name = "btNext";
            this.btNext.Size = new Size(31, 23);
            this.btNext.TabIndex = 8;
            this.btNext.Text = ">";
            this.btNext.UseVisualStyleBackColor = true;
            this.btNext.Click += new System.EventHandler(this.btNext_Click);
            // 
            // lbPage
            // 
            this.lbPage.Anchor = AnchorStyles.Right;
            this.lbPage.AutoSize = true;
            this.lbPage.Location = new Point(181, 8);
            this.lbPage.Name = "lbPage";
            this.lbPage.Size = new Size(68, 13);
            this.lbPage.TabIndex = 0;
            this.lbPage.Text = "Page 1 of 10";
            // 
            // btPrev
            // 
            this.btPrev.Location = new Point(255, 3);
            this.btPrev.Name = "btPrev";
            this.btPrev.Size = new Size(31, 23);
            this.btPrev.TabIndex = 7;
            this.btPrev.Text = "<";
            this.btPrev.UseVisualStyleBackColor = true;
            this.btPrev.Click += new System.EventHandler(this.btPrev_Click);
            // 
            // imageViewerCtrl1
            // 
            this.imageViewerCtrl1.BackgroundImage = null;
            this.imageViewerCtrl1.CausesValidation = false;
            this.imageViewerCtrl1.CurrentAutoFitOption = CalriTia.ImageViewerCtrl.eAutoFit.Width;
            this.imageViewerCtrl1.DisplayTakenDate = false;
            this.imageViewerCtrl1.Dock = DockStyle.Fill;
            this.imageViewerCtrl1.Image = null;
            this.imageViewerCtrl1.Initialimage = null;
            this.imageViewerCtrl1.Location = new Point(0, 0);
            this.imageViewerCtrl1.Name = "imageViewerCtrl1";
            this.imageViewerCtrl1.Origin = new Point(0, 0);
            this.imageViewerCtrl1.PanButton = MouseButtons.Left;
            this.imageViewerCtrl1.PanMode = true;
            this.imageViewerCtrl1.ScrollbarsVisible = true;
            this.imageViewerCtrl1.Size = new Size(472, 384);
            this.imageViewerCtrl1.StretchImageToFit = false;
            this.imageViewerCtrl1.TabIndex = 5;
            this.imageViewerCtrl1.TakenDate = null;
            this.imageViewerCtrl1.ZoomFactor = 1D;
            this.imageViewerCtrl1.ZoomOnMouseWheel = true;
            // 
            // TiffFileViewerCtrl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.imageViewerCtrl1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.pnStatus);
            this.DoubleBuffered = true;
            this.Name = "TiffFileViewerCtrl";
            this.Size = new Size(504, 413);
            this.SizeChanged += new System.EventHandler(this.TiffFileViewerCtrl_SizeChanged);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.pnStatus.ResumeLayout(false);
            this.pnStatus.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private CalriTia.ImageViewerCtrl imageViewerCtrl1;
        private ToolStrip toolStrip1;
        private ToolStripLabel lbInfo;
        private ToolStripButton btZoomIn;
        private ToolStripButton btZoomOut;
        private ToolStripButton btZoom100;
        private ToolStripButton btRotateLeft;
        private ToolStripButton btRotateRight;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton btPrint;
        private TableLayoutPanel pnStatus;
        private Button btNext;
        private Label lbPage;
        private Button btPrev;
        private ToolStripButton btBestFit;
        private ToolStripButton btFitWidth;
        private ToolStripButton btFitHeight;
        private ToolStripSeparator toolStripSeparator3;
    }
}
