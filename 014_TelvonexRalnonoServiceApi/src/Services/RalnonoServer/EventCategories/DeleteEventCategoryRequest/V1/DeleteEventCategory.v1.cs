/*
 * Defines the deleteEventCategoryRequest message, which identifies one category by Guid, and its
 * reply, which carries only a status. Both properties are marked Required.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories.DeleteEventCategoryRequest.V1;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories.DeleteEventCategoryRequest.V1;

[MessageId("deleteEventCategoryReply")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class DeleteEventCategoryReplyV1
{
    [Required]
    public ReplyStatusV1 ReplyStatus { get; set; } = null!;
}

[MessageId("deleteEventCategoryRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class DeleteEventCategoryRequestV1 
{
    /// <summary>
    /// The id is a nullable Guid so that a missing value stays null and Required can reject it. A
    /// plain Guid would take its default value instead, and Required would always pass.
    /// </summary>
    [Required]
    public Guid? EventCategoryId { get; set; }
}
