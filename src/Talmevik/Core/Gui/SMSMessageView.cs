/*
 * Shows ISMSMessage records in a read-only grid. The constructor builds a filterable, single-row,
 * non-editable layout sorted descending by the hidden CreatedDate column, and the Load handler
 * then hides the toolbar.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using System.ComponentModel;
using Talmevik.Common;

namespace Talmevik.Core.Gui
{
  public class SMSMessageView : CalriTia.ReadOnlyGridView
  {
    private System.ComponentModel.IContainer components;

    public SMSMessageView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Hooked to Load inside InitializeComponent, so it runs once the control is shown.
    /// </summary>
    private void SMSMessageView_Load(object sender, EventArgs e)
    {
      SetToolbarVisible(false);
    }

    /// <summary>
    /// Disposes the designer container only when disposing is true, not on finalization.
    /// </summary>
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
      UltraGridBand ultraGridBand1 = new UltraGridBand("ISMSMessage", -1);
      UltraGridColumn ultraGridColumn5 = new UltraGridColumn("Phone");
      UltraGridColumn ultraGridColumn6 = new UltraGridColumn("Message");
      UltraGridColumn ultraGridColumn7 = new UltraGridColumn("CreatedDate", -1, null, 0, SortIndicator.Descending, false);
      UltraGridColumn ultraGridColumn1 = new UltraGridColumn("Timestamp");
      UltraGridColumn ultraGridColumn10 = new UltraGridColumn("Direction");
      Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();

      ((System.ComponentModel.ISupportInitialize)(this._ultraGrid)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(_bindingSource)).BeginInit();
      this.SuspendLayout();
      // 
      // _ultraGrid
      // 
      _ultraGrid.DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
      ultraGridColumn5.Header.VisiblePosition = 2;
      ultraGridColumn5.Width = 86;
      ultraGridColumn6.Header.VisiblePosition = 3;
      ultraGridColumn7.Format = "dd/MM/yyyy  HH:mm:ss";
      ultraGridColumn7.Header.VisiblePosition = 0;
      ultraGridColumn7.Hidden = true;
      ultraGridColumn7.Width = 136;
      ultraGridColumn1.Format = "dd/MM/yyyy  HH:mm:ss";
      ultraGridColumn1.Header.Caption = "Date";
      ultraGridColumn1.Header.VisiblePosition = 1;
      ultraGridColumn10.Header.VisiblePosition = 4;
      ultraGridColumn10.Hidden = true;
      ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7,
            ultraGridColumn1,
            ultraGridColumn10});
      this._ultraGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
      this._ultraGrid.DisplayLayout.GroupByBox.Hidden = true;
      this._ultraGrid.DisplayLayout.MaxColScrollRegions = 1;
      this._ultraGrid.DisplayLayout.MaxRowScrollRegions = 1;
      _ultraGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
      _ultraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
      _ultraGrid.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
      _ultraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
      this._ultraGrid.DisplayLayout.Override.CellClickAction = CellClickAction.EditAndSelectText;
      this._ultraGrid.DisplayLayout.Override.FilterClearButtonLocation = FilterClearButtonLocation.Row;
      this._ultraGrid.DisplayLayout.Override.FilterEvaluationTrigger = FilterEvaluationTrigger.OnCellValueChange;
      this._ultraGrid.DisplayLayout.Override.FilterOperatorDefaultValue = FilterOperatorDefaultValue.Contains;
      this._ultraGrid.DisplayLayout.Override.FilterOperatorLocation = FilterOperatorLocation.Hidden;
      appearance5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      this._ultraGrid.DisplayLayout.Override.FilterRowAppearance = appearance5;
      this._ultraGrid.DisplayLayout.Override.FilterRowPrompt = "Click here to filter data...";
      appearance6.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
      this._ultraGrid.DisplayLayout.Override.FilterRowPromptAppearance = appearance6;
      this._ultraGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
      this._ultraGrid.DisplayLayout.Override.MaxSelectedRows = 1;
      this._ultraGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
      this._ultraGrid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToLastItem;
      this._ultraGrid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
      this._ultraGrid.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
      _ultraGrid.Location = new System.Drawing.Point(0, 25);
      _ultraGrid.Size = new System.Drawing.Size(548, 198);
      // 
      // _bindingSource
      // 
      _bindingSource.DataSource = typeof(ISMSMessage);
      // 
      // SMSMessageView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      DataSource = typeof(ISMSMessage);
      this.Name = "SMSMessageView";
      this.Load += new System.EventHandler(SMSMessageView_Load);

      ((System.ComponentModel.ISupportInitialize)(this._ultraGrid)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(_bindingSource)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
