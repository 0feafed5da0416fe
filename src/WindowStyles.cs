namespace CalriTia
{
    /// <summary>
    /// The underlying type is long because WS_POPUP, 0x80000000, exceeds int.MaxValue as a positive
    /// constant.
    /// </summary>
    [Author("Roe, Alex")]
    public enum WindowStyles : long
    {
        /// <summary>The window is an overlapped window with a title bar and a border.</summary>
        WS_OVERLAPPED = 0x00000000L,
        /// <summary>The window is a pop-up window. This style cannot be used with the WS_CHILD style.</summary>
        WS_POPUP = 0x80000000L,
        /// <summary>The window is a child window.</summary>
        WS_CHILD = 0x40000000L,
        /// <summary>The window is initially minimized.</summary>
        WS_MINIMIZE = 0x20000000L,
        /// <summary>The window is initially visible.</summary>
        WS_VISIBLE = 0x10000000L,
        /// <summary>The window is initially disabled.</summary>
        WS_DISABLED = 0x08000000L,
        /// <summary>Clips child windows relative to each other when drawing occurs.</summary>
        WS_CLIPSIBLINGS = 0x04000000L,
        /// <summary>Excludes the area occupied by child windows when drawing occurs within the parent window.</summary>
        WS_CLIPCHILDREN = 0x02000000L,
        /// <summary>The window is maximized.   </summary>
        WS_MAXIMIZE = 0x01000000L,
        /// <summary>The window has a title bar (includes the WS_BORDER style).</summary>
        WS_CAPTION = 0x00C00000L,
        /// <summary>The window has a thin-line border</summary>
        WS_BORDER = 0x00800000L,
        /// <summary>The window has a border of a style typically used with dialog boxes.</summary>
        WS_DLGFRAME = 0x00400000L,
        /// <summary>The window has a vertical scroll bar.</summary>
        WS_VSCROLL = 0x00200000L,
        /// <summary>The window has a horizontal scroll bar.</summary>
        WS_HSCROLL = 0x00100000L,

        /// <summary>The window has a window menu on its title bar.</summary>
        WS_SYSMENU = 0x00080000L,
        /// <summary>The window has a sizing border.</summary>
        WS_THICKFRAME = 0x00040000L,
        /// <summary>The window is the first control of a group of controls.</summary>
        WS_GROUP = 0x00020000L,
        /// <summary>The window is a control that can receive the keyboard focus when the user presses the TAB key.</summary>
        WS_TABSTOP = 0x00010000L,

        /// <summary>The window has a minimize button.</summary>
        WS_MINIMIZEBOX = 0x00020000L,

        /// <summary>The window has a maximize button.</summary>
        WS_MAXIMIZEBOX = 0x00010000L,

        /// <summary>
        /// Aliases share values, so Enum.ToString may return either name. WS_MINIMIZEBOX equals
        /// WS_GROUP and WS_MAXIMIZEBOX equals WS_TABSTOP; Win32 reads those bits by window kind.
        /// </summary>
        WS_TILED = WS_OVERLAPPED,
        WS_ICONIC = WS_MINIMIZE,
        WS_SIZEBOX = WS_THICKFRAME,

        /// <summary>
        /// This evaluates to 0x00CF0000. WS_CAPTION, 0x00C00000, already holds WS_BORDER 0x00800000
        /// plus WS_DLGFRAME 0x00400000.
        /// </summary>
        WS_OVERLAPPEDWINDOW = (WS_OVERLAPPED | WS_CAPTION | WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX),

        WS_TILEDWINDOW = WS_OVERLAPPEDWINDOW,

        /// <summary>
        /// This evaluates to 0x80880000.
        /// </summary>
        WS_POPUPWINDOW = (WS_POPUP | WS_BORDER | WS_SYSMENU),

        WS_CHILDWINDOW = (WS_CHILD),
    }

}
