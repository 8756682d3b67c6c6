/*
 * Request and response pair for unregistering a trigger group, addressed by component id and group
 * id. The response carries only a nullable reply status.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.UnregisterGroup.V1.Models;

[MessageId("unregisterGroupRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class UnregisterGroupRequestV1
{
    public string? ComponentId { get; set; }
    public string? GroupId { get; set; }
}

[MessageId("unregisterGroupResponse")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class UnregisterGroupResponseV1
{ 
    public ReplyStatusV1? ReplyStatus { get; set; }
}
