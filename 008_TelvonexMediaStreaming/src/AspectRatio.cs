namespace Telvonex.MediaStreaming;

/// <summary>
/// A ratio of a horizontal to a vertical size (of a picture or of a pixel).
/// </summary>
public struct AspectRatio : IEquatable<AspectRatio>
{
    public AspectRatio(uint horizontal, uint vertical)
    {
        Horizontal = horizontal;
        Vertical = vertical;
    }

    public uint Horizontal { get; }

    public uint Vertical { get; }

    /// <summary>
    /// The ratio in its lowest terms, e.g. 1280:720 gives 16:9. A ratio with a zero part is kept.
    /// </summary>
    public AspectRatio Abbreviate()
    {
        if (Horizontal == 0 || Vertical == 0)
        {
            return this;
        }

        uint a = Horizontal, b = Vertical;
        while (b != 0)
        {
            (a, b) = (b, a % b);
        }

        return new AspectRatio(Horizontal / a, Vertical / a);
    }

    public bool Equals(AspectRatio other) => Horizontal == other.Horizontal && Vertical == other.Vertical;

    public override bool Equals(object obj) => obj is AspectRatio other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(Horizontal, Vertical);

    public static bool operator ==(AspectRatio left, AspectRatio right) => left.Equals(right);

    public static bool operator !=(AspectRatio left, AspectRatio right) => !left.Equals(right);

    public override string ToString() => $"{Horizontal}:{Vertical}";
}
