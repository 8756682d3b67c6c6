/*
 * Round-trips media frames through the byte wire format in three ways: a serializer feeding a
 * deserializer, serialized bytes read back from a stream through the object provider's reader, and
 * a malformed header that must be refused. Each round trip compares the frame fields one by one,
 * so a field that is dropped or misread on either side shows up as a mismatch.
 */
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.ServerClientConnection;
using Xunit;

namespace Telvonex.Tests.MediaStreaming;

public class MediaFrameWireFormatTests
{
    [Fact]
    public void Frames_serialized_and_split_into_small_writes_come_back_whole()
    {
        var collector = new FrameCollector();
        var deserializer = new MediaFrameDeserializer { Output = collector };
        // Splitting the bytes into writes of at most 7 bytes forces the deserializer to assemble
        // headers and payloads, such as the 300-byte audio, across many writes.
        var splitter = new SmallWrites(deserializer, 7);
        var serializer = new MediaFrameSerializer { Output = splitter };
        var start = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
        // The frames cover both frame types, a pre-roll flag, a signature validity, a 300-byte
        // payload whose values wrap past 255, and an end-of-stream frame.
        var sent = new[]
        {
            new MediaFrame(MajorFormat.Video, FrameType.KeyFrame, false, start, new byte[] { 0, 0, 0, 1, 0x65, 1, 2, 3 }),
            new MediaFrame(MajorFormat.Video, FrameType.PredictiveFrame, true, start.AddMilliseconds(40), new byte[] { 0, 0, 0, 1, 0x41 }),
            new MediaFrame(MajorFormat.Audio, true, false, start.AddMilliseconds(41), Enumerable.Range(0, 300).Select(i => (byte)i).ToArray(), DigitalSignatureValidity.Valid),
            MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfFile)
        };

        serializer.Start();
        foreach (var frame in sent)
        {
            serializer.Write(frame);
        }

        serializer.Stop();

        Assert.Equal(sent.Length, collector.Frames.Count);
        foreach (var (expected, actual) in sent.Zip(collector.Frames))
        {
            Assert.Equal(expected.MajorFormat, actual.MajorFormat);
            Assert.Equal(expected.FrameType, actual.FrameType);
            Assert.Equal(expected.PreRoll, actual.PreRoll);
            Assert.Equal(expected.StartTime, actual.StartTime);
            Assert.Equal(expected.DigitalSignatureValidity, actual.DigitalSignatureValidity);
            Assert.Equal(expected.GetData(), actual.GetData());
        }
    }

    [Fact]
    public void The_object_providers_reader_reads_frames_of_the_wire_format_from_a_stream_in_order()
    {
        var format = TypeResolver.Resolve<IMediaFrameByteFormat>();
        var start = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
        var sent = new[]
        {
            new MediaFrame(MajorFormat.Video, true, false, start, new byte[] { 0, 0, 0, 1, 0x65 }),
            new MediaFrame(MajorFormat.Audio, true, false, start.AddMilliseconds(20), new byte[] { 7, 8 }),
            new MediaFrame(MajorFormat.Video, false, false, start.AddMilliseconds(40), new byte[] { 0, 0, 0, 1, 0x41 }),
            MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfFile)
        };
        // Concatenates each frame's serialized bytes, so the stream holds the frames back to back
        // with nothing between them.
        var bytes = sent.SelectMany(frame => format.Serialize(frame).ToByteArray()).ToArray();

        var reader = ObjectProvider.GetMediaFrameReader();
        // The memory stream is read by StreamReadFilter, wrapped in a DataSpanReader and set as
        // the frame reader's input.
        reader.Input = new DataSpanReader { Input = new StreamReadFilter(new MemoryStream(bytes)) };
        reader.Start();
        // Reads exactly as many frames as were sent, including the end-of-stream frame.
        var received = sent.Select(_ => reader.Read()).ToList();

        Assert.Equal(sent.Select(f => (f.MajorFormat, f.IsSyncPoint, f.StartTime)), received.Select(f => (f.MajorFormat, f.IsSyncPoint, f.StartTime)));
        Assert.Equal(sent.Select(f => f.GetData()), received.Select(f => f.GetData()));
    }

    [Fact]
    public void A_header_with_an_unknown_major_format_is_refused()
    {
        var format = TypeResolver.Resolve<IMediaFrameByteFormat>();
        // Keeps the first 16 bytes of a serialized video frame as the header.
        var header = format.Serialize(new MediaFrame(MajorFormat.Video, true, false, DateTime.UtcNow, new byte[] { 1 })).ToByteArray().Take(16).ToArray();
        // The test takes 200 to be a value that is no known major format.
        header[0] = 200;

        // The payload is passed separately, so the changed header byte is the only thing that
        // differs from a valid frame.
        Assert.ThrowsAny<MediaException>(() => format.ParseMediaFrame(header, new byte[] { 1 }));
    }

    /// <summary>
    /// Passes bytes on in writes of at most the given size, as a network connection may.
    /// </summary>
    private sealed class SmallWrites(IByteWriteFilter output, int size) : IByteWriteFilter
    {
        public void Start() => output.Start();

        public void Stop() => output.Stop();

        public void Write(byte[] data) => Write(data, data.Length);

        public void Write(byte[] data, int dataSize)
        {
            // The loop steps through dataSize rather than data.Length, so buffer bytes past
            // dataSize are never passed on. For 20 bytes and a size of 7, the parts are 7, 7 and 6
            // bytes.
            for (var offset = 0; offset < dataSize; offset += size)
            {
                var part = data.Skip(offset).Take(Math.Min(size, dataSize - offset)).ToArray();
                output.Write(part, part.Length);
            }
        }
    }
}
