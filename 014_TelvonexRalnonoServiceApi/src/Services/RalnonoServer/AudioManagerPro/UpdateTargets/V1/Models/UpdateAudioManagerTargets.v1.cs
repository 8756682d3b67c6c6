using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.Common.V1.Models;
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.UpdateTargets.V1.Models;

/// <summary>
/// Request to update properties of existing AudioManagerPro message targets.
/// </summary>
[MessageId("updateTargetsRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class UpdateAudioManagerTargetsRequestV1
{
    /// <summary>
    /// Targets to be updated. Minimum 1, maximum 1000 items.
    /// </summary>
    [Required]
    [ValidateEachItem(typeof(ValidateObjectAttribute))]
    [MinItems(1)]
    [MaxItems(1000)]
    public IReadOnlyList<AudioManagerUpdateTargetV1> Targets { get; set; } = null!;
}

/// <summary>
/// Reply for updating AudioManagerPro message targets.
/// </summary>
[MessageId("updateTargetsReply")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class UpdateAudioManagerTargetsReplyV1
{
    /// <summary>
    /// Status of the operation. Must not be null.
    /// </summary>
    [Required]
    public ReplyStatusV1 ReplyStatus { get; set; } = null!;
}
