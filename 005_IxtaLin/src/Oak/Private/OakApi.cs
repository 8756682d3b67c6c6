/*
 * Fixed endpoint, API version and method names that OakClient sends with each JSON CGI request.
 */
namespace IxtaLin.Oak.Private
{
    internal class OakApi
    {
        internal const string CgiPath = "telvonex-cgi/oak.cgi";

        internal const string ApiVersion = "1.0";

        internal const string GetOakMethod = "getOAK";

        internal const string GetSupportedVersionsMethod = "getSupportedVersions";
    }
}
