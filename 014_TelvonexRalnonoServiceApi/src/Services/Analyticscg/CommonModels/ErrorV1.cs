using Telvonex.Ralnono.ServiceApi.Utility;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;

/// <summary>
/// Error message
/// </summary>
public class ErrorV1
{
    /// <summary>
    /// Details of the error message
    /// </summary>
    public MessageV1 Message { get; set; }
        
    /// <summary>
    /// Reason of failure
    /// </summary>
    public ReasonV1 Reason { get; set; }
        
    /// <summary>
    /// Returns a string representation
    /// </summary>
    public override string ToString()
    {
        // Message and Reason print through their own ToString overrides.
        return ModelToStringHelper.GetPropertiesString(this);
    }
}
