/*
 * Constants for the device's package-manager CGI: its path, the JSON content type, the method name
 * sent, and the targeted API version, 1.0.
 */
using System;

namespace IxtaLin.AddOn.Private
{
    internal static class BranenorAddOnApi
    {
        internal const string JsonContentType = "application/json";
        internal const string PackageManagerCgi = "/telvonex-cgi/packagemanager.cgi";

        internal const string ApiVersion10 = "1.0";
        internal const string MethodGetInfo = "getInfo";

        internal static Version CurrentApiVersion { get; } = Version.Parse(ApiVersion10);
    }
}
