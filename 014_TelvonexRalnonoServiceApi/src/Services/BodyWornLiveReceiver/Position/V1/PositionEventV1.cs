using System;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver.Position.V1;

/// <summary>
/// New device position received
/// </summary>
[MessageId("bodyWornLiveStreamingPositionEvent")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class PositionEventV1
{
    /// <summary>
    /// The device whose position is reported
    /// </summary>
    public LiveStreamingDevice Device { get; set; }

    /// <summary>
    /// The timestamp of the position
    /// </summary>
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// The latitude of the position
    /// </summary>
    public double Latitude { get; set; }

    /// <summary>
    /// The longitude of the position
    /// </summary>
    public double Longitude { get; set; }

    /// <summary>
    /// The estimated horizontal position error (EHPE) of the position
    /// </summary>
    public double Ehpe { get; set; }
}
