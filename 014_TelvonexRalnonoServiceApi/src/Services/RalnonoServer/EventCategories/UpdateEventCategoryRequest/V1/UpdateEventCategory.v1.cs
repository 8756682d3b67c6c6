/*
 * Defines the updateEventCategoryRequest message, where only EventCategoryId is required and Name,
 * KeepTime and Color are nullable. StringLength and Range pass on null, so an omitted field skips
 * those checks. A field that is present must still be 1 to 255 characters long, or fall within 1
 * to 9999.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories.UpdateEventCategoryRequest.V1;

[MessageId("updateEventCategoryRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class UpdateEventCategoryRequestV1
{
    [Required]
    public Guid? EventCategoryId { get; set; }

    [StringLength(255, MinimumLength = 1)]
    public string? Name { get; set; }

    [Range(1, 9999)]
    public int? KeepTime { get; set; }

    [HexColor]
    public string? Color { get; set; }
}
