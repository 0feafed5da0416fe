using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Data;
using TXTextControl;

namespace Talmevik.Common.Utility
{
    /// <summary>
    /// The RTFTable class is used to display a DataGrid in richText or to set text inside a DataGrid displayed Richtext
    /// Really only one Method is of interest, aside from utilties, InsertTable
    /// To create a table, just call 
    /// rtfTable.InsertTable( selText, dataView, rtfRichTextBox1)
    /// If selText appears in the RichTextBox, it will be replaced by the table data
    /// 
    /// Note you can reference a View or a DataTable.  Both work.
    /// 
    /// The Sizes of the columns can be set by calling setColumnSizes or you can use the Bool UseFixedColumns which will give all columns the same
    ///  size, determined by FixedColumnWidth.
    /// </summary>
    public class RTFTable
    {
		/// <summary>
		/// Closes the group opened by RTF_HEADER.
		/// </summary>
		private const string RTF_DOCUMENT_POST = "}";      // Docuemnt post string
		/// <summary>
		/// Opens an RTF group at font size 20 half-points (10pt). Every string built with it must
		/// end with one matching "}".
		/// </summary>
		private const string RTF_HEADER = "{\\rtf1\\fs20";	// Document header string

        //########private vars

        private int m_columnWidths = 1000;
        /// <summary>
        /// While true, each table build overwrites the widths of its columns in htColumnSizes with
        /// FixedColumnWidth, so widths from setColumnSizes only take effect once this is turned
        /// off.
        /// </summary>
        private bool bUseFixedColumns = true;
        /// <summary>
        /// Added to every width passed through setColumnSizes, so each column's stored width is its
        /// given width plus this offset.
        /// </summary>
        private int m_ColumnRenderOffset = 1000;
        private Color m_BorderColor = Color.FromArgb(0, 255, 255, 255);    // white
        private bool m_isCentered = false;
        private int m_left = -200;
        /// <summary>
        /// Used as the modulus for page breaks. Zero makes any table of two or more rows throw
        /// DivideByZeroException.
        /// </summary>
        private short m_RowsPerPage = 33;


        // hashtable of columnsizes, add each column with the width using setColumnSizes before displaying the dataset
        Hashtable htColumnSizes = new Hashtable();

        //####Properties

        public int FixedColumnWidth
        {
            set { this.m_columnWidths = value; }
            get { return this.m_columnWidths; }
        }

        public bool UseFixedColumns
        {
            set
            {
                this.bUseFixedColumns = value;
            }
            get
            {
                return this.bUseFixedColumns;
            }
        }

        /// <summary>
        /// Can be set to adjust the X Position of the DataTable when it is inserted into the Text
        /// </summary>
        public int ColumnRenderOffset
        {
            set { this.m_ColumnRenderOffset = value; }
            get { return this.m_ColumnRenderOffset; }
        }

        public Color BorderColor
        {
            set { this.m_BorderColor = value; }
            get { return this.m_BorderColor; }
        }

        public int Left
        {
            set { this.m_left = value; }
            get { return this.m_left; }
        }

        /// <summary>
        /// Set the table as a Center Table
        /// </summary>
        public bool IsCentered
        {
            set { this.m_isCentered = value; }
            get { return this.m_isCentered; }
        }

        /// <summary>
        /// Sets the number of rows per page
        /// </summary>
        public Int16 RowsPerPage
        {
            set { this.m_RowsPerPage = value; }
            get { return this.m_RowsPerPage; }
        }

        //##### Methods

        /// <summary>
        /// Sets the Column Size for a particular Column Name
        /// </summary>
        /// <param name="sColumnName">name of column</param>
        /// <param name="iColumnSize">column width</param>
        public void setColumnSizes(string sColumnName, int iColumnSize)
        {
            // The stored value includes the render offset. For example, setColumnSizes("Name",
            // 1500) with the default offset of 1000 stores 2500.
            htColumnSizes[sColumnName] = iColumnSize + this.ColumnRenderOffset;
        }

        /// <summary>
        /// Insert a dataview into the TXTextControl
        /// </summary>
        /// <param name="selText">The find text</param>
        /// <param name="dv">dataview to insert</param>
        /// <param name="richTextBox">TXTextControl types where the find wil take place</param>
        public void InsertTable(string selText, DataView dv,
            TextControl richTextBox)
        {
            // Call InsertTable, passing it the DataTable
            InsertTable(selText, dv.ToTable(), richTextBox);
        }

        /// <summary>
        /// Insert a dataview into the TXTextControl
        /// </summary>
        /// <param name="selText">The find text</param>
        /// <param name="dt">datatable to insert</param>
        /// <param name="richTextBox">TXTextControl types where the find wil take place</param>
        public void InsertTable(string selText, DataTable dt,
            TextControl richTextBox)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(RTF_HEADER);

