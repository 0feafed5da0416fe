/*
 * Saves and restores an UltraGrid's layout as XML text stored through RegistryHelper in the
 * "GridSettings" section under the caller's typeName, and applies shared formatting, keyboard and
 * filter-row settings to grids. The save and load sides must stay paired: both convert between XML
 * bytes and string with Encoding.Default, and ClearGridLayout's empty string is what
 * LoadGridLayout reads as "nothing stored". The load side snapshots the current visible columns
 * and layout before applying the stored XML, so it can fall back when the stored layout lacks a
 * column the grid now shows. The event handlers here only act once FormatFinacialGrid attaches
 * them, or once the caller wires AfterRowFilterChanged to a grid.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using Talmevik.Common.Ultility;

namespace CalriTia
{
    public static class UltraGridUtil
    {
        /// <summary>
        /// Stores the band 0 layout without its column filters, so a reloaded layout starts
        /// unfiltered, then puts the user's current filters back on the live grid.
        /// </summary>
        public static void SaveGridLayout(string typeName, UltraGrid grid)
        {
            try
            {
                // Conditions are copied out before ClearAllFilters, since clearing empties the
                // collections being looped over.
                List<FilterCondition> filters = new List<FilterCondition>();
                foreach (ColumnFilter filter in grid.DisplayLayout.Bands[0].ColumnFilters)
                {
                    foreach (FilterCondition condition in filter.FilterConditions)
                    {
                        filters.Add(condition);
                    }
                }

                grid.DisplayLayout.Bands[0].ColumnFilters.ClearAllFilters();
                MemoryStream stream = new MemoryStream();
                grid.DisplayLayout.SaveAsXml(stream);
                // Encoding.Default must match the GetBytes call in LoadGridLayout, or the stored
                // text will not decode back to the same XML.
                string xml = Encoding.Default.GetString(stream.ToArray());

                RegistryHelper.SaveSettingAsObject("GridSettings", typeName, xml);
                foreach (FilterCondition condition in filters)
                {
                    // Each condition goes back to the column it belongs to, restoring the filters
                    // exactly as they were before the save.
                    grid.DisplayLayout.Bands[0].ColumnFilters[condition.Column].FilterConditions.Add(condition);
                }
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Returns true only when a stored layout existed and its XML loaded; an empty stored value
        /// returns false and leaves the grid untouched.
        /// </summary>
        public static Boolean LoadGridLayout(string typeName, UltraGrid grid)
        {
            try
            {
                // keys and captions are parallel lists: entry i of each describes the same visible
                // column, so they must be added and removed together.
                List<string> keys = new List<string>();
                List<string> captions = new List<string>();
                List<UltraGridColumn> columns = new List<UltraGridColumn>();

                foreach (UltraGridBand band in grid.DisplayLayout.Bands)
                {
                    foreach (UltraGridColumn column in band.Columns)
                    {
                        if (!column.Hidden)
                        {
                            // Band index plus column key, so a column "Amount" in band 0 gives
                            // "0Amount", letting columns with the same key in different bands stay
                            // apart.
                            string key = String.Format("{0}{1}", band.Index, column.Key);
                            keys.Add(key);
                            captions.Add(column.Header.Caption);
                        }
                    }
                }

                // The pre-load layout is written to a temp file so it can be restored if the
                // stored layout does not cover every column now visible.
                string layoutFile = Path.GetTempFileName();
                grid.DisplayLayout.Save(layoutFile);

                string layout = (String)RegistryHelper.GetSettingAsObject("GridSettings", typeName, String.Empty);
                if (layout != String.Empty)
                {
                    MemoryStream memStream = new MemoryStream(Encoding.Default.GetBytes(layout));
                    bool loaded = true;
                    try
                    {
                        grid.DisplayLayout.LoadFromXml(memStream);
                    }
                    catch (Exception exc)
                    {
                        // An XML that fails to load resets the grid, and the visibility pass below
                        // still runs on the reset layout.
                        grid.DisplayLayout.Reset();
                        loaded = false;
                    }

                    // Columns visible before the load are shown again with their earlier captions;
                    // every other column is hidden, so the stored layout cannot reveal columns the
                    // grid had hidden.
                    foreach (UltraGridBand band in grid.DisplayLayout.Bands)
                    {
                        foreach (UltraGridColumn column in band.Columns)
                        {
                            string key = String.Format("{0}{1}", band.Index, column.Key);
                            if (keys.Contains(key))
                            {
                                int index = keys.IndexOf(key);
                                column.Hidden = false;
                                if ((index >= 0) && (index < captions.Count()))
                                {
                                    column.Header.Caption = captions[index];
                                }

                                // Removing the matched key and its caption at the same index keeps
                                // the lists aligned and leaves in keys only the columns not found
                                // in the loaded layout.
                                keys.Remove(key);
                                captions.RemoveAt(index);
                            }
                            else
                            {
                                column.Hidden = true;
                            }
                        }
                    }

                    // Example: columns 0A, 0B and 0C were visible, but the stored layout only has
                    // A and B, so "0C" is left in keys and the temp-file layout from before the
                    // load is put back.
                    if (keys.Count > 0 && File.Exists(layoutFile))
                    {
                        grid.DisplayLayout.Load(layoutFile);
                        File.Delete(layoutFile);
                    }
                    // The temp file is deleted on every path that reaches a return inside the try.
                    if (File.Exists(layoutFile)) { File.Delete(layoutFile); }
                    return loaded;
                }

                if (File.Exists(layoutFile)) { File.Delete(layoutFile); }
                return false;
            }
            catch (Exception exc)
            {
                grid.DisplayLayout.Reset();
                return false;
            }
        }

        public static void ClearGridLayout(string typeName, UltraGrid grid)
        {
            // An empty string is the value LoadGridLayout treats as no stored layout, so the next
            // load returns false.
            RegistryHelper.SaveSettingAsObject("GridSettings", typeName, String.Empty);
        }

        /// <summary>
        /// Formats the finacial grid.  Sets all core-decimal fields with #,##0.00 Format and
        /// right aligns them.  Also maps the Enter key to exit edit mode and optionally enables excel-like arrow key navigation.
        /// </summary>
        /// <param name="grid">The grid.</param>
        public static void FormatFinacialGrid(UltraGrid grid, bool allowEdit = true, bool excelLikeKeyNavigate = true)
        {
            for (int gb = 0; gb < grid.DisplayLayout.Bands.Count; gb++)
            {
                UltraGridBand gridBand = grid.DisplayLayout.Bands[gb];
                for (int gc = 0; gc < gridBand.Columns.Count; gc++)
                {
                    UltraGridColumn gridColumn = gridBand.Columns[gc];
                    if (gridColumn.DataType == typeof(decimal))
                    {
                        // Three format sections: 1234.5 shows as "1,234.50", -1234.5 as
                        // "(1,234.50)" and zero as a single space.
                        gridColumn.Format = "#,##0.00;(#,##0.00); ";
                        gridColumn.CellAppearance.TextHAlign = HAlign.Right;
                        // DisplayText style is applied to every decimal column of every band.
                        gridColumn.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DisplayText;
                    }
                }
            }

            if (allowEdit)
            {
                grid.KeyActionMappings.Add(new Infragistics.Win.UltraWinGrid.GridKeyActionMapping(Keys.Return, Infragistics.Win.UltraWinGrid.UltraGridAction.ExitEditMode, Infragistics.Win.UltraWinGrid.UltraGridState.InEdit, Infragistics.Win.UltraWinGrid.UltraGridState.Cell, Infragistics.Win.SpecialKeys.None, Infragistics.Win.SpecialKeys.None));
                // Each call adds another Return mapping; the handlers are detached before they are
                // attached, so calling this twice on one grid does not double them.
                grid.CellDataError -= new CellDataErrorEventHandler(GridCellDataError);
                grid.CellDataError += new CellDataErrorEventHandler(GridCellDataError);
            }

            if (excelLikeKeyNavigate)
            {
                grid.KeyDown -= new KeyEventHandler(grid_KeyDown);
                grid.KeyDown += new KeyEventHandler(grid_KeyDown);
            }
        }

        /// <summary>
        /// When a typed value cannot be stored in the cell, the cell goes back to the value it held
        /// before editing.
        /// </summary>
        public static void GridCellDataError(object sender, CellDataErrorEventArgs e)
        {
            e.RestoreOriginalValue = true;
        }

        /// <summary>
        /// Handles Arrow Keys to act like excel by exiting Edit Mode before scrolling
        /// </summary>
        private static void grid_KeyDown(object sender, KeyEventArgs e)
        {
            UltraGrid grid = sender as UltraGrid;

            // Each arrow key leaves edit mode, moves one cell, then enters edit mode on the new
            // cell; setting Handled stops the grid's own arrow handling. Other keys pass through
            // unchanged.
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Right:
                    grid.PerformAction(UltraGridAction.ExitEditMode, false, false);
                    // Right and Left move as Tab and Shift+Tab do.
                    grid.PerformAction(UltraGridAction.NextCellByTab, false, false);
                    e.Handled = true; grid.PerformAction(UltraGridAction.EnterEditMode, false, false);
                    break;

                case System.Windows.Forms.Keys.Left:
                    grid.PerformAction(UltraGridAction.ExitEditMode, false, false);
                    grid.PerformAction(UltraGridAction.PrevCellByTab, false, false);
                    e.Handled = true; grid.PerformAction(UltraGridAction.EnterEditMode, false, false);
                    break;

                case System.Windows.Forms.Keys.Up:
                    grid.PerformAction(UltraGridAction.ExitEditMode, false, false);
                    grid.PerformAction(UltraGridAction.AboveCell, false, false);
                    e.Handled = true; grid.PerformAction(UltraGridAction.EnterEditMode, false, false);
                    break;

                case System.Windows.Forms.Keys.Down:
                    grid.PerformAction(UltraGridAction.ExitEditMode, false, false);
                    grid.PerformAction(UltraGridAction.BelowCell, false, false);
                    e.Handled = true; grid.PerformAction(UltraGridAction.EnterEditMode, false, false);
                    break;
            }
        }

        /// <summary>
        /// Handles ROW filtering to filter individual cells.
        /// </summary>
        /// <param name="sender">The Ultra Grid</param>
        /// <param name="e">The Event Args</param>
        public static void AfterRowFilterChanged(object sender, AfterRowFilterChangedEventArgs e)
        {
            try
            {
                UltraGrid grid = sender as UltraGrid;

                // Only DateTime columns, judged by the column data type or the editor's expected
                // type, are rewritten; other filters are left as the user set them.
                if ((e.NewColumnFilter.Column.DataType.Name == "DateTime") || (e.NewColumnFilter.Column.Editor.ExpectedType.Name == "DateTime"))
                {
                    UltraGridBand band = grid.DisplayLayout.Bands[0];

                    FilterCondition currentFilter = null;
                    if (e.NewColumnFilter.FilterConditions.All != null && e.NewColumnFilter.FilterConditions.All.Length > 0)
                    {
                        // Only the first condition is used: its operator and compare value are
                        // copied into a CustomFilterCondition on the same band 0 column.
                        currentFilter = e.NewColumnFilter.FilterConditions.All[0] as FilterCondition;
                        ColumnFilter cf = band.ColumnFilters[e.NewColumnFilter.Column.Key];
                        UltraGridColumn column = band.Columns[e.NewColumnFilter.Column.Key];
                        grid.DisplayLayout.Bands[0].ColumnFilters[e.NewColumnFilter.Column.Key].FilterConditions.Add(new CustomFilterCondition(column, currentFilter.ComparisionOperator, currentFilter.CompareValue));
                        // The new condition is appended last, so removing from the front until one
                        // remains drops the original conditions and keeps just the new one.
                        while (grid.DisplayLayout.Bands[0].ColumnFilters[e.NewColumnFilter.Column.Key].FilterConditions.Count > 1)
                        {
                            grid.DisplayLayout.Bands[0].ColumnFilters[e.NewColumnFilter.Column.Key].FilterConditions.RemoveAt(0);
                        }
                        // Refresh redraws the grid with the replaced filter.
                        grid.Refresh();
                    }
                }
            }
            catch (Exception exc)
            {
            }
        }



        /// <summary>
        /// Sets the grid to display a row above each column that can be used for grid filtering.
        /// </summary>
        /// <param name="grid">The grid.</param>
        public static void ShowFilterRow(UltraGrid grid, FilterOperatorDefaultValue filterMode = FilterOperatorDefaultValue.Contains)
        {
            // A null grid is ignored.
            if (grid == null) { return; }
            UltraGridLayout layout = grid.DisplayLayout;

            layout.Override.AllowRowFiltering = DefaultableBoolean.True;
            layout.Override.FilterUIType = FilterUIType.FilterRow;
            // Filters apply when the user presses Enter or leaves the filter cell, not on each
            // keystroke.
            layout.Override.FilterEvaluationTrigger = FilterEvaluationTrigger.OnEnterKeyOrLeaveCell;
            layout.Override.FilterOperatorLocation = FilterOperatorLocation.WithOperand;
            // filterMode sets the operator each filter cell starts with, Contains when not given.
            layout.Override.FilterOperatorDefaultValue = filterMode;
            layout.Override.FilterClearButtonLocation = FilterClearButtonLocation.WithOperand;
            layout.Override.FilterRowAppearance.BackColor = Color.FromArgb(192, 192, 255);
            layout.Override.FilterRowPrompt = "";
            layout.Override.FilterRowPromptAppearance.BackColorAlpha = Alpha.Transparent;

        }

        public static void GridInitializeLayout(InitializeLayoutEventArgs e, String fieldName)
        {
            e.Layout.Override.HeaderAppearance.TextHAlign = HAlign.Left;
            // An empty fieldName skips centering; a name not found in band 0 is looked up on that
            // band's Columns collection.
            if (fieldName != String.Empty)
            {
                e.Layout.Bands[0].Columns[fieldName].Header.Appearance.TextHAlign = HAlign.Center;
            }

            Infragistics.Win.Appearance appear = new Infragistics.Win.Appearance();
            // Alternate rows get a light gray background; clicking a cell selects its whole row.
            appear.BackColor = Color.FromArgb(240, 240, 240);
            e.Layout.Override.RowAlternateAppearance = appear;
            e.Layout.Override.SelectTypeRow = SelectType.Default;
            e.Layout.Override.MaxSelectedRows = -1;
            e.Layout.Override.CellClickAction = CellClickAction.RowSelect;
        }
    }

}
