/*
 * Answers two UAC questions for the UI. It checks whether the current Windows identity is in the
 * built-in Administrators role, and it fetches the shell's small shield icon through shell32,
 * converts it to a WPF bitmap, and releases it through user32.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Telvonex.UI.Modules.Uac
{
    /// <summary>
    /// Whether the process runs elevated, and the shell's UAC shield icon.
    /// </summary>
    internal static class UacUtilities
    {
        private const uint SIID_SHIELD = 77;
        private const uint SHGSI_ICON = 0x000000100;
        private const uint SHGSI_SMALLICON = 0x000000001;

        public static bool HasAdminPrivileges()
        {
            using (var identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        public static BitmapSource GetShieldIcon()
        {
            // The shell reads cbSize to recognise the structure, so it must be set before the
            // call.
            var info = new SHSTOCKICONINFO { cbSize = (uint)Marshal.SizeOf(typeof(SHSTOCKICONINFO)) };
            // A nonzero result is an error code and is passed on inside the exception.
            int result = SHGetStockIconInfo(SIID_SHIELD, SHGSI_ICON | SHGSI_SMALLICON, ref info);
            if (result != 0)
            {
                throw new UacIconException(result);
            }

            try
            {
                return Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // The icon handle belongs to the caller and is destroyed even when the conversion
                // throws.
                DestroyIcon(info.hIcon);
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHSTOCKICONINFO
        {
            public uint cbSize;
            public IntPtr hIcon;
            public int iSysIconIndex;
            public int iIcon;
            /// <summary>
            /// The path is 260 characters inline, the Windows MAX_PATH size, matching the native
            /// structure.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szPath;
        }

        [DllImport("shell32.dll")]
        private static extern int SHGetStockIconInfo(uint siid, uint uFlags, ref SHSTOCKICONINFO psii);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);
    }
}
