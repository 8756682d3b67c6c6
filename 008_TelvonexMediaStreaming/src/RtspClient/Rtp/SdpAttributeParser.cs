/*
 * Pulls name=value parameters out of an SDP attribute string and parses them as signed,
 * hexadecimal or unsigned integers. Every typed reader goes through GetInlineParameter. A missing
 * parameter yields null, while a present value that fails to parse throws GeneralMediaException.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    internal class SdpAttributeParser
    {
        public static int? GetInlineIntegerParameter(string input, string parameterName, bool caseSensitive)
        {
            var valueString = GetInlineParameter(input, parameterName, caseSensitive);
            if (valueString == null)
            {
                return null;
            }

            int value;
            // An empty value, as in "x=;", fails here and throws.
            if (!int.TryParse(valueString, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                throw new GeneralMediaException($"\"{valueString}\" is not a valid value for parameter \"{parameterName}\"");
            }

            return value;
        }

        /// <summary>
        /// The int variant for a value written in hexadecimal (isHexadecimal) or decimal.
        /// </summary>
        public static int? GetInlineIntegerParameter(string input, string parameterName, bool isHexadecimal, bool caseSensitive = false)
        {
            // Positional three-argument calls bind to the first overload, so reaching this method
            // needs a fourth argument or isHexadecimal passed by name.
            if (!isHexadecimal)
            {
                return GetInlineIntegerParameter(input, parameterName, caseSensitive);
            }

            var valueString = GetInlineParameter(input, parameterName, caseSensitive);
            if (valueString == null)
            {
                return null;
            }

            // HexNumber accepts no 0x prefix, and eight digits fill all 32 bits, so FFFFFFFF
            // parses as -1.
            if (!int.TryParse(valueString, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
            {
                throw new GeneralMediaException($"\"{valueString}\" is not a valid value for parameter \"{parameterName}\"");
            }

            return value;
        }

        public static uint? GetInlineUnsignedIntegerParameter(string input, string parameterName, bool caseSensitive)
        {
            var valueString = GetInlineParameter(input, parameterName, caseSensitive);
            if (valueString == null)
            {
                return null;
            }

            uint value;
            // Values above int range that the signed readers reject are accepted here up to
            // 4294967295.
            if (!uint.TryParse(valueString, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                throw new GeneralMediaException($"\"{valueString}\" is not a valid value for parameter \"{parameterName}\"");
            }

            return value;
        }

        public static string GetInlineParameter(string input, string parameterName, bool caseSensitive)
        {
            // The name is used as a regex pattern and the match is not anchored, so the first
            // name= anywhere counts. The value runs to the next semicolon or the end: "a=1;b=2"
            // with name b gives "2".
            var regarExpression = string.Format(CultureInfo.InvariantCulture, "{0}=(?<Value>[^;]*)", parameterName);
            var regexOption = caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;
            var match = Regex.Match(input, regarExpression, regexOption);
            if (!match.Success)
            {
                return null;
            }

            return match.Groups["Value"].Value;
        }
    }
}
