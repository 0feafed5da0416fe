/*
 * Lets controls registered with WireControl be picked, dragged and resized with the mouse.
 * Pressing a wired control stores the grab point and selects it, which moves one shared set of
 * handles into its parent and places them. Moves with the left button then change the selected
 * control's Location or Bounds. Each bounds change re-places the handles, and each mouse-up raises
 * OnSelectedControlChanged. _selected and _grab are shared by the control handlers and the handle
 * handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalriTia.ReprintedForm
{
    /// <summary>
    /// Lets wired controls be selected, moved and resized with the mouse. Pressing on a control
    /// selects it and puts eight grab handles around it (small labels in the control's parent);
    /// dragging the control moves it and dragging a handle resizes it.
    /// </summary>
    public class PickBox
    {
        /// <summary>
        /// HandleSize / 2 is 3 in integer division, so a 7-pixel handle is centred on its edge
        /// point.
        /// </summary>
        private const int HandleSize = 7;
        private const int MinSize = 8;
        // Edge each handle drags, clockwise from the top left: -1 left/top, 1 right/bottom, 0 none.
        private static readonly int[] EdgeX = { -1, 0, 1, 1, 1, 0, -1, -1 };
        private static readonly int[] EdgeY = { -1, -1, -1, 0, 1, 1, 1, 0 };

        /// <summary>
        /// One set serves every wired control; each handle's Tag is its index into EdgeX and EdgeY.
        /// </summary>
        private readonly Label[] _handles = new Label[8];
        private Control _selected;
        /// <summary>
        /// Mouse position at the last press, in the client coordinates of whichever control or
        /// handle was pressed.
        /// </summary>
        private Point _grab;

        public event EventHandler OnSelectedControlChanged;

        public PickBox()
        {
            Cursor[] cursors = { Cursors.SizeNWSE, Cursors.SizeNS, Cursors.SizeNESW, Cursors.SizeWE };
            for (int i = 0; i < _handles.Length; i++)
            {
                Label handle = new Label();
                handle.BackColor = Color.Black;
                handle.Size = new Size(HandleSize, HandleSize);
                // The cursors repeat every four handles: 0 and 4 (top-left, bottom-right) get
                // SizeNWSE, 1 and 5 get SizeNS, 2 and 6 get SizeNESW, 3 and 7 get SizeWE.
                handle.Cursor = cursors[i % 4];
                handle.Tag = i;
                handle.MouseDown += new MouseEventHandler(handle_MouseDown);
                handle.MouseMove += new MouseEventHandler(handle_MouseMove);
                // Ending a resize goes through the same handler as ending a move, so both raise
                // the change event.
                handle.MouseUp += new MouseEventHandler(ctrl_MouseUp);
                _handles[i] = handle;
            }
        }

        public Control SelectedControl
        {
            get { return _selected; }
        }

        public void WireControl(Control ctrl)
        {
            ctrl.MouseDown += new MouseEventHandler(ctrl_MouseDown);
            ctrl.MouseMove += new MouseEventHandler(ctrl_MouseMove);
            ctrl.MouseUp += new MouseEventHandler(ctrl_MouseUp);
            ctrl.LocationChanged += new EventHandler(ctrl_BoundsChanged);
            ctrl.SizeChanged += new EventHandler(ctrl_BoundsChanged);
            ctrl.ParentChanged += new EventHandler(ctrl_ParentChanged);
        }

        public void UnwireControl(Control ctrl)
        {
            // A new delegate to the same method on this instance removes the one WireControl
            // added, because delegates compare equal by target and method.
            ctrl.MouseDown -= new MouseEventHandler(ctrl_MouseDown);
            ctrl.MouseMove -= new MouseEventHandler(ctrl_MouseMove);
            ctrl.MouseUp -= new MouseEventHandler(ctrl_MouseUp);
            ctrl.LocationChanged -= new EventHandler(ctrl_BoundsChanged);
            ctrl.SizeChanged -= new EventHandler(ctrl_BoundsChanged);
            ctrl.ParentChanged -= new EventHandler(ctrl_ParentChanged);
            if (ctrl == _selected)
                Deselect();
        }

        private void Select(Control ctrl)
        {
            // Pressing the already selected control keeps the handles and raises no event; the
            // caller has still updated _grab.
            if (ctrl == _selected)
                return;
            _selected = ctrl;
            foreach (Label handle in _handles)
            {
                if (handle.Parent != ctrl.Parent)
                {
                    if (handle.Parent != null)
                        handle.Parent.Controls.Remove(handle);
                    ctrl.Parent.Controls.Add(handle);
                }
                // Brings the handles in front of the control and its siblings so they stay visible
                // and clickable.
                handle.BringToFront();
            }
            PlaceHandles();
            if (OnSelectedControlChanged != null)
                OnSelectedControlChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike Select, this raises no OnSelectedControlChanged.
        /// </summary>
        private void Deselect()
        {
            _selected = null;
            foreach (Label handle in _handles)
            {
                if (handle.Parent != null)
                    handle.Parent.Controls.Remove(handle);
            }
        }

        private void PlaceHandles()
        {
            Rectangle r = _selected.Bounds;
            for (int i = 0; i < _handles.Length; i++)
            {
                // (EdgeX + 1) is 0, 1 or 2 half-widths. For example, with Left 10 and Width 100,
                // handle 2 is placed at 10 + 2*100/2 - 3 = 107, centred on the right edge at 110.
                int x = r.Left + (EdgeX[i] + 1) * r.Width / 2 - HandleSize / 2;
                int y = r.Top + (EdgeY[i] + 1) * r.Height / 2 - HandleSize / 2;
                _handles[i].Location = new Point(x, y);
            }
        }

        private void ctrl_MouseDown(object sender, MouseEventArgs e)
        {
            Control ctrl = (Control)sender;
            if (ctrl.Parent == null)
                return;
            _grab = e.Location;
            Select(ctrl);
        }

        private void ctrl_MouseMove(object sender, MouseEventArgs e)
        {
            // The grab point stays under the cursor, so each move shifts the control by the
            // cursor's offset from it.
            if (e.Button != MouseButtons.Left || sender != _selected)
                return;
            // Setting Location raises LocationChanged, which re-places the handles through
            // ctrl_BoundsChanged.
            _selected.Location = new Point(_selected.Left + e.X - _grab.X, _selected.Top + e.Y - _grab.Y);
        }

        private void ctrl_MouseUp(object sender, MouseEventArgs e)
        {
            // A drag or resize of the selection (on it or on a handle) has ended: its new bounds
            // are announced like a new selection.
            if (_selected != null && OnSelectedControlChanged != null)
                OnSelectedControlChanged(this, EventArgs.Empty);
        }

        private void ctrl_BoundsChanged(object sender, EventArgs e)
        {
            if (sender == _selected)
                PlaceHandles();
        }

        private void ctrl_ParentChanged(object sender, EventArgs e)
        {
            // A selected control moved into another parent, or out of any parent, loses its
            // handles.
            if (sender == _selected && _selected.Parent != _handles[0].Parent)
                Deselect();
        }

        private void handle_MouseDown(object sender, MouseEventArgs e)
        {
            _grab = e.Location;
        }

        private void handle_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || _selected == null)
                return;
            int i = (int)((Label)sender).Tag;
            int dx = e.X - _grab.X;
            int dy = e.Y - _grab.Y;
            Rectangle r = _selected.Bounds;

            // Dragging the left or top edge moves that edge and keeps the opposite one in place;
            // no side shrinks below MinSize.
            if (EdgeX[i] < 0)
            {
                // For example, with Width 20 and dx 30, dx is cut to 12, giving X + 12 and Width
                // 8.
                dx = Math.Min(dx, r.Width - MinSize);
                r.X += dx;
                r.Width -= dx;
            }
            else if (EdgeX[i] > 0)
                r.Width = Math.Max(MinSize, r.Width + dx);
            if (EdgeY[i] < 0)
            {
                dy = Math.Min(dy, r.Height - MinSize);
                r.Y += dy;
                r.Height -= dy;
            }
            else if (EdgeY[i] > 0)
                r.Height = Math.Max(MinSize, r.Height + dy);

            // The new bounds re-place the handles, so the dragged handle moves with the edge. The
            // next dx is then measured from its new position.
            _selected.Bounds = r;
        }
    }
}
