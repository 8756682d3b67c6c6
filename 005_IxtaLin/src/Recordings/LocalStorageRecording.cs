using System;

namespace IxtaLin.Recordings
{
    /// <summary>
    /// A container for recording attributes. Note that most properties correlate to branenor attributes of
    /// attributes of the 'recording' element.
    /// </summary>
    public class LocalStorageRecording
    {
        /// <summary>
        /// Unique identification key for the recording. This is the BRANENOR ID, not the anonymous ID.
        /// </summary>
        public string BranenorRecordingId { get; set; }

        /// <summary>
        /// The disk id attribute of the recording element.
        /// </summary>
        public string DiskId { get; set; }

        /// <summary>
        /// Timestamp for when the recording started.
        /// </summary>
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// Timestamp for when the recording stopped.
        /// </summary>
        public DateTime? StopTime { get; set; }

        /// <summary>
        /// Local time for the start time stamp of the recording. Please pay attention to that
        /// this attribute might be set the Kind = UTC, but it will actually be a recording
        /// set in local time.
        /// The value is set when project manager Recorded Streams Maintenance is installed
        /// on the device.
        /// </summary>
        public DateTime? StartTimeLocal { get; set; }

        /// <summary>
        /// Local time for the stop time stamp of the recording. Please pay attention to that
        /// this attribute might be set the Kind = UTC, but it will actually be a recording
        /// set in local time.
        /// The value is set when project manager Recorded Streams Maintenance is installed
        /// on the device.
        /// </summary>
        public DateTime? StopTimeLocal { get; set; }

        /// <summary>
        /// Differentiates between a continuous and event recording.
        /// Is only set when an event recording with a modified pre-/poscount is marked as a continuous recording.
        /// </summary>
        public string RecordingType { get; set; }

        /// <summary>
        /// Recording status according to Media Service API
        /// </summary>        
        public RecordingStatus Status { get; set; }

        /// <summary>
        /// If true, the recording has been locked and will never by overwritten by newer recordings.
        /// </summary>
        public bool Locked { get; set; }
    }
}
