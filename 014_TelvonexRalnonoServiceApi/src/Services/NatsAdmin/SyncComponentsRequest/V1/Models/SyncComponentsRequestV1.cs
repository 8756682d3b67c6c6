using System.Collections.Generic;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Models;

/// <summary>
/// Message id and versions must match what both requester and replier expect.
/// </summary>
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V1Text)]
[MessageId("syncComponentsRequest")]
public class SyncComponentsRequestV1
{
    /// <summary>
    /// Components to be synchronized ids. If not specified, all components will be synchronized.
    /// </summary>
    public IEnumerable<string> ComponentIds { get; set; }
}
