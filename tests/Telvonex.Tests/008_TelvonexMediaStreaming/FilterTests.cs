/*
 * Drives single media filters with hand-built frames, with a FrameCollector at the end of each
 * chain, and checks what each filter drops, refuses, reorders or rewrites. Frame times are
 * millisecond offsets from one fixed UTC instant, so expected times can be written as plain
 * offsets. The interleaver is given a media type frame before any media. The conversion tests
 * build an H.264 media type from the SPS and PPS in SdpAndCodecTests.
 */
using Telvonex.MediaStreaming;
using Xunit;

namespace Telvonex.Tests.MediaStreaming;

public class FilterTests
{
    private static readonly DateTime Start = new(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Every video frame carries one byte; the key argument alone decides whether it is a key
    /// frame.
    /// </summary>
    private static MediaFrame Video(bool key, int ms) => new(MajorFormat.Video, key, false, Start.AddMilliseconds(ms), new byte[] { 1 });

    /// <summary>
    /// Audio frames are always built as key frames, so filters that wait for a video key frame are
    /// expected to let them through.
    /// </summary>
    private static MediaFrame Audio(int ms) => new(MajorFormat.Audio, true, false, Start.AddMilliseconds(ms), new byte[] { 2 });

    [Fact]
    public void Initial_video_sync_point_filter_drops_video_until_the_first_key_frame_and_passes_audio()
    {
        var collector = new FrameCollector();
        var filter = new InitialVideoSyncPointFilter { Output = collector };
        filter.Start();

        // The non-key video at 0 ms must be dropped. The audio at 10 ms passes before any key
        // frame. After the key frame at 40 ms passes, the non-key frame at 80 ms passes too.
        foreach (var frame in new[] { Video(false, 0), Audio(10), Video(true, 40), Video(false, 80) })
        {
            filter.Write(frame);
        }

        Assert.Equal(new[] { (MajorFormat.Audio, 10.0), (MajorFormat.Video, 40.0), (MajorFormat.Video, 80.0) },
            collector.Frames.Select(f => (f.MajorFormat, (f.StartTime - Start).TotalMilliseconds)));
    }

    [Fact]
    public void Non_sync_point_limiter_refuses_too_many_frames_without_a_key_frame()
    {
        // With a limit of 2, the key frame and the two non-key frames after it are accepted; a
        // third non-key frame in a row is refused.
        var filter = new NonSyncPointLimiter(2) { Output = new FrameCollector() };
        filter.Start();
        filter.Write(Video(true, 0));
        filter.Write(Video(false, 40));
        filter.Write(Video(false, 80));

        Assert.ThrowsAny<MediaException>(() => filter.Write(Video(false, 120)));
    }

    [Fact]
    public void Ensure_increasing_time_filter_moves_repeated_times_forward_per_major_format()
    {
        var collector = new FrameCollector();
        var filter = new EnsureIncreasingTimeFilter { Output = collector };
        filter.Start();

        // Video at 40, 40 and 20 ms repeats a time and then goes back. The filter must push the
        // later video frames past their predecessors. The audio at 40 ms keeps its time because
        // each major format is tracked on its own.
        foreach (var frame in new[] { Video(true, 40), Video(false, 40), Video(false, 20), Audio(40) })
        {
            filter.Write(frame);
        }

        var video = collector.Frames.Where(f => f.MajorFormat == MajorFormat.Video).Select(f => f.StartTime).ToArray();
        Assert.All(video.Zip(video.Skip(1)), pair => Assert.True(pair.Second > pair.First));
        Assert.Equal(Start.AddMilliseconds(40), collector.Frames.Single(f => f.MajorFormat == MajorFormat.Audio).StartTime);
    }

    [Fact]
    public void Interleaver_writes_frames_of_several_streams_in_start_time_order()
    {
        var collector = new FrameCollector();
        var interleaver = new MediaFrameInterleaver(new NoNotifications()) { Output = collector };
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
        interleaver.Start();
        // The media type frame declares one video and one audio stream; without it the interleaver
        // refuses media, as the next test shows.
        interleaver.Write(mediaTypes.CreateMediaTypeFrame(new[]
        {
            mediaTypes.CreateMjpegVideoType(new Resolution(160, 120)), mediaTypes.CreateG711AudioType()
        }));

        // Each stream is written as a block, so every audio frame arrives after video with a later
        // time; the output must still come out as 0, 10, 40, 50, 80 and 90 ms.
        foreach (var frame in new[] { Video(true, 0), Video(false, 40), Video(false, 80), Audio(10), Audio(50), Audio(90) })
        {
            interleaver.Write(frame);
        }

        interleaver.Write(MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfFile));

        var media = collector.Frames.Where(f => f.MajorFormat is MajorFormat.Video or MajorFormat.Audio).Select(f => f.StartTime).ToArray();
        Assert.Equal(6, media.Length);
        Assert.Equal(media.OrderBy(t => t), media);
        // After all six media frames, the end-of-stream frame is the last one out.
        Assert.Equal(MajorFormat.EndOfStream, collector.Frames.Last().MajorFormat);
    }

