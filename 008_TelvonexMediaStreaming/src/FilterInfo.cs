using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming;

/// <summary>
///     Class containing details of a media filter.
/// </summary>
[PublicAPI]
public class FilterInfo
{
    /// <summary>
    ///     Constructor.
    /// </summary>
    /// <param name="name">Name of the filter.</param>
    /// <param name="filterId">Hash code of the filter.</param>
    /// <param name="properties">All properties of this filter instance.</param>
    /// <param name="next">Next filter information.</param>
    public FilterInfo(string name, int filterId, IReadOnlyDictionary<string, string> properties, params FilterInfo[] next)
    {
        Name = name;
        FilterId = filterId;
        Properties = properties;
        // A null next list becomes empty, so hashing and traversal never meet null.
        Next = next ?? new FilterInfo[0];
    }

    /// <summary>
    ///     Constructor.
    /// </summary>
    /// <param name="name">Name of the filter.</param>
    /// <param name="filterId">Hash code of the filter.</param>
    /// <param name="properties">All properties of this filter instance.</param>
    public FilterInfo(string name, int filterId, IReadOnlyDictionary<string, string> properties)
        : this(name, filterId, properties, null)
    {
    }

    /// <summary>
    ///     Constructor.
    /// </summary>
    /// <param name="name">Name of the filter.</param>
    /// <param name="filterId">Hash code of the filter.</param>
    /// <param name="next">Next filter information.</param>
    public FilterInfo(string name, int filterId, params FilterInfo[] next)
        : this(name, filterId, new Dictionary<string, string>(), next)
    {
    }

    /// <summary>
    ///     Constructor.
    /// </summary>
    /// <param name="name">Name of the filter.</param>
    /// <param name="filterId">Hash code of the filter.</param>
    public FilterInfo(string name, int filterId)
        : this(name, filterId, new Dictionary<string, string>(), null)
    {
    }

    /// <summary>
    ///     Name of the filter.
    /// </summary>
    public string Name { get; }

    /// <summary>
    ///     HashCode of the filter.
    /// </summary>
    public int FilterId { get; }

    /// <summary>
    ///     All properties of the filter, excluding input and output.
    /// </summary>
    public IReadOnlyDictionary<string, string> Properties { get; }

    /// <summary>
    ///     next filter information.
    /// </summary>
    public IReadOnlyList<FilterInfo> Next { get; }

    /// <summary>
    ///     Calculates a unique deterministic filter hash.
    ///     Neighbor filters are defined as calculating hashes greater than or equal 0.
    /// </summary>
    /// <returns>A filter hash.</returns>
    public int GetFilterHash()
    {
        return GetFilterHash(0);
    }

    /// <summary>
    ///     Calculates a unique deterministic filter hash.
    /// </summary>
    /// <param name="index">Index of the filter when counting from 0.</param>
    /// <returns>A filter hash.</returns>
    private int GetFilterHash(int index)
    {
        var hash = GetDeterministicStringHash();
        // Adding the depth makes the same filter name give a different hash at different positions
        // in the chain.
        hash += index;

        foreach (var info in Next)
        {
            // XOR does not depend on order, so swapping sibling filters at the same depth gives
            // the same hash.
            hash ^= info.GetFilterHash(index + 1);
        }

        return hash;
    }

    /// <summary>
    /// Built from the characters of the name only, not string.GetHashCode, which .NET randomizes
    /// per process, so the same name gives the same value in every run.
    /// </summary>
    private int GetDeterministicStringHash()
    {
        int hash = 23;
        string name = Name;

        for (var i = 0; i < name.Length; i++)
        {
            var c = name[i];
            // Unchecked int arithmetic, so long names wrap around instead of throwing. Example:
            // "A" gives 23 * 31 + 65 = 778.
            hash = hash * 31 + c;
        }

        return hash;
    }
}
