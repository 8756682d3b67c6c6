/*
 * Turns a stream of media frames into fragmented MP4 output and writes each serialized box to the
 * Output filter. Start must run first: it resets the fragment sequence number and the timestamp
 * providers, then starts the output. A media-type frame must come before any video frame; it
 * writes the file type and movie boxes and sets the video encoding, frame rate, NAL prefix format
 * and whether audio is kept. In live mode each frame becomes its own one-sample fragment straight
 * away. In playback mode frames are buffered into fragments that start at video sync points, and
 * each fragment is written once the frames after it give the times that end its samples. Stop
 * flushes both buffers and stops the output.
 */
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Telvonex.Core.Contracts;

    /// <summary>
    /// The MP4 container stream writer.
    /// </summary>
    public class Mp4Writer : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// The movie box declares tracks with these ids, and every track fragment uses the same ids
        /// so its samples join the right track.
        /// </summary>
        private const uint VideoTrackId = 1;
        private const uint AudioTrackId = 2;
        private const uint VideoTimeScale = 90000; // From specification.
        private const uint AudioTimeScale = 16000; // DTS/PTS 90kHz should be divisible by this.
        private const uint DefaultAudioSampleDuration = 1600; // 100ms at 16kHz.
        /// <summary>
        /// Video samples are rewritten to four-byte length fields, and this value goes into the
        /// movie box so the declared prefix format matches the samples.
        /// </summary>
        private const NalUnitPrefixFormat OutputNalUnitPrefixFormat = NalUnitPrefixFormat.FourByteLengthField;

        private readonly ILog log = Log.Create();

        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly IMp4Service mp4Service;
        private readonly bool isLiveStream;
        private readonly uint minimumNumberFramesPerFragment;
        private IWriteFilter<DataSpan> output;
        /// <summary>
        /// Holds the number of the next movie fragment. WriteFragment increments it after each
        /// movie fragment box, and Start resets it, so the first fragment carries 1.
        /// </summary>
        private uint fragmentSequenceNumber;
        /// <summary>
        /// Set from the FourCC of the last media type. It tells GetVideoSampleData how NAL units
        /// are delimited in incoming frames.
        /// </summary>
        private NalUnitPrefixFormat sourceNalUnitPrefixFormat;
        /// <summary>
        /// Holds None until a media type arrives, and WriteVideoFrame throws while it is None.
        /// </summary>
        private VideoEncoding videoEncoding;
        /// <summary>
        /// Taken from the last media type. DefaultVideoSampleDuration divides 90000 by it and uses
        /// 30 fps when it is null. For example, 25 fps gives 3600 ticks, 30 fps gives 3000, and
        /// 29.97 fps gives 3003 after rounding.
        /// </summary>
        private double? videoFrameRate;
        /// <summary>
        /// Used only in playback. Holds the frames of the fragment being built and is created
        /// lazily through CurrentFragmentBuffer.
        /// </summary>
        private List<MediaFrame> currentFragmentBuffer;
        /// <summary>
        /// Used only in playback. Holds a closed fragment until the next fragment's first frames
        /// supply its end times, and is null when nothing is pending.
        /// </summary>
        private List<MediaFrame> completedFragmentBuffer;

        /// <summary>
        /// Gets the DefaultVideoSampleDuration.
        /// </summary>
        private uint DefaultVideoSampleDuration => (uint)Math.Round(VideoTimeScale / (this.videoFrameRate ?? 30));

        /// <summary>
        /// Before each frame is used, its start time is passed to SetFirstTimestamp, and
        /// GetTimeFromStart turns frame times into offsets in the track's timescale.
        /// </summary>
        private TimestampProvider videoTimestampProvider;
        private TimestampProvider audioTimestampProvider;
        /// <summary>
        /// Cleared when the media type has no audio or has non-AAC audio. Audio frames are then
        /// dropped, and any buffered audio is left out of fragments.
        /// </summary>
        private bool useAudio;

        /// <summary>
        /// Initializes a new instance of the <see cref="Mp4Writer"/> class.
        /// </summary>
        /// <param name="isLiveStream">True if the stream is live, false if the stream is ondemand, i.e. a recording.</param>
        /// <param name="minimumNumberFramesPerFragment">For playback streams only - the minimum number of frames per fragment</param>
        public Mp4Writer(bool isLiveStream, uint minimumNumberFramesPerFragment = 8)
            : this(isLiveStream, minimumNumberFramesPerFragment, ObjectProvider.GetTelvonexMediaTypeService(), ObjectProvider.GetMp4Service())
        {
        }

        /// <summary>
        /// Only stores its arguments; the fragment state is set up by Start.
        /// </summary>
        internal Mp4Writer(bool isLiveStream, uint minimumNumberFramesPerFragment, ITelvonexMediaTypeService telvonexMediaTypeService, IMp4Service mp4Service)
        {
            this.isLiveStream = isLiveStream;
            this.minimumNumberFramesPerFragment = minimumNumberFramesPerFragment;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.mp4Service = mp4Service;
        }

        /// <summary>
        /// Gets or sets the output <see cref="IWriteFilter{T}"/>.
        /// </summary>
        public IWriteFilter<DataSpan> Output
        {
            get
            {
                return this.output;
            }

            set
            {
                // Output can be set only once. A second assignment throws, even if it passes the
                // same filter.
                if (this.output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }

                this.output = value;
            }
        }

        /// <summary>
        /// The field is null at first and after Stop, so this getter creates a list sized to the
        /// minimum fragment length when one is needed.
        /// </summary>
        private List<MediaFrame> CurrentFragmentBuffer => this.currentFragmentBuffer ?? (this.currentFragmentBuffer = new List<MediaFrame>((int)this.minimumNumberFramesPerFragment));

        /// <summary>
        /// Initialises the filter, must be called before filter is used.
        /// </summary>
        public void Start()
        {
            log.Debug("Start");
            this.fragmentSequenceNumber = 1;
            this.useAudio = true;
            this.videoEncoding = VideoEncoding.None;
            // On the first Start no frame rate is known yet, so the video default is 3000 ticks
            // (30 fps).
            this.videoTimestampProvider = new TimestampProvider(Mp4Writer.VideoTimeScale, this.DefaultVideoSampleDuration);
            this.audioTimestampProvider = new TimestampProvider(Mp4Writer.AudioTimeScale, Mp4Writer.DefaultAudioSampleDuration);
            // Output must be set by now; it is started only after the local state has been reset.
            this.Output.Start();
        }

        /// <summary>
        /// Stops the filter, must be called when finished using filter.
        /// </summary>
        public void Stop()
        {
            log.Debug("Stop");
            try
            {
                // This flushes whatever the current fragment holds. Each frame's duration falls
                // back to the provider's default because no following timestamps are given. A
                // completed fragment still waiting for timestamps is written first.
                var nextVideoFrame = this.currentFragmentBuffer?.FirstOrDefault(frame => frame.MajorFormat == MajorFormat.Video);
                // The completed fragment is written before the current one, so fragments reach the
                // output in frame order with rising sequence numbers.
                this.WriteBufferedFrames(this.completedFragmentBuffer, nextVideoFrame?.StartTime, null);
                this.WriteBufferedFrames(this.currentFragmentBuffer, null, null);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to write buffered frames: ${ex}");
            }

            // Output is stopped even when the flush fails with a non-fatal exception, and the
            // buffers are dropped so a later Start begins empty.
            this.Output.Stop();
            this.currentFragmentBuffer = null;
            this.completedFragmentBuffer = null;
        }

        /// <summary>
        /// Writes the supplied media frame.
        /// </summary>
        /// <param name="mediaItem">The media frame.</param>
        public void Write(MediaFrame mediaItem)
        {
            log.Trace((object) mediaItem);
            // Any major format not listed here falls into the audio branch and is written as audio
            // while audio is in use.
            switch (mediaItem.MajorFormat)
            {
                case MajorFormat.Video:
                    this.WriteVideoFrame(mediaItem);
                    break;
                case MajorFormat.MediaType:
                    this.WriteMediaType(mediaItem);
                    break;
                case MajorFormat.Audio:
                default:
                    if (this.useAudio)
                    {
                        this.WriteAudioFrame(mediaItem);
                    }

                    break;
            }
        }

        /// <summary>
        /// Gets the information about this <see cref="Mp4Writer" /> filter and its children.
        /// </summary>
        /// <returns>The <see cref="FilterInfo"/> for this <see cref="Mp4Writer" /> filter and its children.</returns>
        public FilterInfo GetFilterInfo()
        {
            var config = new Dictionary<string, string>
            {
                { "isLiveStream", $"{this.isLiveStream}" },
                { "minimumNumberFramesPerFragment", $"{this.minimumNumberFramesPerFragment}" }
            };

            return new FilterInfo(nameof(Mp4Writer), GetHashCode(), config, this.Output.GetFilterInfo());
        }

        private void WriteMediaType(MediaFrame mediaTypeFrame)
        {
            // Each media-type frame writes a new file type box and movie box pair and re-reads the
            // encoding, frame rate, prefix format and audio use.
            var mediaInformation = this.telvonexMediaTypeService.GetMediaInformation(mediaTypeFrame);

            var videoInformation = this.GetVideoInformation(mediaInformation);
            var audioInformation = this.GetAudioInformation(mediaInformation);

            // The video default duration passed here already uses the frame rate that
            // GetVideoInformation has just stored.
            var movieBox = this.mp4Service.CreateMovieBox(videoInformation, Mp4Writer.VideoTrackId, VideoTimeScale, this.DefaultVideoSampleDuration, Mp4Writer.OutputNalUnitPrefixFormat, audioInformation, Mp4Writer.AudioTrackId);

            this.WriteBox(this.mp4Service.CreateFileTypeBox());
            this.WriteBox(movieBox);
        }

        private VideoInformation GetVideoInformation(MediaInformation mediaInformation)
        {
            var videoInformation = mediaInformation.Video;

            if (videoInformation == null)
            {
                // Nothing is written when video is missing, because this throws before any box is
                // built.
                throw new MediaException("Cannot write media to MP4 container. Missing video.");
            }

            this.videoEncoding = videoInformation.VideoEncoding;
            // Only H264, Jpeg and Hevc pass this check.
            ThrowIfInvalidVideoEncoding(this.videoEncoding);
            this.videoFrameRate = videoInformation.FrameRate;
            this.sourceNalUnitPrefixFormat = NalUnitPrefixService.GetNalUnitPrefixFormat(videoInformation.FourCC);

            return videoInformation;
        }

        private AudioInformation GetAudioInformation(MediaInformation mediaInformation)
        {
            var audioInformation = mediaInformation.Audio;

            if (audioInformation == null)
            {
                // Once useAudio is cleared, audio frames are dropped in Write until a media type
                // with AAC audio or Start sets it again.
                this.useAudio = false;
            }
            else if (audioInformation.AudioEncoding != AudioEncoding.Aac)
            {
                this.log.Warn($"Audio encoding {audioInformation.AudioEncoding} is not supported by this implementation and will be ignored.");
                this.useAudio = false;
            }
            else
            {
                this.useAudio = true;
            }

            // The audio information is returned even when it is not AAC, and CreateMovieBox
            // receives it unchanged.
            return audioInformation;
        }

        private void WriteVideoFrame(MediaFrame mediaFrame)
        {
            if (this.videoEncoding == VideoEncoding.None)
            {
                // A video frame that arrives before any media type is rejected.
                throw new MediaException("No media type received.");
            }

            this.videoTimestampProvider.SetFirstTimestamp(mediaFrame.StartTime);

            if (this.isLiveStream)
            {
                this.WriteVideoFrameForLiveStream(mediaFrame);
            }
            else
            {
                this.WriteVideoFrameForPlaybackStream(mediaFrame);
            }
        }

        private void WriteVideoFrameForPlaybackStream(MediaFrame mediaFrame)
        {
            // A fragment closes only at a video sync frame, and only once the current buffer holds
            // at least minimumNumberFramesPerFragment video frames; audio frames are not counted.
            // With the default of 8, a sync frame after 5 video frames joins the same fragment,
            // while a sync frame after 8 starts a new one.
            if (IsVideoSyncPoint(mediaFrame) && this.GetCurrentFragmentFrameCount(MajorFormat.Video) >= this.minimumNumberFramesPerFragment)
            {
                // A completed fragment still waiting for an audio frame is written first, so it
                // is not replaced.
                this.WriteCompleteFragmentBufferIfTimeStampsAvailable(waitForAudioFrame: false);
                // The current buffer becomes the pending fragment, and the new buffer starts with
                // the sync frame, so every fragment closed here begins where a sync frame started
                // it.
                this.completedFragmentBuffer = this.currentFragmentBuffer;
                this.currentFragmentBuffer = new List<MediaFrame>((int)this.minimumNumberFramesPerFragment)
                {
                    mediaFrame
                };
            }
            else
            {
                this.CurrentFragmentBuffer.Add(mediaFrame);
            }

            // Writes the pending fragment now if possible; while audio is in use, it waits until
            // an audio frame has joined the new buffer.
            this.WriteCompleteFragmentBufferIfTimeStampsAvailable();
        }

        private void WriteVideoFrameForLiveStream(MediaFrame mediaFrame)
        {
            // A live video frame becomes one sample with the default duration, because the time of
            // the next frame is not known yet.
            var sampleData = this.mp4Service.GetVideoSampleData(mediaFrame, this.videoEncoding, this.sourceNalUnitPrefixFormat, NalUnitPrefixFormat.FourByteLengthField);
            var trackFragmentBoxProvider = this.GetLiveVideoTrackFragmentBoxProvider(mediaFrame, sampleData);
            this.WriteLiveFragment(trackFragmentBoxProvider, sampleData);
        }

        private TrackFragmentBoxProvider GetLiveVideoTrackFragmentBoxProvider(MediaFrame mediaFrame, DataSpan sampleData)
        {
            // The fragment's base time is this frame's offset from the first video frame, in 90
            // kHz ticks.
            return new TrackFragmentBoxProvider(
                Mp4Writer.VideoTrackId,
                this.videoTimestampProvider.GetTimeFromStart(mediaFrame),
                1,
                new[] { this.DefaultVideoSampleDuration },
                new[] { sampleData.Length },
                GetSampleFlags(mediaFrame),
                null,
                null);
        }

        private void WriteAudioFrame(MediaFrame mediaFrame)
        {
            this.audioTimestampProvider.SetFirstTimestamp(mediaFrame.StartTime);

            if (this.isLiveStream)
            {
                this.WriteAudioFrameForLiveStream(mediaFrame);
            }
            else
            {
                this.WriteAudioFrameForPlaybackStream(mediaFrame);
            }
        }

        private void WriteAudioFrameForPlaybackStream(MediaFrame mediaFrame)
        {
            // In playback, audio is only buffered and never closes a fragment.
            this.CurrentFragmentBuffer.Add(mediaFrame);
        }

        private void WriteAudioFrameForLiveStream(MediaFrame mediaFrame)
        {
            var trackFragmentBoxProvider = this.GetLiveAudioTrackFragmentBoxProvider(mediaFrame);
            // Live audio uses the frame data unchanged as the sample, while video samples go
            // through GetVideoSampleData.
            this.WriteLiveFragment(trackFragmentBoxProvider, mediaFrame.Data);
        }

        private TrackFragmentBoxProvider GetLiveAudioTrackFragmentBoxProvider(MediaFrame mediaFrame)
        {
            return new TrackFragmentBoxProvider(
                Mp4Writer.AudioTrackId,
                this.audioTimestampProvider.GetTimeFromStart(mediaFrame),
                1,
                new[] { Mp4Writer.DefaultAudioSampleDuration },
                new[] { mediaFrame.Data.Length },
                GetSampleFlags(mediaFrame),
                null,
                null);
        }

        private void WriteLiveFragment(TrackFragmentBoxProvider trackFragmentBoxProvider, DataSpan sampleData)
        {
            // The track fragment is built twice, first with offset 0 and then with the real
            // offset; see CreateMovieFragmentBox.
            var movieFragmentBox = this.CreateMovieFragmentBox(
                trackMediaDataOffset => new[] { trackFragmentBoxProvider.GetTrackFragmentBox(trackMediaDataOffset) });

            var mediaDataBox = new MediaDataBox(new[] { sampleData });

            this.WriteFragment(movieFragmentBox, mediaDataBox);
        }

        private void WriteFragment(MovieFragmentBox movieFragmentBox, MediaDataBox mediaDataBox)
        {
            // The movie fragment box already holds the old sequence number, so the increment
            // between the two writes only affects the next fragment.
            this.WriteBox(movieFragmentBox);
            this.fragmentSequenceNumber++;

            this.log.Trace($"Media data length 0x{mediaDataBox.ContentLength:X}");

            this.WriteBox(mediaDataBox);
        }

        private void WriteCompleteFragmentBufferIfTimeStampsAvailable(bool waitForAudioFrame = true)
        {
            if (this.completedFragmentBuffer == null)
            {
                return;
            }

            MediaFrame firstAudioFrame = null;

            if (this.useAudio)
            {
                // With audio on, writing waits until the new fragment also holds an audio frame,
                // unless the fragment must be written now. Its start time ends the last audio
                // sample of the completed fragment.
                firstAudioFrame = this.currentFragmentBuffer.FirstOrDefault(frame => frame.MajorFormat == MajorFormat.Audio);

                if (firstAudioFrame == null && waitForAudioFrame)
                {
                    return;
                }
            }

            // When a fragment is pending, the current buffer was started with a sync video frame
            // at the same moment, so First finds a frame. That frame's start time ends the last
            // video sample of the pending fragment.
            var firstVideoFrame = this.currentFragmentBuffer.First(frame => frame.MajorFormat == MajorFormat.Video);
            this.WriteBufferedFrames(this.completedFragmentBuffer, firstVideoFrame.StartTime, firstAudioFrame?.StartTime);

            // The pending fragment is cleared only after it has been written; if writing throws,
            // it stays pending.
            this.completedFragmentBuffer = null;
        }

        private void WriteBufferedFrames(IReadOnlyCollection<MediaFrame> frames, DateTime? nextVideoFrameStartTime, DateTime? nextAudioFrameStartTime)
        {
            if (frames == null)
            {
                return;
            }

            var videoFrames = frames.Where(frame => frame.MajorFormat == MajorFormat.Video).ToArray();
            // With audio off, audio frames are left out of the fragment entirely.
            var audioFrames = this.useAudio ? frames.Where(frame => frame.MajorFormat == MajorFormat.Audio).ToArray() : null;

            // A buffer with no video frames is dropped without output, even if it holds audio.
            if (!videoFrames.Any())
            {
                return;
            }

            // Sample sizes come from this converted data, not from the original frame lengths.
            var videoSampleDatas = videoFrames.Select(frame => this.mp4Service.GetVideoSampleData(
                    frame,
                    this.videoEncoding,
                    this.sourceNalUnitPrefixFormat,
                    NalUnitPrefixFormat.FourByteLengthField)).ToArray();

            // The base time comes from the first video frame, and the durations run up to the next
            // fragment's first video frame. Flags are given per frame here, while live fragments
            // pass a single value.
            var videoTrackFragmentBoxProvider = new TrackFragmentBoxProvider(
                Mp4Writer.VideoTrackId,
                this.videoTimestampProvider.GetTimeFromStart(videoFrames.First()),
                (uint)videoFrames.Length,
                this.videoTimestampProvider.GetFrameDurations(videoFrames, nextVideoFrameStartTime),
                videoSampleDatas.Select(data => data.Length).ToArray(),
                null,
                videoFrames.Select(GetSampleFlags).ToArray(),
                null);

            TrackFragmentBoxProvider audioTrackFragmentBoxProvider = null;

            MediaDataBox mediaDataBox;

            // The media data box holds all video samples first, then all audio samples. The audio
            // data offset below depends on that order.
            if (audioFrames != null && audioFrames.Any())
            {
                var audioSampleDatas = audioFrames.Select(frame => frame.Data).ToArray();

                mediaDataBox = new MediaDataBox(videoSampleDatas.Concat(audioSampleDatas).ToArray());

                audioTrackFragmentBoxProvider = new TrackFragmentBoxProvider(
                    Mp4Writer.AudioTrackId,
                    this.audioTimestampProvider.GetTimeFromStart(audioFrames.First()),
                    (uint)audioFrames.Length,
                    this.audioTimestampProvider.GetFrameDurations(audioFrames, nextAudioFrameStartTime),
                    audioSampleDatas.Select(data => data.Length).ToArray(),
                    null,
                    null,
                    null);
            }
            else
            {
                mediaDataBox = new MediaDataBox(videoSampleDatas);
            }

            // The audio data starts where the video data ends. For example, with a base offset of
            // 200 and video samples of 1000 and 500 bytes, the audio offset is 1700.
            var movieFragmentBox = this.CreateMovieFragmentBox(
                offset => GetTrackFragmentBoxes(
                    videoTrackFragmentBoxProvider,
                    audioTrackFragmentBoxProvider,
                    offset,
                    offset + (uint)videoSampleDatas.Sum(span => span.Length)));

            this.WriteFragment(movieFragmentBox, mediaDataBox);
        }

        /// <summary>
        /// The video track fragment always comes first; the audio one is added only when audio
        /// samples exist.
        /// </summary>
        private static List<TrackFragmentBox> GetTrackFragmentBoxes(
            TrackFragmentBoxProvider videoTrackFragmentBoxProvider,
            TrackFragmentBoxProvider audioTrackFragmentBoxProvider,
            ulong videoOffset,
            ulong audioOffset)
        {
            var trackFragmentBoxes = new List<TrackFragmentBox>
            {
                videoTrackFragmentBoxProvider.GetTrackFragmentBox(videoOffset)
            };

            if (audioTrackFragmentBoxProvider != null)
            {
                trackFragmentBoxes.Add(audioTrackFragmentBoxProvider.GetTrackFragmentBox(audioOffset));
            }

            return trackFragmentBoxes;
        }

        private static bool IsVideoSyncPoint(MediaFrame mediaFrame)
        {
            return mediaFrame.MajorFormat == MajorFormat.Video && mediaFrame.IsSyncPoint;
        }

        private int GetCurrentFragmentFrameCount(MajorFormat format)
        {
            return this.CurrentFragmentBuffer.Count(frame => frame.MajorFormat == format);
        }

        /// <summary>
        /// Sync frames get no flags, and all other frames are marked as difference samples; audio
        /// frames are treated the same way.
        /// </summary>
        private static SampleFlags GetSampleFlags(MediaFrame mediaFrame)
        {
            return mediaFrame.IsSyncPoint ? SampleFlags.None : SampleFlags.IsDifferenceSample;
        }

        /// <summary>
        /// Works in two passes: the box is first built with offset 0 to measure its size, then
        /// built again with the real offset. This works only if the box size does not depend on the
        /// offset value.
        /// </summary>
        private MovieFragmentBox CreateMovieFragmentBox(Func<ulong, IReadOnlyList<TrackFragmentBox>> getTrackFragmentBoxes)
        {
            var movieFragmentHeaderBox = new MovieFragmentHeaderBox(this.fragmentSequenceNumber);

            // The added 8 bytes cover the media data box header that follows, so the offset points
            // at the first sample. For example, a 120-byte fragment box gives 128.
            ulong tentativeBaseDataOffset = new MovieFragmentBox(movieFragmentHeaderBox, getTrackFragmentBoxes(0)).Size + 8;

            var movieFragmentBox = new MovieFragmentBox(movieFragmentHeaderBox, getTrackFragmentBoxes(tentativeBaseDataOffset));

            this.log.Trace($"Creating movie fragment {this.fragmentSequenceNumber}");

            return movieFragmentBox;
        }

        private static void ThrowIfInvalidVideoEncoding(VideoEncoding encoding)
        {
            switch (encoding)
            {
                case VideoEncoding.H264:
                case VideoEncoding.Jpeg:
                case VideoEncoding.Hevc:
                    break;
                default:
                    throw new MediaException("Cannot write media to MP4 container. Video encoding {0} is not supported.", VideoEncodingConverter.ToText(encoding));
            }
        }

        private void WriteBox(BaseBox box)
        {
            // Each box is serialized and passed to the output as one write.
            this.output.Write(box.Serialize());
        }
    }
}
