using System.Collections.Specialized;
using static IxtaLin.ClientNotes.Private.BranenorClientNotesApi;

namespace IxtaLin.ClientNotes.Private
{
    /// <summary>
    /// Builds the query arguments of the client notes CGIs.
    /// </summary>
    internal class RequestBuilder : IRequestBuilder
    {
        public NameValueCollection MakeSetCgiParameters(string group, string key, string value)
        {
            return new NameValueCollection { { GroupArgument, group }, { KeyArgument, key }, { ValueArgument, value } };
        }

        /// <summary>
        /// A blank group is the root group ""; a blank key is left out, so the whole group goes.
        /// </summary>
        public NameValueCollection MakeDeleteCgiParameters(string group, string key)
        {
            var parameters = new NameValueCollection { { GroupArgument, group ?? string.Empty } };
            if (!string.IsNullOrEmpty(key))
            {
                parameters.Add(KeyArgument, key);
            }

            return parameters;
        }

        public NameValueCollection MakeGetValueCgiParameters(string group, string key)
        {
            return new NameValueCollection { { GroupArgument, group }, { KeyArgument, key } };
        }

        public NameValueCollection MakeGetKeysCgiParameters(string group)
        {
            return new NameValueCollection { { GroupArgument, group } };
        }

        public NameValueCollection MakeGetGroupsCgiParameters()
        {
            return new NameValueCollection();
        }
    }
}
