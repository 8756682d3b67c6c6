/*
 * Request and response pair that lists trigger groups. The request carries only a component id,
 * and the response returns a reply status plus a list of TriggerGroupV1. Because the list is
 * nullable, a handler can see null as well as an empty list.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.ListGroups.V1.Models;

[MessageId("listGroupsRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class ListGroupsRequestV1
{
    public string? ComponentId { get; set; }
}

[MessageId("listGroupsResponse")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class ListGroupsResponseV1
{ 
    public ReplyStatusV1? ReplyStatus { get; set; } 
    public IReadOnlyList<TriggerGroupV1>? Groups { get; set; }
}