            if (dt.Rows.Count > 0)
            {
                int i;

                //create RTF code to build table
                StringBuilder sbBuildRow;

                // Each column of dt gets FixedColumnWidth plus ColumnRenderOffset (2000 with
                // defaults), whether or not sizes are already stored.
                if (UseFixedColumns)
                {
                    //add column width to components of the hash table
                    foreach (DataColumn dc in dt.Columns)
                    {
                        setColumnSizes(dc.ColumnName, this.FixedColumnWidth);
                    }
                }

                sb.Append("\\trowd"); // row definition word 
                if (m_isCentered)
                {
                    sb.Append("\\trqc"); // row center aligned
                }

                //build the widths for each column
                i = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    // A column without a stored width is left out, as in the rows below.
                    if (!htColumnSizes.Contains(dc.ColumnName))
                        continue;
                    i += (int)htColumnSizes[dc.ColumnName];
                    // \cellx takes a cell's right edge, not its width, so the widths are summed.
                    // Three columns of 2000 give \cellx2000\cellx4000\cellx6000.
                    sb.Append("\\cellx" + i);
                }

                //end column definition
                sb.Append("\\pard");


                sbBuildRow = new StringBuilder();

                //add all rows

                for (int x = 0; x < dt.Rows.Count; x++)
                {
                    //allows the application to update so the user does not think the app is 
                    //frozen
                    if (x % 100 == 0)
                    {
                        // Runs at row 0 and then every 100 rows. Other UI events can be handled in
                        // the middle of the build.
                        Application.DoEvents();
                    }

                    sbBuildRow.Append("\\intbl");  // inside the table
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // Only columns with a stored width get a cell, which keeps the \cell count
                        // in step with the \cellx definitions.
                        if (htColumnSizes.Contains(dc.ColumnName))
                        {
                            // get the cell, replacing any newlines (often found in MemCell) with a rtf compatible paragraph
                            sbBuildRow.Append(" " + dt.Rows[x][dc.ColumnName].ToString().Replace("\n", "\\par ") + "\\cell");
                        }
                    }
                    sbBuildRow.Append("\\row");

                    //append the row to the sb document
                    sb.Append(sbBuildRow.ToString());

                    //rebuild sb for the next row
                    sbBuildRow.Remove(0, sbBuildRow.Length);

                    // A break follows every RowsPerPage rows but not the last row: 10 rows at 4 a
                    // page give pages of 4, 4 and 2.
                    if (x + 1 < dt.Rows.Count && ((x + 1) % this.RowsPerPage == 0))
                    {
                        sb.Append("\\pard\\page");
                    }
                }
                //sometimes need to end the document if the gridview is the last part of an rtf and wordpad likes it...not req for TXText

                //pard = paragraph, reset things
                sb.Append("\\pard");
                // Closes RTF_HEADER's group so that Selection.Load gets a complete document.
                sb.Append(RTF_DOCUMENT_POST);

