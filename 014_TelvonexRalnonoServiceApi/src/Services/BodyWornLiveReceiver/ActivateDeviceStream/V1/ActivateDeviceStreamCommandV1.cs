using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver.ActivateDeviceStream.V1;

/// <summary>
/// Activate a device stream
/// </summary>
[MessageId("bodyWornLiveStreamingActivateDeviceStreamCommand")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class ActivateDeviceStreamCommandV1
{
    /// <summary>
    /// The device stream to activate
    /// </summary>
    public LiveStreamingDeviceId DeviceId { get; set; }
}
