using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalriTia.Tests
{
    /// <summary>Shows controls on a real form and answers the modal dialogs they open.</summary>
    public static class Ui
    {
        /// <summary>Puts the control on a shown form, runs the check, then closes the form.</summary>
        public static void Show(Control control, Action<Form> check, int width = 800, int height = 600)
        {
            using (Form form = new Form { Width = width, Height = height, StartPosition = FormStartPosition.Manual })
            {
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                form.Show();
                Pump();
                check(form);
            }
        }

        /// <summary>Runs the answer on the next form that opens, once it shows.</summary>
        public static void OnDialog(Action<Form> answer)
        {
            HashSet<Form> known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !known.Contains(f) && f.Visible);
                if (dialog == null) return;
                timer.Stop();
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }

        /// <summary>Clicks the button with that text on the dialog.</summary>
        public static void Click(Form dialog, string text)
        {
            All(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == text).PerformClick();
        }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child)) yield return grandChild;
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return All(parent).OfType<T>().First(c => c.Name == name);
        }

        /// <summary>Sends a left-button mouse event (OnMouseDown, OnMouseUp, OnMouseClick...) at the point.</summary>
        public static void Mouse(Control control, string handler, Point point, MouseButtons button = MouseButtons.Left, int clicks = 1)
        {
            control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(control, new object[] { new MouseEventArgs(button, clicks, point.X, point.Y, 0) });
        }

        public static void Pump()
        {
            for (int i = 0; i < 5; i++) Application.DoEvents();
        }
    }
}
