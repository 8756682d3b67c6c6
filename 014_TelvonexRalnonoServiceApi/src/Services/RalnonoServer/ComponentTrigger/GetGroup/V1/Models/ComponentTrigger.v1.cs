/*
 * Request and response pair for a single trigger group. The request names the group by component
 * id and group id, and the response returns a reply status plus a TriggerGroupV1 from the shared
 * models. Both response properties are nullable, so a handler has to check Group for null before
 * reading it.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.GetGroup.V1.Models;

[MessageId("getGroupRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class GetGroupRequestV1
{
    public string? ComponentId { get; set; }
    public string? GroupId { get; set; }
}

[MessageId("getGroupResponse")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class GetGroupResponseV1
{
    
    public ReplyStatusV1? ReplyStatus { get; set; }
    public TriggerGroupV1? Group { get; set; }
}
