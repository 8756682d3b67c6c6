/*
 * Defines the fireInstancesCommand message, version 1.1.0 with a V1 text header. It carries
 * optional int instance ids, trigger, group and component id strings, an activity value and a
 * timestamp, and every one of these is nullable, so any of them can be left out.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.FireInstances.V1.Models;

[MessageId("fireInstancesCommand")]
[MessageVersion("1.1.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class FireInstancesCommandV1
{
    public IReadOnlyList<int>? InstanceIds { get; set; }
    public string? TriggerId { get; set; }
    public string? GroupId { get; set; }
    public string? ComponentId { get; set; }
    public FireInstancesCommandActivityV1? Activity { get; set; }
    public DateTime? Timestamp { get; set; }
}
