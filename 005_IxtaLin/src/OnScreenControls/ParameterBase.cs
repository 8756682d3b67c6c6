/*
 * Defines what every on-screen control parameter shares: names, a default, a JSON key and value,
 * and a JsonVariableFormat. Subclasses supply GetParameterValue for the plain text and
 * GetJsonParameterValue for a "key":value fragment without braces. Some subclasses build that
 * fragment from the two helpers here: GetVariableJsonParameterValue turns the plain text into a
 * JSON literal chosen by JsonVariableFormat, and FormatJsonParameterValue puts the quoted key in
 * front.
 */
namespace IxtaLin.OnScreenControls
{
    using Telvonex.Core.Logging;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Net;
    using Newtonsoft.Json;

    public abstract class ParameterBase
    {
        public abstract string GetParameterValue();

        public abstract string GetJsonParameterValue();

        public string ParameterName { get; set; }

        public string NiceName { get; set; }

        public string DefaultValue { get; set; }

        public string JsonKey { get; set; }

        public string JsonValue { get; set; }

        public JsonVariableFormat JsonVariableFormat { get; set; }

        /// <summary>
        /// Escapes the text as Newtonsoft.Json writes a string, without its surrounding quotes, so it
        /// can stand inside a JSON string; null stays null.
        /// </summary>
        protected static string EscapeJsonString(string text)
        {
            // JsonConvert.ToString returns a quoted, escaped string, and [1..^1] drops the outer
            // quotes: a"b becomes a\"b.
            return text == null ? null : JsonConvert.ToString(text)[1..^1];
        }

        /// <summary>
        /// Returns the value part only; each case reads the subclass's GetParameterValue.
        /// </summary>
        protected string GetVariableJsonParameterValue()
        {
            switch (JsonVariableFormat)
            {
                case JsonVariableFormat.String:
                    // The value is URL-decoded before quoting, e.g. "a%20b" becomes "a b"; quotes
                    // and backslashes inside are escaped.
                    return string.Format(CultureInfo.InvariantCulture, "\"{0}\"", EscapeJsonString(WebUtility.UrlDecode(GetParameterValue())));

                case JsonVariableFormat.Boolean:
                    // Case-insensitive, so "True" becomes the literal true; other text reaches the
                    // throw.
                    if (bool.TryParse(GetParameterValue(), out bool boolResult))
                    {
                        return boolResult ? "true" : "false";
                    }

                    break;

                case JsonVariableFormat.Null:
                    // Null yields the JSON null literal, e.g. "key":null.
                    return "null";

                case JsonVariableFormat.Integer:
                    // NumberStyles.Number allows grouping and a zero fraction, so "1,000" gives
                    // 1000 and "12.0" gives 12, while "12.5" fails.
                    if (int.TryParse(GetParameterValue(), NumberStyles.Number, CultureInfo.InvariantCulture, out int integerResult))
                    {
                        return integerResult.ToString(CultureInfo.InvariantCulture);
                    }

                    break;

                case JsonVariableFormat.Fraction:
                    // No exponent is allowed, so "1e3" fails, while "1,234.5" parses.
                    if (double.TryParse(GetParameterValue(), NumberStyles.Number, CultureInfo.InvariantCulture, out double floatResult))
                    {
                        // Keeps the decimals and, like the other fraction formats, a decimal
                        // point, so 0.125 stays "0.125" and 3 becomes "3.0".
                        return floatResult.ToString("0.0##############", CultureInfo.InvariantCulture);
                    }

                    break;

                case JsonVariableFormat.Exponent:
                    // Only text with "e+" or "e-" in any case passes, unchanged and unquoted, e.g.
                    // "2E+5"; "2e5" fails.
                    if (GetParameterValue().Contains("e+", StringComparison.OrdinalIgnoreCase)
                        || GetParameterValue().Contains("e-", StringComparison.OrdinalIgnoreCase))
                    {
                        return GetParameterValue();
                    }

                    break;

                case JsonVariableFormat.Unknown:
                    // Unlike String, the text is quoted with no URL decoding or escaping.
                    return string.Format(CultureInfo.InvariantCulture, "\"{0}\"", GetParameterValue());
            }

            // Reached by parse failures as well as unlisted formats; the exception text is the
            // format's name.
            Log.Warn("Failed to get value for json fixed parameter");
            throw new InvalidEnumArgumentException(JsonVariableFormat.ToString());
        }

        protected string FormatJsonParameterValue(string value)
        {
            return string.Format(CultureInfo.InvariantCulture, "\"{0}\":{1}", JsonKey, value);
        }
    }
}
