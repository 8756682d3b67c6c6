/*
 * Request and response pair for updating a trigger's names and parameters, where the trigger is
 * addressed by component, group and trigger id. The request is at version 1.1.0 and the response
 * at 1.0.0.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.UpdateTrigger.V1.Models;

[MessageId("updateTriggerRequest")]
[MessageVersion("1.1.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class UpdateTriggerRequestV1
{
    public string? ComponentId { get; set; }
    public string? GroupId { get; set; }
    public string? TriggerId { get; set; }

    /// <summary>
    /// Both properties start as empty collections instead of null, unlike RegisterTriggerRequestV1,
    /// so a request built without them sends an empty map and an empty parameter list.
    /// </summary>
    public IReadOnlyDictionary<string, string> Names { get; set; } = new Dictionary<string, string>();
    public IReadOnlyList<TriggerParameterV1> Parameters { get; set; } = new List<TriggerParameterV1>();
}

[MessageId("updateTriggerResponse")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class UpdateTriggerResponseV1
{ 
    public ReplyStatusV1? ReplyStatus { get; set; } 
}
