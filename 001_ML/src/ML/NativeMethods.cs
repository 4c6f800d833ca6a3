/*
 * Win32 declarations for reaching a window's system menu, showing it as a popup menu and posting
 * the chosen command back to the window.
 */
using System;
using System.Runtime.InteropServices;

namespace ML
{
    public static class NativeMethods
    {
        public const uint TPM_LEFTALIGN = 0x0000;
        /// <summary>
        /// With this flag TrackPopupMenuEx returns the chosen item's identifier instead of sending
        /// it, and returns zero when nothing is chosen.
        /// </summary>
        public const uint TPM_RETURNCMD = 0x0100;
        public const uint WM_SYSCOMMAND = 0x0112;

        [DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        public static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        [DllImport("user32.dll")]
        public static extern int TrackPopupMenuEx(IntPtr hmenu, uint fuFlags, int x, int y, IntPtr hwnd, IntPtr lptpm);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
    }
}
