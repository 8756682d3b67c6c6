/*
 * Version 1 reply to a remove-targets request. It carries only a required reply status, and its
 * attributes set the message id, version and header format.
 */
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.Common.V1.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.RemoveTargets.V1.Models;

[MessageId("removeTargetsReply")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class RemoveAudioManagerTargetsReplyV1
{
    [Required]
    public ReplyStatusV1 ReplyStatus { get; set; }
}
