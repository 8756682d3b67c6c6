namespace Telvonex.Core.Extensions
{
    /// <summary>
    /// Extensions of <see cref="global::System.Collections.Generic.IEnumerable{T}"/>.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Whether any item matches <paramref name="predicate"/>.
        /// </summary>
        public static bool Contains<T>(this global::System.Collections.Generic.IEnumerable<T> source, global::System.Func<T, bool> predicate)
        {
            return global::System.Linq.Enumerable.Any(source, predicate);
        }
    }
}
