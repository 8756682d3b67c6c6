/*
 * Request asking about support for one device, application and source type.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.IsSupportedRequest.V1.Models;

[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
[MessageId("isSupportedRequest")]
public class IsSupportedRequestV1
{
    public string DeviceId { get; set; }

    /// <summary>
    /// Uses the Application type, not a string as in AddScenarioRequestV1.
    /// </summary>
    public Application AppName { get; set; }

    public TypeOfSource TypeOfSource { get; set; }
}
