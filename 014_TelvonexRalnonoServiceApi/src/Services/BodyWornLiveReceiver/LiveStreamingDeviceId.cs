namespace Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver;

/// <summary>
/// Identitifer of a device
/// </summary>
public class LiveStreamingDeviceId
{
    /// <summary>
    /// System ID
    /// </summary>
    public string SystemId { get; set; }

    /// <summary>
    /// Serial number
    /// </summary>
    public string Serial { get; set; }
}
