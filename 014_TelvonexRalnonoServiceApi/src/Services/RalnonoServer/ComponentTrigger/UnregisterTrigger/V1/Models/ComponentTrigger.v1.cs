/*
 * Request and response pair for unregistering a trigger, addressed by component, group and trigger
 * id strings. The response carries only a nullable reply status.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.UnregisterTrigger.V1.Models;

[MessageId("unregisterTriggerRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class UnregisterTriggerRequestV1
{
    public string? ComponentId { get; set; }
    public string? GroupId { get; set; }
    public string? TriggerId { get; set; }
}

[MessageId("unregisterTriggerResponse")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class UnregisterTriggerResponseV1
{ 
    public ReplyStatusV1? ReplyStatus { get; set; }
}
