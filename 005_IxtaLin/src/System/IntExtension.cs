/*
 * Formats a nullable int with a format provider, giving an empty string for null.
 */
using System.Diagnostics.CodeAnalysis;

namespace System
{
    [ExcludeFromCodeCoverage]
    internal static class IntExtension
    {
        public static string ToString(this int? number, IFormatProvider formatProvider)
        {
            return number is null ? string.Empty : number.Value.ToString(formatProvider);
        }
    }
}
