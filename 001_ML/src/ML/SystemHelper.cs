using System;

namespace ML
{
    public static class SystemHelper
    {
        /// <summary>
        /// The desktop's vertical DPI, 96 at 100 % scaling.
        /// </summary>
        public static int GetCurrentDPI()
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                return (int)g.DpiY;
            }
        }

        /// <summary>
        /// The desktop's scaling as a factor: 1.25 at 120 DPI.
        /// </summary>
        public static double GetCurrentDPIScaleFactor()
        {
            return GetCurrentDPI() / 96.0;
        }
    }
}
