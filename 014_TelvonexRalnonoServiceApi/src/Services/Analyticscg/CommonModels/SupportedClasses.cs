namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;

/// <summary>
/// Contains supported classes for the devices.
/// </summary>
public class SupportedClasses
{
    /// <summary>
    /// Supported class type enum.
    /// </summary>
    public string Type { get; set; }
        
    /// <summary>
    /// Secondary type enum to the main class type. 
    /// </summary>
    public string[] SubTypes { get; set; }
}
