/*
 * Request and response pair that lists trigger instances. The request carries only a component id,
 * and the response returns a reply status plus a nullable list of TriggerInstanceV1, each with its
 * int InstanceId, enabled flag and parameter values.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.ListInstances.V1.Models;

[MessageId("listInstancesRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class ListInstancesRequestV1
{
    public string? ComponentId { get; set; }
}

[MessageId("listInstancesResponse")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
public class ListInstancesResponseV1
{ 
    public ReplyStatusV1? ReplyStatus { get; set; } 
    public IReadOnlyList<TriggerInstanceV1>? Instances { get; set; }
}
