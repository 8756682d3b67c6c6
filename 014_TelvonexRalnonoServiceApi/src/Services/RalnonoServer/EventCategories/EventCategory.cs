using System;
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories;

/// <summary>
/// Event category.
/// </summary>
public class EventCategory
{
    /// <summary>
    /// The id of the event category.
    /// </summary>
    [Required]
    public Guid? EventCategoryId { get; set; }

    /// <summary>
    /// The event name.
    /// </summary>
    [Required]
    [StringLength(maximumLength: 255)]
    public string Name { get; set; }

    /// <summary>
    /// Keep recordings for this number of days.
    /// </summary>
    [Range(minimum: 1, maximum: 9999)]
    public int? KeepTime { get; set; }

    /// <summary>
    /// The color of the event category in hexadecimal format with rgb.
    /// The format is #RRGGBB
    /// </summary>
    [HexColor]
    public string Color { get; set; }

    /// <summary>
    /// Number of events of this event category.
    /// </summary>
    [Required]
    public int NumberOfEvents { get; set; }
}
