/*
 * Reduces a general reply to a string: the GeneralSuccess constant if that node is present,
 * otherwise whatever error text TryParseErrorResponse extracts, so callers compare the result
 * against GeneralSuccess.
 */
using IxtaLin.Common.Xml;

namespace IxtaLin.Nvr.Event
{
    internal static class EventsEnabledResponseParser
    {
        internal const string GeneralSuccess = "GeneralSuccess";

        public static string ParseGeneralResponse(string response)
        {
            var root = response.GetDocumentRoot();

            return root.IsNodePresent(GeneralSuccess)
                ? GeneralSuccess
                : root.TryParseErrorResponse();
        }
    }
}
