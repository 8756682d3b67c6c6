namespace Telvonex.MediaStreaming;

/// <summary>
/// How a media frame travels as bytes between a server and a client: a fixed-size header, then
/// the frame's data.
/// </summary>
public interface IMediaFrameByteFormat
{
    uint NumberHeaderBytes { get; }

    DataSpan Serialize(MediaFrame mediaFrame);

    /// <summary>
    /// Reads one frame, asking the provider for the header and then for the data.
    /// </summary>
    MediaFrame Deserialize(ProvideDataSpan dataProvider);

    uint ParseMediaDataLength(byte[] header);

    MediaFrame ParseMediaFrame(byte[] header, byte[] mediaData);
}
