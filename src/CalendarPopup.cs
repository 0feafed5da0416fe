/*
 * Date entry control pairing a text box with a button that opens a calendar dialog just below it.
 * The chosen date is kept in _selDate as a DateTime, or null when the text doesn't parse. The Text
 * setter keeps typed text as is, the Value setter rewrites it as a short date, and leaving the
 * text box sends its text back through the Text setter, so text that won't parse is cleared.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace CalriTia
{
    public partial class CalendarPopup : UserControl
    {
        private object _selDate;

        public CalendarPopup()
        {
            InitializeComponent();
            _selDate = null;
        }

        /// <summary>
        /// Any parse failure clears both the date and the text.
        /// </summary>
        public override string Text
        {
            set
            {
                try
                {
                    _selDate = DateTime.Parse(value);
                    txDate.Text = value;
                }
                catch
                {
                    _selDate = null;
                    txDate.Text = "";
                }
            }
            get
            {
                return txDate.Text;
            }
        }

        public object Value
        {
            get { return _selDate; }
            set
            {
                DateTime dt;
                // Accepts any object whose ToString parses as a date.
                if ((value != null) && DateTime.TryParse(value.ToString(), out dt))
                {
                    _selDate = dt;
                    txDate.Text = dt.ToShortDateString();
                }
                else
                {
                    _selDate = null;
                    txDate.Text = string.Empty;
                }
            }
        }

        private void btPopup_Click(object sender, EventArgs e)
        {
            frmCalendarPopup f = new frmCalendarPopup(_selDate);
            f.StartPosition = FormStartPosition.Manual;
            
            // Converts the control's position in its parent to screen coordinates and moves down
            // by Height plus 2, which is 23 pixels at the default height of 21.
            Point p = this.Parent.PointToScreen(this.Location);
            p.Y += (this.Height + 2);
            f.Location = p;

            if (f.ShowDialog() == DialogResult.OK)
            {
                if (f.SelectedDate != null)
                    Value = f.SelectedDate;
            }
            f.Dispose();
                
            txDate.Focus();
        }

        private void txDate_TextChanged(object sender, EventArgs e)
        {

        }

        private void txDate_Leave(object sender, EventArgs e)
        {
            Text = txDate.Text;
        }
    }
}
