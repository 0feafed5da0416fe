/*
 * Lists common image file extensions, lowercase with the leading dot, and checks a printer name
 * against the installed printers.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing.Printing;

namespace Talmevik.Common.Utility
{
    public static class GeneralUtils
    {
        public static readonly ReadOnlyCollection<string> ImageExtensions = new ReadOnlyCollection<string>(
            new string[] { ".bmp", ".gif", ".jpg", ".jpeg", ".png", ".tif", ".tiff" });

        public static bool IsPrinterValid(string printerName)
        {
            foreach (string installed in PrinterSettings.InstalledPrinters)
            {
                // Case is ignored, and a null name matches no printer.
                if (string.Equals(installed, printerName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
