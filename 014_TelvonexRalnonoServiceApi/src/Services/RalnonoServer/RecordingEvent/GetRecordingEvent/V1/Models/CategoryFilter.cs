using System;
using System.Collections.Generic;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.RecordingEvent.GetRecordingEvent.V1.Models;

/// <summary>
/// Contains filter requirements for event categories.
/// </summary>
public class CategoryFilter
{
    /// <summary>
    /// Whether or not to include recording events without an event category.
    /// </summary>
    public bool IncludeUncategorized { get; set; }

    /// <summary>
    /// List of category ids to include.
    /// Recording events with any of the supplied categories will be included.
    /// </summary>
    [MinItems(1)]
    public IReadOnlyList<Guid> Categories { get; set; }
}
