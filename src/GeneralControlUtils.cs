/*
 * Static helpers for Windows Forms screens built on Infragistics controls: selecting and scrolling
 * to a grid row, saving and restoring grid layouts, exporting a grid to an .xls file the user
 * picks, and locking controls against editing. SaveLayout and LoadLayout build the same path, a
 * Layouts folder under the application base directory plus the given name, so a layout saved under
 * a name is found again by that name. MakeReadOnly walks a control tree recursively and passes any
 * grid it meets to MakeUltraGridReadOnly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;

namespace CalriTia
{
    public static class GeneralControlUtils
    {
        public static void SelectAndSortNewRow(UltraGrid grid, UltraGridRow row = null)
        {
            // An empty grid returns at once, so the default index below never falls to -1.
            if (grid.Rows == null || grid.Rows.Count <= 0)
            {
                return;
            }
            // With no row passed, the last entry of Rows.All is used; for 5 rows that is index 4.
            int count = grid.Rows.All.Length;
            if (row == null)
            {
                row = grid.Rows[count - 1];
            }
            row.Selected = true;
            grid.ActiveRow = row;
            // The row is moved to its sorted position before scrolling, so the scroll lands where
            // the row finally sits.
            row.RefreshSortPosition();
            grid.ActiveRowScrollRegion.ScrollRowIntoView(row);
        }

        public static void SaveLayout(UltraGrid grd, string fileName)
        {
            string currentPath = AppDomain.CurrentDomain.BaseDirectory;
            // The folder is created on demand so the first Save does not fail on a missing
            // directory.
            if (!Directory.Exists(currentPath + "Layouts"))
            {
                Directory.CreateDirectory(currentPath + "Layouts");
            }

            grd.DisplayLayout.Save(currentPath + "Layouts\\" + fileName);
        }

        public static void LoadLayout(InitializeLayoutEventArgs e, string fileName)
        {
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "Layouts\\" + fileName;
            // A missing layout file is skipped silently, leaving the grid with the layout it
            // already has.
            if (File.Exists(filePath))
            {
                e.Layout.Load(filePath);
            }
        }

        public static void ExportGridToExcel(string ExportingFileName, UltraGrid grdSearchResult)
        {
            if (grdSearchResult.Rows.Count <= 0)
            {
                MessageBox.Show("Grid has no records to export.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // From 65536 rows up, the user must confirm before continuing; any answer but Yes ends
            // the export before the file dialog opens.
            if (grdSearchResult.Rows.Count >= 65536)
            {
                if (MessageBox.Show(string.Format("The grid contains more data then Excel can handle, only the first {0} rows will be exported.  Do you want to continue?", 65536), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes)
                {
                    return;
                }
            }
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Excel WorkBook (*.xls)|*.xls";
            // Slashes in the short date are replaced with underscores so the date cannot be read
            // as folder separators in the suggested file name.
            saveFileDialog.FileName = ExportingFileName + "_" + DateTime.Now.ToShortDateString().Replace("/", "_");
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
            {
                saveFileDialog.Dispose();
                return;
            }
            // Pending messages are pumped so the closed dialog is repainted before the export
            // holds the UI thread.
            Application.DoEvents();
            UltraGridExcelExporter gridExcelExporter = new UltraGridExcelExporter();
            // Rows past the file format's limit are dropped instead of failing the export, which
            // matches the warning shown above.
            gridExcelExporter.FileLimitBehaviour = FileLimitBehaviour.TruncateData;
            gridExcelExporter.InitializeColumn += new InitializeColumnEventHandler(GridToToExcel_InitializeColumn);
            gridExcelExporter.Export(grdSearchResult, saveFileDialog.FileName);
            saveFileDialog.Dispose();
        }

        /// <summary>
        /// Runs once per exported column; any exception is swallowed, so a column whose format
        /// cannot be read is left at the exporter's default.
        /// </summary>
        static void GridToToExcel_InitializeColumn(object sender, InitializeColumnEventArgs e)
        {
            try
            {
                // DateTime and nullable DateTime columns get "tt" rewritten to Excel's AM/PM token;
                // every other column passes its grid format through unchanged, null included.
                if ((e.Column.DataType == typeof(DateTime) || e.Column.DataType == typeof(DateTime?))
              && e.Column.Format != null)
                    e.ExcelFormatStr = e.Column.Format.Replace("tt", @"AM/PM");
                else
                    e.ExcelFormatStr = e.Column.Format;
            }
            catch (Exception)
            {

            }
        }

        public static void MakeReadOnly(Control ctrl, IEnumerable<String> exceptControlNames = null)
        {
            // A control whose name is in the exception list is skipped along with all its child
            // controls.
            if (exceptControlNames != null && exceptControlNames.Any(c => c == ctrl.Name))
            {
                return;
            }

            if (ctrl is UltraGrid)
            {
                MakeUltraGridReadOnly(ctrl as UltraGrid);
            }
            else if (ctrl is TextEditorControlBase)
            {
                var textCtrl = (TextEditorControlBase)ctrl;
                textCtrl.ReadOnly = true;
                for (int i = 0; i < textCtrl.ButtonsLeft.Count; i++)
                {
                    textCtrl.ButtonsLeft[i].Enabled = false;
                }
                for (int i = 0; i < textCtrl.ButtonsRight.Count; i++)
                {
                    textCtrl.ButtonsRight[i].Enabled = false;
                }
            }
            else if (ctrl is UltraCombo)
            {
                var comboCrtl = (UltraCombo)ctrl;
                comboCrtl.ReadOnly = true;
                for (int i = 0; i < comboCrtl.ButtonsLeft.Count; i++)
                {
                    comboCrtl.ButtonsLeft[i].Enabled = false;
                }
                for (int i = 0; i < comboCrtl.ButtonsRight.Count; i++)
                {
                    comboCrtl.ButtonsRight[i].Enabled = false;
                }
            }
            else if (ctrl is TextBox)
            {
                ((TextBox)ctrl).ReadOnly = true;
            }
            else
            {
                // Containers are recursed into rather than disabled, so excluded children inside
                // them stay usable; controls of other types with no children are disabled
                // outright.
                if (ctrl.Controls.Count > 0)
                {
                    foreach (var control in ctrl.Controls)
                    {
                        MakeReadOnly(control as Control, exceptControlNames);
                    }
                }
                else
                {
                    ctrl.Enabled = false;
                } 
            }
        }

        public static void MakeUltraGridReadOnly(UltraGrid grid)
        {
            // Adding, deleting and updating are turned off at the layout's override level.
            var gridOverride = grid.DisplayLayout.Override;
            gridOverride.AllowAddNew = AllowAddNew.No;
            gridOverride.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            gridOverride.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            // Columns from every band, child bands included, are gathered so each column's cells
            // are also marked non-editable.
            var cols = grid
                .DisplayLayout
                .Bands
                .OfType<UltraGridBand>()
                .SelectMany(b => b.Columns.OfType<UltraGridColumn>())
                .ToList();
            foreach (var col in cols)
            {
                col.CellActivation = Activation.NoEdit;
            }
        }
    }
}
