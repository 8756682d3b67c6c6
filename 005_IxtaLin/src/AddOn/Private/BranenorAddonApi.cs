/*
 * Constants shared by the add-on request and reply types. They hold the method names written into
 * each "method" field, the two multipart part names used by install, and the content type.
 * CurrentApiVersion is parsed once from "1.0", and RequestBuilder formats it back to two
 * components.
 */
using System;

namespace IxtaLin.Addon.Private
{
    internal static class BranenorAddonApi
    {
        internal const string JsonContentType = "application/json";

        internal const string PackageManagerCgi = "/telvonex-cgi/packagemanager.cgi";
        internal const string ApiVersion10 = "1.0";
        internal const string MethodGetInfo = "getInfo";

        internal const string InstallAddonDataPartName = "data";
        internal const string InstallAddonFileDataPartName = "filedata";

        internal const string InstallMethodName = "install";
        internal const string UninstallMethodName = "uninstall";
        internal const string StartMethodName = "start";
        internal const string StopMethodName = "stop";


        internal static Version CurrentApiVersion { get; } = Version.Parse(ApiVersion10);
    }
}
