/*
 * Version 1 reply to a get-targets request. It returns a required status, an optional batch of
 * targets and a flag, and its attributes set the message id, version and header format.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.Common.V1.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.GetTargets.V1.Models;

[MessageId("getTargetsReply")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class GetAudioManagerTargetsReplyV1
{
    [Required]
    public ReplyStatusV1 ReplyStatus { get; set; }

    /// <summary>
    /// The list is not required and may be null. A list that is present must hold 1 to 1000
    /// targets, each validated as an object.
    /// </summary>
    [ValidateEachItem(typeof(ValidateObjectAttribute))]
    [MinItems(1)]
    [MaxItems(1000)]
    public IReadOnlyList<AudioManagerTargetV1> Targets { get; set; }

    /// <summary>
    /// This flag has no validation and stays false unless it is set.
    /// </summary>
    public bool ContainsLastTarget { get; set; }
}
