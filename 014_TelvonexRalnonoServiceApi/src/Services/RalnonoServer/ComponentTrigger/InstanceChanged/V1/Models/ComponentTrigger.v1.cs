/*
 * Event message that wraps a single TriggerInstanceV1, giving the receiver the instance's ids,
 * enabled flag and parameter values. Instance itself is nullable.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.Common.V1.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.InstanceChanged.V1.Models;

[MessageId("instanceChangedEvent")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class InstanceChangedEventV1
{
    public TriggerInstanceV1? Instance { get; set; }
}
