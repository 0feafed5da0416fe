/*
 * Gives names to Win32 numbers for customizing a common file dialog and for window hit testing:
 * dialog control IDs, folder view command IDs, CDM messages sent to the dialog, CDN notification
 * codes it sends back, child-from-point flags and hit-test results. Some enums hold aliases, where
 * two names share one value.
 */
namespace CalriTia
{
    public enum AddonWindowLocation : int
    {
        None = 0,
        Right = 1,
        Bottom = 2,
    }

    /// <summary>
    /// The nonzero values are single bits, so they can be combined with bitwise OR; for example 1 |
    /// 4 skips both invisible and transparent children.
    /// </summary>
    public enum ChildFromPointFlags : int
    {
        CWP_ALL = 0,
        CWP_SKIPINVISIBLE = 1,
        CWP_SKIPDISABLED = 2,
        CWP_SKIPTRANSPARENT = 4,
    }

    public enum ControlsID : int
    {
        ButtonOpen = 1,
        ButtonCancel = 2,
        ButtonHelp = 1038,
        GroupFolder = 1088,
        LabelFileType = 1089,
        LabelFileName = 1090,
        LabelLookIn = 1091,
        DefaultView = 1121,
        LeftToolBar = 1184,
        ComboFileName = 1148,
        ComboFileType = 1136,
        ComboFolder = 1137,
        CheckBoxReadOnly = 1040,
    }

    /// <summary>
    /// Each value equals the FolderViewMode member for the same view; for example Tiles and Title
    /// are both 28718.
    /// </summary>
    public enum DefaultViewType : int
    {
        Icons = 28713,
        List = 28715,
        Details = 28716,
        Thumbnails = 28717,
        Tiles = 28718,
    }

    public enum DialogChangeProperties : int
    {
        CDM_FIRST = 1124,
        CDM_GETSPEC = 1124,
        CDM_GETFILEPATH = 1125,
        CDM_GETFOLDERPATH = 1126,
        CDM_GETFOLDERIDLIST = 1127,
        CDM_SETCONTROLTEXT = 1128,
        CDM_HIDECONTROL = 1129,
        CDM_SETDEFEXT = 1130,
    }

    /// <summary>
    /// The base type is long because these codes are negative numbers read as unsigned 32-bit
    /// values: CDN_FIRST is 4294967296 minus 601, and the later codes count down from it.
    /// </summary>
    public enum DialogChangeStatus : long
    {
        CDN_FIRST = 4294966695L,
        CDN_INITDONE = 4294966695L,
        CDN_SELCHANGE = 4294966694L,
        CDN_FOLDERCHANGE = 4294966693L,
        CDN_SHAREVIOLATION = 4294966692L,
        CDN_HELP = 4294966691L,
        CDN_FILEOK = 4294966690L,
        CDN_TYPECHANGE = 4294966689L,
    }

    public enum FolderViewMode : int
    {
        Default = 28712,
        Icon = 28713,
        SmallIcon = 28714,
        List = 28715,
        Details = 28716,
        Thumbnails = 28717,
        Title = 28718,
        Thumbstrip = 28719,
    }

    public enum HitTest : int
    {
        HTERROR = -2,
        HTTRANSPARENT = -1,
        HTNOWHERE = 0,
        HTCLIENT = 1,
        HTCAPTION = 2,
        HTSYSMENU = 3,
        HTGROWBOX = 4,
        HTSIZE = 4,
        HTMENU = 5,
        HTHSCROLL = 6,
        HTVSCROLL = 7,
        HTMINBUTTON = 8,
        HTMAXBUTTON = 9,
        HTLEFT = 10,
        HTRIGHT = 11,
        HTTOP = 12,
        HTTOPLEFT = 13,
        HTTOPRIGHT = 14,
        HTBOTTOM = 15,
        HTBOTTOMLEFT = 16,
        HTBOTTOMRIGHT = 17,
        HTBORDER = 18,
        HTREDUCE = 8,
        HTZOOM = 9,
        /// <summary>
        /// HTSIZEFIRST and HTSIZELAST bound the sizing-border codes 10 through 17, which run from
        /// HTLEFT to HTBOTTOMRIGHT.
        /// </summary>
        HTSIZEFIRST = 10,
        HTSIZELAST = 17,
        HTOBJECT = 19,
        HTCLOSE = 20,
        HTHELP = 21,
    }
}
