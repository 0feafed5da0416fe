/*
 * Color picker whose value is its own BackColor. The button, or a double-click on the control,
 * opens the color dialog seeded with the current color; on OK the new color becomes the BackColor
 * and ColorChange is raised. The Color property reads and writes the same value as an ARGB int
 * without raising the event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace CalriTia
{
    public partial class ColorPickerControl : UserControl
    {
        public ColorPickerControl()
        {
            InitializeComponent();

        }
        private void button1_Click(object sender, EventArgs e)
        {
            colorDlg.Color = this.BackColor;
            if (colorDlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                this.BackColor = colorDlg.Color;
                RaiseColorChangeEvent();
            }
        }
        public event EventHandler<ColorChangeEventArg> ColorChange;
        public int Color
        {
            // Opaque red, 0xFFFF0000, reads as -65536.
            get { return BackColor.ToArgb(); }
            set { this.BackColor = System.Drawing.Color.FromArgb(value); }
        }

        private void RaiseColorChangeEvent()
        {
            var e = new ColorChangeEventArg(this.BackColor);
            if (ColorChange != null) ColorChange(this, e);
        }

        private void ColorPickerControl_DoubleClick(object sender, EventArgs e)
        {
            this.button1_Click(this, null);
        }

        public class ColorChangeEventArg : EventArgs
        {
            private Color _color;
            public ColorChangeEventArg(Color color)
            {
                _color = color;
            }
            public Color Color
            {
                get { return _color; }
            }
        }

    }
}
