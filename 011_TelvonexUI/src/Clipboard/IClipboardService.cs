namespace Telvonex.UI.Clipboard
{
  #region Usings


  #endregion


  /// <summary>
  /// Defines a service that copies content to the clipboard.
  /// </summary>
  public interface IClipboardService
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
    bool TrySetText(string value);
  }
}
