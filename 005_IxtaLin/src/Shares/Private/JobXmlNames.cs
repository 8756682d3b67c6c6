namespace IxtaLin.Shares.Private
{
    using System.Xml.Linq;

    /// <summary>
    /// XML names read from job replies: progress parsing looks for the success, error, progress and
    /// error code elements, and test parsing reads the JobId attribute.
    /// </summary>
    internal static class JobXmlNames
    {
        internal static readonly XName Progress = "Progress";
        internal static readonly XName TestSuccess = "TestSuccess";
        internal static readonly XName JobId = "JobId";
        internal static readonly XName JobSuccess = "JobSuccess";
        internal static readonly XName GeneralSuccess = "GeneralSuccess";
        internal static readonly XName GeneralError = "GeneralError";
        internal static readonly XName ErrorCode = "ErrorCode";
    }
}
