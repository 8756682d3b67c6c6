using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.RecordingEvent.GetRecordingEvent.V1.Models;

/// <summary>
/// A recording event.
/// </summary>
public class RecordingEventWithCategories
{
    /// <summary>
    /// The id of the camera which contains the recording.
    /// </summary>
    [CameraId]
    [Required]
    public string CameraId { get; set; }

    /// <summary>
    /// The id of the recording.
    /// </summary>
    [Required]
    public int RecordingEventId { get; set; }
        
    /// <summary>
    /// The start time of the recording.
    /// </summary>
    [Required]
    public DateTime StartTime { get; set; }

    /// <summary>
    /// The stop time of the recording.
    /// </summary>
    [Required]
    public DateTime StopTime { get; set; }
        
    /// <summary>
    /// The event categories of the recording.
    /// </summary>
    [Required]
    public IReadOnlyList<Guid> Categories { get; set; }
        
    /// <summary>
    /// The type of predefined rule that triggered the recording.
    /// </summary>
    public PredefinedRecordingRuleType? PredefinedRecordingType { get; set; }
}
