/*
 * A reusable WinForms user control that shows an Infragistics grid bound through a BindingSource,
 * under a toolbar of navigation, edit, filter, group-by, print and refresh buttons. Data enters
 * through DataSource, and a new source makes the first visible row active. Toolbar clicks go
 * through ultraToolbarsManager1_ToolClick to virtual command methods, which move the active row or
 * change _editStatus and then call UpdateNavigateBar or UpdateEditBar to enable or disable
 * buttons. Edit state is held both in _editStatus and in whether the Update button is enabled,
 * which IsEditing and FormClosing read. Saving, cancelling and refreshing are left to derived
 * classes through empty virtual hooks and the protected permission flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win;

namespace CalriTia
{
    [ComVisible(true)]
    public partial class GridView : UserControl
    {
        /// <summary>
        /// Static, so it is shared by every GridView; _ultraGrid_InitializeLayout reads it each
        /// time the grid lays out, choosing between UltraGridUtil's filter row setup and the local
        /// filter settings.
        /// </summary>
        public static bool ShowFilterRow { get; set; }

        // 0 - None
        // 1 - Editing
        // 2 - Adding
        protected enum GridEditStatus
        {
            None = 0,
            Editing,
            Adding
        }

        /// <summary>
        /// Drives UpdateEditBar: None turns off deleting and the Update and Cancel buttons, while
        /// Editing and Adding turn them on.
        /// </summary>
        protected GridEditStatus _editStatus;
        /// <summary>
        /// These three flags start false and are protected, so nothing can be added, edited or
        /// deleted unless a derived view sets them; the command methods check them before acting.
        /// </summary>
        protected bool _canDelete;
        protected bool _canEdit;
        protected bool _canAddNew;

        /// <summary>
        /// Visible index of the row treated as the first data row by UpdateNavigateBar;
        /// ToggleRowFilter sets it to 1 while row filtering is on and 0 while it is off.
        /// </summary>
        int _filterIndex = 1;
        public GridView()
        {
            InitializeComponent();

            // DesignMode is still false inside a constructor because the control has no site yet,
            // so the host executable name is checked too; in either case the toolbar and grid
            // setup below is skipped.
            if (DesignMode) return;
            if (System.Windows.Forms.Application.ExecutablePath.EndsWith("devenv.exe")) return;

            (this.ultraToolbarsManager1.Toolbars[0].Tools["tbFilter"] as StateButtonTool).Checked = true;
            (this.ultraToolbarsManager1.Toolbars[0].Tools["tbGroupBy"] as StateButtonTool).Checked = true;
            ToggleGroupBox();
            ToggleRowFilter();

            _ultraGrid.CellDataError += new CellDataErrorEventHandler(_ultraGrid_CellDataError);

            // The last column stretches to fill any spare grid width.
            this._ultraGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            // _editStatus is still None here, so this disables Delete, Edit, Update and Cancel and
            // enables Add.
            UpdateEditBar();
        }

        void _ultraGrid_AfterRowFilterChanged(object sender, AfterRowFilterChangedEventArgs e)
        {
            UltraGridUtil.AfterRowFilterChanged(_ultraGrid, e);
        }

        void _ultraGrid_CellDataError(object sender, CellDataErrorEventArgs e)
        {
            UltraGridUtil.GridCellDataError(_ultraGrid, e);
        }

        public bool ToolbarVisible
        {
            get
            {
                return this.ultraToolbarsManager1.Visible;
            }
            set
            {
                this.ultraToolbarsManager1.Visible = value;
            }
        }

        public object DataSource
        {
            set 
            {
                // The comparison is by reference, so assigning the same object again does not
                // rebind or reselect the first row.
                if(value != _bindingSource.DataSource)
                {
                    _bindingSource.DataSource = value;
                    OnDataSourceChanged();
                }
            }
            get
            {
                return _bindingSource.DataSource;
            }
        }

        /// <summary>
        /// Gets called after the DataSource property gets changed.
        /// </summary>
        protected virtual void OnDataSourceChanged()
        {
            // Runs after the BindingSource has the new source; derived classes that override this
            // should call the base to keep the first-row selection.
            SelectFirstVisibleRow();
        }

        private void FormatGrid()
        {
            // Only band 0 is changed, so columns of child bands keep their Nullable setting.
            foreach (UltraGridColumn column in this._ultraGrid.DisplayLayout.Bands[0].Columns)
            {
                if (column.DataType == typeof(String) && !column.Hidden)
                {
                    // Nullable.Nothing decides what value the grid writes back when a visible text
                    // cell is emptied; hidden and non-string columns keep their default.
                    column.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
                }
            }
        }

        public virtual int ItemCount
        {
            get
            {
                // Counts only the top-level rows of the grid.
                return this._ultraGrid.Rows.Count;
            }
        }

        public virtual object CurrentItem
        {
            get 
            {
                // Returns the bound list object of the active row, or null when no row is active.
                object item = null;
                if(this._ultraGrid.ActiveRow != null)
                {
                    item = this._ultraGrid.ActiveRow.ListObject;
                }
                
                return item;
            }
        }

        public virtual string StatusBarInfo
        {
            get
            {
                return this._ultraGrid.Rows.Count.ToString() + " Items";
            }
        }

        public event EventHandler CurrentItemChanged;

        /// <summary>
        /// Called when CurrentItemChanged. Raises the CurrentItemChanged event.
        /// </summary>
        protected virtual void OnCurrentItemChanged(EventArgs e)
        {
            // Raised from _ultraGrid_AfterSelectChange whenever the grid selection changes.
            if (this.CurrentItemChanged != null)
            {
                this.CurrentItemChanged(this, e); // call back
            }
        }

        public event EventHandler ItemSelected;

        /// <summary>
        /// Called when CurrentItemSelected. Raises the ItemSelected event.
        /// </summary>
        protected virtual void OnItemSelected(EventArgs e)
        {
            // Raised on a cell double-click, or when Enter is pressed while a row is active.
            if (this.ItemSelected != null)
            {
                this.ItemSelected(this, e); // call back
            }
        }
        
        private void _ultraGrid_AfterRowActivate(object sender, EventArgs e)
        {
            // Row activation can come from clicks, keys or code, so the navigation buttons are
            // recomputed here rather than only in the Navigate methods.
            UpdateNavigateBar();
		}

        public virtual bool CanDelete
        {
            get
            {
                return _canDelete;
            }
        }

        public virtual bool CanEdit
        {
            get
            {
                return _canEdit;
            }
        }

        public virtual bool CanAddNew
        {
            get
            {
                return _canAddNew;
            }
        }

        #region Grid event handle
        protected void _ultraGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            OnCurrentItemChanged(EventArgs.Empty);
        }
        
        private void _ultraGrid_DoubleClickCell(object sender, DoubleClickCellEventArgs e)
        {
            OnItemSelected(EventArgs.Empty);
        }

        private void _ultraGrid_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter only counts as a pick when a row is active; otherwise the key is ignored.
            if (e.KeyChar == '\r' && this.CurrentItem != null)
            {
                OnItemSelected(EventArgs.Empty);
            }
        }

        private void _ultraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Runs each time the grid builds its layout, including after the data source changes,
            // so the edit bar and string column settings are applied again for each new source.
            if (this._canEdit)
            {
                _editStatus = GridEditStatus.None;
                UpdateEditBar();

                _ultraGrid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
                FormatGrid();
            }
            
            if(ShowFilterRow)
            {
                UltraGridUtil.ShowFilterRow(_ultraGrid, FilterOperatorDefaultValue.Contains);
                // Removing the handler before adding it keeps exactly one subscription even though
                // this method runs again on every layout.
                _ultraGrid.AfterRowFilterChanged -= new AfterRowFilterChangedEventHandler(_ultraGrid_AfterRowFilterChanged);
                _ultraGrid.AfterRowFilterChanged += new AfterRowFilterChangedEventHandler(_ultraGrid_AfterRowFilterChanged);
            }
            else
            {
                // Without ShowFilterRow the filter row is set up here: filters use Contains, apply
                // as each cell value changes, hide the operator picker and show a clear button on
                // the row and on each cell.
                UltraGridLayout layout = _ultraGrid.DisplayLayout;
                
                layout.Override.FilterUIType = FilterUIType.Default;
                layout.Override.FilterEvaluationTrigger = FilterEvaluationTrigger.OnCellValueChange;
                layout.Override.FilterOperatorLocation = FilterOperatorLocation.Hidden;
                layout.Override.FilterOperatorDefaultValue = FilterOperatorDefaultValue.Contains;
                layout.Override.FilterClearButtonLocation = FilterClearButtonLocation.RowAndCell;

                layout.Override.FilterRowAppearance.BackColor = Color.FromArgb(0xC0, 0xC0, 0xFF);
                layout.Override.FilterRowPrompt = "Click here to filter data...";
                layout.Override.FilterRowPromptAppearance.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            }
        }

        private void _ultraGrid_AfterRowInsert(object sender, RowEventArgs e)
        {
            // A newly inserted row or any cell edit counts as a pending change, which makes
            // IsEditing return true.
            ActiveUpdateAndCancelButton();
        }

        private void _ultraGrid_CellChange(object sender, CellEventArgs e)
        {
            ActiveUpdateAndCancelButton();
        }
        #endregion

        #region Toolbars update
        private void ActiveUpdateAndCancelButton()
        {
            ToolsCollection tools = this.ultraToolbarsManager1.Toolbars[0].Tools;
            // Only enables the two buttons and leaves _editStatus as it was; UpdateEditBar is what
            // later disables them again.
            tools["tbUpdate"].SharedProps.Enabled = true;
            tools["tbCancel"].SharedProps.Enabled = true;
        }

        protected virtual void UpdateEditBar()
        {
            ToolsCollection tools = this.ultraToolbarsManager1.Toolbars[0].Tools;
            switch(_editStatus)
            {
                case GridEditStatus.None:
                    // In None, AllowUpdate is left as it was; only deleting is switched off.
                    _ultraGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
     
                    tools["tbDelete"].SharedProps.Enabled = false;
                    tools["tbEdit"].SharedProps.Enabled = false;
                    tools["tbAdd"].SharedProps.Enabled = true;
                    tools["tbUpdate"].SharedProps.Enabled = false;
                    tools["tbCancel"].SharedProps.Enabled = false;

                    break;

                case GridEditStatus.Editing:
                case GridEditStatus.Adding:
                    _ultraGrid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
                    _ultraGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.True;

                    tools["tbEdit"].SharedProps.Enabled = false;
                    tools["tbAdd"].SharedProps.Enabled = true;
                    tools["tbDelete"].SharedProps.Enabled = true;
                    tools["tbUpdate"].SharedProps.Enabled = true;
                    tools["tbCancel"].SharedProps.Enabled = true;

                    break;
            }

            // Any uncommitted edit in the active cell is thrown away and the cell leaves its
            // selected state, so a status change never keeps a half-typed value; SaveChange calls
            // UpdateData before reaching here so its edits are kept.
            if(_ultraGrid.ActiveCell != null)
            {
                _ultraGrid.ActiveCell.CancelUpdate();
                _ultraGrid.PerformAction(UltraGridAction.ToggleCellSel, false, false);
            }
        }

        protected virtual void UpdateNavigateBar()
        {
            ToolsCollection tools = this.ultraToolbarsManager1.Toolbars[0].Tools;
            // With no rows or no active row, all four navigation buttons are disabled.
            if (_ultraGrid.Rows.Count <= 0 || _ultraGrid.ActiveRow == null)
            {
                tools["tbNavPrevious"].SharedProps.Enabled = false;
                tools["tbNavFirst"].SharedProps.Enabled = false;
                tools["tbNavNext"].SharedProps.Enabled = false;
                tools["tbNavLast"].SharedProps.Enabled = false;
            }
            else
            {
                int index = _ultraGrid.ActiveRow.VisibleIndex;

                // This case is checked first, so when one row is both first and last, Next and
                // Last stay enabled. Example with filtering on: active visible index 1 disables
                // First and Previous; with VisibleRowCount 6, index 5 disables Next and Last.
                if (index == _filterIndex)
                {
                    tools["tbNavPrevious"].SharedProps.Enabled = false;
                    tools["tbNavFirst"].SharedProps.Enabled = false;
                    tools["tbNavNext"].SharedProps.Enabled = true;
                    tools["tbNavLast"].SharedProps.Enabled = true;
                }
                else if (index == _ultraGrid.Rows.VisibleRowCount - 1)
                {
                    tools["tbNavNext"].SharedProps.Enabled = false;
                    tools["tbNavLast"].SharedProps.Enabled = false;
                    tools["tbNavPrevious"].SharedProps.Enabled = true;
                    tools["tbNavFirst"].SharedProps.Enabled = true;
                }
                else
                {
                    tools["tbNavPrevious"].SharedProps.Enabled = true;
                    tools["tbNavNext"].SharedProps.Enabled = true;
                    tools["tbNavFirst"].SharedProps.Enabled = true;
                    tools["tbNavLast"].SharedProps.Enabled = true;
                }
            }
        }
        #endregion

        #region Toolbar Commands
        protected virtual void NavigateFirst()
        {
            _ultraGrid.PerformAction(UltraGridAction.FirstRowInGrid);
            UpdateNavigateBar();
        }

        protected virtual void NavigateLast()
        {
            _ultraGrid.PerformAction(UltraGridAction.LastRowInGrid);
            UpdateNavigateBar();
        }

        protected virtual void NavigatePrevious()
        {
            // AboveCell and BelowCell move one row up or down from the active position.
            _ultraGrid.PerformAction(UltraGridAction.AboveCell);
            UpdateNavigateBar();
        }

        protected virtual void NavigateNext()
        {
            _ultraGrid.PerformAction(UltraGridAction.BelowCell);
            UpdateNavigateBar();
        }

        protected virtual void AddNewItem()
        {
            if (this._canAddNew)
            {
                // Grouping is removed before the add row is created, so the band is flat when the
                // new row appears.
                this._ultraGrid.DisplayLayout.Bands[0].ClearGroupByColumns();
                this._ultraGrid.DisplayLayout.Bands[0].AddNew();
                _editStatus = GridEditStatus.Adding;
                UpdateEditBar();
            }
        }

        protected virtual void DeleteItem()
        {
            if(_canDelete && _ultraGrid.ActiveRow != null)
            {
                // Remembered so a nearby row can be activated after the delete.
                int index = _ultraGrid.ActiveRow.Index;

                if(index >= 0)
                {
                    if( MessageBox.Show("Are you sure you want to delete the data?",
                        "Question", 
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question, 
                        MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        // The argument false suppresses the grid's own delete prompt, since the
                        // MessageBox above has already asked.
                        _ultraGrid.ActiveRow.Delete(false);
                        // Deleting counts as an edit, so UpdateEditBar below leaves Update and
                        // Cancel enabled until the change is saved or cancelled.
                        _editStatus = GridEditStatus.Editing;

                        int count = _ultraGrid.Rows.Count;
                        if (count > 0)
                        {
                            // Keeps the index in range. Example: with 5 rows, deleting index 4
                            // leaves 4 rows, so index becomes 3; deleting index 2 keeps 2, which
                            // is now the row that followed it.
                            if (index > count - 1)
                            {
                                index--;
                            }
                            _ultraGrid.ActiveRow = _ultraGrid.Rows[index];
                            _ultraGrid.ActiveRow.Selected = true;
                        }
                        
                        UpdateEditBar();
                    }
                }
            }
        }

        protected virtual void EditItem()
        {
            if (this._canEdit)
            {
                _editStatus = GridEditStatus.Editing;
                UpdateEditBar();
            }
        }

        protected virtual void SaveChange()
        {
            try
            {
                // Commits pending cell edits to the bound data before SaveData runs; status resets
                // to None only if neither call throws.
                this._ultraGrid.UpdateData();
                this.SaveData();
                _editStatus = GridEditStatus.None;
                UpdateEditBar();
            }
            catch (Exception ex)
            {
                // On failure _editStatus is left unchanged and Update stays enabled, so IsEditing
                // still returns true and FormClosing keeps the form open.
                MessageBox.Show(ex.Message, "Save change error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        protected virtual void CancelChange()
        {
            // Pending cell edits are committed to the bound data before CancelData runs, then the
            // status returns to None.
            this._ultraGrid.UpdateData();
            this.CancelData();
            _editStatus = GridEditStatus.None;
            UpdateEditBar();
        }

        public virtual bool FormClosing()
        {
            try
            {
                // Returns true when the form may close and false when it must stay open.
                if (IsEditing())
                {
                    // Yes saves, No closes without saving, and Cancel keeps the form open.
                    // SaveChange shows its own errors and does not throw them here; a save that
                    // failed leaves the grid editing, so the form stays open too.
                    DialogResult rs = MessageBox.Show("The data has changed, do you want to save it before closing?", "Question",
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                    if (rs == DialogResult.Yes)
                    {
                        SaveChange();
                        if (IsEditing())
                            return false;
                    }
                    else if (rs == DialogResult.Cancel)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "From closing error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        public bool IsEditing()
        {
            // The Update button's enabled state is the edit flag: cell changes and inserted rows
            // turn it on, and UpdateEditBar turns it off in the None state.
            return (this.ultraToolbarsManager1.Toolbars[0].Tools["tbUpdate"]).SharedProps.Enabled;
        }
        #endregion

        #region Local methods

        protected virtual List<UltraGridRow> GetAddRows()
        {
            List<UltraGridRow> rows = new List<UltraGridRow>();
            // Walks only the top-level rows and collects those flagged as the grid's add row.
            foreach (UltraGridRow row in _ultraGrid.Rows)
            {
                if(row.IsAddRow)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }
        #endregion

        #region Virtual methods

        public virtual void LoadData()
        {
        }

        /// <summary>
        /// Called by SaveChange after grid edits are committed; an exception thrown here is shown
        /// to the user and keeps the grid in edit state.
        /// </summary>
        public virtual void SaveData()
        {

        }

        /// <summary>
        /// Called by CancelChange after grid edits are committed and before the status returns to
        /// None.
        /// </summary>
        public virtual void CancelData()
        {
        }

        /// <summary>
        /// Called when the Refresh toolbar button is clicked.
        /// </summary>
        public virtual void RefreshData()
        {
            
        }

        public virtual void SetFilter(object expression)
        {
        }
        #endregion

        protected virtual void ToggleRowFilter()
        {
            // Reads the current checked state of the Filter button, so it is called both from the
            // constructor and on each click of that button.
            if ((this.ultraToolbarsManager1.Toolbars[0].Tools["tbFilter"] as StateButtonTool).Checked)
            {
                _ultraGrid.DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.True;
                _filterIndex = 1;
            }
            else
            {
                _ultraGrid.DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.False;
                _filterIndex = 0;
            }
        }

        protected virtual void ToggleGroupBox()
        {
            StateButtonTool tool = this.ultraToolbarsManager1.Toolbars[0].Tools["tbGroupBy"] as StateButtonTool;

            // The group-by box is shown while the Group button is checked and hidden otherwise.
            _ultraGrid.DisplayLayout.GroupByBox.Hidden = !tool.Checked;
        }

        protected virtual void PrintPreview()
        {
            this._ultraGrid.PrintPreview();
        }

        #region Toolbar event

        protected virtual void ultraToolbarsManager1_ToolClick(object sender, ToolClickEventArgs e)
        {
            // Keys match the tool keys set up in InitializeComponent; the refresh tool's key is
            // "Refresh" without the tb prefix, and any other key is ignored.
            switch (e.Tool.Key)
            {
                #region Normal Navigation
                case "tbNavFirst":
                    this.NavigateFirst();
                    break;
                case "tbNavPrevious":
                    this.NavigatePrevious();
                    break;
                case "tbNavNext":
                    this.NavigateNext();
                    break;
                case "tbNavLast":
                    this.NavigateLast();
                    break;
                #endregion

                #region Edit
                case "tbAdd":
                    this.AddNewItem();
                    break;
                case "tbDelete":
                    this.DeleteItem();
                    break;
                case "tbEdit":
                    this.EditItem();
                    break;
                case "tbUpdate":
                    this.SaveChange();
                    break;
                case "tbCancel":
                    this.CancelChange();
                    break;
                #endregion

                case "tbFilter":
                    ToggleRowFilter();
                    break;
                case "tbGroupBy":
                    ToggleGroupBox();
                    break;
                case "tbPrint":
                    PrintPreview();
                    break;
                case "Refresh":
                    RefreshData();
                    break;
            }
        }
        #endregion

        private void GridView_Load(object sender, EventArgs e)
        {

        }

        private void _ultraGrid_MouseDown(object sender, MouseEventArgs e)
        {
            // A right-click makes the data row under the pointer selected and active, so the grid
            // shows that row as current; group-by rows and areas without a row are ignored.
            if (e.Button == MouseButtons.Right)
            {
                Infragistics.Win.UIElement cell = this._ultraGrid.DisplayLayout.UIElement.ElementFromPoint(e.Location);
                UltraGridRow row = cell.GetContext(typeof(UltraGridRow)) as UltraGridRow;
                      
                if (row != null && row.IsDataRow)
                {
                    row.Selected = true;
                    this._ultraGrid.ActiveRow = row;
                }
            }
        }

        public UltraGridRow GetFirstVisibleRow()
        {
            if (_ultraGrid.Rows.Count > 0)
            {
                // Returns the first row that passes the filters and is not a group-by row, even
                // when rows are grouped; null when there is none.
                UltraGridRow[] rows = _ultraGrid.Rows.GetFilteredInNonGroupByRows();
                return rows.Length > 0 ? rows[0] : null;
            }
            return null;
        }

        public void SelectFirstVisibleRow()
        {
            UltraGridRow[] rows = _ultraGrid.Rows.GetFilteredInNonGroupByRows();

            // With no rows passing the filters, the current selection and active row are left
            // unchanged.
            if (rows.Count() > 0)
            {
                var firstRow = rows[0];
                firstRow.Selected = true;
                _ultraGrid.ActiveRow = firstRow;
            }
        }

        public void SetInputOnFilterColumn(string columnName)
        {
            UltraGridFilterRow filter = _ultraGrid.Rows.FilterRow;

            // Acts only when a filter row exists and has a cell for a column with this exact key;
            // otherwise nothing happens.
            if (filter != null &&
                filter.Cells.OfType<UltraGridCell>()
                .Where(c => c.Column.Key == columnName)
                .Any())
            {
                _ultraGrid.ActiveCell = filter.Cells[columnName];
                // Puts the filter cell into edit mode so typing goes straight into the filter,
                // then toggles the cell selection.
                _ultraGrid.PerformAction(UltraGridAction.EnterEditModeAutoEdit, false, false);
                _ultraGrid.PerformAction(UltraGridAction.ToggleCellSel, false, false);
            }
        }
    }
}
