/*
 * Request and response pair for registering a trigger and its parameter list under a component and
 * group. The request is at message version 1.1.0, while the response stays at 1.0.0 and holds only
 * a reply status.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.RegisterTrigger.V1.Models;

[MessageId("registerTriggerRequest")]
[MessageVersion("1.1.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class RegisterTriggerRequestV1
{
    public string? ComponentId { get; set; }
    public string? GroupId { get; set; }
    public string? TriggerId { get; set; }
    
    /// <summary>
    /// Both properties are nullable with no default, unlike UpdateTriggerRequestV1, so a handler
    /// has to accept null for Names and for Parameters.
    /// </summary>
    public IReadOnlyDictionary<string, string>? Names { get; set; }
    public IReadOnlyList<TriggerParameterV1>? Parameters { get; set; }
}

[MessageId("registerTriggerResponse")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class RegisterTriggerResponseV1
{ 
    public ReplyStatusV1? ReplyStatus { get; set; }
}
