/*
 * Checks and reads the NVR's replies to the NTP set and get requests. Both methods reject null
 * with a contract check and reject empty or whitespace-only text with a BranenorProtocolException
 * before reading the XML root.
 */
namespace IxtaLin.Nvr.Ntp.Private
{
    using IxtaLin.Common.Xml;
    using static Telvonex.Core.Contracts.Parameter;
    using static Telvonex.Core.Logging.Log;

    internal static class NtpResponseParser
    {
        public static void ThrowIfErrorInSetNtpServerResponse(string response)
        {
            RequiresNotNull(response);
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            var document = ResponseParser.GetDocumentRoot(response);
            // Presence of a GeneralSuccess node is all that counts as success; otherwise the text
            // from TryParseErrorResponse is logged as a warning and thrown as a BranenorException.
            if (ResponseParser.IsNodePresent(document, "GeneralSuccess"))
            {
                return;
            }

            var error = $"Setting NTP on NVR failed. Error: {ResponseParser.TryParseErrorResponse(document)}";
            Warn(error);
            throw new BranenorException(error);
        }

        public static string ParseGetNtpServerConfiguration(string response)
        {
            RequiresNotNull(response);
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            var document = ResponseParser.GetDocumentRoot(response);
            var success = ResponseParser.GetElementValueAsString(document, "GetNtpConfigSuccess");

            var useNtp = ResponseParser.GetElementValueAsString(document, "UseNTP");
            // The address is returned only when UseNTP is exactly "yes"; "no" or any other value
            // gives an empty string.
            if (useNtp == "yes")
            {
                return ResponseParser.GetElementValueAsString(document, "NTPAddress");
            }

            return string.Empty;
        }
    }
}
