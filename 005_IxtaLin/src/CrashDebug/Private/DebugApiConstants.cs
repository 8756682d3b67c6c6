/*
 * Absolute path of the debug archive CGI and a "listen" parameter name.
 */
namespace IxtaLin.CrashDebug.Private
{
    internal static class DebugApiConstants
    {
        internal const string DebugApiPath = "/telvonex-cgi/debug/debug.tgz";
        internal const string ListenParameter = "listen";
    }
}
