/*
 * Declares the user32 SetWindowPos import, together with the handle and flag values the popup
 * passes to it to bring itself to the top without moving, resizing or activating.
 */
using System;
using System.Runtime.InteropServices;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	internal static class WindowNativeMethods
    {
        public static readonly IntPtr HWND_TOP = new IntPtr(0);
        public static readonly int SWP_NOSIZE = 0x0001;
        public static readonly int SWP_NOMOVE = 0x0002;
        public static readonly int SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// SetLastError lets a caller read the Win32 error code through Marshal.GetLastWin32Error
        /// when the call returns false.
        /// </summary>
        [DllImport("User32.DLL", EntryPoint = "SetWindowPos", SetLastError = true)]
        public static extern bool SetWindowPos(
            IntPtr hWnd,                // window handle
            IntPtr hWndInsertAfter,     // placement-order handle
            int x,                      // horizontal position
            int y,                      // vertical position
            int cx,                     // width
            int cy,                     // height
            int uFlags                  // window positioning flags
            );
    }
}
