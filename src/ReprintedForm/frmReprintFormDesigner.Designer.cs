using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
namespace CalriTia.ReprintedForm
{
    partial class frmReprintFormDesigner
    {
        private System.Drawing.Printing.PrintDocument _printDoc;
        private Talmevik.Common.IPrintForm _form;
        private System.Drawing.Image _image;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel pnButtons;
        private System.Windows.Forms.Button btAdd;
        private System.Windows.Forms.Button btShowInfo;
        private System.Windows.Forms.Panel pnDraw;
        private System.Windows.Forms.Button btDelete;
        private System.Windows.Forms.ComboBox cbPaperSize;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkLandscape;
        private System.Windows.Forms.Button btSetBackground;
        private System.Windows.Forms.CheckBox chkHideBackground;
        private System.Windows.Forms.TextBox txBackgroundImage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btPrint;
        private System.Windows.Forms.Button btPreview;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        #region Constructor
        public frmReprintFormDesigner()
        {
            InitializeComponent();
            pnDraw.AutoScrollMinSize = PanelSize;
            pnDraw.BackgroundImageLayout = ImageLayout.Center;
            _pb.OnSelectedControlChanged += new EventHandler(_pb_OnSelectedControlChanged);
            #region Print Document
            _printDoc = new System.Drawing.Printing.PrintDocument();
            _printDoc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(_printDoc_PrintPage);
            System.Collections.Generic.List<System.Drawing.Printing.PaperSize> papersizes = new System.Collections.Generic.List<System.Drawing.Printing.PaperSize>();
            foreach (System.Drawing.Printing.PaperSize ps in _printDoc.PrinterSettings.PaperSizes)
            {
                papersizes.Add(ps);
            }
            cbPaperSize.DisplayMember = "PaperName";
            cbPaperSize.DataSource = papersizes;
            if (papersizes.Count > 0)
            {
                cbPaperSize.SelectedIndex = 0;
            }
            #endregion Print Document
        }
        #endregion Constructor

        #region Public members
        public Talmevik.Common.IPrintForm PrintForm
        {
            get
            {
                System.Collections.Generic.List<Talmevik.Common.PrintFormItem> items = new System.Collections.Generic.List<Talmevik.Common.PrintFormItem>();
                foreach (TextBox t in pnDraw.Controls.OfType<TextBox>().ToList())
                {
                    Talmevik.Common.PrintFormItem item = new Talmevik.Common.PrintFormItem();
                    item.Name = t.Text;
                    item.Left = t.Left;
                    item.Top = t.Top;
                    item.Width = t.Width;
                    item.Height = t.Height;
                    items.Add(item);
                }
                _form.Data = Talmevik.Common.Ultility.XmlSerializeUtil.SerializeToString(items);
                return _form;
            }
            set
            {
                if (value != null)
                {
                    _form = value;
                    LoadForm(_form);
                }
            }
        }
        #endregion Public members

        #region Private members
        private PickBox _pb = new PickBox();
        private Size PanelSize = new Size(800, 600);

        private void LoadForm(Talmevik.Common.IPrintForm form)
        {
            foreach (TextBox t in pnDraw.Controls.OfType<TextBox>().ToList())
            {
                _pb.UnwireControl(t);
                t.Dispose();
            }
            pnDraw.Controls.Clear();
            foreach (Talmevik.Common.PrintFormItem item in form.Items)
            {
                AddTextBox(item.Name, _form.Font, new Point(item.Left, item.Top), new Size(item.Width, item.Height));
            }
        }

        private void _printDoc_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            System.Drawing.Graphics graphics = e.Graphics;
            graphics.PageUnit = System.Drawing.GraphicsUnit.Point;
            graphics.PageUnit = System.Drawing.GraphicsUnit.Display;
            foreach (System.Windows.Forms.Control c in pnDraw.Controls.OfType<TextBox>())
            {
                graphics.DrawString(c.Text, c.Font,
                System.Drawing.Brushes.Black, c.Location);
            }
        }

        private void _pb_OnSelectedControlChanged(object sender, EventArgs e)
        {
            Control c = _pb.SelectedControl;
            if (c == null)
            {
                return;
            }
            propertyGrid1.SelectedObject = c;
        }

