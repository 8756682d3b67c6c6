/*
 * Reads the XML replies of the NVR user CGI calls. A list reply becomes the names of all User
 * elements. Any other reply is accepted only when it contains a GeneralSuccess node; otherwise the
 * error is logged and a BranenorException is thrown.
 */
namespace IxtaLin.Nvr.Users.Private
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using IxtaLin.Common.Xml;
    using ResponseParser = IxtaLin.Common.Xml.ResponseParser;

    internal static class UserResponseParser
    {
        public static IReadOnlyList<string> ParseListUsersResponse(string response)
        {
            Parameter.RequiresNotNull(response, nameof(response));
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            XElement documentRoot = ResponseParser.GetDocumentRoot(response);
            // The returned value is not used; only the lookup of the success element matters at
            // this point.
            ResponseParser.GetElementValueAsString(documentRoot, UserConstants.ListUserSuccess);
            // Descendants searches at any depth, so every User element is read in document order.
            // Each one yields the value of its Name child. No User elements give an empty list.
            return documentRoot.Descendants(UserConstants.User).Select(user => ResponseParser.GetElementValueAsString(user, UserConstants.Name)).ToList().AsReadOnly();
        }

        public static void ParseGeneralResponse(string response)
        {
            XElement documentRoot = ResponseParser.GetDocumentRoot(response);
            // The full raw reply goes into the exception message, and the error text parsed from
            // it goes to the warning log.
            if (!ResponseParser.IsNodePresent(documentRoot, "GeneralSuccess"))
            {
                Log.Warn(ResponseParser.TryParseErrorResponse(documentRoot));
                throw new BranenorException(string.Format(CultureInfo.InvariantCulture, "NVR User operation failed. Response: {0}", response));
            }
        }
    }
}
