using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Codecs.Av1;

/// <summary>
/// Container of AV1 configuration data.
/// </summary>
public class Av1ConfigurationData : IVideoConfigurationData
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Av1ConfigurationData"/> class.
    /// </summary>
    /// <param name="codecPrivate">The codec private data required for decoding.</param>
    /// <param name="colorDescription">Optional color description.</param>
    public Av1ConfigurationData(DataSpan codecPrivate, [CanBeNull] ColorDescription colorDescription)
    {
        // colorDescription may be null when the stream does not signal colour information.
        CodecPrivate = codecPrivate;
        ColorDescription = colorDescription;
    }

    /// <summary>
    /// Gets the decoder specific info required for decoding this stream.
    /// </summary>
    public DataSpan CodecPrivate { get; private set; }

    /// <summary>
    /// Gets optional color description info.
    /// </summary>
    [CanBeNull]
    public ColorDescription ColorDescription { get; private set; }
}
