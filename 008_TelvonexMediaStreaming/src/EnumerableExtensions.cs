namespace Telvonex.MediaStreaming;

internal static class EnumerableExtensions
{
    /// <summary>
    /// The element that a pairwise selector keeps over all the others (the first wins a tie when
    /// the selector returns its first argument).
    /// </summary>
    public static T Min<T>(this IEnumerable<T> source, Func<T, T, T> selector) => source.Aggregate(selector);

    /// <summary>
    /// The index of the first element that matches, or -1.
    /// </summary>
    public static int IndexOf<T>(this IReadOnlyList<T> source, Func<T, bool> predicate)
    {
        for (var i = 0; i < source.Count; i++)
        {
            if (predicate(source[i]))
            {
                return i;
            }
        }

        return -1;
    }
}
