/*
 * Shared attribute and value readers for the export parsers, each turning a missing, empty or
 * unparsable value into a protocol exception, except TryGetAttributeValue, which reports it as
 * false.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

using IxtaLin.Common;

namespace IxtaLin.ExportRecording.Private
{
    internal class ParserHelper
    {
        public static string GetAttributeValue(XElement element, XName name)
        {
            string value = element.Attribute(name)?.Value;
            
            // An attribute present with an empty value counts as missing.
            if (!String.IsNullOrEmpty(value))
            {
                return value;
            }

            throw ExceptionHelper.GetProtocolException($"Invalid response. Could not parse value. Name: {name}.");
        }

        public static bool TryGetAttributeValue(XElement element, XName name, out string value)
        {
            // value is set even on false, holding null or an empty string.
            value = element.Attribute(name)?.Value;
            return !String.IsNullOrEmpty(value);
        }

        public static DateTime ParseDateTime(string datetimeString)
        {
            if (DateTimeHelper.TryParseDateTime(datetimeString, out DateTime result))
            {
                return result;
            }

            throw ExceptionHelper.GetProtocolException($"Invalid response. Could not parse datetime. Datetime string: {datetimeString}.");
        }

        public static int ParseInt(string intString)
        {
            // NumberStyles.Any with invariant culture accepts forms such as 1,000 (giving 1000),
            // surrounding spaces or a leading sign.
            if (int.TryParse(intString, NumberStyles.Any, CultureInfo.InvariantCulture, out int value))
            {
                return value;
            }

            throw ExceptionHelper.GetProtocolException($"Invalid response. Could not parse int. Int string: {intString}.");
        }
    }
}
