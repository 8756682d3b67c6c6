/*
 * Holds the path, API version and single method name, "getEventNotifications", used to pull past
 * event notifications over the JSON CGI.
 */
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.NetworkStorage.Private
{
    /// <summary>
    /// Events
    /// </summary>
    internal class PastEventPullApi
    {
        internal const string PastEventPullCgiPath = "/telvonex-cgi/event/pull";
        internal const string PastEventPullApiVersion = "0.1";

        // Events
        internal const string GetEventInformationMethod = "getEventNotifications";
    }
}
