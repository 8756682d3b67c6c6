/*
 * Plain data for one recording event: its start and stop times, category ids and an integer
 * recording rule.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    using System;
    using System.Collections.Generic;

    public class RecordingEventDto
    {
        public DateTime StartTime { get; set; }

        public DateTime StopTime { get; set;}

        public IReadOnlyCollection<Guid> EventCategories { get; set; }

        public int PredefinedRecordingRule { get; set; }
    }
}
