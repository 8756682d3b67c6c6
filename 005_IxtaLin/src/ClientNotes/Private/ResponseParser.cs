/*
 * Turns the client notes CGI replies into results. Every reply is first parsed as a JSON object,
 * and text that is not a JSON object raises BranenorProtocolException. Most operations then
 * require the status field to equal OK and throw otherwise. Delete alone maps a not-found status
 * to false before it validates. The public methods differ only in which field they read after
 * validation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static IxtaLin.ClientNotes.Private.BranenorClientNotesApi;

namespace IxtaLin.ClientNotes.Private
{
    /// <summary>
    /// Reads the client notes replies: a JSON object whose "Status" is the HTTP status code of the
    /// call, beside its result ("Message", "Keys" or "Groups"); "Message" also carries an error's
    /// text.
    /// </summary>
    internal class ResponseParser : IResponseParser
    {
        public void ParseAndValidateSetResponse(string response)
        {
            ParseAndValidate(response);
        }

        public bool ParseAndValidateDeleteResponse(string response)
        {
            // Not-found is checked before Validate, because Validate would throw for it. Any
            // status other than OK or not-found still throws.
            var reply = Parse(response);
            if (Status(reply) == HttpStatusCode.NotFound)
            {
                return false;
            }

            Validate(reply);
            return true;
        }

        public string ParseGetValueResponse(string response)
        {
            // A reply without the value field gives null rather than throwing.
            return (string)ParseAndValidate(response)[ValueResponse];
        }

        /// <summary>
        /// Each entry of "Keys" is "key:value"; the value is what follows the first delimiter.
        /// </summary>
        public IReadOnlyDictionary<string, string> ParseGetKeysResponse(string response)
        {
            var keyValuePairs = new Dictionary<string, string>();
            // A missing keys array gives an empty dictionary.
            foreach (string entry in ParseAndValidate(response)[KeysResponse]?.Values<string>() ?? Enumerable.Empty<string>())
            {
                int delimiter = entry.IndexOf(KeyValuePairDelimiter, StringComparison.Ordinal);
                // An entry without the delimiter becomes a key with an empty value. When two
                // entries share a key, the later one wins.
                keyValuePairs[delimiter < 0 ? entry : entry.Substring(0, delimiter)] = delimiter < 0 ? string.Empty : entry.Substring(delimiter + 1);
            }

            return keyValuePairs;
        }

        public IReadOnlyList<string> ParseGetGroupsResponse(string response)
        {
            // A missing groups array gives an empty list.
            return (ParseAndValidate(response)[GroupsResponse]?.Values<string>() ?? Enumerable.Empty<string>()).ToList();
        }

        private static JObject ParseAndValidate(string response)
        {
            var reply = Parse(response);
            Validate(reply);
            return reply;
        }

        private static JObject Parse(string response)
        {
            try
            {
                return JObject.Parse(response);
            }
            catch (JsonException exception)
            {
                // The raw reply is placed in the message, so the device's text shows up in logs.
                throw new BranenorProtocolException($"Invalid client notes response from device: {response}", exception);
            }
        }

        private static HttpStatusCode? Status(JObject reply)
        {
            // A missing status gives null, and Validate then counts it as a failure because null
            // is not OK.
            return (HttpStatusCode?)(int?)reply[StatusResponse];
        }

        private static void Validate(JObject reply)
        {
            var status = Status(reply);
            if (status != HttpStatusCode.OK)
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture,
                    "Client notes request failed, status: {0}, message: {1}", status, (string)reply[ValueResponse]));
            }
        }
    }
}
