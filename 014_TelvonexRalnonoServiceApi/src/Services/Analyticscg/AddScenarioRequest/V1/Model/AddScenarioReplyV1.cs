using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.AddScenarioRequest.V1.Model;

/// <summary>
/// Result and ScenarioAction are nullable, while Application always deserializes to some member.
/// </summary>
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
[MessageId("addScenarioReply")]
public class AddScenarioReplyV1
{
    /// <summary>
    /// Result of sending the AOA configuration
    /// </summary>
    public AoaConfigurationResult? Result { get; set; }

    /// <summary>
    /// Name of application  
    /// </summary>
    public Application Application { get; set; }

    /// <summary>
    /// One of the actions that can be done to a scenario
    /// </summary>
    public ScenarioAction? ScenarioAction { get; set; }

    /// <summary>
    /// Information about the scenario
    /// </summary>
    public Scenario Scenario { get; set; }

    /// <summary>
    /// Error occured
    /// </summary>
    public ErrorV1 Error { get; set; }
}
