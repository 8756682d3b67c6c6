/*
 * Holds the path, API version and two method names used over the JSON CGI to query past media
 * information and to find a media stream.
 */
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.NetworkStorage.Private
{
    /// <summary>
    /// Media
    /// </summary>
    internal class PastMediaPullApi
    {
        internal const string PastMediaPullCgiPath = "/telvonex-cgi/media/pull";
        internal const string PastMediaPullApiVersion = "0.1";

        // Media
        internal const string GetMediaInformationMethod = "getMediaInformation";
        internal const string FindMediaStreamMethod = "findMediaStream";
    }
}
