/*
 * Grid filter condition that registers with the base class as the Custom operator while keeping
 * the real operator, and decides each row in MeetsCriteria. For DateTime columns it compares only
 * the date parts of the cell and the filter value; when either fails to parse, or the operator is
 * not one of those listed, it defers to the base implementation. Rows of other columns always meet
 * it.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace CalriTia
{
    public class CustomFilterCondition : FilterCondition
    {
        FilterComparisionOperator CustomComparisionOperator { get; set; }

        public CustomFilterCondition(System.Runtime.Serialization.SerializationInfo info,
                          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }

        public CustomFilterCondition(UltraGridColumn column, FilterComparisionOperator CusComparisionOperator, object compareValue)
            : base(column, FilterComparisionOperator.Custom, compareValue)
        {
            this.CustomComparisionOperator = CusComparisionOperator;
        }

        public override bool MeetsCriteria(UltraGridRow row)
        {
            // A column counts as a date column when either its data type or its editor's expected
            // type is named DateTime.
            if (this.Column.DataType.Name == "DateTime" || this.Column.Editor.ExpectedType.Name == "DateTime")
            {
                if (row.Cells[this.Column.Key] == null || row.Cells[this.Column.Key].Value == null || row.Cells[this.Column.Key].Value is DBNull)
                {
                    // An empty cell, null or DBNull, matches only when the filter value is empty too.
                    if (string.IsNullOrEmpty(this.CompareValue.ToString()))
                        return true;
                    return false;
                }

                // These starting values are overwritten by TryParse; the filter value is parsed
                // only when the cell value parsed.
                DateTime dtrow = DateTime.Now;
                DateTime dtfilter = DateTime.Now;
                bool canParsedDate = DateTime.TryParse(row.Cells[this.Column.Key].Value.ToString(), out dtrow);
                if (canParsedDate)
                    canParsedDate = DateTime.TryParse(this.CompareValue.ToString(), out dtfilter);
                
                if (canParsedDate)
                {
                    // Times are dropped, so a cell at 14:30 and a filter at midnight on the same
                    // day count as Equals, and GreaterThan is false.
                    switch (this.CustomComparisionOperator)
                    {
                        case FilterComparisionOperator.Equals:
                            return dtrow.Date == dtfilter.Date;
                        // Contains is treated the same as Equals for dates.
                        case FilterComparisionOperator.Contains:
                            return dtrow.Date == dtfilter.Date;
                        case FilterComparisionOperator.GreaterThan:
                            return dtrow.Date > dtfilter.Date;
                        case FilterComparisionOperator.GreaterThanOrEqualTo:
                            return dtrow.Date >= dtfilter.Date;
                        case FilterComparisionOperator.LessThan:
                            return dtrow.Date < dtfilter.Date;
                        case FilterComparisionOperator.LessThanOrEqualTo:
                            return dtrow.Date <= dtfilter.Date;
                        case FilterComparisionOperator.NotEquals:
                            return dtrow.Date != dtfilter.Date;
                        default:
                            return base.MeetsCriteria(row);
                    }
                }
                else
                    return base.MeetsCriteria(row);
            }
            return true;
        }
    }
}
