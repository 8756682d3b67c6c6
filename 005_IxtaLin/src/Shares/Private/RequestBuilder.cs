/*
 * Builds the query parameter collections sent with network share and job requests, creating a
 * fresh NameValueCollection with lowercase keys on each call. Each method only copies its
 * arguments into keys and does not check or encode any value.
 */
using System.Collections.Specialized;
using System.Globalization;

namespace IxtaLin.Shares.Private
{
    internal class RequestBuilder : IRequestBuilder
    {
        public NameValueCollection MakeGetJobProgressRequest(int jobId)
        {
            // The job id is formatted with the invariant culture, so its digits do not depend on
            // the local culture.
            return new NameValueCollection
            {
                { "jobid", jobId.ToString(CultureInfo.InvariantCulture) },
            };
        }
 
        public NameValueCollection MakeListNetworkSharesRequest()
        {
            return new NameValueCollection()
            {
                { "shareid", "All" },
            };
        }

        public NameValueCollection MakeAddNetworkShareRequest(string niceName, string address, string shareName, string userName, string password)
        {
            return new NameValueCollection
            {
                { "nicename", niceName },
                { "address", address },
                { "share", shareName },
                { "user", userName },
                { "pass", password },
            };
        }

        /// <summary>
        /// Produces the same five keys as MakeAddNetworkShareRequest, password included.
        /// </summary>
        public NameValueCollection MakeNetworkShareRequest(string niceName, string address, string shareName, string userName, string password)
        {
            return new NameValueCollection
            {
                { "nicename", niceName },
                { "address", address },
                { "share", shareName },
                { "user", userName },
                { "pass", password },
            }; 
        }

        /// <summary>
        /// Unlike the add request, this request treats credentials as optional.
        /// </summary>
        public NameValueCollection MakeModifyNetworkShareRequest(string shareId, string niceName, string address, string shareName, string userName, string password)
        {
            var collection = new NameValueCollection
            {
                { "shareid", shareId },
                { "nicename", niceName },
                { "address", address },
                { "share", shareName },
            };

            // If any of the credentials are empty do not add any credentials
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
            {
                // Credentials go in only as a pair: user "u" with an empty password adds neither
                // key, so the request carries only shareid, nicename, address and share.
                collection.Add(new NameValueCollection
                {
                    { "user", userName },
                    { "pass", password },
                });
            }

            return collection;
        }

        public NameValueCollection MakeRemoveShareRequest(string shareId)
        {
            return new NameValueCollection
            {
                { "shareid", shareId },
            };
        }

        public NameValueCollection MakeBindNetworkShareRequest(string shareId, bool autoMount = false)
        {
            var collection = new NameValueCollection
            {
                { "shareid", shareId },
            };

            // The flag is sent only to turn automatic mounting off. The default call with shareid
            // "3" yields shareid and automaticmount=no, while autoMount true sends shareid alone.
            if (!autoMount)
            {
                collection.Add("automaticmount", "no");
            }

            return collection;
        }

        /// <summary>
        /// Uses the same single shareid key as the remove request.
        /// </summary>
        public NameValueCollection MakeUnbindNetworkShareRequest(string shareId)
        {
            return new NameValueCollection
            {
                { "shareid", shareId },
            };
        }
    }
}