                // Only the first match of selText, case-sensitive from the start of the text, is
                // replaced.
                richTextBox.Find(selText, 0, TXTextControl.FindOptions.MatchCase);
                richTextBox.Selection.Load(sb.ToString(), TXTextControl.StringStreamType.RichTextFormat);
            }
            else
            {
                // An empty table removes the placeholder rather than leaving it in the letter.
                richTextBox.Find(selText, 0, TXTextControl.FindOptions.MatchCase);
                richTextBox.Selection.Text = "";
            }
        }

        /// <summary>
        /// Use this method to search and replace string strings in a TXTextControl with another string
        /// 
        /// In this case, we want to insert text variables into a letter
        /// </summary>
        /// <param name="selText">Text to search for, min 3 char</param>
        /// <param name="text">Text to insert, if null, makes into empty string</param>
        /// <param name="richTextBox">TXTextControl type to do this search/replace in</param>
        public void InsertString(string selText, string text,
            TextControl richTextBox, int from = 0)
        {
            // Treat a null string as empty
            if (text == null)
                text = "";

            // Locate the search text in the text
            richTextBox.Find(selText, from, TXTextControl.FindOptions.MatchCase);

            // Each replacement searches again from the end of the text it put in, so text that
            // contains selText is not searched again.
            if (richTextBox.Selection.Length > 0)
            {
                // Select the text we want to replace with the text from the database
                richTextBox.Selection.Load("{\\rtf1\\fs20 " + text + "}", StringStreamType.RichTextFormat);

                //call again to replace any further occurrences of the search text after this one
                InsertString(selText, text, richTextBox, richTextBox.Selection.Start);
            }
        }

        /// <summary>
        /// Use this method to search and replace string strings in a TXTextControl with another string
        /// 
        /// In this case, we want to insert text variables into a letter
        /// </summary>
        /// <param name="selText">Text to search for, min 3 char</param>
        /// <param name="text">Text to insert, if null, makes into empty string</param>
        /// <param name="richTextBox">TXTextControl type to do this search/replace in</param>
        public void InsertText(string selText, string text,
            TextControl richTextBox, int from = 0)
        {
            // Treat a null string as empty
            if (text == null)
                text = "";

            // Locate the search text in the text
            richTextBox.Find(selText, from, TXTextControl.FindOptions.MatchCase);

            if (richTextBox.Selection.Length > 0)
            {
                // Select the text we want to replace with the text from the database
                richTextBox.Selection.Text = text;

                //call again to replace any further occurrences of the search text after this one
                InsertText(selText, text, richTextBox, richTextBox.Selection.Start);
            }
        }

        /// <summary>
        /// Use this method to search and replace string strings in a TXTextControl with another RTF Formatted string
        /// 
        /// In this case, we want to insert text variables into a letter
        /// </summary>
        /// <param name="selText">Text to search for, min 3 char</param>
        /// <param name="text">Text to insert, if null, makes into empty string</param>
        /// <param name="richTextBox">TXTextControl type to do this search/replace in</param>
        public void InsertRtf(string selText, string text,
            TextControl richTextBox, int from = 0)
        {
            // Treat a null string as empty
            if (text == null)
                text = "";

            // Locate the search text in the text
            richTextBox.Find(selText, from, TXTextControl.FindOptions.MatchCase);

            if (richTextBox.Selection.Length > 0)
            {
                // Select the text we want to replace with the text from the database
                richTextBox.Selection.Load(text, StringStreamType.RichTextFormat);

                //call again to replace any further occurrences of the search text after this one
                InsertRtf(selText, text, richTextBox, richTextBox.Selection.Start);
            }
        }

        /// <summary>
        /// Converts a datatable to a RTF string and returns the string data, include RTF_HEADER DEF by default
        /// </summary>
        /// <param name="dt">Data to convert</param>
        /// <returns>RTF formated string</returns>
        public string GetRtfStringFromTable(DataTable dt)
        {
            // Builds the same markup as InsertTable, including the DoEvents calls and page breaks.
            return GetRtfStringFromTable(dt, true);
        }

        /// <summary>
        /// Converts a datatable to a RTF string and returns the string data
        /// </summary>
        /// <param name="dt">Data to convert</param>
        /// <param name="includeRtfHeader">Include RTF definition</param>
        /// <returns>RTF formated string</returns>
        public string GetRtfStringFromTable(DataTable dt, bool includeRtfHeader)
        {
            StringBuilder sb = new StringBuilder();

            // Without the header the closing brace is left off too, so the result can be placed
            // inside another RTF document.
            if (includeRtfHeader)
                sb.Append(RTF_HEADER);

            if (dt.Rows.Count > 0)
            {
                int i;

                //create RTF code to build table
                StringBuilder sbBuildRow;

                if (UseFixedColumns)
                {
                    //add column width to components of the hash table
                    foreach (DataColumn dc in dt.Columns)
                    {
                        setColumnSizes(dc.ColumnName, this.FixedColumnWidth);
                    }
                }

                sb.Append("\\trowd"); // row definition word 
                if (m_isCentered)
                {
                    sb.Append("\\trqc"); // row center aligned
                }

                //build the widths for each column
                i = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    if (!htColumnSizes.Contains(dc.ColumnName))
                        continue;
                    i += (int)htColumnSizes[dc.ColumnName];
                    sb.Append("\\cellx" + i);
                }

                //end column definition
                sb.Append("\\pard");


                sbBuildRow = new StringBuilder();

                //add all rows

                for (int x = 0; x < dt.Rows.Count; x++)
                {
                    //allows the application to update so the user does not think the app is 
                    //frozen
                    if (x % 100 == 0)
                    {
                        Application.DoEvents();
                    }

                    sbBuildRow.Append("\\intbl");  // inside the table
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (htColumnSizes.Contains(dc.ColumnName))
                        {
                            // get the cell, replacing any newlines (often found in MemCell) with a rtf compatible paragraph
                            sbBuildRow.Append(" " + dt.Rows[x][dc.ColumnName].ToString().Replace("\n", "\\par ") + "\\cell");
                        }
                    }
                    sbBuildRow.Append("\\row");

                    //append the row to the sb document
                    sb.Append(sbBuildRow.ToString());

                    //rebuild sb for the next row
                    sbBuildRow.Remove(0, sbBuildRow.Length);

                    if (x + 1 < dt.Rows.Count && ((x + 1) % this.RowsPerPage == 0))
                    {
                        sb.Append("\\pard\\page");
                    }
                }

                //sometimes need to end the document if the gridview is the last part of an rtf and wordpad likes it...not req for TXText

                //pard = paragraph, reset things
                sb.Append("\\pard");

                // Matches the header: the brace is only added when the header was.
                if (includeRtfHeader)
                    sb.Append(RTF_DOCUMENT_POST);

                return sb.ToString();
            }

            // An empty table returns an empty string even when a header was requested.
            return "";
        }
    }
}
