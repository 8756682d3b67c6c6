/*
 * Request payload asking for the supported classes of one device for one application.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.GetSupportedClassesRequest.V1.Models;

/// <summary>
/// AddScenarioRequestV1 carries Application as a string, but AppName here uses the Application
/// type.
/// </summary>
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
[MessageId("getSupportedClassesRequest")]
public class GetSupportedClassesRequestV1
{
    /// <summary>
    /// Device identifier
    /// </summary>
    public string DeviceId { get; set; }

    /// <summary>
    /// Name of application
    /// </summary>
    public Application AppName { get; set; }
}
