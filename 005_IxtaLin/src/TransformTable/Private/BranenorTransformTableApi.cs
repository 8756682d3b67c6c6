/*
 * Fixed values for the transform table CGI: the path, the JSON content type for posted bodies, the
 * method names, and version 1.0, which is also parsed once into a Version for the client.
 */
using System;

namespace IxtaLin.TransformTable.Private
{
    internal class BranenorTransformTableApi
    {
        internal const string TransformTableCgiPath = "/telvonex-cgi/transform-table.cgi";
        internal const string ContentType = "application/json";

        internal const string ApiVersion10 = "1.0";
        internal static Version CurrentApiVersion { get; } = Version.Parse(ApiVersion10);

        internal const string MethodGetSupportedVersions = "getSupportedVersions";
        internal const string MethodListTables = "listTables";
        internal const string MethodGetTable = "getTable";
    }
}
