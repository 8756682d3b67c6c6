/*
 * Request and response pair for a single trigger, addressed by component, group and trigger id
 * strings. The response carries a reply status and a TriggerV1 together with its nested
 * parameters. Every property on both classes is nullable, so a missing id or an absent Trigger
 * arrives as null.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.GetTrigger.V1.Models;

[MessageId("getTriggerRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class GetTriggerRequestV1
{
    public string? ComponentId { get; set; }
    public string? GroupId { get; set; }
    public string? TriggerId { get; set; }
}

[MessageId("getTriggerResponse")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class GetTriggerResponseV1
{
    
    public ReplyStatusV1? ReplyStatus { get; set; }
    public TriggerV1? Trigger { get; set; }
}
