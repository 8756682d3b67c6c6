/*
 * CGI path, action query key and its add/remove values for the name server registration calls.
 */
using IxtaLin.Cgi;

namespace IxtaLin.TelvonexNS.Private
{
    internal static class TelvonexNSApi
    {
        internal const string TelvonexNSPath = "/telvonex-cgi/axisns.cgi"; // '.cgi' must be included in URL
        internal const string ActionParameter = "action";
        internal const string AddAction = "add";
        internal const string RemoveAction = "remove";
    }
}
