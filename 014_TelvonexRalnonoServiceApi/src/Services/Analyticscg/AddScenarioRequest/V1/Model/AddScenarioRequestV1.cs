using System.Collections.Generic;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.AddScenarioRequest.V1.Model;

/// <summary>
/// Application is plain text here, unlike the Application enum used by the other analytics
/// messages.
/// </summary>
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
[MessageId("addScenarioRequest")]
public class AddScenarioRequestV1
{
    /// <summary>
    /// Device identifier
    /// </summary>
    public string DeviceId { get; set; }

    /// <summary>
    /// ID of the VideoView that is used (currently not used for ACAPs)
    /// </summary>
    public int VideoViewToken { get; set; }

    /// <summary>
    /// The device's MAC address
    /// </summary>
    public string MacAddress { get; set; }
        
    /// <summary>
    /// Name of application
    /// </summary>
    public string Application { get; set; }

    /// <summary>
    /// Source activation type 
    /// </summary>
    public string ScenarioType { get; set; }

    /// <summary>
    /// Event classifications to be used by the scenario
    /// </summary>
    public IEnumerable<SupportedClasses> Classes { get; set; }
}
