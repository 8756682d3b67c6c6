using System;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver.DeviceStreamAvailable.V1;

/// <summary>
/// Device stream is available
/// </summary>
[MessageId("bodyWornLiveStreamingDeviceStreamAvailableEvent")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class DeviceStreamAvailableEventV1
{
    /// <summary>
    /// The device whose stream is available
    /// </summary>
    public LiveStreamingDevice Device { get; set; }
        
    /// <summary>
    /// The timestamp of the availability
    /// </summary>
    public DateTime Timestamp { get; set; }
}
