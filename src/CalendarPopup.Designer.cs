namespace CalriTia
{
    partial class CalendarPopup
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txDate = new System.Windows.Forms.TextBox();
            this.btPopup = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txDate
            // 
            this.txDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txDate.Location = new System.Drawing.Point(0, 1);
            this.txDate.Name = "txDate";
            this.txDate.Size = new System.Drawing.Size(137, 20);
            this.txDate.TabIndex = 34;
            this.txDate.Tag = "";
            this.txDate.TextChanged += new System.EventHandler(this.txDate_TextChanged);
            this.txDate.Leave += new System.EventHandler(this.txDate_Leave);
            // 
            // btPopup
            // 
            this.btPopup.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btPopup.Location = new System.Drawing.Point(138, 1);
            this.btPopup.Margin = new System.Windows.Forms.Padding(1);
            this.btPopup.Name = "btPopup";
            this.btPopup.Size = new System.Drawing.Size(22, 20);
            this.btPopup.TabIndex = 35;
            this.btPopup.UseVisualStyleBackColor = true;
            this.btPopup.Click += new System.EventHandler(this.btPopup_Click);
            // 
            // CalendarPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btPopup);
            this.Controls.Add(this.txDate);
            this.Name = "CalendarPopup";
            this.Size = new System.Drawing.Size(161, 21);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txDate;
        private System.Windows.Forms.Button btPopup;
    }
}
