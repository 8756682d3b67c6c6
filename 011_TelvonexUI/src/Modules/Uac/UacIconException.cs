using System;
using System.Runtime.InteropServices;

namespace Telvonex.UI.Modules.Uac
{
  /// <summary>
  /// Thrown when the call to SHGetStockIconInfo fails, indicating that the UAC shield icon could not be retrieved.
  /// </summary>
  [Serializable]
  class UacIconException : COMException
  {
    /// <summary>
    /// result is the HRESULT returned by SHGetStockIconInfo, kept as the COMException error code.
    /// </summary>
    internal UacIconException(int result) : base("SHGetStockIconInfo execution failure", result)
    {
    }
  }
}
