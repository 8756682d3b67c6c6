/*
 * String helpers that take an explicit StringComparison: a containment check, a replace-all and
 * hashing. They are declared in the System namespace, so they resolve wherever System is imported,
 * and each one validates its arguments before doing any work.
 */
using System;

namespace System
{
    internal static class StringExtension
    {
        /// <summary>
        /// Runs an IndexOf search under the given comparison: a null str throws
        /// NullReferenceException from that call, and an empty substring returns true because
        /// IndexOf finds it at 0.
        /// </summary>
        public static bool Contains(this string str, string substring, StringComparison comp)
        {
            if (substring == null)
            {
                throw new ArgumentNullException("substring", "substring cannot be null.");
            }
            else if (!Enum.IsDefined(typeof(StringComparison), comp))
            {
                throw new ArgumentException("comp is not a member of StringComparison", "comp");
            }

            return str.IndexOf(substring, comp) >= 0;
        }

        public static string Replace(this string fullOriginalString, string oldValue, 
            string newValue, StringComparison comparisonType)
        {
            if (oldValue is null)
            {
                throw new ArgumentNullException(nameof(oldValue), "String cannot be null.");
            }

            // An empty oldValue would match at every position without moving the search forward,
            // so it is rejected.
            if (oldValue.Length == 0)
            {
                throw new ArgumentException("String cannot be of zero length.", nameof(oldValue));
            }

            // if a null newValue is given, replace with an empty string.
            if (newValue is null)
            {
                newValue = string.Empty;
            }

            var startIndex = 0;
            while (true)
            {
                int position = fullOriginalString.IndexOf(oldValue, startIndex, comparisonType);
                if (position == -1)
                {
                    break;
                }

                fullOriginalString = fullOriginalString.Substring(0, position) 
                    + newValue + fullOriginalString.Substring(position + oldValue.Length);
                // Resuming after the inserted text keeps it out of later searches, so a newValue
                // that contains oldValue cannot loop: replacing x with yx in axbx gives ayxbyx.
                startIndex = position + newValue.Length;
            }

            return fullOriginalString;
        }

        /// <summary>
        /// Hashes with the StringComparer that matches the comparison, so strings that are equal
        /// under that comparison get equal hashes, as collections keyed that way require.
        /// </summary>
        public static int GetHashCode(this string str, StringComparison comparisonType)
        {
            if (str == null)
            {
                throw new NullReferenceException(nameof(str));
            }

            switch (comparisonType)
            {
                case StringComparison.CurrentCulture:
                    return StringComparer.CurrentCulture.GetHashCode(str);
                case StringComparison.CurrentCultureIgnoreCase:
                    return StringComparer.CurrentCultureIgnoreCase.GetHashCode(str);
                case StringComparison.InvariantCulture:
                    return StringComparer.InvariantCulture.GetHashCode(str);
                case StringComparison.InvariantCultureIgnoreCase:
                    return StringComparer.InvariantCultureIgnoreCase.GetHashCode(str);
                case StringComparison.Ordinal:
                    return StringComparer.Ordinal.GetHashCode(str);
                case StringComparison.OrdinalIgnoreCase:
                    return StringComparer.OrdinalIgnoreCase.GetHashCode(str);
                default:
                    throw new ArgumentException("Unsupported comparison type.", nameof(comparisonType));
            }
        }
    }
}
