using Telvonex.Ralnono.ServiceApi.Utility;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;

/// <summary>
/// Detailed info about the scenario
/// </summary>
public class Scenario
{
    /// <summary>
    /// URL of the scenario
    /// </summary>
    public string Url { get; set; }
        
    /// <summary>
    /// The number of the VideoView that is displayed in the layout
    /// </summary>
    public int DeviceView { get; set; }
        
    /// <summary>
    /// Schema for the simple items in the event
    /// </summary>
    public string EventTopic { get; set; }
        
    /// <summary>
    /// Name of the data in the event
    /// </summary>
    public string SimpleItemName { get; set; }
        
    /// <summary>
    /// What is actiated when the condition is activated
    /// </summary>
    public string ActiveValue { get; set; }
        
    /// <summary>
    /// What is actiated when the condition is deactivated
    /// </summary>
    public string DeactiveValue { get; set; }

    /// <summary>
    /// Returns a string representation
    /// </summary>
    public override string ToString()
    {
        // Prints all six properties, including null ones.
        return ModelToStringHelper.GetPropertiesString(this);
    }
}
