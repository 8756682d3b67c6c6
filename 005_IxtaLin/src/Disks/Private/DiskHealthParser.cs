/*
 * Parses a device disk-health XML reply into a read-only list of per-disk health records, each
 * holding its component health entries. Malformed XML is rethrown as a protocol exception. A reply
 * with an error element is raised through the shared general-error check before any health data is
 * read. Disk ids, component ids and wear are required, while overall health and temperature are
 * optional.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Telvonex.Core.Contracts;
using IxtaLin.Common;

namespace IxtaLin.Disks.Private
{
  internal static class DiskHealthParser
  {

    public static IReadOnlyList<DiskHealth> ParseGetHealthResponse(string response)
    {
      Parameter.RequiresNotNullOrWhiteSpace(response);

      try
      {
        return ParseHealthStatus(XDocument.Parse(response));
      }
      catch (XmlException exception)
      {
        throw ExceptionHelper.GetProtocolException(exception, "Failed to parse get disk health response: {0}", exception.Message);
      }
    }

    private static IReadOnlyList<DiskHealth> ParseHealthStatus(XContainer response)
    {
      DiskGeneralErrorParser.ThrowIfGeneralError(response);

      // Only the exact path from root to response to success to status is followed, using
      // namespace-aware names. If any level is missing, the result is an empty list rather than an
      // error.
      var healthStatuses = response.Elements(DiskXmlNames.HealthStatusResponse).Elements(DiskXmlNames.HealthStatusSuccess).Elements(DiskXmlNames.HealthStatus);

      var diskHealths = new List<DiskHealth>();
      foreach (var healthStatusElement in healthStatuses)
      {
        var diskId = healthStatusElement.Attribute(DiskXmlNames.DiskId)?.Value;

        if (diskId == null)
        {
          throw ExceptionHelper.GetProtocolException("Invalid response. No disk id was found for health status. Got the response {0}.", response);
        }

        // Wear is required: a missing attribute or non-integer text such as "high" fails the whole
        // response.
        if (!TryParseIntAttribute(healthStatusElement.Attribute(DiskXmlNames.Wear), out var wear))
        {
          throw ExceptionHelper.GetProtocolException("Invalid response. Wear could not be determined for disk id {0}. Got the response {1}.", diskId, response);
        }

        // Overall health and temperature become null when they are missing or not an integer.
        var overallHealth = ParseIntAttribute(healthStatusElement.Attribute(DiskXmlNames.OverallHealth));
        var temperature = ParseIntAttribute(healthStatusElement.Attribute(DiskXmlNames.Temperature));

        var componentHealthStatuses = ParseComponentHealthStatus(response, healthStatusElement);

        diskHealths.Add(new DiskHealth(diskId, wear, temperature, overallHealth, componentHealthStatuses));
      }

      return diskHealths.AsReadOnly();
    }

    private static IReadOnlyList<RaidDiskComponentHealth> ParseComponentHealthStatus(XContainer response, XElement healthStatusElement)
    {
      // ToList runs the selector at once, so a missing component id or wear throws here and not
      // later, when the list is enumerated.
      return healthStatusElement.Elements(DiskXmlNames.ComponentHealthStatus).Select(componentHealthStatusElement =>
      {
        var componentId = componentHealthStatusElement.Attribute(DiskXmlNames.ComponentId)?.Value;
        if (componentId == null)
        {
          throw ExceptionHelper.GetProtocolException("Invalid response. No component id was found for component health status. Full response is '{0}'.", response);
        }

        if (!TryParseIntAttribute(componentHealthStatusElement.Attribute(DiskXmlNames.Wear), out var wear))
        {
          throw ExceptionHelper.GetProtocolException("Invalid response. Wear could not be determined for disk component id {0}. Full response is '{1}'.", componentId, response);
        }

        var overallHealth = ParseIntAttribute(componentHealthStatusElement.Attribute(DiskXmlNames.OverallHealth));
        var temperature = ParseIntAttribute(componentHealthStatusElement.Attribute(DiskXmlNames.Temperature));

        return new RaidDiskComponentHealth(componentId, wear, temperature, overallHealth);
      }).ToList().AsReadOnly();
    }

    private static bool TryParseIntAttribute(XAttribute attribute, out int intAttribute)
    {
      return int.TryParse(attribute?.Value, out intAttribute);
    }

    /// <summary>
    /// Returns null for a missing attribute as well as for unparsable text, because int.TryParse
    /// fails on a null string.
    /// </summary>
    private static int? ParseIntAttribute(XAttribute attribute)
    {
      if (!TryParseIntAttribute(attribute, out var parsedAttribute))
      {
        return null;
      }

      return parsedAttribute;
    }
  }
}
