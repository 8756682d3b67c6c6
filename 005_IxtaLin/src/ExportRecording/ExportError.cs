/*
 * Holds the code and message for a failed export CGI call, carried as ExportCgiResult.Error.
 */
namespace IxtaLin.ExportRecording
{
    public class ExportError
    {
        public ExportError(ExportErrorCode code, string message)
        {
            Code = code;
            Message = message;
        }

        public ExportErrorCode Code { get; }

        public string Message { get; }
    }
}
