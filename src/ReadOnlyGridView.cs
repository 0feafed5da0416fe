/*
 * A read-only list control built on an Infragistics grid bound through a BindingSource, with an
 * optional toolbar of Add, Delete and Edit buttons. Assigning DataSource selects the first row
 * that passes the filter. Grid selection changes raise CurrentItemChanged and enable or disable
 * Delete and Edit. Enter or a double-click raises ItemSelected. The toolbar buttons call protected
 * virtual methods that do nothing here, so derived classes supply the add, delete, edit and
 * show-all behaviour.
 */
namespace CalriTia
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Infragistics.Win.UltraWinGrid;

    public class ReadOnlyGridView : UserControl
    {
        #region Private Members

        private IContainer components;
        protected UltraGrid _ultraGrid;
        protected BindingSource _bindingSource;
        protected ToolStripButton _toolAddNewItem;
        protected ToolStripButton _toolDeleteItem;
        protected ToolStripButton _toolEdit;
        protected BindingNavigator _bindingNavigator;
        protected ToolStripCheckBox _toolShowAll = new ToolStripCheckBox();
        /// <summary>
        /// Static, so one setting governs the filter row of every instance; FilterVisible reads it
        /// only when set to true.
        /// </summary>
        public static bool ShowFilterRow { get; set; }

        #endregion

        #region Constructor

        public ReadOnlyGridView()
        {
            InitializeComponent();

            // During construction DesignMode is usually still false because the control has no
            // site yet, so the executable-path check is what keeps the designer host from running
            // the wiring below.
            if (DesignMode) return;
            if (Application.ExecutablePath.EndsWith("devenv.exe")) return;

            _ultraGrid.CellDataError += new CellDataErrorEventHandler(_ultraGrid_CellDataError);
            SearchMode = FilterOperatorDefaultValue.Contains;
            _toolShowAll.Text = "Show All";
            _toolShowAll.Click += new EventHandler(ShowAll_Click);
        }

        private void _ultraGrid_CellDataError(object sender, CellDataErrorEventArgs e)
        {
            UltraGridUtil.GridCellDataError(_ultraGrid, e);
        }

        private void ShowAll_Click(object sender, EventArgs e)
        {
            ShowAll();
        }

        #endregion

        #region Public Properties

        public virtual object DataSource
        {
            get => _bindingSource.DataSource;
            set
            {
                // Null or the same source is ignored, so rebinding the same list does not reset
                // the selection to the first row.
                if (value != null && value != _bindingSource.DataSource)
                {
                    _bindingSource.DataSource = value;
                    OnDataSourceChanged();
                }
            }
        }

        protected virtual void OnDataSourceChanged()
        {
            SelectFirstVisibleRow();
        }

        public virtual object CurrentItem
        {
            get
            {
                // Returns null when no row is active or the active row is not a data row, such as
                // a group-by header in the OutlookGroupBy view.
                object sel = null;
                UltraGridRow row = _ultraGrid.ActiveRow;
                if (row != null && row.IsDataRow)
                {
                    sel = row.ListObject;
                }
                return sel;
            }
        }

        public FilterOperatorDefaultValue SearchMode { get; set; }

        public bool FilterVisible
        {
            get =>
                _ultraGrid.DisplayLayout.Override.AllowRowFiltering == Infragistics.Win.DefaultableBoolean.True;
            // Setting true turns filtering on only if ShowFilterRow is set; otherwise it switches
            // filtering off just as setting false does. The designer starts AllowRowFiltering at
            // True, so the getter reads true until this is assigned.
            set
            {
                if (value)
                {
                    if (ShowFilterRow)
                    {
                        UltraGridUtil.ShowFilterRow(_ultraGrid, SearchMode);
                    }
                    else
                    {
                        _ultraGrid.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
                    }
                }
                else
                {
                    _ultraGrid.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
                }
            }
        }

        private void _ultraGrid_AfterRowFilterChanged(object sender, AfterRowFilterChangedEventArgs e)
        {
            UltraGridUtil.AfterRowFilterChanged(_ultraGrid, e);
        }

        #endregion

        #region Custom Events

        public event EventHandler CurrentItemChanged;
        protected virtual void OnCurrentItemChanged(EventArgs e)
        {
            // Listeners are not told when the control is being disposed or the grid has no rows,
            // so handlers can read CurrentItem without meeting a torn-down grid.
            if (Disposing || _ultraGrid == null || _ultraGrid.Disposing || _ultraGrid.Rows == null || _ultraGrid.Rows.Count <= 0) return;

            if (CurrentItemChanged != null) CurrentItemChanged(this, e);
        }

        public event EventHandler ItemSelected;
        protected virtual void OnItemSelected(EventArgs e)
        {
            if (ItemSelected != null) ItemSelected(this, e);
        }

        #endregion

        #region Grid Event Handlers

        private void _ultraGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            OnCurrentItemChanged(EventArgs.Empty);
            // Buttons follow the active row: selecting a group-by row makes CurrentItem null and
            // disables Delete and Edit.
            if (CurrentItem != null)
            {
                _toolDeleteItem.Enabled = true;
                _toolEdit.Enabled = true;
            }
            else
            {
                _toolDeleteItem.Enabled = false;
                _toolEdit.Enabled = false;
            }
        }

        protected virtual void _ultraGrid_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter counts only when a data row is active, and is marked handled so the grid does
            // not process it as well; a double-click raises ItemSelected without that check.
            if (e.KeyChar == '\r' && CurrentItem != null)
            {
                e.Handled = true;
                OnItemSelected(EventArgs.Empty);
            }
        }

        private void _ultraGrid_DoubleClickCell(object sender, DoubleClickCellEventArgs e)
        {
            OnItemSelected(EventArgs.Empty);
        }

        #endregion

        #region ToolStrip Event Handlers

        private void _toolAddNewItem_Click(object sender, EventArgs e)
        {
            AddNewItem();
        }

        private void _toolDeleteItem_Click(object sender, EventArgs e)
        {
            DeleteItem();
        }
        
        private void _toolEdit_Click(object sender, EventArgs e)
        {
            EditItem();
        }

        #endregion

        #region Custom Methods

        protected virtual void AddNewItem()
        {

        }

        protected virtual void DeleteItem()
        {

        }

        protected virtual void EditItem()
        {

        }

        protected virtual void ShowAll()
        {

        }

        public void SetToolbarVisible(bool visible)
        {
            _bindingNavigator.Visible = visible;
        }

        /// <summary>
        /// Returns the first row that passes the filter and is not a group-by row, or null when the
        /// grid is empty or every row is filtered out.
        /// </summary>
        public UltraGridRow GetFirstVisibleRow()
        {
            if (_ultraGrid.Rows.Count > 0)
            {
                UltraGridRow[] filteredRows = _ultraGrid.Rows.GetFilteredInNonGroupByRows();
                if (filteredRows.Length > 0)
                {
                    return filteredRows[0];
                }
            }
            return null;
        }

        public void SelectFirstVisibleRow()
        {
            // Any exception thrown while selecting is caught and ignored, so OnDataSourceChanged
            // and other callers never see it.
            try
            {
                UltraGridRow[] filteredRows = _ultraGrid.Rows.GetFilteredInNonGroupByRows();
                if (filteredRows.Count() > 0)
                {
                    UltraGridRow row = filteredRows[0];
                    row.Selected = true;
                    _ultraGrid.ActiveRow = row;
                    // The buttons are enabled here directly, since setting ActiveRow in code may
                    // not raise AfterSelectChange.
                    _toolDeleteItem.Enabled = true;
                    _toolEdit.Enabled = true;
                    OnCurrentItemChanged(EventArgs.Empty);
                }
            }
            catch (Exception)
            {
            }
        }

        public void SelectRowByItem(object item)
        {
            // Matches by reference, because == on object operands compares references, and only
            // among rows that pass the filter; an item that is filtered out or absent leaves the
            // selection unchanged.
            UltraGridRow foundRow = _ultraGrid.Rows.GetFilteredInNonGroupByRows().Where(r => r.ListObject == item).FirstOrDefault();
            if (foundRow != null)
            {
                foundRow.Selected = true;
                _ultraGrid.ActiveRow = foundRow;
                OnCurrentItemChanged(EventArgs.Empty);
            }
        }

        public bool IsRowVisible(UltraGridRow row)
        {
            // A row the grid has not drawn has no RowUIElement, so it counts as not visible.
            Infragistics.Win.UIElement element = _ultraGrid.DisplayLayout.UIElement.GetDescendant(typeof(RowUIElement), row);
            if (element != null)
            {
                // Counts a row as visible when any part of its rectangle overlaps the grid's
                // client area, so a row cut off at the bottom edge still counts.
                if (!Rectangle.Intersect(this._ultraGrid.ClientRectangle, element.Rect).IsEmpty)
                {
                    return true;
                }
            }
            return false;
        }

        public System.Collections.Generic.IEnumerable<UltraGridRow> GetVisibleRows()
        {
            // Only the first row scroll region is read; the designer caps MaxRowScrollRegions at
            // 1. The iterator is lazy, so the rows are checked as the caller enumerates.
            foreach (VisibleRow vr in _ultraGrid.DisplayLayout.RowScrollRegions[0].VisibleRows)
            {
                if (IsRowVisible(vr.Row))
                {
                    yield return vr.Row;
                }
            }
        }

        #endregion

        #region CheckBox on Grid Header

        private void _ultraGrid_ClickCell(object sender, ClickCellEventArgs e)
        {
            if (e.Cell.Column.Key == "Selected")
            {
                // With Shift held, every row that passes the filter gets its check box set to
                // whether its Selected cell is in the grid's cell selection. Shift-clicking across
                // the third to fifth rows leaves those three true and all others false.
                if ((ModifierKeys & Keys.Shift) != 0)
                {
                    foreach (UltraGridRow row in _ultraGrid.Rows.GetFilteredInNonGroupByRows())
                    {
                        if (row.Cells["Selected"].Selected)
                        {
                            row.Cells["Selected"].Value = true;
                        }
                        else
                        {
                            row.Cells["Selected"].Value = false;
                        }
                    }
                }
            }
        }

        #endregion

        #region UI Event Handlers

        private void _ultraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // The Selected column is made editable on click even though the grid's AllowUpdate is
            // False, so its check box can be toggled.
            if (_ultraGrid.DisplayLayout.Bands[0].Columns.Exists("Selected"))
            {
                UltraGridColumn columnSelected = _ultraGrid.DisplayLayout.Bands[0].Columns["Selected"];
                columnSelected.CellActivation = Activation.AllowEdit;
                columnSelected.CellClickAction = CellClickAction.Edit;
            }

            // The handler is attached only when filtering is on as the layout is built, and only
            // once however often the layout is initialized.
            if (FilterVisible)
            {
                _ultraGrid.AfterRowFilterChanged -= new AfterRowFilterChangedEventHandler(_ultraGrid_AfterRowFilterChanged);
                _ultraGrid.AfterRowFilterChanged += new AfterRowFilterChangedEventHandler(_ultraGrid_AfterRowFilterChanged);
            }
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Disposes the container owning the BindingSource and BindingNavigator; the grid and
            // the other child controls are disposed by the base class through Controls.
            if (disposing && components != null) components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Forms Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReadOnlyGridView));
            this._ultraGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._bindingNavigator = new System.Windows.Forms.BindingNavigator(this.components);
            this._toolAddNewItem = new System.Windows.Forms.ToolStripButton();
            this._toolDeleteItem = new System.Windows.Forms.ToolStripButton();
            this._toolEdit = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this._ultraGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingNavigator)).BeginInit();
            this._bindingNavigator.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ultraGrid
            // 
            this._ultraGrid.DataSource = this._bindingSource;
            this._ultraGrid.DisplayLayout.GroupByBox.Hidden = true;
            this._ultraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._ultraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._ultraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._ultraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._ultraGrid.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this._ultraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._ultraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this._ultraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this._ultraGrid.DisplayLayout.Override.MaxSelectedRows = 1;
            this._ultraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._ultraGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this._ultraGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._ultraGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this._ultraGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ultraGrid.Location = new System.Drawing.Point(0, 0);
            this._ultraGrid.Name = "_ultraGrid";
            this._ultraGrid.Size = new System.Drawing.Size(548, 223);
            this._ultraGrid.TabIndex = 5;
            this._ultraGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._ultraGrid_InitializeLayout);
            this._ultraGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this._ultraGrid_AfterSelectChange);
            this._ultraGrid.ClickCell += new Infragistics.Win.UltraWinGrid.ClickCellEventHandler(this._ultraGrid_ClickCell);
            this._ultraGrid.DoubleClickCell += new Infragistics.Win.UltraWinGrid.DoubleClickCellEventHandler(this._ultraGrid_DoubleClickCell);
            this._ultraGrid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._ultraGrid_KeyPress);
            // 
            // _bindingNavigator
            // 
            this._bindingNavigator.AddNewItem = null;
            this._bindingNavigator.CountItem = null;
            this._bindingNavigator.DeleteItem = null;
            this._bindingNavigator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolAddNewItem,
            this._toolDeleteItem,
            this._toolEdit});
            this._bindingNavigator.Location = new System.Drawing.Point(0, 0);
            this._bindingNavigator.MoveFirstItem = null;
            this._bindingNavigator.MoveLastItem = null;
            this._bindingNavigator.MoveNextItem = null;
            this._bindingNavigator.MovePreviousItem = null;
            this._bindingNavigator.Name = "_bindingNavigator";
            this._bindingNavigator.PositionItem = null;
            this._bindingNavigator.Size = new System.Drawing.Size(548, 25);
            this._bindingNavigator.TabIndex = 6;
            this._bindingNavigator.Text = "bindingNavigator1";
            this._bindingNavigator.Visible = false;
            // 
            // _toolAddNewItem
            // 
            this._toolAddNewItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolAddNewItem.Image = ((System.Drawing.Image)(resources.GetObject("_toolAddNewItem.Image")));
            this._toolAddNewItem.Name = "_toolAddNewItem";
            this._toolAddNewItem.RightToLeftAutoMirrorImage = true;
            this._toolAddNewItem.Size = new System.Drawing.Size(23, 22);
            this._toolAddNewItem.Text = "Add new";
            this._toolAddNewItem.Click += new System.EventHandler(this._toolAddNewItem_Click);
            // 
            // _toolDeleteItem
            // 
            this._toolDeleteItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolDeleteItem.Image = ((System.Drawing.Image)(resources.GetObject("_toolDeleteItem.Image")));
            this._toolDeleteItem.Name = "_toolDeleteItem";
            this._toolDeleteItem.RightToLeftAutoMirrorImage = true;
            this._toolDeleteItem.Size = new System.Drawing.Size(23, 22);
            this._toolDeleteItem.Text = "Delete";
            this._toolDeleteItem.Click += new System.EventHandler(this._toolDeleteItem_Click);
            // 
            // _toolEdit
            // 
            this._toolEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolEdit.Image = ((System.Drawing.Image)(resources.GetObject("_toolEdit.Image")));
            this._toolEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolEdit.Name = "_toolEdit";
            this._toolEdit.Size = new System.Drawing.Size(23, 22);
            this._toolEdit.Text = "Edit";
            this._toolEdit.Click += new System.EventHandler(this._toolEdit_Click);
            // 
            // ReadOnlyGridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ultraGrid);
            this.Controls.Add(this._bindingNavigator);
            this.Name = "ReadOnlyGridView";
            this.Size = new System.Drawing.Size(548, 223);
            ((System.ComponentModel.ISupportInitialize)(this._ultraGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingNavigator)).EndInit();
            this._bindingNavigator.ResumeLayout(false);
            this._bindingNavigator.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
