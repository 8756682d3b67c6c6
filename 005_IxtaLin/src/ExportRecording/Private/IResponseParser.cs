/*
 * Declares parsing of raw export response text into result wrappers that carry properties, an
 * external job id or a job status.
 */
namespace IxtaLin.ExportRecording.Private
{
    internal interface IResponseParser
    {
        ExportCgiResult<ExportRecordingProperties> ParseExportRecordingPropertiesResponse(string response);
        ExportCgiResult<string> ParseExportRecordingExternalJobIdResponse(string response);
        ExportCgiResult<JobStatus> ParseGetJobStatusResponse(string response);
    }
}
