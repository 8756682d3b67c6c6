using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Codecs.Av1;

/// <summary>
/// Represents an AV1 codec configuration record. It serves as a specific Media.AV1-metadata format for the AV1 stream.
/// </summary>
/// <seealso href="https://aomediacodec.github.io/av1-isobmff"/>
internal class Av1CodecConfigurationRecord
{
    public Av1CodecConfigurationRecord(DataSpan payload)
    {
        Payload = payload;
    }

    /// <summary>
    /// Gets the size of codec configuration record in bytes.
    /// </summary>
    public uint Size => Payload.Length;

    public DataSpan Payload { get; }

    /// <summary>
    /// Serializes the codec configuration record to raw byte representation.
    /// </summary>
    public DataSpan Serialize()
    {
        // The buffer is sized exactly to the payload, so the writer fills it completely.
        var rawData = new byte[Size];
        Serialize(new ByteSequenceWriter(rawData));
        return rawData;
    }

    public void Serialize(ByteSequenceWriter target)
    {
        // The record is stored opaquely; serialisation copies the payload bytes as they are.
        target.Write(Payload.ToByteArray());
    }

    public static Av1CodecConfigurationRecord Deserialize(ByteArraySpan source)
    {
        // The record keeps its own array copy of the source bytes.
        return new Av1CodecConfigurationRecord(source.ToByteArray());
    }
}
