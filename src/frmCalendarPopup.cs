using System;
using System.Windows.Forms;

namespace CalriTia
{
    /// <summary>
    /// Borderless month calendar opened by CalendarPopup. Picking a date closes it with OK and sets
    /// SelectedDate; Escape or switching away closes it with Cancel.
    /// </summary>
    public class frmCalendarPopup : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MonthCalendar monthCalendar1;

        /// <summary>
        /// The calendar opens at selDate when it holds a DateTime, otherwise at today.
        /// </summary>
        public frmCalendarPopup(object selDate)
        {
            InitializeComponent();
            monthCalendar1.SetDate(selDate is DateTime ? (DateTime)selDate : DateTime.Today);
            this.ClientSize = monthCalendar1.Size;
        }

        /// <summary>
        /// The picked date; null until one is picked.
        /// </summary>
        public DateTime? SelectedDate { get; private set; }

        private void monthCalendar1_DateSelected(object sender, DateRangeEventArgs e)
        {
            SelectedDate = e.Start.Date;
            this.DialogResult = DialogResult.OK;
        }

        private void frmCalendarPopup_Deactivate(object sender, EventArgs e)
        {
            // Deactivate also follows the OK close, which must not be turned into Cancel.
            if (this.DialogResult == DialogResult.None)
                this.DialogResult = DialogResult.Cancel;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.monthCalendar1 = new System.Windows.Forms.MonthCalendar();
            this.SuspendLayout();
            // 
            // monthCalendar1
            // 
            this.monthCalendar1.Location = new System.Drawing.Point(0, 0);
            this.monthCalendar1.MaxSelectionCount = 1;
            this.monthCalendar1.Name = "monthCalendar1";
            this.monthCalendar1.TabIndex = 0;
            this.monthCalendar1.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.monthCalendar1_DateSelected);
            // 
            // frmCalendarPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(227, 162);
            this.Controls.Add(this.monthCalendar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmCalendarPopup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Deactivate += new System.EventHandler(this.frmCalendarPopup_Deactivate);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
