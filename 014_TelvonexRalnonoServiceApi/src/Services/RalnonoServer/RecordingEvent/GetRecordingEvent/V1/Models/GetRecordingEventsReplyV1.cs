/*
 * Reply page for a recording event query: a required status, the matching events and a cursor
 * string.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.RecordingEvent.GetRecordingEvent.V1.Models;

/// <summary>
/// RecordingEvents applies ValidateObjectAttribute to each item, and each
/// RecordingEventWithCategories marks its own CameraId, times and Categories Required; NextCursor
/// carries the same Cursor attribute as the request's Cursor field.
/// </summary>
[MessageId("getRecordingEventsReply")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class GetRecordingEventsReplyV1
{
    /// <summary>
    /// Reply status.
    /// </summary>
    [Required]
    public ReplyStatusV1 ReplyStatus { get; set; }
        
    /// <summary>
    /// List of recording events.
    /// </summary>
    [ValidateEachItem(typeof(ValidateObjectAttribute))]
    public IReadOnlyList<RecordingEventWithCategories> RecordingEvents { get; set; }

    /// <summary>
    /// Cursor for received object.
    /// </summary>
    [Cursor]
    public string NextCursor { get; set; }
}
