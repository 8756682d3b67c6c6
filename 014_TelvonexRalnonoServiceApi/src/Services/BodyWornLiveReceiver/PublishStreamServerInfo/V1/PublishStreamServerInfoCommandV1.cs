using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver.PublishStreamServerInfo.V1;

/// <summary>
/// Requests stream server information
/// </summary>
[MessageId("bodyWornLiveStreamingPublishStreamServerInfoCommand")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class PublishStreamServerInfoCommandV1
{
}
