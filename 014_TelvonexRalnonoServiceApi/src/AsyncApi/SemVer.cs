/*
 * Parses MAJOR.MINOR.PATCH text strictly and orders versions number by number. Equality, hashing
 * and all operators are built on CompareTo, and the comparison operators go through
 * Comparer<SemVer>.Default, so null compares below any version.
 */
using System.Globalization;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi;

/// <summary>
/// A semantic version MAJOR.MINOR.PATCH, as written in message and header version attributes and headers.
/// </summary>
public sealed class SemVer : IEquatable<SemVer>, IComparable<SemVer>
{
    private SemVer(int major, int minor, int patch)
    {
        Major = major;
        Minor = minor;
        Patch = patch;
    }

    public int Major { get; }

    public int Minor { get; }

    public int Patch { get; }

    /// <summary>
    /// The version as text, e.g. "1.0.0".
    /// </summary>
    public string VersionText => $"{Major}.{Minor}.{Patch}";

    public static SemVer Parse(string versionText)
    {
        if (!TryParse(versionText, out var version))
        {
            throw new FormatException($"'{versionText}' is not a version of the form MAJOR.MINOR.PATCH.");
        }

        return version;
    }

    public static bool TryParse(string? versionText, out SemVer version)
    {
        version = null!;
        var parts = versionText?.Split('.');
        if (parts is not { Length: 3 })
        {
            return false;
        }

        var numbers = new int[3];
        for (var i = 0; i < 3; i++)
        {
            // NumberStyles.None takes digits only: signs, spaces and suffixes like "0-beta" fail,
            // and so do values past int.MaxValue, while "01" reads as 1.
            if (!int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out numbers[i]))
            {
                return false;
            }
        }

        version = new SemVer(numbers[0], numbers[1], numbers[2]);
        return true;
    }

    public int CompareTo(SemVer? other)
    {
        if (other is null)
        {
            return 1;
        }

        // Comparison is numeric, not textual: 1.10.0 against 1.9.5 is decided at the minor parts,
        // 10 > 9, and the patch is never looked at.
        var result = Major.CompareTo(other.Major);
        if (result == 0)
        {
            result = Minor.CompareTo(other.Minor);
        }

        return result != 0 ? result : Patch.CompareTo(other.Patch);
    }

    public bool Equals(SemVer? other) => other is not null && CompareTo(other) == 0;

    public override bool Equals(object? obj) => obj is SemVer other && Equals(other);

    /// <summary>
    /// The hash uses the same three numbers that decide equality, so equal versions hash alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Major, Minor, Patch);

    public override string ToString() => VersionText;

    /// <summary>
    /// The static object.Equals makes two nulls equal and one null unequal before it calls Equals.
    /// </summary>
    public static bool operator ==(SemVer? left, SemVer? right) => Equals(left, right);

    public static bool operator !=(SemVer? left, SemVer? right) => !Equals(left, right);

    public static bool operator <(SemVer? left, SemVer? right) => Comparer<SemVer>.Default.Compare(left, right) < 0;

    public static bool operator >(SemVer? left, SemVer? right) => Comparer<SemVer>.Default.Compare(left, right) > 0;

    public static bool operator <=(SemVer? left, SemVer? right) => Comparer<SemVer>.Default.Compare(left, right) <= 0;

    public static bool operator >=(SemVer? left, SemVer? right) => Comparer<SemVer>.Default.Compare(left, right) >= 0;
}
