using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver.StreamServerInfo.V1;

/// <summary>
/// Stream server information
/// </summary>
[MessageId("bodyWornLiveStreamingStreamServerInfoEvent")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class StreamServerInfoEventV1
{
    /// <summary>
    /// TCP port number
    /// </summary>
    public ushort TcpPort { get; set; }
}
