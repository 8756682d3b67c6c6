/*
 * Thin extension wrappers that forward to the string overloads taking a StringComparison, each
 * fixed to ordinal comparison, so replace, hash and containment checks never depend on the current
 * culture.
 */
using System;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.DotNetVersionUtilities
{
    public static class StringExtension
    {
        public static string ReplaceExtension(this string s, [NotNull] string oldValue, string newValue)
        {
            return s.Replace(oldValue, newValue, StringComparison.Ordinal);
        }

        public static int GetHashCodeExtension(this string s)
        {
            return s.GetHashCode(StringComparison.Ordinal);
        }

        public static bool ContainsExtension(this string s, string value)
        {
            return s.Contains(value, StringComparison.Ordinal);
        }
    }
}
