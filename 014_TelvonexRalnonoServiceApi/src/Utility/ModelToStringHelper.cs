using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace Telvonex.Ralnono.ServiceApi.Utility;

/// <summary>
/// A helper for converting an object to it properties
/// </summary>
internal static class ModelToStringHelper
{
    /// <summary>
    /// Returns the object to a string representation
    /// </summary>
    /// <param name="objectToFetchFrom">The object to get the properties from</param>
    /// <param name="printNullValues">Whether to print null values, if <b>false</b>; only prints non-null properties.</param>
    public static string GetPropertiesString(object objectToFetchFrom, bool printNullValues = true)
    {
        // Null is rejected up front because GetType would otherwise throw a less descriptive
        // exception below.
        if (objectToFetchFrom is null)
        {
            throw new ArgumentException("Unable to create properties string from null.", nameof(objectToFetchFrom));
        }

        // Each property becomes a (Name, Value) tuple, so the output reads like "(DeviceId, abc),
        // (Classes, [x, y])"; with printNullValues false, null properties are dropped and the
        // getter runs twice for the rest.
        return string.Join(", ",
            objectToFetchFrom.GetType().GetProperties()
                .Where(info => printNullValues || info.GetValue(objectToFetchFrom) is not null)
                .Select(info => (info.Name, GetValueExtended(info, objectToFetchFrom))));
    }

    /// <summary>
    /// Returns the property value for display, flattening collections into "[a, b]" text; items use
    /// their own ToString.
    /// </summary>
    private static object GetValueExtended(PropertyInfo propertyInfo, object objectToFetchFrom)
    {
        var value = propertyInfo.GetValue(objectToFetchFrom);

        if (value is null)
        {
            return null;
        }

        // If it is a string, it is considered to be an enumerable of charactors, therefore we early break this check.
        if (propertyInfo.PropertyType == typeof(string))
        {
            // Strings must return before the enumerable check, or "abc" would print as "[a, b,
            // c]".
            return value;
        }

        if (value is IEnumerable enumerableValue)
        {
            // Nested collections are only flattened one level; an inner list prints its type name.
            return $"[{string.Join(", ", enumerableValue.Cast<object>())}]";
        }

        return value;
    }
}
