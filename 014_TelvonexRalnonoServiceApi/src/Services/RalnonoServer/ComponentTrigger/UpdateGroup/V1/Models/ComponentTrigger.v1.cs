/*
 * Request and response pair for updating a trigger group's help topic, names and descriptions,
 * where the group is addressed by component id and group id. The response holds only a reply
 * status.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.UpdateGroup.V1.Models;

[MessageId("updateGroupRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class UpdateGroupRequestV1
{
    public string? ComponentId { get; set; }
    public string? GroupId { get; set; }

    public string? HelpTopicId { get; set; }
    /// <summary>
    /// Names and Descriptions start as empty maps instead of null, unlike RegisterGroupRequestV1. A
    /// request built without them therefore sends empty maps, not missing values.
    /// </summary>
    public IReadOnlyDictionary<string, string> Names { get; set; } = new Dictionary<string, string>();
    public IReadOnlyDictionary<string, string> Descriptions { get; set; } = new Dictionary<string, string>();
}

[MessageId("updateGroupResponse")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class UpdateGroupResponseV1
{ 
    public ReplyStatusV1? ReplyStatus { get; set; } 
}
