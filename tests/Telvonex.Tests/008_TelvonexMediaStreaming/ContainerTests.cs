/*
 * Writes recorded video frames through the MP4 and Matroska writers and reads them back with
 * Mp4StreamReader2 or MatroskaStreamReader, comparing frame count, sync points and timing. The
 * frames come from RecordedFrames, an xUnit class fixture that streams once from an RTSP server
 * and shares the result with every test in the class. WriteMp4WithAacTrack adds an AAC track to
 * the media type, and optionally one audio frame per video frame, so the playback writers must
 * handle a second track. Some tests count samples straight from the file's trun boxes or reorder
 * its boxes before reading, and one runs ffmpeg from the PATH to remux a file.
 */
using System.Diagnostics;
using System.Net;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Containers.Matroska;
using Telvonex.MediaStreaming.Containers.Mp4;
using Telvonex.MediaStreaming.DataStreaming;
using Xunit;

namespace Telvonex.Tests.MediaStreaming;

public class ContainerTests : IClassFixture<ContainerTests.RecordedFrames>
{
    private readonly RecordedFrames recorded;

    public ContainerTests(RecordedFrames recorded)
    {
        this.recorded = recorded;
    }

    [Theory]
    [InlineData("file")]
    [InlineData("plain")]
    [InlineData("fragmented")]
    [InlineData("matroska")]
    public void Frames_written_to_a_container_read_back_with_the_same_count_times_and_sync_points(string writerKind)
    {
        using var file = new MemoryStream();
        var output = new StreamOutput(file);
        // The "file" and "matroska" writers receive output.SetPosition so they can move back
        // within the output. The default branch serves "fragmented" and any other string.
        IWriteFilter<MediaFrame> writer = writerKind switch
        {
            "file" => new Mp4FileWriter(output.SetPosition) { Output = output },
            "plain" => new Mp4Writer(isLiveStream: false) { Output = output },
            "matroska" => new MatroskaStreamWriter(setOutputStreamPosition: output.SetPosition) { Output = output },
            _ => new FragmentedMp4Writer(isLiveStream: false) { Output = output }
        };

        writer.Start();
        foreach (var frame in recorded.Frames)
        {
            writer.Write(frame);
        }

        // The recording is closed with an end-of-file end-of-stream frame before Stop.
        writer.Write(MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfFile));
        writer.Stop();

