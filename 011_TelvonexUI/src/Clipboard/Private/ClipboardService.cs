using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using Telvonex.Core.Logging;


namespace Telvonex.UI.Clipboard.Private
{
  #region Usings


  #endregion


  /// <summary>
  /// Provides a <see cref="IClipboardService"/>.
  /// </summary>
  internal class ClipboardService : IClipboardService
  {
    /// <summary>
    /// Puts text from the specified value into the clipboard.
    /// </summary>
    /// <param name="value">
    /// The value to perform paste operation.
    /// </param>
    /// <returns>
    /// <c>true</c> if the method succeeded; otherwise <c>false</c>.
    /// </returns>
    public bool TrySetText(string value)
    {
      // Null returns false without touching the clipboard.
      if (value is null)
        return false;

      try
      {
        // The second argument keeps the copied text on the clipboard after the application exits.
        System.Windows.Clipboard.SetDataObject(value, true);
      }
      catch (ArgumentNullException ex)
      {
        // Ignore instead of crashing
        // E.g. Do paste operation on an empty list -> Text ('null') that should be put into the clipboard
        Log.Warn("Failed to copy to clipboard", ex);
        // Each failure is logged and reported as false instead of being thrown to the caller.
        return false;
      }
      catch (ExternalException ex)
      {
        Log.Warn("Failed to copy to clipboard", ex);
        return false;
      }
      catch (ThreadStateException ex)
      {
        Log.Warn("Failed to copy to clipboard", ex);
        return false;
      }
      catch (Exception ex) when (ex.IsNotFatal())
      {
        // Fatal exceptions are not caught here, so they still propagate.
        Log.Warn("Failed to copy to clipboard", ex);
        return false;
      }

      return true;
    }
  }
}
