/*
 * Win32 insert-after values for window z-order, where the topmost ones are negative.
 */
namespace CalriTia
{
    [Author("Roe, Alex")]
    public enum ZOrderPos
    {
        HWND_TOP = 0,
        HWND_BOTTOM = 1,
        HWND_TOPMOST = -1,
        HWND_NOTOPMOST = -2
    }
}
