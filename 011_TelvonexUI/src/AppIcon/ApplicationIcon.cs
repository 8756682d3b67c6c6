/*
 * Supplies the entry assembly's own shell icon as frozen WPF images in small and large sizes. Each
 * size is built once, on first read, by asking the shell for an icon handle, copying it into a
 * BitmapSource and destroying the handle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;


#pragma warning disable MA0016 // Prefer return collection abstraction instead of implementation


namespace Telvonex.UI.AppIcon
{
  #region Usings

  #endregion


  /// <summary>
  /// Provides access to the application icons.
  /// </summary>
  public static class ApplicationIcon
  {
    /// <summary>
    /// Gets the small icon.
    /// </summary>
    /// <value>
    /// The small icon.
    /// </value>
    public static ImageSource SmallIcon => LazySmallIcon.Value;


    /// <summary>
    /// Gets the large icon.
    /// </summary>
    /// <value>
    /// The large icon.
    /// </value>
    public static ImageSource LargeIcon => LazyLargeIcon.Value;


    /// <summary>
    /// Lazy in its default mode builds each size at most once, even when first read concurrently.
    /// </summary>
    private static readonly Lazy<ImageSource> LazySmallIcon = new Lazy<ImageSource>(() => GetIconOfSize(NativeMethods.SHGFI_SMALLICON));

    private static readonly Lazy<ImageSource> LazyLargeIcon = new Lazy<ImageSource>(() => GetIconOfSize(NativeMethods.SHGFI_LARGEICON));


    private static BitmapSource GetIconOfSize(uint iconSize)
    {
      var assembly = Assembly.GetEntryAssembly();
      // With no entry assembly, both icon properties yield null.
      if (assembly is null)
        return null;

      NativeMethods.SHFILEINFO fileInfo = default;
      NativeMethods.SHGetFileInfo(assembly.Location, 0, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), NativeMethods.SHGFI_ICON | iconSize);

      BitmapSource icon;
      using (var image = Icon.FromHandle(fileInfo.hIcon))
      {
        icon = Imaging.CreateBitmapSourceFromHIcon(image.Handle, new System.Windows.Int32Rect(0, 0, image.Width, image.Height), BitmapSizeOptions.FromEmptyOptions());

        // Runs after the copy, since the bitmap no longer needs the handle; zero means failure,
        // reported with the last Win32 error.
        if (NativeMethods.DestroyIcon(fileInfo.hIcon) == 0)
          throw new Win32Exception(Marshal.GetLastWin32Error());
        // Frozen so that the shared cached image can be read from any thread.
        icon.Freeze();
      }

      return icon;
    }
  }
}
