// Stand-in for Infragistics' grid Excel exporter (Infragistics.Win.UltraWinGrid.ExcelExport): writes
// the grid's visible columns and filtered rows to an .xls workbook with NPOI (HSSF); only the members
// CalriTia uses.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
    public enum FileLimitBehaviour { TruncateData }

    public delegate void InitializeColumnEventHandler(object sender, InitializeColumnEventArgs e);

    public class InitializeColumnEventArgs : EventArgs
    {
        public InitializeColumnEventArgs(UltraGridColumn column) { Column = column; }
        public UltraGridColumn Column { get; }
        public string ExcelFormatStr { get; set; }
    }

    public class UltraGridExcelExporter : Component
    {
        const int MaxSheetRows = 65536;

        public event InitializeColumnEventHandler InitializeColumn;
        public FileLimitBehaviour FileLimitBehaviour { get; set; }

        // Rows past the sheet's limit (the header takes one) are left out.
        public void Export(UltraGrid grid, string fileName)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            UltraGridColumn[] columns = grid.DisplayLayout.Bands.Count == 0 ? new UltraGridColumn[0] : UltraGrid.VisibleColumns(grid.DisplayLayout.Bands[0]).ToArray();
            ICellStyle[] styles = new ICellStyle[columns.Length];
            ICellStyle dateStyle = book.CreateCellStyle();
            dateStyle.DataFormat = HSSFDataFormat.GetBuiltinFormat("m/d/yy h:mm");
            IRow header = sheet.CreateRow(0);
            for (int i = 0; i < columns.Length; i++)
            {
                header.CreateCell(i).SetCellValue(columns[i].Header.Caption);
                InitializeColumnEventArgs e = new InitializeColumnEventArgs(columns[i]) { ExcelFormatStr = columns[i].Format };
                InitializeColumn?.Invoke(this, e);
                if (string.IsNullOrEmpty(e.ExcelFormatStr)) continue;
                styles[i] = book.CreateCellStyle();
                styles[i].DataFormat = book.CreateDataFormat().GetFormat(e.ExcelFormatStr);
            }
            UltraGridRow[] rows = grid.Rows.GetFilteredInNonGroupByRows();
            for (int r = 0; r < rows.Length && r < MaxSheetRows - 1; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int i = 0; i < columns.Length; i++)
                {
                    object value = rows[r].Cells[columns[i].Key].Value;
                    if (value == null || value is DBNull) continue;
                    ICell cell = row.CreateCell(i);
                    TypeCode code = Type.GetTypeCode(value.GetType());
                    if (value is DateTime date) { cell.SetCellValue(date); cell.CellStyle = dateStyle; }
                    else if (value is bool flag) cell.SetCellValue(flag);
                    else if (code >= TypeCode.SByte && code <= TypeCode.Decimal) cell.SetCellValue(Convert.ToDouble(value));
                    else cell.SetCellValue(value.ToString());
                    if (styles[i] != null) cell.CellStyle = styles[i];
                }
            }
            using (FileStream stream = File.Create(fileName)) book.Write(stream);
        }
    }
}
