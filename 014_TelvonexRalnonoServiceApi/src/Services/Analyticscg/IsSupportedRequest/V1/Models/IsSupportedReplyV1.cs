/*
 * Reply carrying a support flag and an ErrorV1.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.IsSupportedRequest.V1.Models;

[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
[MessageId("isSupportedReply")]
public class IsSupportedReplyV1
{
    /// <summary>
    /// Stays false when the payload omits it.
    /// </summary>
    public bool IsSupported { get; set; }

    /// <summary>
    /// Holds a code and text for both message and reason.
    /// </summary>
    public ErrorV1 Error { get; set; }
}
