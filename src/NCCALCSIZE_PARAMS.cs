/*
 * Mirrors the Win32 NCCALCSIZE_PARAMS layout, and sequential layout keeps the field order for
 * marshaling.
 */
using System;
using System.Runtime.InteropServices;

namespace CalriTia
{
    [StructLayout(LayoutKind.Sequential)]
    [Author("Roe, Alex")]
    public struct NCCALCSIZE_PARAMS
    {
        public RECT rgrc1;
        public RECT rgrc2;
        public RECT rgrc3;
        public IntPtr lppos;
    }
}
