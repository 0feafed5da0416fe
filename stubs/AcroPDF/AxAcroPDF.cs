// Stand-in for Adobe's PDF ActiveX control (AxAcroPDFLib.AxAcroPDF): keeps and shows the loaded file's
// name, and prints the file with `lp`.
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace AxAcroPDFLib
{
    public class AxAcroPDF : Control, ISupportInitialize
    {
        private readonly Label _label = new Label();
        private string _fileName;

        public AxAcroPDF()
        {
            _label.Dock = DockStyle.Fill;
            _label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            Controls.Add(_label);
        }

        public AxHost.State OcxState { get; set; }

        // Mono gives a control created before it has a parent a window of its own, which stays
        // unseen once the control is put in a parent; the parent makes it a new one.
        protected override void OnParentChanged(System.EventArgs e)
        {
            base.OnParentChanged(e);
            if (IsHandleCreated)
                DestroyHandle();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void LoadFile(string fileName)
        {
            _fileName = fileName;
            _label.Text = Path.GetFileName(fileName);
        }

        public void printWithDialog()
        {
            using (PrintDialog dialog = new PrintDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    ProcessStartInfo info = new ProcessStartInfo("lp", string.Format("-d \"{0}\" \"{1}\"", dialog.PrinterSettings.PrinterName, _fileName));
                    info.UseShellExecute = false;
                    Process.Start(info).Dispose();
                }
            }
        }
    }
}
