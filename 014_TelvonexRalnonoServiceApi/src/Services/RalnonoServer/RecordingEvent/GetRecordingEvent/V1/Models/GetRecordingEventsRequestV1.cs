using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.RecordingEvent.GetRecordingEvent.V1.Models;

/// <summary>
/// Request message for querying recording events.
/// </summary>
[MessageId("getRecordingEventsRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class GetRecordingEventsRequestV1
{
    /// <summary>
    /// The ids of cameras to get recording events for.
    /// </summary>
    [Required]
    [ValidateEachItem(typeof(CameraIdAttribute))]
    [MinItems(1)]
    public IReadOnlyList<string> CameraIds { get; set; }
        
    /// <summary>
    /// The start time of the time span.
    /// </summary>
    [Required]
    public DateTime StartTime { get; set; }
        
    /// <summary>
    /// The stop time of the time span.
    /// </summary>
    [Required]
    public DateTime StopTime { get; set; }

    /// <summary>
    /// Filter on the event categories of the recording events.
    /// </summary>
    [ValidateObject]
    public CategoryFilter CategoryFilter { get; set; }

    /// <summary>
    /// How a returned value should be sorted.
    /// </summary>
    public SortOrder SortOrder { get; set; }

    /// <summary>
    /// Cursor for continuing a query.
    /// Only the most recent cursor can be used.
    /// </summary>
    [Cursor]
    public string Cursor { get; set; }
        
    /// <summary>
    /// Number of returned values per cursor.
    /// Default 20.
    /// </summary>
    [Range(minimum: 1, maximum: 1000, ErrorMessage = "Limit must be between 1 and 1000.")]
    public int Limit { get; set; } = 20;
}
