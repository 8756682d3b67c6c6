/*
 * Version 1 request that adds a batch of audio manager targets. The message id, version and header
 * format come from its attributes.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.Common.V1.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.AddTargets.V1.Models;

[MessageId("addTargetsRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class AddAudioManagerTargetsRequestV1
{
    /// <summary>
    /// The list is required and must hold 1 to 1000 targets, and each target is checked by
    /// ValidateObjectAttribute against its own annotations.
    /// </summary>
    [Required]
    [ValidateEachItem(typeof(ValidateObjectAttribute))]
    [MinItems(1)]
    [MaxItems(1000)]
    public IReadOnlyList<AudioManagerTargetV1> Targets { get; set; }
}
