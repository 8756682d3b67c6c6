/*
 * Holds the relative paths and query-parameter names for recording export: reading export
 * properties, exporting a recording, exporting to an external disk and polling a job's status.
 * Each path is relative, with no leading slash.
 */
namespace IxtaLin.ExportRecording.Private
{
    internal static class BranenorExportRecordingsApi
    {
        internal const string ExportRecordingPropertiesCgiPath = "telvonex-cgi/record/export/properties.cgi";
        internal const string ExportRecordingCgiPath = "telvonex-cgi/record/export/exportrecording.cgi";
        internal const string ExportRecordingToExternalCgiPath = "telvonex-cgi/record/export/exporttoexternal.cgi";
        /// <summary>
        /// This is a path like the three above, even though its name lacks the CgiPath suffix.
        /// </summary>
        internal const string GetJobStatus = "telvonex-cgi/record/export/getjobstatus.cgi";
        
        internal const string CameraParameter = "camera";
        internal const string SchemaVersionParameter = "schemaversion";
        internal const string RecordingIdParameter = "recordingid";
        internal const string DiskIdParameter = "diskid";
        internal const string ExportFormatParameter = "exportformat";
        internal const string StartTimeParameter = "starttime";
        internal const string StopTimeParameter = "stoptime";
        internal const string FilePathParameter = "filepath";
        internal const string JobIdParameter = "jobid";
        internal const string ExternalDiskIdParameter = "externaldiskid";
    }
}
