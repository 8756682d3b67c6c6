using System;

namespace IxtaLin.ExportRecording
{
    public class ExportRecordingOptions
    {
        /// <summary>
        /// The request builders require RecordingId and DiskId to be non-blank and the format to be
        /// known. A null StopTime leaves out the stop time parameter. FilePath is sent only for
        /// external export.
        /// </summary>
        public ExportRecordingOptions(string recordingId, string diskId, ExportFormat exportFormat, DateTime startTime,
            DateTime? stopTime, string filePath = null)
        {
            RecordingId = recordingId;
            DiskId = diskId;
            ExportFormat = exportFormat;
            StartTime = startTime;
            StopTime = stopTime;
            FilePath = filePath;
        }

        /// <summary>
        /// The id of the recording.
        /// </summary>
        public string RecordingId { get; }

        /// <summary>
        /// The id of the disk where the recordings are stored.
        /// </summary>
        public string DiskId { get; }

        /// <summary>
        /// The recording file format.
        /// </summary>
        public ExportFormat ExportFormat { get; }

        /// <summary>
        /// The start time for the export.
        /// </summary>
        public DateTime StartTime { get; }

        /// <summary>
        /// The stop time for the export.
        /// </summary>
        public DateTime? StopTime { get; }

        /// <summary>
        /// The filepath where the video must be saved.
        /// </summary>
        public string FilePath { get; }
    }
}
