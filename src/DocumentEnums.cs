/*
 * Enumerations that pick how an image is printed and what kind a document is.
 */
namespace CalriTia
{
    public enum eImagePrintMode
    {
        KeepAspectRatio,
        StretchToPage,
        ActualSize
    }
    public enum eDocumentType
    {
        Unknow,
        Image,
        Pdf,
        Rtf,
        Txt,
        Video,
        Audio
    }
}
