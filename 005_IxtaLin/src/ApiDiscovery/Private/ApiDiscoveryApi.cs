/*
 * Holds the CGI path, the API version and the method names used for API discovery requests.
 */
namespace IxtaLin.ApiDiscovery.Private
{
    internal class ApiDiscoveryApi
    {
        internal const string CgiPath = "telvonex-cgi/apidiscovery.cgi";
        internal const string ApiVersion = "1.0";
        internal const string GetApiListMethod = "getApiList";
        internal const string GetSupportedApiVersions = "getSupportedApiVersions";
    }
}
