/*
 * CGI path, API version and method name for requesting capture modes.
 */
namespace IxtaLin.CaptureMode.Private
{
    internal static class CaptureModeApi
    {
        internal const string CaptureModeCgiPath = "/telvonex-cgi/capturemode.cgi";

        internal const string ApiVersion = "1.0";

        internal const string GetCaptureModes = "getCaptureModes";
    }
}
