/*
 * Holds a width and a height with value equality over both, so two resolutions are equal only when
 * both numbers match.
 */
namespace Telvonex.MediaStreaming;

/// <summary>
/// A picture's width and height in pixels.
/// </summary>
public struct Resolution : IEquatable<Resolution>
{
    public Resolution(uint width, uint height)
    {
        Width = width;
        Height = height;
    }

    public uint Width { get; }

    public uint Height { get; }

    public bool Equals(Resolution other) => Width == other.Width && Height == other.Height;

    public override bool Equals(object obj) => obj is Resolution other && Equals(other);

    /// <summary>
    /// The hash combines both dimensions, which keeps it consistent with Equals.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Width, Height);

    public static bool operator ==(Resolution left, Resolution right) => left.Equals(right);

    public static bool operator !=(Resolution left, Resolution right) => !left.Equals(right);

    /// <summary>
    /// Prints width, "x", height, e.g. "1920x1080".
    /// </summary>
    public override string ToString() => $"{Width}x{Height}";
}
