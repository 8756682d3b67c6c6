using System;

namespace IxtaLin.Common.Converters.Extensions
{
    /// <summary>
    /// String Extensions.
    /// </summary>
    internal static class StringExtensions
    {
        /// <summary>
        /// Convert first letter of string to lowercase.
        /// </summary>
        /// <param name="name">The string to convert.</param>
        /// <returns>The string with first letter lowercase.</returns>
        /// <exception cref="ArgumentNullException"> is thrown when the string is null or empty.</exception>
        internal static string FirstCharToLowerCase(this string name)
        {
            // An empty string also throws ArgumentNullException, since it has no first character
            // to read.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Only the first character changes, so "GetValue" becomes "getValue". Invariant casing
            // keeps the result the same under every culture.
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }
    }
}
