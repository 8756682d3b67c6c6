using System;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver.DeviceStreamUnavailable.V1;

/// <summary>
/// Device stream is unavailable
/// </summary>
[MessageId("bodyWornLiveStreamingDeviceStreamUnavailableEvent")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class DeviceStreamUnavailableEventV1
{
    /// <summary>
    /// The device whose stream is unavailable
    /// </summary>
    public LiveStreamingDevice Device { get; set; }
        
    /// <summary>
    /// The timestamp of the availability
    /// </summary>
    public DateTime Timestamp { get; set; }
}
