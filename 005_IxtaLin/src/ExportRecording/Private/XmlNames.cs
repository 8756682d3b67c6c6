/*
 * XML element and attribute names used by the export parsers, each a namespace-free XName made
 * from its string. Lookups by XName are case-sensitive, so spellings such as Starttime and
 * Stoptime must match the reply exactly; ResponseParser compares only the local names of the
 * success and GeneralError entries.
 */
using System.Xml.Linq;

namespace IxtaLin.ExportRecording.Private
{
    internal static class XmlNames
    {
        internal static readonly XName RecordingId = "RecordingId";
        internal static readonly XName JobId = "JobId";
        
        // ExportProperties
        internal static readonly XName ExportProperties = "ExportProperties";
        
        // ExportToExternal
        internal static readonly XName ExportToExternal = "ExportToExternal";
        
        // JobStatus
        internal static readonly XName JobStatus = "JobStatus";
        internal static readonly XName Status = "Status";
        internal static readonly XName Progress = "Progress";
        
        // Properties
        internal static readonly XName ExportFormat = "ExportFormat";
        internal static readonly XName EstimatedFileSize = "EstimatedFileSize";
        internal static readonly XName StartTime = "Starttime";
        internal static readonly XName StopTime = "Stoptime";
        
        // Errors
        internal static readonly XName PropertiesSuccess = "PropertiesSuccess";
        internal static readonly XName ExportToExternalSuccess = "ExportToExternalSuccess";
        internal static readonly XName GetJobStatusSuccess = "GetJobStatusSuccess";
        /// <summary>
        /// ErrorElement stands for GeneralError, whether inside a success element or on its own at
        /// any depth.
        /// </summary>
        internal static readonly XName ErrorElement = "GeneralError";
        internal static readonly XName ErrorCode = "ErrorCode";
        internal static readonly XName ErrorDescription = "ErrorDescription";
    }
}
