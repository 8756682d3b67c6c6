/*
 * Builds strings for log and status messages: text formatted with the invariant culture, values
 * wrapped in parentheses or braces, and name=value groups. It also converts between characters
 * above 127 and decimal character references such as "&#233;". All the helpers are static and
 * share no state. The second encoding extension reverses the first for characters whose code fits
 * in three to seven digits.
 */
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Linq;
using Telvonex.Core.Text;

namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    public static class SwiftFormat
    {
        /// <summary>
        /// Invariant culture formatting
        /// </summary>
        public static string Text(string formatText, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, formatText, args);
        }

        public static string List<T>(IEnumerable<T> values)
        {
            // A null sequence gives "()" and skips string.Join. For example, [1,2,3] gives
            // "(1,2,3)".
            if (values == null)
            {
                return "()";
            }
            return "(" + string.Join(",", values) + ")";
        }

        public static string Values(params object[] args)
        {
            return "{" + string.Join(",", args) + "}";
        }

        public static string NamedValues(string name1, object value1, string name2 = null, object value2 = null, string name3 = null, object value3 = null, string name4 = null, object value4 = null, string name5 = null, object value5 = null)
        {
            var s = "{";
            // A pair is written only when its name is non-null. A null value still writes "name="
            // with nothing after it, so ("a",1,"b",null) gives "{a=1,b=}".
            if (name1 != null)
            {
                s = s + name1 + "=" + (value1 != null ? value1.ToString() : null);
            }
            if (name2 != null)
            {
                s = s + "," + name2 + "=" + (value2 != null ? value2.ToString() : null);
            }
            if (name3 != null)
            {
                s = s + "," + name3 + "=" + (value3 != null ? value3.ToString() : null);
            }
            if (name4 != null)
            {
                s = s + "," + name4 + "=" + (value4 != null ? value4.ToString() : null);
            }
            if (name5 != null)
            {
                s = s + "," + name5 + "=" + (value5 != null ? value5.ToString() : null);
            }
            s += "}";
            return s;
        }

        public static string NamedValues(this Dictionary<string, object> keyValuePairs)
        {
            // Pairs come out in the dictionary's enumeration order, separated by a comma and a
            // space. The doubled braces in the interpolated string produce the literal outer { and
            // }.
            var parameterStrings = keyValuePairs.Select(pair => Txt.I($"{pair.Key}={pair.Value}"));
            return Txt.I($"{{{string.Join(", ", parameterStrings)}}}");
        }

        public static string EncodeFromUtf8ToUnicode(this string value)
        {
            var newValue = string.Empty;
            foreach (var ch in value)
            {
                int unicodeCodepoint = ch;
                // Characters up to 127 are copied unchanged. Any other UTF-16 code unit becomes
                // its decimal value inside a reference, so 'é' (233) becomes "&#233;".
                if (ch > 127)
                {
                    newValue += "&#" + unicodeCodepoint.ToString(NumberFormatInfo.InvariantInfo) + ";";
                }
                else
                {
                    newValue += ch;
                }
            }
            return newValue;
        }

        public static string EncodeFromUnicodeToUtf8(this string value)
        {
            // Each char is narrowed to a single byte. The bytes are then decoded as UTF-8 before
            // the references are expanded.
            var bytes = new byte[value.Length];
            for (var i = 0; i < value.Length; i++)
            {
                bytes[i] = (byte)value[i];
            }
            var newValue = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            // Only references with three to seven digits are expanded. Shorter ones such as
            // "&#65;" stay as literal text.
            return Regex.Replace(newValue, "&#\\d{3,7};"
                    , new MatchEvaluator(m => ReplaceNumberWithUnicodeSymbol(m.Captures[0].Value)));
        }

        private static string ReplaceNumberWithUnicodeSymbol(string s)
        {
            var regex = new Regex("\\d{3,7}");
            var codepointStr = regex.Match(s).Value;
            // The digits become an int and then one char, so "&#233;" gives 'é'. A number above
            // 65535 makes Convert.ToChar throw an OverflowException.
            var codepoint = System.Convert.ToChar(int.Parse(codepointStr, CultureInfo.CurrentCulture));
            return string.Concat(string.Empty, codepoint.ToString());
        }
    }
}
