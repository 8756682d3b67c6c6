/*
 * Reply carrying only a ReplyStatusV1.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Models;

/// <summary>
/// Uses header version V1Text ("1.0.0"), unlike the Analyticscg messages, which use V2Text.
/// </summary>
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
[MessageId("syncComponentsReply")]
public class SyncComponentsReplyV1
{
    public ReplyStatusV1 ReplyStatus { get; set; }
}
