/*
 * Wraps a WPF window's Win32 handle for user32 calls. SetTitleBarButtons edits the window style
 * and extended style, hides the icon, grays the close item, then forces a frame redraw. Each step
 * depends on the handle that the constructor creates.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Telvonex.UI
{
    /// <summary>
    /// User32 calls on a window: enabling and disabling a window (modal owners), and which title-bar buttons a WPF
    /// window shows (WPF itself has no setting for the icon, minimize, maximize and close buttons apart).
    /// </summary>
    internal class NativeMethods
    {
        private const int GWL_STYLE = -16;
        private const int GWL_EXSTYLE = -20;
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_MINIMIZEBOX = 0x20000;
        private const int WS_EX_DLGMODALFRAME = 0x0001;
        private const uint SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOZORDER = 0x0004, SWP_FRAMECHANGED = 0x0020;
        private const uint SC_CLOSE = 0xF060, MF_BYCOMMAND = 0x0000, MF_ENABLED = 0x0000, MF_GRAYED = 0x0001;
        private const int WM_SETICON = 0x0080;

        private readonly IntPtr handle;

        public NativeMethods(Window window)
        {
            // EnsureHandle creates the Win32 window if it doesn't exist yet, so the title bar can
            // be set up before the window is first shown.
            handle = new WindowInteropHelper(window).EnsureHandle();
        }

        public void SetTitleBarButtons(bool showIcon, bool showMinimize, bool showMaximize, bool showClose)
        {
            // Each flag either ORs its style bit in or masks it out, leaving all other style bits
            // as they were.
            var style = GetWindowLong(handle, GWL_STYLE);
            style = showMinimize ? style | WS_MINIMIZEBOX : style & ~WS_MINIMIZEBOX;
            style = showMaximize ? style | WS_MAXIMIZEBOX : style & ~WS_MAXIMIZEBOX;
            SetWindowLong(handle, GWL_STYLE, style);

            var exStyle = GetWindowLong(handle, GWL_EXSTYLE);
            // Adding WS_EX_DLGMODALFRAME gives the window a dialog frame without an icon; removing
            // it lets the icon come back.
            SetWindowLong(handle, GWL_EXSTYLE, showIcon ? exStyle & ~WS_EX_DLGMODALFRAME : exStyle | WS_EX_DLGMODALFRAME);
            if (!showIcon)
            {
                // Clears both icons the window can hold (wParam selects which), so no inherited
                // icon is still drawn.
                SendMessage(handle, WM_SETICON, new IntPtr(1), IntPtr.Zero);
                SendMessage(handle, WM_SETICON, IntPtr.Zero, IntPtr.Zero);
            }

            // Graying SC_CLOSE in the system menu also disables the title-bar close button;
            // MF_ENABLED restores it.
            EnableMenuItem(GetSystemMenu(handle, false), SC_CLOSE, MF_BYCOMMAND | (showClose ? MF_ENABLED : MF_GRAYED));
            // Style changes only take effect after a frame change; the flags keep the position,
            // size and z-order unchanged.
            SetWindowPos(handle, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_FRAMECHANGED);
        }

        /// <summary>
        /// Public for callers that disable an owner window while a modal child is open and enable
        /// it again afterwards.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnableWindow(IntPtr hWnd, [MarshalAs(UnmanagedType.Bool)] bool bEnable);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, [MarshalAs(UnmanagedType.Bool)] bool bRevert);

        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
    }
}
