/*
 * Declares managed counterparts of Win32 window-positioning data, laid out field by field like the
 * native POINT, RECT and WINDOWPOS structures, together with the SWP flag bits. RECT adds helpers
 * that convert between edges and location or size. RECT and WINDOWPOS format themselves as
 * colon-separated values.
 */
using System;
using System.Drawing;

namespace CalriTia
{
    /// <summary>
    /// Because of Flags, values can be combined and print by name: 0x0003 prints "SWP_NOSIZE,
    /// SWP_NOMOVE".
    /// </summary>
    [Flags]
    public enum SWP_Flags : uint
    {
        SWP_NOSIZE = 0x0001,
        SWP_NOMOVE = 0x0002,
        SWP_NOZORDER = 0x0004,
        SWP_NOREDRAW = 0x0008,
        SWP_NOACTIVATE = 0x0010,
        SWP_FRAMECHANGED = 0x0020,  /* The frame changed: send WM_NCCALCSIZE */
        SWP_SHOWWINDOW = 0x0040,
        SWP_HIDEWINDOW = 0x0080,
        SWP_NOCOPYBITS = 0x0100,
        SWP_NOOWNERZORDER = 0x0200,  /* Don't do owner Z ordering */
        SWP_NOSENDCHANGING = 0x0400,  /* Don't send WM_WINDOWPOSCHANGING */
    }

    [Author("Doe, Jane")]
    public struct POINT
    {
        public int x;
        public int y;

        #region Construction

        public POINT(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public POINT(Point point)
        {
            x = point.X;
            y = point.Y;
        }

        #endregion
    }

    [Author("Doe, Jane")]
    public struct RECT
    {
        public uint left;
        public uint top;
        public uint right;
        public uint bottom;

        #region Properties

        public POINT Location
        {
            get { return new POINT((int)left, (int)top); }

            // Moves the rectangle while keeping its size, using unchecked unsigned arithmetic:
            // left 10 and right 30 moved to x 15 gives right 35.
            set
            {
                right -= (left - (uint)value.x);
                bottom -= (top - (uint)value.y);
                left = (uint)value.x;
                top = (uint)value.y;
            }
        }

        public uint Width
        {
            get { return right - left; }
            // Keeps left fixed and moves right.
            set { right = left + value; }
        }

        public uint Height
        {
            get { return bottom - top; }
            set { bottom = top + value; }
        }

        #endregion

        #region Public methods

        public override string ToString()
        {
            // Prints as left:top:right:bottom, for example 0:0:100:50.
            return left + ":" + top + ":" + right + ":" + bottom;
        }

        #endregion
    }

    [Author("Doe, Jane")]
    public struct WINDOWPOS
    {
        public IntPtr hwnd;
        public IntPtr hwndAfter;
        public int x;
        public int y;
        public int cx;
        public int cy;
        /// <summary>
        /// Raw bits from SWP_Flags, which ToString prints by flag name.
        /// </summary>
        public uint flags;

        #region Public methods

        public override string ToString()
        {
            return x + ":" + y + ":" + cx + ":" + cy + ":" + (SWP_Flags)flags;
        }

        #endregion
    }
}
