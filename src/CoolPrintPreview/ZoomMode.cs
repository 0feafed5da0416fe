/*
 * Zoom choices for a print preview, one of them a custom zoom.
 */
namespace CoolPrintPreview
{
    public enum ZoomMode { ActualSize, FullPage, PageWidth, TwoPages, Custom };
}
