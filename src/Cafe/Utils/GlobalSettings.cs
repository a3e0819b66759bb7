using System;
using System.Drawing;

namespace Garvirel.Cafe.Utils
{
    /// <summary>
    /// Settings of the machine the program runs on.
    /// </summary>
    public static class GlobalSettings
    {
        /// <summary>
        /// Gets the screen's dots per inch relative to the 96 that panels are laid out for.
        /// </summary>
        public static readonly float DPIScale = GetDPIScale();

        private static float GetDPIScale()
        {
            try
            {
                using (Graphics g = Graphics.FromHwnd(IntPtr.Zero)) { return g.DpiX / 96f; }
            }
            catch (Exception)
            {
                return 1f;
            }
        }
    }
}
