/*
 * Shows a cursor, the wait cursor by default, from construction until Dispose restores the one
 * that was current, so it fits a using block.
 */
using System;
using System.Windows.Forms;

namespace CalriTia
{
    class CursorEx : IDisposable
    {
        System.Windows.Forms.Cursor csrPrevious;

        public CursorEx()
            : this(System.Windows.Forms.Cursors.WaitCursor)
        {
        }

        public CursorEx(System.Windows.Forms.Cursor csrSomeCursor)
        {
            csrPrevious = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = csrSomeCursor;
        }
        #region IDisposable Members

        public void Dispose()
        {
            // Clearing csrPrevious makes a second Dispose do nothing.
            if (csrPrevious != null)
            {
                System.Windows.Forms.Cursor.Current = csrPrevious;
                csrPrevious = null;
            }
        }

        #endregion
    }
}
