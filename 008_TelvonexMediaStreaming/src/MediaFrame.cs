using System.IO;

namespace Telvonex.MediaStreaming;

/// <summary>
/// One unit of media (an access unit, an audio frame, a media type or a stream event) with its
/// major format, start time and data, as the filters pass it on.
/// </summary>
public class MediaFrame
{
    public MediaFrame(MajorFormat majorFormat, FrameType frameType, bool preRoll, DateTime startTime, DataSpan data)
        : this(majorFormat, frameType, preRoll, startTime, data, DigitalSignatureValidity.NotSigned)
    {
    }

    public MediaFrame(MajorFormat majorFormat, bool isSyncPoint, bool preRoll, DateTime startTime, DataSpan data)
        : this(majorFormat, isSyncPoint, preRoll, startTime, data, DigitalSignatureValidity.NotSigned)
    {
    }

    public MediaFrame(MajorFormat majorFormat, bool isSyncPoint, bool preRoll, DateTime startTime, DataSpan data, DigitalSignatureValidity digitalSignatureValidity)
        : this(majorFormat, isSyncPoint ? FrameType.KeyFrame : FrameType.PredictiveFrame, preRoll, startTime, data, digitalSignatureValidity)
    {
    }

    public MediaFrame(MajorFormat majorFormat, FrameType frameType, bool preRoll, DateTime startTime, DataSpan data, DigitalSignatureValidity digitalSignatureValidity)
    {
        MajorFormat = majorFormat;
        FrameType = frameType;
        PreRoll = preRoll;
        StartTime = startTime;
        Data = data;
        DigitalSignatureValidity = digitalSignatureValidity;
    }

    public MajorFormat MajorFormat { get; }

    public FrameType FrameType { get; }

    /// <summary>
    /// A key frame is the only frame that can be decoded without the frames before it.
    /// </summary>
    public bool IsSyncPoint => FrameType == FrameType.KeyFrame;

    /// <summary>
    /// A pre-roll frame is needed to decode later frames but is not to be shown.
    /// </summary>
    public bool PreRoll { get; }

    public DateTime StartTime { get; }

    public DataSpan Data { get; }

    public DigitalSignatureValidity DigitalSignatureValidity { get; }

    public uint Length => Data.Length;

    public byte[] GetData() => Data.ToByteArray();

    public static MediaFrame CreateEndOfStreamFrame(EndOfStreamDescription description)
    {
        return new MediaFrame(MajorFormat.EndOfStream, true, false, DateTime.MinValue, new[] { (byte)description });
    }

    public static MediaFrame CreateNewStreamInfoFrame(double rate, TimeSpan duration, TimeSpan position, TimeSpan bufferLength)
    {
        using var memoryStream = new MemoryStream();
        using var writer = new BinaryWriter(memoryStream);
        writer.Write(rate);
        writer.Write(duration.Ticks);
        writer.Write(position.Ticks);
        writer.Write(bufferLength.Ticks);
        writer.Flush();
        return new MediaFrame(MajorFormat.StreamInfo, true, false, DateTime.MinValue, memoryStream.ToArray());
    }

    public static MediaFrame CreateVideoInfoFrame(VideoInfo videoInfo)
    {
        return new MediaFrame(MajorFormat.VideoInfo, true, false, DateTime.MinValue, videoInfo.GetRawVideoInfo());
    }

    public override string ToString()
    {
        return $"{MajorFormat} {FrameType}{(PreRoll ? " preroll" : string.Empty)} {StartTime:O} {Data.Length} bytes";
    }
}
