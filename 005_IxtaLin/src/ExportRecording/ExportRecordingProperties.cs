using System;

namespace IxtaLin.ExportRecording
{
    /// <summary>
    /// Various properites of the export recording operation.
    /// </summary>
    public class ExportRecordingProperties
    {
        /// <summary>
        /// Plain immutable holder with no checks on its values. EstimatedFileSize is an int, so
        /// sizes above about 2 GB do not fit.
        /// </summary>
        public ExportRecordingProperties(string recordingId,
            ExportFormat exportFormat,
            int estimatedFileSize,
            DateTime startTime,
            DateTime stopTime)
        {
            RecordingId = recordingId;
            ExportFormat = exportFormat;
            EstimatedFileSize = estimatedFileSize;
            StartTime = startTime;
            StopTime = stopTime;
        }

        /// <summary>
        /// The id of the recording.
        /// </summary>
        public string RecordingId { get; }

        /// <summary>
        /// Approximate file size of the result in bytes.
        /// </summary>
        public int EstimatedFileSize { get; }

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
        public DateTime StopTime { get; }
    }
}