        private void AddTextBox(string name, Font font, Point location, Size size)
        {
            //
            // Create and add a new TextBox at the DesignArea
            //
            TextBox t = new TextBox();
            t.Multiline = true;
            t.BackColor = Color.LightCyan;
            t.Text = name;
            t.Font = font;
            t.Size = size;
            t.Location = location;
            pnDraw.Controls.Add(t);
            _pb.WireControl(t);
        }

        private void btAdd_Click(object sender, EventArgs e)
        {
            //
            // Create and add a new TextBox at the DesignArea
            //
            TextBox t = new TextBox();
            t.Multiline = true;
            t.BackColor = Color.LightCyan;
            t.Text = "Test";
            t.Width = 100;
            t.Height = 25;

            t.Location = new System.Drawing.Point(10, 10);
            //
            // Finally include this TextBox at DesignArea
            //
            pnDraw.Controls.Add(t);
            _pb.WireControl(t);
        }

        private void btShowInfo_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            //
            // Loop through controls, but just show information about
            // the TextBoxes created by the user.
            //
            foreach (System.Windows.Forms.Control c in pnDraw.Controls.OfType<TextBox>())
            {
                sb.AppendFormat("{0} Left:{1} Top:{2}", c.Text, c.Left, c.Top);
                sb.Append(Environment.NewLine);
            }
            MessageBox.Show(sb.ToString());
        }

        private void btDelete_Click(object sender, EventArgs e)
        {
            Control c = _pb.SelectedControl;
            if (c != null)
            {
                _pb.UnwireControl(c);
                pnDraw.Controls.Remove(c);
                c.Dispose();
            }
        }

        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            int hMargin = 5;
            int scrollWidth = 16;
            // Panel location
            int hClient = pnButtons.Height + hMargin;
            int wClient = propertyGrid1.Width + hMargin;
            // Panel size
            int minPanelWidth = PanelSize.Width + 2 * hMargin + scrollWidth;
            int minPanelHeight = PanelSize.Height + 2 * hMargin + scrollWidth;

            Size rest = new Size(ClientSize.Width - wClient, ClientSize.Height - hClient);

            if (rest.Width > minPanelWidth)
            {
                wClient += (rest.Width - minPanelWidth) / 2;
            }
            else
            {
                minPanelWidth = rest.Width - 2 * hMargin;
            }

            if (rest.Height > minPanelHeight)
            {
                hClient += (rest.Height - minPanelHeight) / 2;
            }
            else
            {
                minPanelHeight = rest.Height - 2 * hMargin;
            }

            pnDraw.SetBounds(wClient, hClient, minPanelWidth, minPanelHeight, BoundsSpecified.All);
            pnDraw.AutoScrollMinSize = PanelSize;
        }

        private void cbPaperSize_SelectionChangeCommitted(object sender, EventArgs e)
        {
            System.Drawing.Printing.PaperSize ps = cbPaperSize.SelectedItem as System.Drawing.Printing.PaperSize;
            if (ps != null)
            {
                System.Drawing.Graphics graphics = this.CreateGraphics();

                if (chkLandscape.Checked)
                {
                    PanelSize.Height = (int)((ps.Width * graphics.DpiX) / 100.0f);
                    PanelSize.Width = (int)((ps.Height * graphics.DpiY) / 100.0f);
                }
                else
                {
                    PanelSize.Width = (int)((ps.Width * graphics.DpiX) / 100.0f);
                    PanelSize.Height = (int)((ps.Height * graphics.DpiY) / 100.0f);
                }
                graphics.Dispose();
                Form1_SizeChanged(this, EventArgs.Empty);
            }
        }

        private void btSetBackground_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                string image_path = ofd.FileName;
                txBackgroundImage.Text = image_path;
                System.Drawing.Image previous = _image;
                _image = System.Drawing.Image.FromFile(image_path);
                if (!chkHideBackground.Checked)
                {
                    pnDraw.BackgroundImage = _image;
                }
                if (previous != null)
                    previous.Dispose();
            }
        }

        private void chkHideBackground_CheckedChanged(object sender, EventArgs e)
        {
            if (chkHideBackground.Checked)
            {
                pnDraw.BackgroundImage = null;
            }
            else
            {
                if (_image != null)
                {
                    pnDraw.BackgroundImage = _image;
                }
            }
        }

        private void btPrint_Click(object sender, EventArgs e)
        {
            PrintDialog pd = new PrintDialog();
            if (pd.ShowDialog() == DialogResult.OK)
            {
                _printDoc.PrinterSettings = pd.PrinterSettings;
                _printDoc.DefaultPageSettings.Landscape = chkLandscape.Checked;
                _printDoc.DefaultPageSettings.PaperSize = (System.Drawing.Printing.PaperSize)cbPaperSize.SelectedItem;
                _printDoc.Print();
            }
        }

        private void btPreview_Click(object sender, EventArgs e)
        {
            PrintDialog pd = new PrintDialog();
            if (pd.ShowDialog() == DialogResult.OK)
            {
                _printDoc.PrinterSettings = pd.PrinterSettings;
                _printDoc.DefaultPageSettings.Landscape = chkLandscape.Checked;
                _printDoc.DefaultPageSettings.PaperSize = (System.Drawing.Printing.PaperSize)cbPaperSize.SelectedItem;
                PrintPreviewDialog ppd = new PrintPreviewDialog();
                ppd.Document = _printDoc;
                ppd.ShowDialog();
                ppd.Dispose();
            }
        }
        #endregion Private members

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnButtons = new System.Windows.Forms.Panel();
            this.btPreview = new System.Windows.Forms.Button();
            this.btPrint = new System.Windows.Forms.Button();
            this.chkHideBackground = new System.Windows.Forms.CheckBox();
            this.txBackgroundImage = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btSetBackground = new System.Windows.Forms.Button();
            this.chkLandscape = new System.Windows.Forms.CheckBox();
            this.cbPaperSize = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btDelete = new System.Windows.Forms.Button();
            this.btShowInfo = new System.Windows.Forms.Button();
            this.btAdd = new System.Windows.Forms.Button();
            this.pnDraw = new System.Windows.Forms.Panel();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.pnButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnButtons
            // 
            this.pnButtons.BackColor = System.Drawing.SystemColors.Control;
            this.pnButtons.Controls.Add(this.btPreview);
            this.pnButtons.Controls.Add(this.btPrint);
            this.pnButtons.Controls.Add(this.chkHideBackground);
            this.pnButtons.Controls.Add(this.txBackgroundImage);
            this.pnButtons.Controls.Add(this.label2);
            this.pnButtons.Controls.Add(this.btSetBackground);
            this.pnButtons.Controls.Add(this.chkLandscape);
            this.pnButtons.Controls.Add(this.cbPaperSize);
            this.pnButtons.Controls.Add(this.label1);
            this.pnButtons.Controls.Add(this.btDelete);
            this.pnButtons.Controls.Add(this.btShowInfo);
            this.pnButtons.Controls.Add(this.btAdd);
            this.pnButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnButtons.Location = new System.Drawing.Point(0, 0);
            this.pnButtons.Name = "pnButtons";
            this.pnButtons.Size = new System.Drawing.Size(1351, 36);
            this.pnButtons.TabIndex = 0;
            // 
            // btPreview
            // 
            this.btPreview.Location = new System.Drawing.Point(1183, 4);
            this.btPreview.Name = "btPreview";
            this.btPreview.Size = new System.Drawing.Size(75, 23);
            this.btPreview.TabIndex = 24;
            this.btPreview.Text = "Preview";
            this.btPreview.UseVisualStyleBackColor = true;
            this.btPreview.Click += new System.EventHandler(this.btPreview_Click);
            // 
            // btPrint
            // 
            this.btPrint.Location = new System.Drawing.Point(1264, 4);
            this.btPrint.Name = "btPrint";
            this.btPrint.Size = new System.Drawing.Size(75, 23);
            this.btPrint.TabIndex = 23;
            this.btPrint.Text = "Print";
            this.btPrint.UseVisualStyleBackColor = true;
            this.btPrint.Click += new System.EventHandler(this.btPrint_Click);
            // 
            // chkHideBackground
            // 
            this.chkHideBackground.AutoSize = true;
            this.chkHideBackground.Location = new System.Drawing.Point(799, 9);
            this.chkHideBackground.Name = "chkHideBackground";
            this.chkHideBackground.Size = new System.Drawing.Size(48, 17);
            this.chkHideBackground.TabIndex = 9;
            this.chkHideBackground.Text = "Hide";
            this.chkHideBackground.UseVisualStyleBackColor = true;
            this.chkHideBackground.CheckedChanged += new System.EventHandler(this.chkHideBackground_CheckedChanged);
            // 
            // txBackgroundImage
            // 
            this.txBackgroundImage.Location = new System.Drawing.Point(549, 5);
            this.txBackgroundImage.Name = "txBackgroundImage";
            this.txBackgroundImage.Size = new System.Drawing.Size(207, 20);
            this.txBackgroundImage.TabIndex = 8;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(444, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(99, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Background image:";
            // 
            // btSetBackground
            // 
            this.btSetBackground.Location = new System.Drawing.Point(762, 4);
            this.btSetBackground.Name = "btSetBackground";
            this.btSetBackground.Size = new System.Drawing.Size(31, 23);
            this.btSetBackground.TabIndex = 6;
            this.btSetBackground.Text = "...";
            this.btSetBackground.UseVisualStyleBackColor = true;
            this.btSetBackground.Click += new System.EventHandler(this.btSetBackground_Click);
            // 
            // chkLandscape
            // 
            this.chkLandscape.AutoSize = true;
            this.chkLandscape.Location = new System.Drawing.Point(332, 7);
            this.chkLandscape.Name = "chkLandscape";
            this.chkLandscape.Size = new System.Drawing.Size(79, 17);
            this.chkLandscape.TabIndex = 5;
            this.chkLandscape.Text = "Landscape";
            this.chkLandscape.UseVisualStyleBackColor = true;
            this.chkLandscape.CheckedChanged += new System.EventHandler(this.cbPaperSize_SelectionChangeCommitted);
            // 
            // cbPaperSize
            // 
            this.cbPaperSize.FormattingEnabled = true;
            this.cbPaperSize.Location = new System.Drawing.Point(82, 5);
            this.cbPaperSize.Name = "cbPaperSize";
            this.cbPaperSize.Size = new System.Drawing.Size(244, 21);
            this.cbPaperSize.TabIndex = 4;
            this.cbPaperSize.SelectionChangeCommitted += new System.EventHandler(this.cbPaperSize_SelectionChangeCommitted);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Paper size:";
            // 
            // btDelete
            // 
            this.btDelete.Location = new System.Drawing.Point(1021, 4);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new System.Drawing.Size(75, 23);
            this.btDelete.TabIndex = 2;
            this.btDelete.Text = "Delete";
            this.btDelete.UseVisualStyleBackColor = true;
            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
            // 
            // btShowInfo
            // 
            this.btShowInfo.Location = new System.Drawing.Point(1102, 4);
            this.btShowInfo.Name = "btShowInfo";
            this.btShowInfo.Size = new System.Drawing.Size(75, 23);
            this.btShowInfo.TabIndex = 1;
            this.btShowInfo.Text = "Show info";
            this.btShowInfo.UseVisualStyleBackColor = true;
            this.btShowInfo.Click += new System.EventHandler(this.btShowInfo_Click);
            // 
            // btAdd
            // 
            this.btAdd.Location = new System.Drawing.Point(940, 4);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new System.Drawing.Size(75, 23);
            this.btAdd.TabIndex = 0;
            this.btAdd.Text = "Add";
            this.btAdd.UseVisualStyleBackColor = true;
            this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
            // 
            // pnDraw
            // 
            this.pnDraw.AutoScroll = true;
            this.pnDraw.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnDraw.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnDraw.Location = new System.Drawing.Point(398, 75);
            this.pnDraw.Margin = new System.Windows.Forms.Padding(10);
            this.pnDraw.Name = "pnDraw";
            this.pnDraw.Size = new System.Drawing.Size(675, 416);
            this.pnDraw.TabIndex = 1;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Left;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 36);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(272, 498);
            this.propertyGrid1.TabIndex = 2;
            // 
            // frmReprintFormDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ClientSize = new System.Drawing.Size(1351, 534);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.pnDraw);
            this.Controls.Add(this.pnButtons);
            this.Name = "frmReprintFormDesigner";
            this.Text = "Form1";
            this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
            this.pnButtons.ResumeLayout(false);
            this.pnButtons.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
