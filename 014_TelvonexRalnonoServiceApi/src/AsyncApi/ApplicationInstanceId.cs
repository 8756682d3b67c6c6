using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi;

/// <summary>
/// Identifies a specific instance of an RALNONO API client application.
/// The value is guaranteed to be unique within a specific RALNONO instance (leaving multiple RALNONO instances aside).
/// The value is not persisted anywhere and is deliberately only available within the RALNONO API library to disallow accidental alteration/sharing of the value.
/// </summary>
public readonly struct ApplicationInstanceId : IEquatable<ApplicationInstanceId>
{
    /// <summary>
    /// A default(ApplicationInstanceId) skips the constructor, so this can still be null despite
    /// the attribute. ToString then returns an empty string, and InternalValue throws.
    /// </summary>
    [NotNull]
    private readonly string internalValue;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="value">The ID value itself.</param>
    /// <exception cref="ArgumentException">'Value' is not a valid application instance ID value (null, empty or white space).</exception>
    public ApplicationInstanceId([NotNull] string value)
    {
        // Null, empty and whitespace are rejected, so any constructed id carries a non-blank
        // value.
        internalValue = string.IsNullOrWhiteSpace(value) ? throw new ArgumentException("Value is null, empty or white space", nameof(value)) : value;
    }

    /// <summary>
    /// The internal value itself.
    /// Should only be used internally within the library for service identification.
    /// </summary>
    public string InternalValue => internalValue ?? throw new ArgumentException("Application instance id is invalid (null).");

    #region Implement IEquatable<ApplicationInstanceId>

    /// <summary>
    /// This is an ordinal string comparison. Two default instances compare equal because both
    /// values are null.
    /// </summary>
    public bool Equals(ApplicationInstanceId other) => internalValue == other.internalValue;

    #endregion Implement IEquatable<ApplicationInstanceId>

    public override bool Equals(object? obj) => obj is ApplicationInstanceId other && Equals(other);

    /// <summary>
    /// A default instance hashes to 0 instead of throwing, which keeps it usable as a dictionary
    /// key.
    /// </summary>
    public override int GetHashCode() => internalValue?.GetHashCode() ?? 0;

    public static bool operator ==(ApplicationInstanceId left, ApplicationInstanceId right) => left.Equals(right);

    public static bool operator !=(ApplicationInstanceId left, ApplicationInstanceId right) => !left.Equals(right);

    public override string ToString()
    {
        return internalValue ?? "";
    }
}
