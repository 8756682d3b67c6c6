using Telvonex.Core.Contracts;
using JetBrains.Annotations;

namespace System.Text.Json.Serialization;

/// <summary>
/// Specifies the string value that should replace the enum name for JSON serialization and deserialization.
/// </summary>
/// <remarks>
/// This attribute is intended to be a polyfill for the built-in JsonStringEnumMemberName attribute in .NET 9.
/// Once the solution migrates to .NET 9+, calls to this attribute should be changed to the built-in attribute.
/// </remarks>
[AttributeUsage(validOn: AttributeTargets.Field)]
public class JsonStringEnumMemberNameAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="JsonStringEnumMemberNameAttribute"/> class.
    /// </summary>
    /// <param name="name">The name of the enum member.</param>
    public JsonStringEnumMemberNameAttribute([NotNull] string name)
    {
        // Null is refused here, so every attribute instance always carries a usable name for the
        // enum converter to write and match.
        Requires.NotNull(name);
        // The name is used as given; an empty string passes this check.
        Name = name;
    }

    /// <summary>
    /// The name
    /// </summary>
    [NotNull] public string Name { get; }
}
