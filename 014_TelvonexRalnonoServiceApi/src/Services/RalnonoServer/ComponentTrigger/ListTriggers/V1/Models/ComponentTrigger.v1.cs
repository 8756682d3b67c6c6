/*
 * Request and response pair that lists triggers. The request carries only a component id, and the
 * response returns a reply status plus a nullable list of TriggerV1, each including its nested
 * parameters and their options.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.ListTriggers.V1.Models;

[MessageId("listTriggersRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class ListTriggersRequestV1
{
    public string? ComponentId { get; set; }
}

[MessageId("listTriggersResponse")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class ListTriggersResponseV1
{ 
    public ReplyStatusV1? ReplyStatus { get; set; } 
    public IReadOnlyList<TriggerV1>? Triggers { get; set; }
}
