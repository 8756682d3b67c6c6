/*
 * Fixed values for remote service calls: the CGI path and API version sent with each request, plus
 * the method names.
 */
namespace IxtaLin.RemoteService.Private
{
    internal class RemoteServiceApi
    {
        internal const string CgiPath = "telvonex-cgi/remoteservice.cgi";
        internal const string ApiVersion = "1.0";
        internal const string SetConfigMethod = "setConfig";
        internal const string SetProxyMethod = "setProxy";
        internal const string GetSupportedVersions = "getSupportedVersions";
    }
}
