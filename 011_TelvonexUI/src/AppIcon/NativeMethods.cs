using System;
using System.Runtime.InteropServices;


namespace Telvonex.UI.AppIcon
{
  #region Usings


  #endregion


  /// <summary>
  /// P/Invoke access class to shell methods.
  /// </summary>
  internal static class NativeMethods
  {

    #region Structures


    /// <summary>
    /// Contains information about a file object.
    /// </summary>
    internal struct SHFILEINFO
    {
      /// <summary>
      /// Field order and types must match the native SHFILEINFO layout, because the struct is
      /// marshalled by reference to the shell.
      /// </summary>
      internal IntPtr hIcon;
      internal IntPtr iIcon;
      internal uint dwAttributes;

      /// <summary>
      /// A fixed buffer of 260 characters, the classic maximum path length.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
      internal string szDisplayName;

      /// <summary>
      /// A fixed buffer of 80 characters for the type name.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
      internal string szTypeName;
    }
    #endregion


    #region Constants

    /// <summary>
    /// SHGFI_ICON asks for an icon handle; it is combined with one of the size flags below.
    /// </summary>
    internal const uint SHGFI_ICON = 0x000000100;
    /// <summary>
    /// Zero is the default size flag, so large is chosen when the small bit is absent.
    /// </summary>
    internal const uint SHGFI_LARGEICON = 0x000000000;
    /// <summary>
    /// Selects the small icon when it is OR-ed with SHGFI_ICON.
    /// </summary>
    internal const uint SHGFI_SMALLICON = 0x000000001;
    #endregion


    #region Imports

    /// <summary>
    /// Destroys an icon and frees any memory the icon occupied.
    /// </summary>
    /// <param name="hIcon">
    /// Handle to the icon to be destroyed. The icon must not be in use.
    /// </param>
    /// <returns>
    /// If the function succeeds the return value is nonzero.
    /// </returns>
    /// <remarks>
    /// Only use DestroyIcon to destroy icons that were created using the CreateIconFromResource,
    /// CreateIconFromResourceEx, CreateIconIndirect, and CopyIcon functions. Do not use it to destroy
    /// a shared icon.
    /// </remarks>
    [DllImport("user32.dll", SetLastError = true)]
    public static extern int DestroyIcon(IntPtr hIcon);


    /// <summary>
    /// Retrieves information about an object in the file system, such as a file, folder, directory,
    /// or drive root.
    /// </summary>
    /// <param name="pszPath">
    /// Path to the file that contains the icon.
    /// </param>
    /// <param name="dwFileAttributes">
    /// Combination of one or more file attribute flags.
    /// </param>
    /// <param name="psfi">
    /// Address of a SHFILEINFO structure to receive information about the file.
    /// </param>
    /// <param name="cbSizeFileInfo">
    /// Size of the SHFILEINFO structure pointed to by the psfi parameter.
    /// </param>
    /// <param name="uFlags">
    /// Flags that specify the file information to retrieve.
    /// </param>
    /// <returns>
    /// Returns a value whose meaning depends on the uFlags parameter.
    /// </returns>
    /// <remarks>
    /// Flag values of the uFlags parameter are one or more of the SHGFI Constants.
    /// </remarks>
    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    internal static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);
    #endregion
  }
}
