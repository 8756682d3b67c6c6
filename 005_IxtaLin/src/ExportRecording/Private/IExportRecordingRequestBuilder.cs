/*
 * Declares how export options, or a job id, become query-parameter collections for the export,
 * external export and job-status requests.
 */
using System.Collections.Specialized;

namespace IxtaLin.ExportRecording.Private
{
    internal interface IExportRecordingRequestBuilder
    {
        NameValueCollection MakeExportRecordingCgiParameters(ExportRecordingOptions options);
        NameValueCollection MakeExternalExportRecordingCgiParameters(ExportRecordingOptions options);
        NameValueCollection MakeGetJobStatusParameters(string jobId);
    }
}
