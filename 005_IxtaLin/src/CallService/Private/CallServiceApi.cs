/*
 * Holds the CGI path, API version and method names that the call service client posts to.
 */
namespace IxtaLin.CallService.Private
{
    class CallServiceApi
    {
        internal const string CgiPath = "branenor/call";
        internal const string ApiVersion = "1";
        internal const string TerminateCall = "axcall:TerminateCall";
        internal const string GetCallStatues = "axcall:GetCallStatuses";
    }
}
