using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using System.Drawing;
using Talmevik.Common.Ultility;

namespace CalriTia
{
    partial class ImageGridCtrl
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
            if (disposing)
            {
                if (_waitImage != null)
                {
                    _waitImage.Dispose();
                    _waitImage = null;
                }
                if (_errorImage != null)
                {
                    _errorImage.Dispose();
                    _errorImage = null;
                }
            }
            if (disposing && _timer != null)
            {
                _timer.Enabled = false;
                _timer.Dispose();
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
            this.ultraGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraGrid
            // 
            this.ultraGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGrid.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.None;
            this.ultraGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGrid.Location = new System.Drawing.Point(0, 0);
            this.ultraGrid.Name = "ultraGrid";
            this.ultraGrid.Size = new System.Drawing.Size(499, 310);
            this.ultraGrid.TabIndex = 0;
            this.ultraGrid.AfterCellActivate += new System.EventHandler(this.ultraGrid_AfterCellActivate);
            this.ultraGrid.AfterCellUpdate += new CellEventHandler(this.ultraGrid_AfterCellUpdate);
            this.ultraGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ultraGrid_InitializeLayout);
            this.ultraGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ultraGrid_InitializeRow);
            this.ultraGrid.AfterRowActivate += new System.EventHandler(this.ultraGrid_AfterRowActivate);
            this.ultraGrid.AfterColRegionScroll += new ColScrollRegionEventHandler(this.ultraGrid_AfterColRegionScroll);
            this.ultraGrid.AfterSelectChange += new AfterSelectChangeEventHandler(this.ultraGrid_AfterSelectChange);
            this.ultraGrid.Enter += new System.EventHandler(this.ultraGrid_Enter);
            // 
            // ImageGridCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ultraGrid);
            this.Name = "ImageGridCtrl";
            this.Size = new System.Drawing.Size(499, 310);
            this.Load += new System.EventHandler(this.ImageGridCtrl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public UltraGrid ultraGrid;
    }
}