    [Fact]
    public void Interleaver_refuses_media_before_the_media_type()
    {
        var interleaver = new MediaFrameInterleaver(new NoNotifications()) { Output = new FrameCollector() };
        interleaver.Start();

        Assert.ThrowsAny<MediaException>(() => interleaver.Write(Video(true, 0)));
    }

    [Fact]
    public void Media_type_conversion_turns_h264_start_codes_into_avc1_length_prefixes()
    {
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
        var collector = new FrameCollector();
        var filter = new MediaTypeConversionFilter(h264MediaSubtype: DirectShowMediaSubtype.Avc1) { Output = collector };
        filter.Start();

        filter.Write(mediaTypes.CreateMediaTypeFrame(mediaTypes.CreateH264VideoType(new[] { SdpAndCodecTests.Sps, SdpAndCodecTests.Pps })));
        // The payload has a four-byte start code before two bytes and a three-byte start code
        // before two more. With Avc1, each start code becomes a four-byte length of 2, as the
        // assertion below expects.
        filter.Write(new MediaFrame(MajorFormat.Video, true, false, Start, new byte[] { 0, 0, 0, 1, 0x65, 0xAA, 0, 0, 1, 0x06, 0xBB }));

        // Frames[0] is the converted media type and Frames[1] is the rewritten video.
        Assert.Equal(FourCC.Avc1, mediaTypes.TryGetVideoInformation(collector.Frames[0])!.FourCC);
        Assert.Equal(new byte[] { 0, 0, 0, 2, 0x65, 0xAA, 0, 0, 0, 2, 0x06, 0xBB }, collector.Frames[1].GetData());
    }

    [Fact]
    public void Media_type_conversion_passes_video_unchanged_after_a_media_type_that_needs_no_conversion()
    {
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
        var collector = new FrameCollector();
        var filter = new MediaTypeConversionFilter(h264MediaSubtype: DirectShowMediaSubtype.Avc1) { Output = collector };
        filter.Start();
        filter.Write(mediaTypes.CreateMediaTypeFrame(mediaTypes.CreateH264VideoType(new[] { SdpAndCodecTests.Sps, SdpAndCodecTests.Pps })));

        // Feeds the converted Avc1 media type back in, so the filter now sees a type that needs no
        // conversion. The collector then holds two media type frames, which makes Frames[2] the
        // video frame.
        filter.Write(collector.Frames[0]);
        var avc1 = new byte[] { 0, 0, 0, 2, 0x65, 0xAA, 0, 0, 0, 2, 0x06, 0xBB };
        filter.Write(new MediaFrame(MajorFormat.Video, true, false, Start, avc1));

        Assert.Equal(avc1, collector.Frames[2].GetData());
    }

    [Fact]
    public void Receiver_wallclock_mapper_moves_media_times_onto_the_receivers_clock_once_mapped()
    {
        var collector = new FrameCollector();
        // requireMapping set to true makes the mapper refuse media until a mapping has arrived.
        var mapper = new Telvonex.MediaStreaming.TimeMapping.ReceiverWallclockMapper(Telvonex.MediaStreaming.RtspClient.ClockDriftSettings.Inactive, collector, requireMapping: true);
        mapper.OutputFilter.Start();

        Assert.ThrowsAny<MediaException>(() => mapper.OutputFilter.Write(Video(true, 0)));

        // The mapping pairs Start with Start plus 2 s, so a frame at Start plus 1000 ms lands at
        // Start plus 3 s on the receiver's clock.
        mapper.HandleMediaTimeMapping(new Telvonex.MediaStreaming.TimeMapping.MediaTimeMapping(Start, Start.AddSeconds(2)));
        mapper.OutputFilter.Write(Video(true, 1000));

        Assert.Equal(Start.AddSeconds(3), collector.Frames.Single().StartTime);
    }

    /// <summary>
    /// The interleaver needs a notifier; these tests ignore its buffer notifications.
    /// </summary>
    private sealed class NoNotifications : IMediaFrameInterleaverNotifier
    {
        public void NotifyInterleaverBufferRemove(MajorFormat fullBufferType, MajorFormat removedBufferType)
        {
        }

        public void NotifyInterleaverBufferRestored(MajorFormat restoredBufferType)
        {
        }
    }
}
