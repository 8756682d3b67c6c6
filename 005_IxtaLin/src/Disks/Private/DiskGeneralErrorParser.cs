/*
 * Looks for an error element anywhere in a device XML reply and, if one is present, turns its
 * numeric code and description into a BranenorDiskErrorCodeException. With no error element it
 * returns quietly and leaves the success check to the caller.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Telvonex.Core.Logging;
using IxtaLin.Common;

namespace IxtaLin.Disks.Private
{
  internal static class DiskGeneralErrorParser
  {
    public static void ThrowIfGeneralError(XContainer root)
    {
      // Matches on the local name only, so the error element is found at any depth and in any
      // namespace; only the first match is used.
      var errorXElement = root.Descendants().FirstOrDefault(d => d.Name.LocalName == DiskXmlNames.ErrorElement.LocalName);
      if (errorXElement == null)
      {
        return;
      }

      var errorCodeXElement = errorXElement.Element(DiskXmlNames.ErrorCode.LocalName);
      var errorDescriptionXElement = errorXElement.Element(DiskXmlNames.ErrorDescription.LocalName);

      if (!int.TryParse(errorCodeXElement?.Value, out var errorCodeNumericValue))
      {
        ExceptionHelper.ThrowProtocolException("Response did not contain expected data. Response: {0}", root);
      }

      var diskErrorCode = (DiskErrorCode)errorCodeNumericValue;

      // An unknown code such as 999 is logged as a warning but is still thrown as that numeric
      // value.
      if (!Enum.IsDefined(typeof(DiskErrorCode), diskErrorCode))
      {
        Log.Warn($"Undefined disk error code '{diskErrorCode}' returned from device.");
      }

      throw GetDiskErrorCodeException(diskErrorCode, "Error response. ErrorCode: {0}, Description: {1}", errorCodeXElement, errorDescriptionXElement);
    }

    /// <summary>
    /// Logs the formatted message and returns the exception, so the caller throws it and the stack
    /// trace starts at the throw site.
    /// </summary>
    private static BranenorDiskErrorCodeException GetDiskErrorCodeException(DiskErrorCode errorCode, string format, params object[] args)
    {
      var formattedMessage = string.Format(CultureInfo.InvariantCulture, format, args);
      Log.Warn(formattedMessage);
      return new BranenorDiskErrorCodeException(errorCode, formattedMessage);
    }
  }
}
