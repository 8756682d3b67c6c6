/*
 * Constants for the JSON request that asks for supported versions.
 */
namespace IxtaLin.ApiVersion.Private;
static class BranenorApiVersionApi
{
    internal const string JsonContentType = "application/json";
    internal const string MethodGetSupportedVersions = "getSupportedVersions";
}
