/*
 * Checks a disk-properties reply that carries no data. Malformed XML and error elements become
 * exceptions, and the reply is accepted only when it holds a general-success element at any depth.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Telvonex.Core.Contracts;
using IxtaLin.Common;

namespace IxtaLin.Disks.Private
{
  internal static class DiskPropertiesResponseParser
  {
    public static void ParseGeneralSuccessResponse(string response)
    {
      Parameter.RequiresNotNullOrWhiteSpace(response);

      try
      {
        ThrowIfNotGeneralSuccess(XDocument.Parse(response));
      }
      catch (XmlException exception)
      {
        ExceptionHelper.ThrowProtocolException(exception, "Invalid response: {0}, {1}", response, exception.Message);
      }
    }

    private static void ThrowIfNotGeneralSuccess(XContainer response)
    {
      DiskGeneralErrorParser.ThrowIfGeneralError(response);

      // This runs after the error scan, so a reply holding both an error and a success element is
      // treated as an error.
      if (response.Descendants().Any(d => d.Name.LocalName == DiskXmlNames.GeneralSuccess.LocalName))
      {
        return;
      }

      ExceptionHelper.ThrowProtocolException("Response did not contain expected data. Response: {0}", response);
    }
  }
}
