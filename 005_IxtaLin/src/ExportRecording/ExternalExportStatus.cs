namespace IxtaLin.ExportRecording
{
    /// <summary>
    /// Event state notifications.
    /// </summary>
    public enum ExternalExportStatus
    {
        /// <summary>
        /// Done with external download.
        /// </summary>
        Done = 0,

        /// <summary>
        /// External download is on progress.
        /// </summary>
        InProgress = 1,

        /// <summary>
        /// External download failed while parsing the request.
        /// </summary>
        ParseError = 2,

        /// <summary>
        /// External download not progress this state is not expected.
        /// Will leave as a valid state.
        /// </summary>
        None = 3

    }
}
