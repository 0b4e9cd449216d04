/*
 * Mirrors Win32 constants for list view, header, combo box, cursor, menu, common control,
 * activation and alpha blending so native calls can use them by name. Their values must equal the
 * native ones, since the system reads only the number. Several are built from a base plus an
 * offset, such as LVM_FIRST or HDM_FIRST, and some combine other members with bitwise OR.
 * Underlying types differ where the native type does: uint for cursor ids and hit-test flags, byte
 * for alpha flags.
 */
namespace UtilityLibrary.Win32
{
    #region Enumerations

    public enum ListViewMessages
    {
        LVM_FIRST = 0x1000,
        /// <summary>
        /// Offsets from 0x1000: 56 gives 0x1038, 44 gives 0x102C and 115 gives 0x1073.
        /// </summary>
        LVM_GETSUBITEMRECT = (LVM_FIRST + 56),
        LVM_GETITEMSTATE = (LVM_FIRST + 44),
        LVM_GETITEMTEXTW = (LVM_FIRST + 115),
    }

    /// <summary>
    /// Uses uint because these are numeric resource ids, not handles.
    /// </summary>
    public enum CursorType : uint
    {
        IDC_ARROW = 32512,
        IDC_IBEAM = 32513,
        IDC_WAIT = 32514,
        IDC_CROSS = 32515,
        IDC_UPARROW = 32516,
        IDC_SIZE = 32640,
        IDC_ICON = 32641,
        IDC_SIZENWSE = 32642,
        IDC_SIZENESW = 32643,
        IDC_SIZEWE = 32644,
        IDC_SIZENS = 32645,
        IDC_SIZEALL = 32646,
        IDC_NO = 32648,
        IDC_HAND = 32649,
        IDC_APPSTARTING = 32650,
        IDC_HELP = 32651
    }

    public enum ListViewItemFlags
    {
        LVIF_TEXT = 0x00000001,
        LVIF_IMAGE = 0x00000002,
        LVIF_PARAM = 0x00000004,
        LVIF_STATE = 0x00000008,
        LVIF_INDENT = 0x00000010,
        LVIF_NORECOMPUTE = 0x00000800,
    }

    public enum HeaderControlNotifications
    {
        /// <summary>
        /// Notification codes count down from -300: BEGINTRACKW is -326, ENDTRACKW -327 and
        /// ITEMCLICKW -322.
        /// </summary>
        HDN_FIRST = (0 - 300),
        HDN_BEGINTRACKW = (HDN_FIRST - 26),
        HDN_ENDTRACKW = (HDN_FIRST - 27),
        HDN_ITEMCLICKW = (HDN_FIRST - 22)
    }

    public enum HeaderItemFlags
    {
        HDI_WIDTH = 0x0001,
        /// <summary>
        /// Shares the value 1 with HDI_WIDTH, so a mask cannot tell width from height.
        /// </summary>
        HDI_HEIGHT = HDI_WIDTH,
        HDI_TEXT = 0x0002,
        HDI_FORMAT = 0x0004,
        HDI_LPARAM = 0x0008,
        HDI_BITMAP = 0x0010,
        HDI_IMAGE = 0x0020,
        HDI_DI_SETITEM = 0x0040,
        HDI_ORDER = 0x0080,
    }

    public enum HeaderControlMessages
    {
        HDM_FIRST = 0x1200,
        /// <summary>
        /// Offsets from 0x1200: GETITEMRECT 0x1207, HITTEST 0x1206, SETIMAGELIST 0x1208, GETITEMW
        /// 0x120B, ORDERTOINDEX 0x120F.
        /// </summary>
        HDM_GETITEMRECT = (HDM_FIRST + 7),
        HDM_HITTEST = (HDM_FIRST + 6),
        HDM_SETIMAGELIST = (HDM_FIRST + 8),
        HDM_GETITEMW = (HDM_FIRST + 11),
        HDM_ORDERTOINDEX = (HDM_FIRST + 15)
    }
    
    public enum BackgroundMode
    {
        TRANSPARENT = 1,
        OPAQUE = 2
    }

