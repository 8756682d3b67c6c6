namespace Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver;

/// <summary>
/// Wearer details
/// </summary>
public class WearerInfo
{
    /// <summary>
    /// Wearer ID
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Wearer name
    /// </summary>
    public string Name { get; set; }
}
