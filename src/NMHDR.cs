/*
 * Win32 notification header holding the sender handle, control id and notification code, in
 * sequential order.
 */
using System;
using System.Runtime.InteropServices;

namespace CalriTia
{
    [StructLayout(LayoutKind.Sequential)]
    [Author("Roe, Alex")]
    public struct NMHDR
    {
        public IntPtr hwndFrom;
        public uint idFrom;
        public uint code;
    }
}
