using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Utility;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.ConfigurationChangedEvent.V2.Models;

/// <summary>
/// Application, Result and ScenarioAction are nullable, so a missing value is distinguishable from
/// the enum's default member.
/// </summary>
[MessageVersion("2.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
[MessageId("configurationChangedEvent")]
public class ConfigurationChangedPublishEventV2
{
    /// <summary>
    /// ID associated with the request
    /// </summary>
    public string RequestId { get; set; }

    /// <summary>
    /// Name of application
    /// </summary>
    public Application? Application { get; set; }

    /// <summary>
    /// Indicates login configuration quaility
    /// </summary>
    public AoaConfigurationResult? Result { get; set; }
        
    /// <summary>
    /// One of the actions that can be done to a scenario
    /// </summary>
    public ScenarioAction? ScenarioAction { get; set; }   

    /// <summary>
    /// Error occured
    /// </summary>
    public ErrorV1 Error { get; set; }
        
    /// <summary>
    /// Information about the scenario
    /// </summary>
    public Scenario Scenario { get; set; }
        
    /// <summary>
    /// Returns a string representation
    /// </summary>
    public override string ToString()
    {
        // Nested Error and Scenario print through their own ToString overrides.
        return ModelToStringHelper.GetPropertiesString(this);
    }
}
