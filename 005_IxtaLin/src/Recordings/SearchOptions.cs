using System;

namespace IxtaLin.Recordings
{
    /// <summary>
    /// Search filters for recordings; a null means that filter is not applied. StartAtResultNumber
    /// together with MaxNumberOfResults gives paging through the results. Source has no param entry
    /// and is stored as given.
    /// </summary>
    public class SearchOptions
    {
        /// <param name="startInterval">Optional parameter which sets the start recording interval for fetching recordings. 
        /// Should be union of add StartTimeLocal and AdjustedStartTime.</param>
        /// <param name="endInterval">Optional parameter which sets the end recording interval for fetching recordings. 
        /// Should be union of add EndTimeLocal and AdjustedEndTimeLocal</param>
        /// <param name="diskId">Optional parameter which sets the disk id for fetching recordings.</param>
        /// <param name="maxNumberOfResults">Optional parameter which sets the maximum number of recordings.</param>
        /// <param name="isSortOrderAscending">Optional parameter which sets the sort order of recordings. Default true.</param>
        /// <param name="eventId">Optional parameter which sets by which event the recordings are filtered.</param>
        public SearchOptions(
            DateTime? startInterval    = null,
            DateTime? endInterval      = null,
            string diskId              = null,
            int? maxNumberOfResults    = null,
            int? startAtResultNumber   = null,
            bool? isSortOrderAscending = null,
            string eventId             = null,
            string source              = null)
        {
            // Values are stored as given, so an end before the start or a negative count is not
            // rejected here.
            StartInterval = startInterval;
            EndInterval = endInterval;
            DiskId = diskId;
            MaxNumberOfResults = maxNumberOfResults;
            StartAtResultNumber = startAtResultNumber;
            IsSortOrderAscending = isSortOrderAscending;
            EventId = eventId;
            Source = source;
        }

        public DateTime? StartInterval { get; }

        public DateTime? EndInterval { get; }

        public string DiskId { get; }

        public int? MaxNumberOfResults { get; }

        public int? StartAtResultNumber { get; } 

        public bool? IsSortOrderAscending { get; }

        public string EventId { get; }

        public string Source { get; }
    }
}
