using System;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver.DeviceStreamActive.V1;

/// <summary>
/// Device stream is active
/// </summary>
[MessageId("bodyWornLiveStreamingDeviceStreamActiveEvent")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class DeviceStreamActiveEventV1
{
    /// <summary>
    /// The device whose stream is active
    /// </summary>
    public LiveStreamingDevice Device { get; set; }
        
    /// <summary>
    /// The timestamp of the activation
    /// </summary>
    public DateTime Timestamp { get; set; }
        
    /// <summary>
    /// Session ID, if part of a session
    /// </summary>
    public string SessionId { get; set; }
        
    /// <summary>
    /// The trigger type event
    /// </summary>
    public string TriggerType { get; set; }
}
