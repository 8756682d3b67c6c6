/*
 * Defines the createEventCategoryRequest message and its reply, which carries only a status. The
 * request properties use DataAnnotations and the HexColor attribute for validation.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories.CreateEventCategoryRequest.V1;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories.CreateEventCategoryRequest.V1;

[MessageId("createEventCategoryReply")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class CreateEventCategoryReplyV1
{
    public ReplyStatusV1 ReplyStatus { get; set; } = null!;
}

[MessageId("createEventCategoryRequest")]
[MessageVersion("1.1.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class CreateEventCategoryRequestV1
{
    [Required]
    [StringLength(255, MinimumLength = 1)]
    public string Name { get; set; } = null!;

    /// <summary>
    /// EventCategoryId is nullable and has no validation attribute, so a request may leave it out.
    /// </summary>
    public Guid? EventCategoryId { get; set; }

    /// <summary>
    /// Range accepts null, so KeepTime may be omitted. When it is present, 1 and 9999 pass, while 0
    /// or 10000 fail.
    /// </summary>
    [Range(1, 9999)]
    public int? KeepTime { get; set; }

    [HexColor]
    public string? Color { get; set; }
}
