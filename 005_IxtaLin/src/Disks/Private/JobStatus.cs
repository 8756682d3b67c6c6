namespace IxtaLin.Disks.Private
{
    /// <summary>
    /// Unknown is zero, so a default value never reads as success.
    /// </summary>
    internal enum JobStatus
    {
        /// <summary>
        /// Unknown Job Status,
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Job successfully finished.
        /// </summary>
        Successful = 1,

        /// <summary>
        /// Job failed.
        /// </summary>
        Error = 2
    }
}
