/*
 * Shared constants for the stream profile JSON CGI: every StreamProfileClient call posts to this
 * path at version 1.0 and differs only by the method name chosen here.
 */
namespace IxtaLin.StreamProfiles.Private
{
    // ReSharper disable once InconsistentNaming - Branenor initialism
    internal class BranenorStreamProfileApi
    {
        internal const string StreamProfileCgiPath = "/telvonex-cgi/streamprofile.cgi";
        internal const string ApiVersion = "1.0";
        internal const string ListStreamProfileMethod = "list";
        internal const string CreateStreamProfileMethod = "create";
        internal const string UpdateStreamProfileMethod = "update";
        internal const string RemoveStreamProfileMethod = "remove";
    }
}