        // Only video frames are compared; media type and any other frames in the recording are
        // left out on both sides.
        var written = recorded.Frames.Where(f => f.MajorFormat == MajorFormat.Video).ToArray();
        var read = writerKind == "matroska" ? ReadMatroskaVideoFrames(file.ToArray()) : ReadVideoFrames(file.ToArray());
        Assert.Equal(written.Length, read.Count);
        Assert.Equal(written.Select(f => f.IsSyncPoint), read.Select(f => f.IsSyncPoint));
        // Times are compared as offsets from each side's first frame, so a container that rebases
        // timestamps still matches. Each offset may differ by up to 1 ms, so a frame written at 40
        // ms and read at 40.9 ms passes.
        var writtenOffsets = written.Select(f => (f.StartTime - written[0].StartTime).TotalMilliseconds);
        var readOffsets = read.Select(f => (f.StartTime - read[0].StartTime).TotalMilliseconds);
        Assert.All(writtenOffsets.Zip(readOffsets), pair => Assert.InRange(pair.Second, pair.First - 1, pair.First + 1));
    }

    [Theory]
    [InlineData("plain")]
    [InlineData("fragmented")]
    public void A_playback_mp4_with_audio_stopped_right_after_a_sync_point_keeps_the_fragment_before_it(string writerKind)
    {
        var video = recorded.Frames.Where(f => f.MajorFormat == MajorFormat.Video).ToList();
        // FindLastIndex gives the index of the last sync point, and Take(index + 1) ends the list
        // just after it. With sync points at 0 and 12 among 25 frames, frames 0 to 12 are kept;
        // with no sync point the index is -1 and the list becomes empty.
        video = video.Take(video.FindLastIndex(f => f.IsSyncPoint) + 1).ToList();

        Assert.Equal(video.Count, ReadVideoFrames(WriteMp4WithAacTrack(writerKind, video)).Count);
    }

    [Fact]
    public void An_mp4_whose_audio_samples_share_one_size_reads_back()
    {
        // The source and its remuxed copy sit side by side in the temp folder, and both are
        // deleted in finally even when ffmpeg or an assert fails.
        var source = Path.GetTempFileName();
        var remuxed = source + ".mp4";
        try
        {
            File.WriteAllBytes(source, WriteMp4WithAacTrack("plain", recorded.Frames.Where(f => f.MajorFormat == MajorFormat.Video)));

            // Debian's ffmpeg writes a sample size box with one default size when all samples are the same size.
            using (var ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", $"-v error -y -i {source} -c copy -write_btrt 0 {remuxed}") { UseShellExecute = false })!)
            {
                ffmpeg.WaitForExit();
                // A non-zero exit code fails the test before the remuxed file is read.
                Assert.Equal(0, ffmpeg.ExitCode);
            }

            // The remuxed file must still yield every recorded video frame.
            Assert.Equal(recorded.Frames.Count(f => f.MajorFormat == MajorFormat.Video), ReadVideoFrames(File.ReadAllBytes(remuxed)).Count);
        }
        finally
        {
            File.Delete(source);
            File.Delete(remuxed);
        }
    }

    [Theory]
    [InlineData("plain")]
    [InlineData("fragmented")]
    public void A_playback_mp4_whose_aac_track_gets_no_frames_keeps_every_fragment(string writerKind)
    {
        var video = recorded.Frames.Where(f => f.MajorFormat == MajorFormat.Video).ToList();

        // With no audio every fragment holds only a video track run.
        var mp4 = WriteMp4WithAacTrack(writerKind, video, withAudioFrames: false);
        // Samples are counted from the trun boxes themselves rather than through a reader, so
        // every fragment written must be present in the bytes.
        Assert.Equal(video.Count, CountTrackRunSamples(mp4));
    }

    [Theory]
    [InlineData("plain")]
    [InlineData("fragmented")]
    public void A_playback_mp4_whose_aac_track_follows_a_media_type_without_audio_keeps_the_audio_frames(string writerKind)
    {
        var video = recorded.Frames.Where(f => f.MajorFormat == MajorFormat.Video).ToList();

        // Each video frame has one audio frame, so the track runs hold twice as many samples as there are video frames.
        var mp4 = WriteMp4WithAacTrack(writerKind, video, videoOnlyMediaTypeFirst: true);
        Assert.Equal(2 * video.Count, CountTrackRunSamples(mp4));
    }

    [Fact]
    public void A_fragmented_mp4_whose_sound_track_extends_entry_comes_first_gives_the_video_frame_rate()
    {
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
        var mediaTypeFrame = recorded.Frames.First(f => f.MajorFormat == MajorFormat.MediaType);
        // Swap the two 32-byte trex boxes, so the sound track's entry (default sample duration 0) comes first.
        var mp4 = WriteMp4WithAacTrack("fragmented", recorded.Frames.Where(f => f.MajorFormat == MajorFormat.Video));
        // IndexOf finds the first "trex" type field, and stepping back 4 bytes reaches its size
        // field, which is where the box starts.
        var trex = mp4.AsSpan().IndexOf("trex"u8) - 4;
        // Slicing a byte array with a range makes a copy, so the first box's bytes survive when
        // the second box is copied over them on the next line.
        var videoTrex = mp4[trex..(trex + 32)];
        mp4.AsSpan(trex + 32, 32).CopyTo(mp4.AsSpan(trex));
        videoTrex.CopyTo(mp4.AsSpan(trex + 32));
        var reader = new Mp4StreamReader2 { Input = new DataSpanReader { Input = new StreamReadFilter(new MemoryStream(mp4)) } };
        reader.Start();

        // The expected rate comes from the recorded media type, or 30 when it gives none. The
        // reader's first frame must carry video information with a rate that matches to 3 decimal
        // places.
        Assert.Equal(mediaTypes.TryGetVideoInformation(mediaTypeFrame)!.FrameRate ?? 30, mediaTypes.TryGetVideoInformation(reader.Read())!.FrameRate!.Value, 3);
    }

    /// <summary>
    /// The samples of all track runs in the file: each trun's sample count follows its box type, version and flags.
    /// </summary>
    private static int CountTrackRunSamples(byte[] mp4) =>
        Enumerable.Range(0, mp4.Length - 12).Where(i => mp4.AsSpan(i, 4).SequenceEqual("trun"u8))
            .Sum(i => System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(mp4.AsSpan(i + 8)));

    /// <summary>
    /// Writes the video frames through a plain or fragmented playback MP4 writer told of an AAC track
    /// beside the recorded video; each video frame is followed by a two-byte audio frame at its time,
    /// unless withAudioFrames is false. With videoOnlyMediaTypeFirst the recorded media type, without
    /// audio, comes before the one with the AAC track.
    /// </summary>
    private byte[] WriteMp4WithAacTrack(string writerKind, IEnumerable<MediaFrame> video, bool withAudioFrames = true, bool videoOnlyMediaTypeFirst = false)
    {
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
        using var file = new MemoryStream();
        // Any kind other than "plain" gets the fragmented writer.
        IWriteFilter<MediaFrame> writer = writerKind == "plain"
            ? new Mp4Writer(isLiveStream: false) { Output = new StreamOutput(file) }
            : new FragmentedMp4Writer(isLiveStream: false) { Output = new StreamOutput(file) };
        writer.Start();
        if (videoOnlyMediaTypeFirst)
        {
            writer.Write(recorded.Frames.First(f => f.MajorFormat == MajorFormat.MediaType));
        }

        // The recorded media types plus one AAC type go out as a single media type frame, which
        // comes after the video-only one when videoOnlyMediaTypeFirst is set.
        writer.Write(mediaTypes.CreateMediaTypeFrame(mediaTypes.GetMediaTypes(recorded.Frames.First(f => f.MajorFormat == MajorFormat.MediaType))
            .Append(mediaTypes.CreateAacAudioType(1, 32000, 16000)).ToArray()));
        foreach (var frame in video)
        {
            writer.Write(frame);
            if (withAudioFrames)
            {
                // Each audio frame is a sync point with a two-byte payload and the same start time
                // as its video frame, so the two tracks advance together.
                writer.Write(new MediaFrame(MajorFormat.Audio, true, false, frame.StartTime, new byte[] { 0x21, 0x10 }));
            }
        }

        writer.Stop();
        // The bytes are taken after Stop, so they include whatever the writer emits when it stops.
        return file.ToArray();
    }

    /// <summary>
    /// Internal, so other test classes can read MP4 bytes the same way.
    /// </summary>
    internal static IReadOnlyList<MediaFrame> ReadVideoFrames(byte[] mp4) =>
        ReadVideoFrames(new Mp4StreamReader2 { Input = new DataSpanReader { Input = new StreamReadFilter(new MemoryStream(mp4)) } });

    private static IReadOnlyList<MediaFrame> ReadMatroskaVideoFrames(byte[] mkv) =>
        ReadVideoFrames(new MatroskaStreamReader { Input = new DataSpanReader { Input = new StreamReadFilter(new MemoryStream(mkv)) } });

    private static IReadOnlyList<MediaFrame> ReadVideoFrames(IMediaFrameReadFilter reader)
    {
        reader.Start();
        var frames = new List<MediaFrame>();
        // Reads until the end-of-stream frame and keeps only video frames, skipping media type and
        // audio frames.
        for (var frame = reader.Read(); frame.MajorFormat != MajorFormat.EndOfStream; frame = reader.Read())
        {
            if (frame.MajorFormat == MajorFormat.Video)
            {
                frames.Add(frame);
            }
        }

        return frames;
    }

    /// <summary>
    /// H.264 frames received once from the RTSP stand-in, written by each test.
    /// </summary>
    public sealed class RecordedFrames
    {
        public RecordedFrames()
        {
            // The RTSP server lives only long enough to record; the frames it sent are kept after
            // it is disposed.
            using var server = new RtspServerFixture();
            var collector = new FrameCollector(videoFramesWanted: 25);
            // The constructor cannot await, so it blocks on the streaming task until the collector
            // has the 25 video frames it asked for.
            RtspClientTests.StreamUntilAsync(collector, server.Url, new NetworkCredential("user", "pass")).GetAwaiter().GetResult();
            Frames = collector.Frames;
        }

        public IReadOnlyList<MediaFrame> Frames { get; }
    }
}
