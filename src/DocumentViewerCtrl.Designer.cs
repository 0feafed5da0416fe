namespace CalriTia
{
    partial class DocumentViewerCtrl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentViewerCtrl));
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.lvFiles = new Infragistics.Win.UltraWinListView.UltraListView();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.lbInfo = new System.Windows.Forms.LinkLabel();
            this.btPrint = new Infragistics.Win.Misc.UltraButton();
            this._flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.cbPrintMode = new System.Windows.Forms.ComboBox();
            this.btnSenEmail = new Infragistics.Win.Misc.UltraButton();
            this.btPrintAll = new Infragistics.Win.Misc.UltraButton();
            this.btViewByExternalProgram = new Infragistics.Win.Misc.UltraButton();
            this.btSetImage = new System.Windows.Forms.Button();
            this.btnSaveImage = new System.Windows.Forms.Button();
            this.btnHidePreview = new System.Windows.Forms.Button();
            this.pnNavigate = new System.Windows.Forms.Panel();
            this.lbDocNo = new System.Windows.Forms.Label();
            this.btPrev = new System.Windows.Forms.Button();
            this.btNext = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this._tiffViewerCtrl = new TiffFileViewerCtrl();
            this._textCtrl = new AbaTextControl();
            ((System.ComponentModel.ISupportInitialize)(this.lvFiles)).BeginInit();
            this._flowLayoutPanel.SuspendLayout();
            this.pnNavigate.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(95, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 473);
            this.splitter1.TabIndex = 2;
            this.splitter1.TabStop = false;
            // 
            // lvFiles
            // 
            this.lvFiles.Dock = System.Windows.Forms.DockStyle.Left;
            this.lvFiles.ItemSettings.HideSelection = false;
            this.lvFiles.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
            this.lvFiles.Location = new System.Drawing.Point(0, 0);
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.Size = new System.Drawing.Size(95, 473);
            this.lvFiles.TabIndex = 3;
            this.lvFiles.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Thumbnails;
            this.lvFiles.ViewSettingsIcons.ImageSize = new System.Drawing.Size(64, 64);
            this.lvFiles.ViewSettingsList.ImageSize = new System.Drawing.Size(32, 32);
            this.lvFiles.ViewSettingsThumbnails.ImageList = this.imgList;
            this.lvFiles.ViewSettingsThumbnails.ImageSize = new System.Drawing.Size(32, 32);
            this.lvFiles.ItemSelectionChanged += new Infragistics.Win.UltraWinListView.ItemSelectionChangedEventHandler(this.lvFiles_ItemSelectionChanged);
            this.lvFiles.DoubleClick += new System.EventHandler(this.lvFiles_DoubleClick);
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "unknown.png");
            this.imgList.Images.SetKeyName(1, "Illustrator-File-icon.png");
            this.imgList.Images.SetKeyName(2, "filetype_pdf.png");
            this.imgList.Images.SetKeyName(3, "RTF-icon.png");
            this.imgList.Images.SetKeyName(4, "Text Edit.png");
            // 
            // lbInfo
            // 
            this.lbInfo.AutoSize = true;
            this.lbInfo.Location = new System.Drawing.Point(286, 258);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Size = new System.Drawing.Size(102, 13);
            this.lbInfo.TabIndex = 5;
            this.lbInfo.TabStop = true;
            this.lbInfo.Text = "No Viewer Available";
            // 
            // btPrint
            // 
            this.btPrint.Location = new System.Drawing.Point(818, 1);
            this.btPrint.Margin = new System.Windows.Forms.Padding(1);
            this.btPrint.Name = "btPrint";
            this.btPrint.Size = new System.Drawing.Size(57, 23);
            this.btPrint.TabIndex = 3;
            this.btPrint.Text = "&Print";
            this.btPrint.Click += new System.EventHandler(this.btPrint_Click);
            // 
            // _flowLayoutPanel
            // 
            this._flowLayoutPanel.Controls.Add(this.btPrint);
            this._flowLayoutPanel.Controls.Add(this.cbPrintMode);
            this._flowLayoutPanel.Controls.Add(this.btnSenEmail);
            this._flowLayoutPanel.Controls.Add(this.btPrintAll);
            this._flowLayoutPanel.Controls.Add(this.btViewByExternalProgram);
            this._flowLayoutPanel.Controls.Add(this.btSetImage);
            this._flowLayoutPanel.Controls.Add(this.btnSaveImage);
            this._flowLayoutPanel.Controls.Add(this.btnHidePreview);
            this._flowLayoutPanel.Controls.Add(this.pnNavigate);
            this._flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanel.Location = new System.Drawing.Point(98, 447);
            this._flowLayoutPanel.Name = "_flowLayoutPanel";
            this._flowLayoutPanel.Size = new System.Drawing.Size(876, 26);
            this._flowLayoutPanel.TabIndex = 10;
            this._flowLayoutPanel.Visible = false;
            // 
            // cbPrintMode
            // 
            this.cbPrintMode.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbPrintMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPrintMode.FormattingEnabled = true;
            this.cbPrintMode.Items.AddRange(new object[] {
            "Keep aspect ratio",
            "Stretch to page",
            "Actual size"});
            this.cbPrintMode.Location = new System.Drawing.Point(683, 2);
            this.cbPrintMode.Margin = new System.Windows.Forms.Padding(1);
            this.cbPrintMode.Name = "cbPrintMode";
            this.cbPrintMode.Size = new System.Drawing.Size(133, 21);
            this.cbPrintMode.TabIndex = 14;
            // 
            // btnSenEmail
            // 
            this.btnSenEmail.Location = new System.Drawing.Point(606, 1);
            this.btnSenEmail.Margin = new System.Windows.Forms.Padding(1);
            this.btnSenEmail.Name = "btnSenEmail";
            this.btnSenEmail.Size = new System.Drawing.Size(75, 23);
            this.btnSenEmail.TabIndex = 15;
            this.btnSenEmail.Text = "Email";
            this.btnSenEmail.Click += new System.EventHandler(this.btnSenEmail_Click);
            // 
            // btPrintAll
            // 
            this.btPrintAll.Location = new System.Drawing.Point(512, 1);
            this.btPrintAll.Margin = new System.Windows.Forms.Padding(1);
            this.btPrintAll.Name = "btPrintAll";
            this.btPrintAll.Size = new System.Drawing.Size(92, 23);
            this.btPrintAll.TabIndex = 2;
            this.btPrintAll.Text = "Print &all images";
            this.btPrintAll.Click += new System.EventHandler(this.btPrintAll_Click);
            // 
            // btViewByExternalProgram
            // 
            this.btViewByExternalProgram.Location = new System.Drawing.Point(359, 1);
            this.btViewByExternalProgram.Margin = new System.Windows.Forms.Padding(1);
            this.btViewByExternalProgram.Name = "btViewByExternalProgram";
            this.btViewByExternalProgram.Size = new System.Drawing.Size(151, 23);
            this.btViewByExternalProgram.TabIndex = 1;
            this.btViewByExternalProgram.Text = "View by External Program";
            this.btViewByExternalProgram.Click += new System.EventHandler(this.btViewByExternalProgram_Click);
            // 
            // btSetImage
            // 
            this.btSetImage.Location = new System.Drawing.Point(236, 1);
            this.btSetImage.Margin = new System.Windows.Forms.Padding(1);
            this.btSetImage.Name = "btSetImage";
            this.btSetImage.Size = new System.Drawing.Size(121, 23);
            this.btSetImage.TabIndex = 0;
            this.btSetImage.Text = "Set as patient image";
            this.btSetImage.UseVisualStyleBackColor = true;
            this.btSetImage.Visible = false;
            this.btSetImage.Click += new System.EventHandler(this.btSetImage_Click);
            // 
            // btnSaveImage
            // 
            this.btnSaveImage.Location = new System.Drawing.Point(151, 1);
            this.btnSaveImage.Margin = new System.Windows.Forms.Padding(1);
            this.btnSaveImage.Name = "btnSaveImage";
            this.btnSaveImage.Size = new System.Drawing.Size(83, 23);
            this.btnSaveImage.TabIndex = 17;
            this.btnSaveImage.Text = "Keep rotation";
            this.btnSaveImage.UseVisualStyleBackColor = true;
            this.btnSaveImage.Click += new System.EventHandler(this.btnSaveChanged_Click);
            // 
            // btnHidePreview
            // 
            this.btnHidePreview.Location = new System.Drawing.Point(62, 1);
            this.btnHidePreview.Margin = new System.Windows.Forms.Padding(1);
            this.btnHidePreview.Name = "btnHidePreview";
            this.btnHidePreview.Size = new System.Drawing.Size(87, 23);
            this.btnHidePreview.TabIndex = 16;
            this.btnHidePreview.Text = "Hide Preview";
            this.btnHidePreview.UseVisualStyleBackColor = true;
            this.btnHidePreview.Click += new System.EventHandler(this.btnHidePreview_Click);
            // 
            // pnNavigate
            // 
            this.pnNavigate.Controls.Add(this.lbDocNo);
            this.pnNavigate.Controls.Add(this.btPrev);
            this.pnNavigate.Controls.Add(this.btNext);
            this.pnNavigate.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnNavigate.Location = new System.Drawing.Point(747, 26);
            this.pnNavigate.Margin = new System.Windows.Forms.Padding(1);
            this.pnNavigate.Name = "pnNavigate";
            this.pnNavigate.Size = new System.Drawing.Size(128, 23);
            this.pnNavigate.TabIndex = 13;
            // 
            // lbDocNo
            // 
            this.lbDocNo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbDocNo.Location = new System.Drawing.Point(26, 0);
            this.lbDocNo.Name = "lbDocNo";
            this.lbDocNo.Size = new System.Drawing.Size(76, 0);
            this.lbDocNo.TabIndex = 12;
            this.lbDocNo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btPrev
            // 
            this.btPrev.Dock = System.Windows.Forms.DockStyle.Left;
            this.btPrev.Location = new System.Drawing.Point(0, 0);
            this.btPrev.Name = "btPrev";
            this.btPrev.Size = new System.Drawing.Size(26, 0);
            this.btPrev.TabIndex = 0;
            this.btPrev.Text = "<";
            this.btPrev.UseVisualStyleBackColor = true;
            this.btPrev.Click += new System.EventHandler(this.btPrev_Click);
            // 
            // btNext
            // 
            this.btNext.Dock = System.Windows.Forms.DockStyle.Right;
            this.btNext.Location = new System.Drawing.Point(102, 0);
            this.btNext.Name = "btNext";
            this.btNext.Size = new System.Drawing.Size(26, 0);
            this.btNext.TabIndex = 1;
            this.btNext.Text = ">";
            this.btNext.UseVisualStyleBackColor = true;
            this.btNext.Click += new System.EventHandler(this.btNext_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._tiffViewerCtrl);
            this.panel1.Controls.Add(this.lbInfo);
            this.panel1.Controls.Add(this._textCtrl);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(98, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(876, 447);
            this.panel1.TabIndex = 11;
            // 
            // _tiffViewerCtrl
            // 
            this._tiffViewerCtrl.Filename = null;
            this._tiffViewerCtrl.Location = new System.Drawing.Point(33, 40);
            this._tiffViewerCtrl.Margin = new System.Windows.Forms.Padding(1);
            this._tiffViewerCtrl.Name = "_tiffViewerCtrl";
            this._tiffViewerCtrl.PrintMode = eImagePrintMode.KeepAspectRatio;
            this._tiffViewerCtrl.Size = new System.Drawing.Size(325, 405);
            this._tiffViewerCtrl.TabIndex = 9;
            this._tiffViewerCtrl.ToolbarVisible = true;
            // 
            // _textCtrl
            // 
            this._textCtrl.Font = new System.Drawing.Font("Arial", 10F);
            this._textCtrl.IgnoreCtrlHome = false;
            this._textCtrl.Location = new System.Drawing.Point(436, 40);
            this._textCtrl.Name = "_textCtrl";
            this._textCtrl.PageMargins.Bottom = 79;
            this._textCtrl.PageMargins.Left = 79;
            this._textCtrl.PageMargins.Right = 79;
            this._textCtrl.PageMargins.Top = 79;
            this._textCtrl.Size = new System.Drawing.Size(388, 263);
            this._textCtrl.TabIndex = 7;
            this._textCtrl.ViewMode = TXTextControl.ViewMode.PrintLayout;
            // 
            // DocumentViewerCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._flowLayoutPanel);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.lvFiles);
            this.Name = "DocumentViewerCtrl";
            this.Size = new System.Drawing.Size(974, 473);
            this.Load += new System.EventHandler(this.DocumentViewerCtrl_Load);
            this.Resize += new System.EventHandler(this.DocumentViewerCtrl_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.lvFiles)).EndInit();
            this._flowLayoutPanel.ResumeLayout(false);
            this.pnNavigate.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Splitter splitter1;
        private Infragistics.Win.UltraWinListView.UltraListView lvFiles;
        private System.Windows.Forms.LinkLabel lbInfo;
        private System.Windows.Forms.ImageList imgList;
        private AbaTextControl _textCtrl;
        private TiffFileViewerCtrl _tiffViewerCtrl;
        private Infragistics.Win.Misc.UltraButton btPrint;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel;
        private Infragistics.Win.Misc.UltraButton btViewByExternalProgram;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lbDocNo;
        private System.Windows.Forms.Panel pnNavigate;
        private System.Windows.Forms.Button btPrev;
        private System.Windows.Forms.Button btNext;
        private System.Windows.Forms.Button btSetImage;
        private Infragistics.Win.Misc.UltraButton btPrintAll;
        private System.Windows.Forms.ComboBox cbPrintMode;
        private Infragistics.Win.Misc.UltraButton btnSenEmail;
        private System.Windows.Forms.Button btnHidePreview;
        private System.Windows.Forms.Button btnSaveImage;
    }
}
