namespace Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver;

/// <summary>
/// Device information
/// </summary>
public class LiveStreamingDevice
{
    /// <summary>
    /// Device ID
    /// </summary>
    public LiveStreamingDeviceId Id { get; set; }

    /// <summary>
    /// Device wearer
    /// </summary>
    public WearerInfo Wearer { get; set; }
}
