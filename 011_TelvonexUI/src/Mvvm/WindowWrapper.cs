namespace Telvonex.UI.Mvvm
{
    using System;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Interop;

    /// <summary>
    /// Provides a window wrapper around a WPF window to work with Windows Forms dialogs.
    /// </summary>
    internal class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Instantiates a new instance of <see cref="WindowWrapper"/> class
        /// by using the given <paramref name="window"/> as source.
        /// </summary>
        public WindowWrapper(Window window)
        {
            // The handle is read once here; a window without a source yet gives IntPtr.Zero, and
            // the value is not refreshed later.
            Handle = new WindowInteropHelper(window).Handle;
        }

        /// <summary>
        /// Gets the handle of the window
        /// </summary>
        public IntPtr Handle { get; private set; }
    }
}
