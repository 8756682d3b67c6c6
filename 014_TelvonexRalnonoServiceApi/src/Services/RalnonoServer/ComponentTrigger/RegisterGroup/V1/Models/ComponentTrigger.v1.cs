/*
 * Request and response pair for registering a trigger group under a component. The request sends
 * the ids, a help topic and the name and description maps, and the response holds only a reply
 * status.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.RegisterGroup.V1.Models;

[MessageId("registerGroupRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class RegisterGroupRequestV1
{
    public string? ComponentId { get; set; }
    public string? GroupId { get; set; }
    public string? HelpTopicId { get; set; }
    
    /// <summary>
    /// Unlike UpdateGroupRequestV1, these maps have no default value, so they stay null unless the
    /// sender sets them.
    /// </summary>
    public IReadOnlyDictionary<string, string>? Names { get; set; }
    public IReadOnlyDictionary<string, string>? Descriptions { get; set; }
}

[MessageId("registerGroupResponse")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class RegisterGroupResponseV1
{ 
    public ReplyStatusV1? ReplyStatus { get; set; }
}
