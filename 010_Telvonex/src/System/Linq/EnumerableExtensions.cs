using System.Collections.Generic;

namespace System.Linq
{
    public static class EnumerableExtensions
    {
        /// <summary>True when the sequence has no element.</summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source) => !source.Any();
    }
}
