using System;

namespace Telvonex.UI.Modules.Uac
{
  /// <summary>
  /// Represents a UAC enabled operating system.
  /// </summary>
  static class WindowsVersion
  {
    /// <summary>
    /// Major version 6 and above is treated as having UAC; earlier versions never get a shield.
    /// </summary>
    public static bool IsUacOS { get { return Environment.OSVersion.Version.Major >= 6; } }
  }
}
