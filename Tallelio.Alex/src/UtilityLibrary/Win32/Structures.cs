/*
 * Declares native structures with sequential layout, so fields are marshalled in declaration order
 * to match the Win32 definitions they mirror. Notification structures nest by putting the smaller
 * one first: NMLVCUSTOMDRAW starts with NMCUSTOMDRAW, which starts with NMHDR, so one pointer can
 * be read as each in turn. The rest carry bitmap data, header hit-test queries, mouse hook data
 * and DLL version information.
 */
using System;
using System.Runtime.InteropServices;

namespace UtilityLibrary.Win32
{
    #region Structures

    [StructLayout(LayoutKind.Sequential)]
    public struct NMHDR
    {
        public IntPtr hwndFrom;
        public int idFrom;
        public int code;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NMCUSTOMDRAW
    {
        /// <summary>
        /// Must stay the first field so a notification pointer can be read as NMHDR first to check
        /// its code.
        /// </summary>
        public NMHDR hdr;
        public int dwDrawStage;
        public IntPtr hdc; // wParam
        public RECT rc;   // lParam
        public int dwItemSpec;
        public int uItemState;
        public int lItemlParam;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NMLVCUSTOMDRAW
    {
        public NMCUSTOMDRAW nmcd;
        public uint clrText;
        public uint clrTextBk;
        public int iSubItem;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BITMAP // From WinGDI.h
    {
        /// <summary>
        /// These fields are int, 4 bytes in C#, matching the native 4-byte fields.
        /// </summary>
        public int bmType;
        public int bmWidth;
        public int bmHeight;
        public int bmWidthBytes;
        /// <summary>
        /// WORD fields in the native struct, so short keeps them at 2 bytes each.
        /// </summary>
        public short bmPlanes;
        public short bmBitsPixel;
        public IntPtr bmBits;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct HD_HITTESTINFO
    {
        public POINT pt;
        public uint flags;
        public int iItem;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MOUSEHOOKSTRUCT
    {
        public POINT pt;
        public IntPtr hwnd;
        public int wHitTestCode;
        public IntPtr dwExtraInfo;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DLLVERSIONINFO
    {
        /// <summary>
        /// Must be set to the structure size before the call; five ints give 20 bytes.
        /// </summary>
        public int cbSize;
        public int dwMajorVersion;
        public int dwMinorVersion;
        public int dwBuildNumber;
        public int dwPlatformID;
    }

    #endregion
}
