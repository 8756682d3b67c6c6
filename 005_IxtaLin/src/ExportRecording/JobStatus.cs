namespace IxtaLin.ExportRecording
{
    /// <summary>
    /// The status of an export job to an external disk.
    /// </summary>
    public class JobStatus
    {
        /// <summary>
        /// Progress is stored as given; this class does not limit its range.
        /// </summary>
        public JobStatus(ExternalExportStatus status, int progress)
        {
            Status = status;
            Progress = progress;
        }

        /// <summary>
        /// The current state of the export job.
        /// </summary>
        public ExternalExportStatus Status { get; }

        /// <summary>
        /// The progress of the export job.
        /// </summary>
        public int Progress { get; }
    }
}
