namespace CalriTia
{
    partial class GridView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar1");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbNavFirst");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbNavPrevious");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbNavNext");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbNavLast");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbAdd");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbDelete");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbEdit");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbUpdate");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbCancel");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Refresh");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("tbFilter", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool2 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("tbGroupBy", "");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbPrint");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbNavFirst");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbNavPrevious");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbNavNext");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbNavLast");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbAdd");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbDelete");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbEdit");
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbUpdate");
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbCancel");
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("tbPrint");
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool3 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("tbFilter", "");
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool4 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("tbGroupBy", "");
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Refresh");
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            this._ultraGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._GridView_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._GridView_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._GridView_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._GridView_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            ((System.ComponentModel.ISupportInitialize)(this._ultraGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // _ultraGrid
            // 
            this._ultraGrid.DataSource = this._bindingSource;
            this._ultraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._ultraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._ultraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._ultraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this._ultraGrid.DisplayLayout.Override.MaxSelectedRows = 1;
            this._ultraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._ultraGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this._ultraGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._ultraGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this._ultraGrid.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this._ultraGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ultraGrid.Location = new System.Drawing.Point(0, 55);
            this._ultraGrid.Name = "_ultraGrid";
            this._ultraGrid.Size = new System.Drawing.Size(732, 354);
            this._ultraGrid.TabIndex = 4;
            this._ultraGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._ultraGrid_InitializeLayout);
            this._ultraGrid.AfterRowActivate += new System.EventHandler(this._ultraGrid_AfterRowActivate);
            this._ultraGrid.AfterRowInsert += new Infragistics.Win.UltraWinGrid.RowEventHandler(this._ultraGrid_AfterRowInsert);
            this._ultraGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this._ultraGrid_CellChange);
            this._ultraGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this._ultraGrid_AfterSelectChange);
            this._ultraGrid.DoubleClickCell += new Infragistics.Win.UltraWinGrid.DoubleClickCellEventHandler(this._ultraGrid_DoubleClickCell);
            this._ultraGrid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._ultraGrid_KeyPress);
            this._ultraGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this._ultraGrid_MouseDown);
            // 
            // _GridView_Toolbars_Dock_Area_Left
            // 
            this._GridView_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._GridView_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
            this._GridView_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._GridView_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._GridView_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 55);
            this._GridView_Toolbars_Dock_Area_Left.Name = "_GridView_Toolbars_Dock_Area_Left";
            this._GridView_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 354);
            this._GridView_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // ultraToolbarsManager1
            // 
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            this.ultraToolbarsManager1.ImageSizeSmall = new System.Drawing.Size(24, 24);
            this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
            this.ultraToolbarsManager1.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2007;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            buttonTool1.InstanceProps.IsFirstInGroup = true;
            buttonTool5.InstanceProps.IsFirstInGroup = true;
            buttonTool10.InstanceProps.IsFirstInGroup = true;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3,
            buttonTool4,
            buttonTool5,
            buttonTool6,
            buttonTool7,
            buttonTool8,
            buttonTool9,
            buttonTool10,
            stateButtonTool1,
            stateButtonTool2,
            buttonTool11});
            ultraToolbar1.Settings.CaptionPlacement = Infragistics.Win.TextPlacement.BelowImage;
            ultraToolbar1.Text = "UltraToolbar1";
            this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
            appearance1.Image = global::CalriTia.Properties.Resources.navigate_beginning;
            buttonTool12.SharedPropsInternal.AppearancesSmall.Appearance = appearance1;
            buttonTool12.SharedPropsInternal.Caption = "First";
            buttonTool12.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance2.Image = global::CalriTia.Properties.Resources.navigate_left;
            buttonTool13.SharedPropsInternal.AppearancesSmall.Appearance = appearance2;
            buttonTool13.SharedPropsInternal.Caption = "Prev";
            buttonTool13.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool13.SharedPropsInternal.ToolTipTitle = "Previous";
            appearance3.Image = global::CalriTia.Properties.Resources.navigate_right;
            buttonTool14.SharedPropsInternal.AppearancesSmall.Appearance = appearance3;
            buttonTool14.SharedPropsInternal.Caption = "Next";
            buttonTool14.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance4.Image = global::CalriTia.Properties.Resources.navigate_end;
            buttonTool15.SharedPropsInternal.AppearancesSmall.Appearance = appearance4;
            buttonTool15.SharedPropsInternal.Caption = "Last";
            buttonTool15.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance5.Image = global::CalriTia.Properties.Resources.navigate_plus;
            buttonTool16.SharedPropsInternal.AppearancesSmall.Appearance = appearance5;
            buttonTool16.SharedPropsInternal.Caption = "Add";
            buttonTool16.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool16.SharedPropsInternal.ToolTipText = "Add record";
            appearance6.Image = global::CalriTia.Properties.Resources.edit_remove;
            buttonTool17.SharedPropsInternal.AppearancesSmall.Appearance = appearance6;
            buttonTool17.SharedPropsInternal.Caption = "Delete";
            buttonTool17.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool17.SharedPropsInternal.ToolTipText = "Delete record";
            buttonTool17.SharedPropsInternal.Visible = false;
            appearance7.Image = global::CalriTia.Properties.Resources.navigate_open_copy;
            buttonTool18.SharedPropsInternal.AppearancesSmall.Appearance = appearance7;
            buttonTool18.SharedPropsInternal.Caption = "Edit";
            buttonTool18.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool18.SharedPropsInternal.ToolTipText = "Edit record";
            buttonTool18.SharedPropsInternal.Visible = false;
            appearance8.Image = global::CalriTia.Properties.Resources.navigate_check;
            buttonTool19.SharedPropsInternal.AppearancesSmall.Appearance = appearance8;
            buttonTool19.SharedPropsInternal.Caption = "Update";
            buttonTool19.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool19.SharedPropsInternal.ToolTipText = "Update edit";
            appearance9.Image = global::CalriTia.Properties.Resources.delete_32;
            buttonTool20.SharedPropsInternal.AppearancesSmall.Appearance = appearance9;
            buttonTool20.SharedPropsInternal.Caption = "Cancel";
            buttonTool20.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool20.SharedPropsInternal.ToolTipText = "Cancel edit";
            appearance10.Image = global::CalriTia.Properties.Resources.print;
            buttonTool21.SharedPropsInternal.AppearancesSmall.Appearance = appearance10;
            buttonTool21.SharedPropsInternal.Caption = "Print";
            buttonTool21.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool21.SharedPropsInternal.ToolTipText = "Print";
            appearance11.Image = global::CalriTia.Properties.Resources.filter_32;
            stateButtonTool3.SharedPropsInternal.AppearancesSmall.Appearance = appearance11;
            stateButtonTool3.SharedPropsInternal.Caption = "Filter";
            stateButtonTool3.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance12.Image = global::CalriTia.Properties.Resources.groups_32;
            stateButtonTool4.SharedPropsInternal.AppearancesSmall.Appearance = appearance12;
            stateButtonTool4.SharedPropsInternal.Caption = "Group";
            stateButtonTool4.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance13.Image = global::CalriTia.Properties.Resources.refresh;
            buttonTool22.SharedPropsInternal.AppearancesSmall.Appearance = appearance13;
            buttonTool22.SharedPropsInternal.Caption = "Refresh";
            buttonTool22.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool12,
            buttonTool13,
            buttonTool14,
            buttonTool15,
            buttonTool16,
            buttonTool17,
            buttonTool18,
            buttonTool19,
            buttonTool20,
            buttonTool21,
            stateButtonTool3,
            stateButtonTool4,
            buttonTool22});
            this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
            // 
            // _GridView_Toolbars_Dock_Area_Right
            // 
            this._GridView_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._GridView_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
            this._GridView_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._GridView_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._GridView_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(732, 55);
            this._GridView_Toolbars_Dock_Area_Right.Name = "_GridView_Toolbars_Dock_Area_Right";
            this._GridView_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 354);
            this._GridView_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _GridView_Toolbars_Dock_Area_Top
            // 
            this._GridView_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._GridView_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
            this._GridView_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._GridView_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._GridView_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._GridView_Toolbars_Dock_Area_Top.Name = "_GridView_Toolbars_Dock_Area_Top";
            this._GridView_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(732, 55);
            this._GridView_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _GridView_Toolbars_Dock_Area_Bottom
            // 
            this._GridView_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._GridView_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
            this._GridView_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._GridView_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._GridView_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 409);
            this._GridView_Toolbars_Dock_Area_Bottom.Name = "_GridView_Toolbars_Dock_Area_Bottom";
            this._GridView_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(732, 0);
            this._GridView_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // GridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ultraGrid);
            this.Controls.Add(this._GridView_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._GridView_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._GridView_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._GridView_Toolbars_Dock_Area_Bottom);
            this.Name = "GridView";
            this.Size = new System.Drawing.Size(732, 409);
            this.Load += new System.EventHandler(this.GridView_Load);
            ((System.ComponentModel.ISupportInitialize)(this._ultraGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        protected Infragistics.Win.UltraWinGrid.UltraGrid _ultraGrid;
        protected System.Windows.Forms.BindingSource _bindingSource;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _GridView_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _GridView_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _GridView_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _GridView_Toolbars_Dock_Area_Bottom;
        protected Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
    }
}
