/*
 * Open-file dialog notification with the NMHDR header first, then two raw pointers, laid out
 * sequentially.
 */
using System;
using System.Runtime.InteropServices;
namespace CalriTia
{
    [StructLayout(LayoutKind.Sequential)]
    [Author("Roe, Alex")]
    public struct OFNOTIFY
    {
        public NMHDR hdr;
        public IntPtr OPENFILENAME;
        public IntPtr fileNameShareViolation;
    }
}
