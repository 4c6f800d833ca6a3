/*
 * Win32 declarations for reading monitor and window bounds and for giving a window a rounded clip
 * region, plus a helper that reads WPF's device transform to find the DPI. The structs are laid
 * out sequentially so their fields line up with the native layouts that the calls fill in.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace ML
{
    public static class MLChromelessWindowInterop
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class MONITORINFO
        {
            /// <summary>
            /// GetMonitorInfo reads cbSize to tell which structure it was given, so the size must
            /// be set before the call; the initializer sets it on every new instance.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        /// <summary>
        /// MONITORINFO is a class, so it is already passed by reference; [In, Out] copies the
        /// fields the call fills back into the managed object.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetMonitorInfo(IntPtr hMonitor, [In, Out] MONITORINFO lpmi);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRoundRectRgn(int x1, int y1, int x2, int y2, int cx, int cy);

        [DllImport("user32.dll")]
        public static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool bRedraw);

        /// <summary>
        /// The DPI the visual is drawn at on each axis, (96, 96) at 100 % scaling or before the
        /// visual is shown.
        /// </summary>
        public static Point GetDpi(Visual visual)
        {
            PresentationSource source = PresentationSource.FromVisual(visual);
            if (source == null)
                return new Point(96, 96);
            // TransformToDevice maps device-independent units to pixels; at 150 % scaling M11 and
            // M22 are 1.5, which gives (144, 144).
            Matrix m = source.CompositionTarget.TransformToDevice;
            return new Point(96 * m.M11, 96 * m.M22);
        }
    }
}
