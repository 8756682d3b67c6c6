using System.Text.Json.Serialization;
using Telvonex.Ralnono.ServiceApi.Utility;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;

/// <summary>
/// Reason of failure
/// </summary>
public class ReasonV1
{
    /// <summary>
    /// Error code
    /// </summary>
    public int Code { get; set; }
        
    /// <summary>
    /// Error text
    /// </summary>
    [JsonPropertyName("Reason")]
    public string Text { get; set; }
        
    /// <summary>
    /// Source of error message
    /// </summary>
    public string Origin { get; set; }

    /// <summary>
    /// Returns a string representation
    /// </summary>
    public override string ToString()
    {
        // The helper prints the C# name Text, while JSON uses "Reason".
        return ModelToStringHelper.GetPropertiesString(this);
    }
}
