/*
 * Builds CGI parameters for each client-note request. Set takes group, key and value; delete and
 * get-value take group and key; get-keys takes the group; get-groups takes nothing.
 */
using System.Collections.Specialized;

namespace IxtaLin.ClientNotes.Private
{
    internal interface IRequestBuilder
    {
        NameValueCollection MakeSetCgiParameters(string group, string key, string value);

        NameValueCollection MakeDeleteCgiParameters(string group, string key);

        NameValueCollection MakeGetValueCgiParameters(string group, string key);

        NameValueCollection MakeGetKeysCgiParameters(string group);

        NameValueCollection MakeGetGroupsCgiParameters();
    }
}
