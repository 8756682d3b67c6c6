/*
 * String helpers for log and error text: Text formats with the invariant culture, while List,
 * Values and NamedValues join items with commas inside brackets.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Telvonex.Remoting.Connection.Common
{
	internal static class Format
	{
		public static string Text(string formatText, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, formatText, args);
		}

		public static string List<T>(IEnumerable<T> values)
		{
			// A null sequence and an empty one both give "()"; new[] {1, 2} gives "(1,2)".
			return (values == null)
				? "()"
				: $"({string.Join(",", values)})";
		}

		public static string Values(params object[] args)
		{
		    return "{" + string.Join(",", args) + "}";
		}

		public static string NamedValues(
			string name1, object value1, 
			string name2 = null, object value2 = null,
			string name3 = null, object value3 = null, 
			string name4 = null, object value4 = null, 
			string name5 = null, object value5 = null)
		{
			// A pair is added only when its name is non-null, and a null value prints as empty, so
			// NamedValues("a", 1, "b", null) gives "{a=1,b=}".
			string values = "{";

			if (name1 != null)
				values += name1 + "=" + value1;
			if (name2 != null)
				values += "," + name2 + "=" + value2;
			if (name3 != null)
				values += "," + name3 + "=" + value3;
			if (name4 != null)
				values += "," + name4 + "=" + value4;
			if (name5 != null)
				values += "," + name5 + "=" + value5;

			return values + "}";
		}
	}
}
