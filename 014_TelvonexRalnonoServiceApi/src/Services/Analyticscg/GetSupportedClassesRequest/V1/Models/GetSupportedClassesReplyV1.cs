/*
 * Reply payload listing the SupportedClasses entries for a device, plus a ReplyStatusV1 whose
 * StatusCode is JSON-required and counts as success only when it equals ReplyStatusCode.Ok (0).
 */
using System.Collections.Generic;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.GetSupportedClassesRequest.V1.Models;

/// <summary>
/// HeaderVersions.V2Text resolves to "2.0.0".
/// </summary>
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
[MessageId("getSupportedClassesReply")]
public class GetSupportedClassesReplyV1
{
    /// <summary>
    /// Classes suppored by the device
    /// </summary>
    public IEnumerable<SupportedClasses> SupportedClasses { get; set; }

    /// <summary>
    /// Status of the reply
    /// </summary>
    public ReplyStatusV1 Status { get; set; }
}
