/*
 * Checks how MediaFrameSplitter feeds an output attached mid-stream, that it rejects a stream
 * whose first video frame is not a key frame, and that a cancelled output leaves it able to
 * overflow its frame limit. A final test checks FrameBuffer's removal count and video-frame
 * lookup. Video builds frames at millisecond offsets from one fixed start, each with a one-byte
 * payload.
 */
using Telvonex.MediaStreaming;
using Xunit;

namespace Telvonex.Tests.MediaStreaming;

public class MediaFrameSplitterTests
{
    private static readonly DateTime Start = new(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);

    private static MediaFrame Video(bool key, int ms) => new(MajorFormat.Video, key, false, Start.AddMilliseconds(ms), new byte[] { 1 });

    [Fact]
    public async Task An_output_attached_mid_stream_gets_the_media_type_the_last_gop_as_pre_roll_and_the_rest()
    {
        using var splitter = new MediaFrameSplitter();
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
        splitter.Start();
        splitter.Write(mediaTypes.CreateMediaTypeFrame(mediaTypes.CreateMjpegVideoType(new Resolution(160, 120))));
        splitter.Write(Video(true, 0));
        splitter.Write(Video(false, 40));
        splitter.Write(Video(true, 80));
        splitter.Write(Video(false, 120));

        var collector = new FrameCollector();
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(20));
        // By now two groups of pictures are buffered, one from 0 ms and one from the key frame at
        // 80 ms. The attached output must get the media type first, then only the group from 80
        // ms, with PreRoll set on the 80 ms frame alone, and then the 160 ms frame written live.
        var attached = splitter.AttachOutputAsync(collector, null, cts.Token);
        splitter.Write(Video(false, 160));
        splitter.Write(MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfFile));
        // The attach task ends once the end-of-stream frame reaches the output, and the 20-second
        // token bounds the wait.
        await attached;

        var frames = collector.Frames;
        Assert.Equal(MajorFormat.MediaType, frames[0].MajorFormat);
        var video = frames.Where(f => f.MajorFormat == MajorFormat.Video).ToArray();
        Assert.Equal(new[] { 80.0, 120.0, 160.0 }, video.Select(f => (f.StartTime - Start).TotalMilliseconds));
        Assert.Equal(new[] { true, false, false }, video.Select(f => f.PreRoll));
        Assert.Equal(MajorFormat.EndOfStream, frames[^1].MajorFormat);
    }

    [Fact]
    public void A_stream_must_start_with_a_key_frame()
    {
        using var splitter = new MediaFrameSplitter();
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
        splitter.Start();
        splitter.Write(mediaTypes.CreateMediaTypeFrame(mediaTypes.CreateMjpegVideoType(new Resolution(160, 120))));

        // The first video frame after the media type is not a key frame, so Write must throw
        // MediaException or a type derived from it.
        Assert.ThrowsAny<MediaException>(() => splitter.Write(Video(false, 0)));
    }

    [Fact]
    public async Task An_output_cancelled_before_the_first_frame_is_removed_and_the_buffer_still_overflows_cleanly()
    {
        using var splitter = new MediaFrameSplitter(numberOfFramesLimit: 5);
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
        splitter.Start();
        using var cts = new CancellationTokenSource();
        // The output is attached before any frame and cancelled at once, so the attach task must
        // end cancelled.
        var attached = splitter.AttachOutputAsync(new FrameCollector(), null, cts.Token);
        cts.Cancel();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => attached);

        splitter.Write(mediaTypes.CreateMediaTypeFrame(mediaTypes.CreateMjpegVideoType(new Resolution(160, 120))));
        // One media type frame and ten video frames against a limit of 5 force old frames out,
        // with only frame 0 a key frame, and none of these writes may throw.
        for (var i = 0; i < 10; i++)
        {
            splitter.Write(Video(i == 0, i * 40));
        }
    }

    [Fact]
    public void The_frame_buffer_scans_back_to_its_oldest_frame_without_wrapping()
    {
        var buffer = new Telvonex.MediaStreaming.Private.FrameBuffer();
        buffer.AddFrame(new MediaFrame(MajorFormat.Audio, true, false, Start, new byte[] { 2 }));
        buffer.AddFrame(new MediaFrame(MajorFormat.Audio, true, false, Start.AddMilliseconds(20), new byte[] { 2 }));
        buffer.AddFrame(Video(true, 40));

        // With no key frame before a reader, frames up to the reader go; once the video is gone there is no last video frame.
        Assert.Equal(1u, buffer.GetNumberOfFramesToRemove(new[] { 1u }));
        // Removing three frames empties the buffer, so after one more audio frame the lookup scans
        // a buffer holding a single frame.
        buffer.RemoveFrames(3);
        buffer.AddFrame(new MediaFrame(MajorFormat.Audio, true, false, Start.AddMilliseconds(60), new byte[] { 2 }));
        Assert.Null(buffer.GetPositionOfLastVideoFrame());
    }
}
