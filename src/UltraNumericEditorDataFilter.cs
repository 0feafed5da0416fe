using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;


namespace CalriTia
{
    /// <summary>
    /// UltraNumericEditorDataFilter allow UltraNumberEditors to return a Value of NULL.  This is needed for when UltraNumerEditors are bound to the ObjectDataSource and a database returns a NULL value.  Then 
    /// when the user does not have the UltraNumberEditors display set to SpinButtonDisplay Always then causes a null reference exception, becuase the UltraNumberEditors cannot be shown a valid value.  Calling
    /// ApplyDataFilter at the start of a Control (Form) will check for the UltraNumberControls and Apply the filter to them.
    /// </summary>
    public class UltraNumericEditorDataFilter : IEditorDataFilter
    {
        /// <summary>
        /// Applies the Numeric Editor Data Filter if ctrl is an UltraNumericEditor.  
        /// </summary>
        /// <param name="ctrl">The control.</param>
        public static void ApplyDataFilter(Control ctrl)
        {
            // A matching editor is set up and its own child controls are not searched; any other
            // control is searched recursively, so calling this on a form covers every nested
            // editor.
            if (ctrl is UltraNumericEditor)
            {
                (ctrl as UltraNumericEditor).Nullable = true;
                (ctrl as UltraNumericEditor).DataFilter = new UltraNumericEditorDataFilter();
            }
            else
            {
                foreach (Control c in ctrl.Controls)
                {
                    ApplyDataFilter(c);
                }
            }
        }


        #region IEditorDataFilter Members
        /// <summary>
        /// The two directions pair up so an empty field is stored as null yet shown as 0; a real
        /// stored 0 also goes back as null.
        /// </summary>
        public object Convert(EditorDataFilterConvertArgs args)
        {
            switch (args.Direction)
            {

                // This is called when the UltraNumberEditor is passing its value to the db. In this case the db doesnt want zero but null.
                case ConversionDirection.EditorToOwner:
                    args.Handled = true;
                    // Any zero value (0, 0.00, -0) goes as null; DBNull and other numbers pass unchanged.
                    if ((args.Value != null && args.Value != DBNull.Value && System.Convert.ToDouble(args.Value) == 0)) { return null; }
                    else { return args.Value; }

                // This is called when the UltraNumberEditor is displaying a value from the db. In this case a null is shown as zero.
                case ConversionDirection.OwnerToEditor:
                    args.Handled = true;
                    // DBNull from a data source is treated the same as null and shown as 0.
                    if (args.Value == null || args.Value == DBNull.Value) { return 0; }
                    else { return args.Value; }

                default:
                    // Other directions are left to the editor's own conversion.
                    args.Handled = false;
                    return args.Value;
             }
        }        
        #endregion
    }
}
