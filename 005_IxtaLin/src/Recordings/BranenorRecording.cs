/*
 * Holds the attributes of one recording. The constructor copies each argument into a property, and
 * nothing in the class assigns those properties again. Start and stop times appear twice: once as
 * nullable DateTime and once as nullable DateTimeOffset in the Local pair.
 */
using System;

namespace IxtaLin.Recordings
{
    public class BranenorRecording
    {
        /// <summary>
        /// No argument is checked. Null ids, null times and a stop time earlier than the start time
        /// are all stored as passed. Video and audio info stay null when left out, so callers must
        /// test them before reading their fields.
        /// </summary>
        public BranenorRecording(string recordingId, string diskId, string eventId, string eventTrigger, DateTime? startTime, DateTime? stopTime, DateTimeOffset? startTimeLocal, DateTimeOffset? stopTimeLocal, RecordingType recordingType, RecordingStatus status, bool locked, string source, RecordingVideoInfo recordingVideoInfo = null, RecordingAudioInfo recordingAudioInfo = null)
        {
            RecordingId = recordingId;
            DiskId = diskId;
            EventId = eventId;
            EventTrigger = eventTrigger;
            StartTime = startTime;
            StopTime = stopTime;
            StartTimeLocal = startTimeLocal;
            StopTimeLocal = stopTimeLocal;
            RecordingType = recordingType;
            Status = status;
            Locked = locked;
            Source = source;
            VideoInfo = recordingVideoInfo;
            AudioInfo = recordingAudioInfo;
        }

        public string RecordingId { get; private set; }

        public string DiskId { get; private set; }

        public string EventId { get; private set; }

        public string EventTrigger { get; private set; }

        public DateTime? StartTime { get; private set; }

        public DateTime? StopTime { get; private set; }

        public DateTimeOffset? StartTimeLocal { get; private set; }

        public DateTimeOffset? StopTimeLocal { get; private set; }

        public RecordingType RecordingType { get; private set; }

        public RecordingStatus Status { get; private set; }

        public bool Locked { get; private set; }

        public string Source { get; private set; }

        public RecordingVideoInfo VideoInfo { get; private set; }

        public RecordingAudioInfo AudioInfo { get; private set; }
    }
}
