using System.Text.Json.Serialization;
using Telvonex.Ralnono.ServiceApi.Utility;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;

/// <summary>
/// Error info
/// </summary>
public class MessageV1
{
    /// <summary>
    /// Error code
    /// </summary>
    public int Code { get; set; }
        
    /// <summary>
    /// Error text
    /// </summary>
    [JsonPropertyName("Message")]
    public string Text { get; set; }

    /// <summary>
    /// Returns a string representation
    /// </summary>
    public override string ToString()
    {
        // The helper prints the C# name Text, while JSON uses "Message".
        return ModelToStringHelper.GetPropertiesString(this);
    }
}
