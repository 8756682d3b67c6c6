using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using System.IO;

namespace Telvonex.MediaStreaming;

/// <summary>
/// This class is used to encapsulate the stream video info that is streamed on the VideoInfo stream.
/// </summary>
public class VideoInfo
{
    /// <summary>
    /// Version 1 writes two matrix strings; version 0 streams, which hold one string, are still
    /// accepted by FromMediaFrame.
    /// </summary>
    const byte Version = 1;

    public VideoInfo(TransformationMatrix? transformSensorToVideo, TransformationMatrix? transformMetadataToVideo)
    {
        TransformSensorToVideo = transformSensorToVideo;
        TransformMetadataToVideo = transformMetadataToVideo;
    }

    /// <summary>
    /// Gets an optional matrix for transformation from sensor to the requested video image.
    /// </summary>
    public TransformationMatrix? TransformSensorToVideo { get; }

    /// <summary>
    /// Gets an optional matrix for transformation from metadata to the requested video image.
    /// </summary>
    public TransformationMatrix? TransformMetadataToVideo { get; }

    /// <summary>
    /// Gets the raw VideoInfo data in bytes.
    /// </summary>
    public byte[] GetRawVideoInfo()
    {
        using var memoryStream = new MemoryStream();
        using var binaryWriter = new BinaryWriter(memoryStream);
        binaryWriter.Write(Version);
        // An absent matrix is written as an empty string, which TransformationMatrix.Create reads
        // back as null.
        binaryWriter.Write(TransformSensorToVideo?.MatrixText ?? string.Empty);
        binaryWriter.Write(TransformMetadataToVideo?.MatrixText ?? string.Empty);
        // ToArray is called while the writer is still open; BinaryWriter over a MemoryStream
        // writes straight through, so every byte is already present.
        return memoryStream.ToArray();
    }

    public override bool Equals(object? obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        var other = obj as VideoInfo;
        if (other == null)
        {
            return false;
        }

        // Two nulls count as equal; a null compared with a non-null matrix does not.
        return (this.TransformSensorToVideo?.Equals(other.TransformSensorToVideo) ?? other.TransformSensorToVideo == null) &&
               (this.TransformMetadataToVideo?.Equals(other.TransformMetadataToVideo) ?? other.TransformMetadataToVideo == null);
    }

    public override int GetHashCode()
    {
        return this.TransformSensorToVideo?.GetHashCode() ?? 0 ^ this.TransformMetadataToVideo?.GetHashCode() ?? 0;
    }

    /// <summary>
    /// Creates an instance of VideoInfo based on the sample format of MediaFrame. This is typically
    /// called by the consumers that receive samples based on format.
    /// </summary>
    /// <param name="frame">The frame to create the instance from.</param>
    /// <returns>An instance of VideoInfo containing the information from the MediaFrame.</returns>
    public static VideoInfo? FromMediaFrame(MediaFrame frame)
    {
        // Only VideoInfo frames carry this layout; any other major format fails the precondition
        // before any parsing.
        Parameter.Requires(frame.MajorFormat == MajorFormat.VideoInfo, "MediaFrame not VideoInfo");

        TransformationMatrix? sensorToVideo = null;
        TransformationMatrix? metadataToVideo = null;

        using (var memoryStream = new MemoryStream(frame.Data.ToByteArray()))
        {
            using (var binaryReader = new BinaryReader(memoryStream))
            {
                var version = binaryReader.ReadByte();
                switch (version)
                {
                    // Version 0 carried a single matrix that served for both sensor and metadata
                    // transforms.
                    case 0:
                        sensorToVideo = TransformationMatrix.Create(binaryReader.ReadString());
                        metadataToVideo = sensorToVideo;
                        break;
                    case 1:
                        sensorToVideo = TransformationMatrix.Create(binaryReader.ReadString());
                        metadataToVideo = TransformationMatrix.Create(binaryReader.ReadString());
                        break;
                    // An unknown version throws rather than guessing the layout.
                    default:
                        throw new GeneralMediaException($"VideoInfo version not supported. {version}");
                }
            }
        }

        return new VideoInfo(sensorToVideo, metadataToVideo);
    }
}
