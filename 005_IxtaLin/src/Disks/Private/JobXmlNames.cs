/*
 * Lower-case, namespace-free names of the job element and its attributes, shared by the job reply
 * parser and the progress request builder.
 */
namespace IxtaLin.Disks.Private
{
    using System.Xml.Linq;

    internal static class JobXmlNames
    {
        internal static readonly XName Job = "job";
        internal static readonly XName Action = "action";
        internal static readonly XName DiskId = "diskid";
        internal static readonly XName Result = "result";
        internal static readonly XName JobId = "jobid";
        internal static readonly XName Progress = "progress";
    }
}
