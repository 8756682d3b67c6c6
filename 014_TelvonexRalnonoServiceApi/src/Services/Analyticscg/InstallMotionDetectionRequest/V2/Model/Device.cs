using Telvonex.Ralnono.ServiceApi.Utility;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.InstallMotionDetectionRequest.V2.Model;

/// <summary>
/// Device
/// </summary>
public class Device
{
    /// <summary>
    /// request ID
    /// </summary>
    public string RequestId { get; set; }
        
    /// <summary>
    /// Device ID
    /// </summary>
    public string DeviceId { get; set; }
        
    /// <summary>
    /// video view token
    /// </summary>
    public int VideoViewToken { get; set; }
        
    /// <summary>
    /// MAC address
    /// </summary>
    public string MacAddress { get; set; }
        
    /// <summary>
    /// application
    /// </summary>
    public string Application { get; set; }

    /// <summary>
    /// Returns a string representation
    /// </summary>
    public override string ToString()
    {
        // Lists every property, including nulls, through the reflection helper.
        return ModelToStringHelper.GetPropertiesString(this);
    }
}
