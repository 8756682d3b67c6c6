using IxtaLin.Http.Cgi.StringEnum;

namespace IxtaLin.ExportRecording
{
    /// <summary>
    /// List of export formats.
    /// </summary>
    public enum ExportFormat
    {
        /// <summary>
        /// The format should be determined by setup.
        /// </summary>
        [StringValue("")]
        Unknown = 0,

        /// <summary>
        /// Exports as a .mkv file, https://en.wikipedia.org/wiki/Matroska .
        /// </summary>
        [StringValue("matroska")]
        Matroska = 1
    }
}
