/*
 * Builds compact text for log and ToString output. Text formats with invariant culture, and the
 * other helpers wrap comma-joined values in brackets.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Telvonex.Remoting.Private.Common
{
    internal static class Format
    {
        public static string Text(string formatText, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, formatText, args);
        }

        public static string List<T>(IEnumerable<T> values)
        {
            // A null sequence prints as "()", while [1, 2] prints as "(1,2)".
            if (values == null)
                return "()";

            return "(" + string.Join(",", values) + ")";
        }

        public static string Values(params object[] args)
        {
            return "{" + string.Join(",", args) + "}";
        }

        /// <summary>
        /// A pair is appended only when its name is non-null. A null value prints as empty text, so
        /// ("a", 1, "b", null) gives "{a=1,b=}".
        /// </summary>
        public static string NamedValues(string name1, object value1, string name2 = null, object value2 = null, string name3 = null, object value3 = null, string name4 = null, object value4 = null, string name5 = null, object value5 = null)
        {
            var result = "{";
            if (name1 != null)
                result += name1 + "=" + value1;

            if (name2 != null)
                result += "," + name2 + "=" + value2;

            if (name3 != null)
                result += "," + name3 + "=" + value3;

            if (name4 != null)
                result += "," + name4 + "=" + value4;

            if (name5 != null)
                result += "," + name5 + "=" + value5;

            return result + "}";
        }
    }
}