    public enum ComboBoxMessages
    {
        CB_GETDROPPEDSTATE = 0x0157
    }

    /// <summary>
    /// Bit flags, one bit each, so a hit-test result may hold several at once.
    /// </summary>
    public enum HeaderControlHitTestFlags : uint
    {
        HHT_NOWHERE = 0x0001,
        HHT_ONHEADER = 0x0002,
        HHT_ONDIVIDER = 0x0004,
        HHT_ONDIVOPEN = 0x0008,
        HHT_ABOVE = 0x0100,
        HHT_BELOW = 0x0200,
        HHT_TORIGHT = 0x0400,
        HHT_TOLEFT = 0x0800
    }

    public enum MouseHookFilters
    {
        MSGF_DIALOGBOX = 0,
        MSGF_MESSAGEBOX = 1,
        MSGF_MENU = 2,
        MSGF_SCROLLBAR = 5,
        MSGF_NEXTWINDOW = 6,
    }

    public enum MenuCharReturnValues
    {
        MNC_IGNORE = 0,
        MNC_CLOSE = 1,
        MNC_EXECUTE = 2,
        MNC_SELECT = 3
    }

    public enum CommonControlStyles
    {
        CCS_TOP = 0x1,
        CCS_NOMOVEY = 0x2,
        /// <summary>
        /// 0x3 holds both the CCS_TOP and CCS_NOMOVEY bits, so testing a style with &amp; CCS_TOP
        /// also matches CCS_BOTTOM; compare the low two bits as a whole.
        /// </summary>
        CCS_BOTTOM = 0x3,
        CCS_NORESIZE = 0x4,

        CCS_NOPARENTALIGN = 0x8,
        CCS_ADJUSTABLE = 0x20,
        CCS_NODIVIDER = 0x40,
        CCS_VERT = 0x80,
        /// <summary>
        /// CCS_VERT (0x80) ORed in gives LEFT 0x81, RIGHT 0x83 and NOMOVEX 0x82.
        /// </summary>
        CCS_LEFT = (CCS_VERT | CCS_TOP),
        CCS_RIGHT = (CCS_VERT | CCS_BOTTOM),
        CCS_NOMOVEX = (CCS_VERT | CCS_NOMOVEY),
    }


    public enum CommonControlInitFlags
    {
        ICC_LISTVIEW_CLASSES = 0x00000001,
        ICC_TREEVIEW_CLASSES = 0x00000002,
        ICC_BAR_CLASSES = 0x00000004,
        ICC_TAB_CLASSES = 0x00000008,
        ICC_UPDOWN_CLASS = 0x00000010,
        ICC_PROGRESS_CLASS = 0x00000020,
        ICC_HOTKEY_CLASS = 0x00000040,
        ICC_ANIMATE_CLASS = 0x00000080,
        /// <summary>
        /// 0xFF is the OR of the eight flags from 0x01 to 0x80 above it.
        /// </summary>
        ICC_WIN95_CLASSES = 0x000000FF,
        ICC_DATE_CLASSES = 0x00000100,
        ICC_USEREX_CLASSES = 0x00000200,
        ICC_COOL_CLASSES = 0x00000400,
        ICC_INTERNET_CLASSES = 0x00000800,
        ICC_PAGESCROLLER_CLASS = 0x00001000,
        ICC_NATIVEFNTCTL_CLASS = 0x00002000
    }

    public enum MouseActivateFlags
    {
        MA_ACTIVATE = 1,
        MA_ACTIVATEANDEAT = 2,
        MA_NOACTIVATE = 3,
        MA_NOACTIVATEANDEAT = 4
    }

    public enum ActivateState
    {
        WA_INACTIVE = 0,
        WA_ACTIVE = 1,
        WA_CLICKACTIVE = 2,
    }

    /// <summary>
    /// Byte-sized so it fits the one-byte format field of a blend function structure.
    /// </summary>
    public enum AlphaFlags : byte
    {
        AC_SRC_OVER = 0x00,
        AC_SRC_ALPHA = 0x01
    }

    #endregion
}
