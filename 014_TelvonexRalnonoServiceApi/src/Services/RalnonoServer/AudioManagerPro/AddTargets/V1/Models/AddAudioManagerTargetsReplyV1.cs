/*
 * Version 1 reply to an add-targets request. It carries only a required reply status, and its
 * attributes set the message id, the message version and the header format.
 */
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.AddTargets.V1.Models;

[MessageId("addTargetsReply")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class AddAudioManagerTargetsReplyV1
{
    [Required]
    public ReplyStatusV1 ReplyStatus { get; set; }
}
