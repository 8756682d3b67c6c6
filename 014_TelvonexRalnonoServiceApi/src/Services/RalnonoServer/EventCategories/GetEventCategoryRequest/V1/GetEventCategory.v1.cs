/*
 * Defines the getEventCategoriesRequest message, which has no body, and its reply, which carries a
 * required status and a required list of EventCategory items.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories.GetEventCategoryRequest.V1;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories.GetEventCategoryRequest.V1;

[MessageId("getEventCategoriesReply")]
[MessageVersion("1.1.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class GetEventCategoriesReplyV1
{
    [Required]
    public ReplyStatusV1 ReplyStatus { get; set; } = null!;

    /// <summary>
    /// Required rejects a null list, but an empty list passes it.
    /// </summary>
    [Required, ValidateEachItem(typeof(ValidateObjectAttribute))]
    public IReadOnlyList<EventCategory> EventCategories { get; set; } = null!;
}

/// <summary>
/// The request declares no members, so the message id alone identifies it.
/// </summary>
[MessageId("getEventCategoriesRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class GetEventCategoriesRequestV1;
