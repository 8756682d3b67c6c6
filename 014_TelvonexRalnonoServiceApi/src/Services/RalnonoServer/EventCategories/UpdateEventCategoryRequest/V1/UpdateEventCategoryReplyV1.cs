/*
 * Reply to an event category update, holding only a status.
 */
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories.UpdateEventCategoryRequest.V1;

/// <summary>
/// ReplyStatus is marked Required and its StatusCode is JSON-required; ReplyStatusCode.IsOk accepts
/// only 0, so Failed (1) or any other code is not success.
/// </summary>
[MessageId("updateEventCategoryReply")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class UpdateEventCategoryReplyV1
{
    /// <summary>
    /// Reply status.
    /// </summary>
    [Required]
    public ReplyStatusV1 ReplyStatus { get; set; }
}
