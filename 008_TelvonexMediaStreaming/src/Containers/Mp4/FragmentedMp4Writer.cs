/*
 * Turns a stream of media frames into fragmented MP4 output: a media-type frame yields an ftyp and
 * moov box, and video and audio frames become moof plus mdat pairs passed to the output filter as
 * serialized data. Incoming video, audio and media-type frames first go through a decode order
 * buffer, and are then handled as they pop out in decode order. In live mode each frame becomes
 * its own fragment at once. Otherwise frames collect in a current buffer, and are cut at a video
 * sync point into a completed buffer that is written once the next fragment can supply end times.
 * Output must be set before Start, which resets the shared counters and timestamp providers and
 * calls output.Start.
 */
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.MediaExceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// <inheritdoc cref="IWriteFilter{MediaFrame}"/><br />
    /// Writes a fragmented MP4 from a stream of <see cref="MediaFrame"/>s.
    /// </summary>
    public class FragmentedMp4Writer : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// Video goes on track 1 and audio on track 2; these ids are used both in the moov and in
        /// every traf.
        /// </summary>
        private const uint VideoTrackId = 1;
        private const uint AudioTrackId = 2;
        /// <summary>
        /// Video times are counted in 90 kHz ticks, so one second is 90000 ticks.
        /// </summary>
        private const uint VideoTimeScale = 90000;
        private const uint AudioTimeScale = 16000;
        /// <summary>
        /// At the 16000 audio time scale, 1600 ticks is 0.1 s; it is the duration of each live
        /// audio sample, and is the default passed to the audio timestamp provider.
        /// </summary>
        private const uint DefaultAudioSampleDuration = 1600;
        /// <summary>
        /// Samples are always rewritten to 4-byte length prefixes, matching the NAL unit prefix
        /// format declared in the moov.
        /// </summary>
        private const NalUnitPrefixFormat OutputNalUnitPrefixFormat = NalUnitPrefixFormat.FourByteLengthField;
        private readonly ILog log = Log.Create();

        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly IMp4Service mp4Service;
        private readonly bool isLiveStream;
        private readonly uint minimumNumberFramesPerFragment;
        /// <summary>
        /// Frames are added here and popped in decode order together with their decode timestamps,
        /// which feed the composition offsets and durations.
        /// </summary>
        private readonly DecodeOrderBuffer decodeOrderBuffer;
        private IWriteFilter<DataSpan> output;
        /// <summary>
        /// Goes into each movie fragment header; Start sets it to 1, and it grows by one after each
        /// moof is written.
        /// </summary>
        private uint fragmentSequenceNumber;
        /// <summary>
        /// Read from the video FourCC at each media type, so sample data can be converted to the
        /// output prefix format.
        /// </summary>
        private NalUnitPrefixFormat sourceNalUnitPrefixFormat;
        /// <summary>
        /// Stays None from Start until a media type is received; a video frame seen while it is
        /// None throws.
        /// </summary>
        private VideoEncoding videoEncoding;
        private double? videoFrameRate;
        /// <summary>
        /// Frames of the fragment being filled, in decode order, each paired with its decode time.
        /// </summary>
        private IList<(MediaFrame mediaFrame, DateTime dts)> currentFragmentBuffer;
        /// <summary>
        /// Holds at most one fragment that was cut at a sync point but not yet written, because its
        /// last durations need start times from the next fragment.
        /// </summary>
        private IList<(MediaFrame mediaFrame, DateTime dts)> completedFragmentBuffer;
        private TimestampProvider videoTimestampProvider;
        private TimestampProvider audioTimestampProvider;
        /// <summary>
        /// False when the latest media type has no audio or non-AAC audio; audio frames are then
        /// dropped as they leave the decode order buffer.
        /// </summary>
        private bool useAudio;

        /// <summary>
        /// Initializes a new instance of the <see cref="FragmentedMp4Writer"/> class.
        /// </summary>
        /// <param name="isLiveStream">Whether the stream is live. If true, each frame is written as its own fragment as soon as it arrives, for the lowest latency. If false, frames are grouped into fragments, for the best playback experience.</param>
        /// <param name="minimumNumberFramesPerFragment">The minimum number of frames needed before a fragment is written. This number should be higher than the number of frames in the longest GOP, in order to optimize playback experience. Only applicable if <paramref name="isLiveStream"/> is <c>false</c>.</param>
        public FragmentedMp4Writer(bool isLiveStream, uint minimumNumberFramesPerFragment = 8) : this(isLiveStream, minimumNumberFramesPerFragment, ObjectProvider.GetTelvonexMediaTypeService(), ObjectProvider.GetMp4Service())
        {
        }

        /// <summary>
        /// Takes the services as arguments, so they can be supplied directly instead of through the
        /// object provider used by the public constructor.
        /// </summary>
        internal FragmentedMp4Writer(bool isLiveStream, uint minimumNumberFramesPerFragment, ITelvonexMediaTypeService telvonexMediaTypeService, IMp4Service mp4Service)
        {
            this.isLiveStream = isLiveStream;
            this.minimumNumberFramesPerFragment = minimumNumberFramesPerFragment;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.mp4Service = mp4Service;
            // The decode order buffer gets the same media type service that this writer uses.
            decodeOrderBuffer = new DecodeOrderBuffer(telvonexMediaTypeService);
        }

        /// <inheritdoc/>
        public IWriteFilter<DataSpan> Output
        {
            get => output;

            // The output can only be set once; setting it again throws, even with the same value.
            set
            {
                if (output != null)
                {
                    throw new InvalidOperationException($"Output filter already set.");
                }
                output = value;
            }
        }

        /// <summary>
        /// Ticks per frame from the last known frame rate, falling back to 30 fps: 90000 / 30 =
        /// 3000, while 25 fps gives 3600 and 29.97 fps rounds 3003.003 to 3003.
        /// </summary>
        private uint DefaultVideoSampleDuration => (uint)Math.Round(VideoTimeScale / (videoFrameRate ?? 30.0));

        /// <summary>
        /// Created lazily, with its capacity set to the minimum frame count, so the first frame
        /// added after a cut or a Stop gets a new list.
        /// </summary>
        private IList<(MediaFrame mediaFrame, DateTime dts)> CurrentFragmentBuffer => currentFragmentBuffer ??= new List<(MediaFrame, DateTime)>((int)minimumNumberFramesPerFragment);

        /// <inheritdoc/>
        public void Start()
        {
            log.Debug(nameof(Start));
            // Start resets all per-stream state, so a writer that was stopped can be started again
            // with a new sequence count.
            fragmentSequenceNumber = 1;
            useAudio = true;
            videoEncoding = VideoEncoding.None;
            // The video default duration is taken from the frame rate known at this moment, which
            // is 30 fps unless an earlier media type set it.
            videoTimestampProvider = new TimestampProvider(VideoTimeScale, DefaultVideoSampleDuration);
            audioTimestampProvider = new TimestampProvider(AudioTimeScale, DefaultAudioSampleDuration);
            // Output must already be set, since it is started here.
            output.Start();
        }

        /// <inheritdoc/>
        public void Stop()
        {
            log.Debug(nameof(Stop));
            try
            {
                // Flushing releases any frames still held for reordering, so they can reach the
                // fragment buffers before the final writes.
                decodeOrderBuffer.Flush();
                WriteAvailableFrames();
                // A fragment that is still waiting for an audio frame is written now, with the
                // default used for its last audio duration.
                WriteCompleteFragmentBufferIfTimeStampsAvailable(waitForAudioFrame: false);
                // The last, partial fragment is written with no next start times; if it has no
                // video frames, WriteBufferedFrames writes nothing.
                WriteBufferedFrames(currentFragmentBuffer);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // A non-fatal failure while writing the buffered frames is logged, so the output
                // is still stopped and the buffers still cleared.
                Log.Warn($"Failed to write buffered frames: ${e}");
            }

            output.Stop();
            // Clearing both buffers keeps frames from this run out of a later Start.
            currentFragmentBuffer = null;
            completedFragmentBuffer = null;
        }

        /// <inheritdoc/>
        public void Write(MediaFrame mediaItem)
        {
            log.Trace(mediaItem);
            switch (mediaItem.MajorFormat)
            {
                // Media type frames go through the same ordering buffer as samples, so a new moov
                // is written in order with the frames around it.
                case MajorFormat.Video:
                case MajorFormat.Audio:
                case MajorFormat.MediaType:
                    decodeOrderBuffer.Add(mediaItem);
                    WriteAvailableFrames();
                    break;
                case MajorFormat.EndOfStream:
                    // End of stream flushes the ordering buffer but does not stop the output or
                    // write the fragment buffers; only Stop does that.
                    decodeOrderBuffer.Flush();
                    WriteAvailableFrames();
                    break;
                // Configuration and stream info frames, and any other format, are ignored.
                case MajorFormat.Configuration:
                case MajorFormat.StreamInfo:
                default:
                    break;
            }
        }

        /// <inheritdoc/>
        public FilterInfo GetFilterInfo()
        {
            // Reports the two settings and chains the output's info as the next filter, so Output
            // must be set before this is called.
            return new FilterInfo(nameof(FragmentedMp4Writer), GetHashCode(),
                                  properties: new Dictionary<string, string>
                                  {
                                      { nameof(isLiveStream), $"{isLiveStream}" },
                                      { nameof(minimumNumberFramesPerFragment), $"{minimumNumberFramesPerFragment}" }
                                  },
                                  next: new FilterInfo[] { Output.GetFilterInfo()});
        }

        private void WriteAvailableFrames()
        {
            // Pops every frame that is ready, so a single Add or Flush may lead to several writes
            // or none.
            while (decodeOrderBuffer.TryPop(out var frameDts, out var frame))
            {
                switch (frame.MajorFormat)
                {
                    case MajorFormat.Video:
                        WriteVideoFrame(frame, frameDts);
                        break;
                    case MajorFormat.Audio:
                        // Audio is checked against the current media type here, when the frame
                        // leaves the buffer, not when it is added.
                        if (useAudio)
                        {
                            WriteAudioFrame(frame, frameDts);
                        }
                        break;
                    case MajorFormat.MediaType:
                        WriteMediaType(frame);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Every media type frame writes a new ftyp and moov pair into the output, before any
        /// fragments that follow it.
        /// </summary>
        private void WriteMediaType(MediaFrame mediaTypeFrame)
        {
            var mediaInformation = telvonexMediaTypeService.GetMediaInformation(mediaTypeFrame);
            // Video is read first because it also sets the frame rate, and that rate feeds the
            // default sample duration given to the moov just below.
            var videoInfo = GetVideoInformation(mediaInformation);
            var audioInfo = GetAudioInformation(mediaInformation);
            var ftypBox = mp4Service.CreateFileTypeBox();
            var moovBox = mp4Service.CreateMovieBox(videoInfo,
                                                    videoTrackId: VideoTrackId,
                                                    videoTimeScale: VideoTimeScale,
                                                    defaultSampleDuration: DefaultVideoSampleDuration,
                                                    nalUnitPrefixFormat: NalUnitPrefixFormat.FourByteLengthField,
                                                    audioInfo,
                                                    audioTrackId: AudioTrackId);
            WriteBox(ftypBox);
            WriteBox(moovBox);
        }

        /// <summary>
        /// Throws when the media type has no video or its encoding is not AVC or HEVC; otherwise it
        /// stores the encoding, frame rate and source prefix format for later frames.
        /// </summary>
        private VideoInformation GetVideoInformation(MediaInformation mediaInformation)
        {
            var videoInformation = mediaInformation.Video;
            if (videoInformation == null)
            {
                throw new GeneralMediaException($"Cannot write media to MP4 container. Missing video.");
            }
            videoEncoding = videoInformation.VideoEncoding;
            ThrowIfInvalidVideoEncoding(videoEncoding);
            videoFrameRate = videoInformation.FrameRate;
            sourceNalUnitPrefixFormat = NalUnitPrefixService.GetNalUnitPrefixFormat(videoInformation.FourCC);
            return videoInformation;
        }

        /// <summary>
        /// Returns null, and turns audio off, when there is no audio or the audio is not AAC; the
        /// moov is then built with no audio track.
        /// </summary>
        private AudioInformation GetAudioInformation(MediaInformation mediaInformation)
        {
            var audioInformation = mediaInformation.Audio;
            if (audioInformation == null)
            {
                useAudio = false;
            }
            else
            {
                if (audioInformation.AudioEncoding != AudioEncoding.Aac)
                {
                    log.Warn($"Audio encoding {audioInformation.AudioEncoding} is not supported by this implementation and will be ignored.");
                    useAudio = false;
                    return null;
                }

                // An AAC track after a media type without usable audio takes audio frames again.
                useAudio = true;
            }

            return audioInformation;
        }

        private void WriteVideoFrame(MediaFrame mediaFrame, DateTime dts)
        {
            // Start sets the encoding to None, so this fires when video arrives before any media
            // type.
            if (videoEncoding is VideoEncoding.None)
            {
                throw new GeneralMediaException("No media type received.");
            }

            // The frame's start time goes to the video timestamp provider before the offset of any
            // fragment is requested.
            videoTimestampProvider.SetFirstTimestamp(mediaFrame.StartTime);

            if (isLiveStream)
            {
                WriteVideoFrameForLiveStream(mediaFrame);
            }
            else
            {
                WriteVideoFrameForPlaybackStream(mediaFrame, dts);
            }
        }

        private void WriteVideoFrameForPlaybackStream(MediaFrame mediaFrame, DateTime dts)
        {
            // A cut happens only at a video sync point, once the current buffer holds at least the
            // minimum number of video frames; audio frames are not counted. With a minimum of 8
            // and GOPs of 5, the sync frames at positions 6 and 11 find 5 and then 10 video
            // frames, so the first fragment holds two GOPs.
            if (IsVideoSyncPoint(mediaFrame) && GetCurrentFragmentFrameCount(MajorFormat.Video) >= minimumNumberFramesPerFragment)
            {
                // Only one completed fragment is held; it is written and cleared in the call just
                // below unless it is still waiting for an audio frame. One still waiting from the
                // cut before is written first, so it is not replaced.
                WriteCompleteFragmentBufferIfTimeStampsAvailable(waitForAudioFrame: false);
                // The filled buffer becomes the completed one, and the sync frame opens a new
                // current buffer, so every completed fragment is followed by a current buffer that
                // starts with a video frame.
                completedFragmentBuffer = currentFragmentBuffer;
                currentFragmentBuffer = new List<(MediaFrame mediaFrame, DateTime dts)>((int)minimumNumberFramesPerFragment) { (mediaFrame, dts) };
            }
            else
            {
                CurrentFragmentBuffer.Add((mediaFrame, dts));
            }
            // This check runs only for video frames and at Stop, so an audio frame that arrives
            // after a cut lets the completed fragment out at the next video frame.
            WriteCompleteFragmentBufferIfTimeStampsAvailable();
        }

        private void WriteVideoFrameForLiveStream(MediaFrame mediaFrame)
        {
            // The single sample is converted to 4-byte length prefixes before its size is taken,
            // so the trun size matches the mdat bytes.
            var sampleData = VideoSampleDataUtility.GetVideoSampleData(mediaFrame,
                                                                        videoEncoding,
                                                                        sourceNalUnitPrefixFormat: sourceNalUnitPrefixFormat,
                                                                        targetNalUnitPrefixFormat: OutputNalUnitPrefixFormat);
            var trackFragmentBoxProvider = GetLiveVideoTrackFragmentBoxProvider(mediaFrame, sampleData);

            WriteLiveFragment(trackFragmentBoxProvider, sampleData);
        }

        /// <summary>
        /// A one-sample video traf uses the fixed default duration, no composition offset, and sync
        /// flags taken from the frame.
        /// </summary>
        private TrackFragmentBoxProvider GetLiveVideoTrackFragmentBoxProvider(MediaFrame mediaFrame, DataSpan sampleData)
            => new TrackFragmentBoxProvider(trackId: VideoTrackId,
                                            timeFromStart: videoTimestampProvider.GetTimeFromStart(mediaFrame),
                                            mediaFramesCount: 1,
                                            frameDurations: new[] { DefaultVideoSampleDuration },
                                            sampleSizes: new[] { sampleData.Length },
                                            firstSampleFlags: GetSampleFlags(mediaFrame),
                                            null,
                                            sampleCompositionTimeOffsets: null);

        private void WriteAudioFrame(MediaFrame mediaFrame, DateTime dts)
        {
            audioTimestampProvider.SetFirstTimestamp(mediaFrame.StartTime);

            if (isLiveStream)
            {
                WriteAudioFrameForLiveStream(mediaFrame);
            }
            else
            {
                WriteAudioFrameForPlaybackStream(mediaFrame, dts);
            }
        }

        /// <summary>
        /// In playback mode, audio only joins the current buffer; it never causes a cut or a write.
        /// </summary>
        private void WriteAudioFrameForPlaybackStream(MediaFrame mediaFrame, DateTime dts)
        {
            CurrentFragmentBuffer.Add((mediaFrame, dts));
        }

        private void WriteAudioFrameForLiveStream(MediaFrame mediaFrame)
        {
            var trackFragmentBoxProvider = GetLiveAudioTrackFragmentBoxProvider(mediaFrame);
            WriteLiveFragment(trackFragmentBoxProvider, mediaFrame.Data);
        }

        /// <summary>
        /// A one-sample audio traf with the fixed 1600-tick duration; the frame data is written
        /// unchanged.
        /// </summary>
        private TrackFragmentBoxProvider GetLiveAudioTrackFragmentBoxProvider(MediaFrame mediaFrame)
            => new TrackFragmentBoxProvider(trackId: AudioTrackId,
                                            timeFromStart: audioTimestampProvider.GetTimeFromStart(mediaFrame),
                                            mediaFramesCount: 1,
                                            frameDurations: new[] { DefaultAudioSampleDuration },
                                            sampleSizes: new[] { mediaFrame.Data.Length },
                                            firstSampleFlags: GetSampleFlags(mediaFrame),
                                            null,
                                            sampleCompositionTimeOffsets: null);

        private void WriteLiveFragment(TrackFragmentBoxProvider trackFragmentBoxProvider, DataSpan sampleData)
        {
            // The lambda is called twice by CreateMovieFragmentBox, first with a zero offset for
            // sizing and then with the real data offset.
            var movieFragmentBox = CreateMovieFragmentBox(trackMediaDataOffset => new TrackFragmentBox[]
            {
                trackFragmentBoxProvider.GetTrackFragmentBox(trackMediaDataOffset)
            });
            var mediaDataBox = new MediaDataBox(new[]{ sampleData });

            WriteFragment(movieFragmentBox, mediaDataBox);
        }

        private void WriteFragment(MovieFragmentBox movieFragmentBox, MediaDataBox mediaDataBox)
        {
            WriteBox(movieFragmentBox);
            // The sequence number is taken by CreateMovieFragmentBox before this increment, so the
            // next moof gets the next number.
            fragmentSequenceNumber++;
            log.Trace($"Media data length 0x{mediaDataBox.ContentLength:X}");
            WriteBox(mediaDataBox);
        }

        private void WriteCompleteFragmentBufferIfTimeStampsAvailable(bool waitForAudioFrame = true)
        {
            // Nothing is written until a sync point has cut a fragment.
            if (completedFragmentBuffer is null)
            {
                return;
            }

            MediaFrame lastAudioFrame = null;
            if (useAudio)
            {
                // Audio frames in the new fragment supply the end time for the last audio sample
                // of the completed fragment. Without one, writing waits for a later frame so the
                // last audio duration can be exact, unless the fragment must be written now; then
                // that duration is the default.
                lastAudioFrame = currentFragmentBuffer.FirstOrDefault(frameAndDts => frameAndDts.mediaFrame.MajorFormat == MajorFormat.Audio).mediaFrame;
                if (lastAudioFrame == null && waitForAudioFrame)
                {
                    return;
                }
            }

            // After a cut, the current buffer holds at least one video frame, so this First call
            // finds one; its start time closes the last video duration of the completed fragment.
            var nextVideoFrame = currentFragmentBuffer.First(frameAndDts => frameAndDts.mediaFrame.MajorFormat == MajorFormat.Video).mediaFrame;
            WriteBufferedFrames(completedFragmentBuffer,
                                nextVideoFrameStartTime: nextVideoFrame.StartTime,
                                nextAudioFrameStartTime: lastAudioFrame?.StartTime);
            // Clearing the completed buffer lets the next cut store a new fragment.
            completedFragmentBuffer = null;
        }

        /// <summary>
        /// Builds one moof and mdat from a buffered fragment: video samples come first in the mdat,
        /// followed by audio samples when audio is on.
        /// </summary>
        private void WriteBufferedFrames(IList<(MediaFrame mediaFrame, DateTime dts)> frameAndDtsCollection,
                                         DateTime? nextVideoFrameStartTime = null,
                                         DateTime? nextAudioFrameStartTime = null)
        {
            if (frameAndDtsCollection is null)
            {
                return;
            }

            var videoFrameAndDtsItems = frameAndDtsCollection.Where(frameAndDts => frameAndDts.mediaFrame.MajorFormat == MajorFormat.Video).ToArray();
            var audioFrames = useAudio ? frameAndDtsCollection.Select(frameAndDts => frameAndDts.mediaFrame).Where(frame => frame.MajorFormat == MajorFormat.Audio).ToArray() : null;

            // With no video frames nothing is written, and any audio frames in the collection are
            // dropped.
            if (!videoFrameAndDtsItems.Any())
            {
                return;
            }

            var videoSampleDatas = videoFrameAndDtsItems.Select(frameAndDts =>
            {
                return VideoSampleDataUtility.GetVideoSampleData(frameAndDts.mediaFrame,
                                                                    videoEncoding,
                                                                    sourceNalUnitPrefixFormat: sourceNalUnitPrefixFormat,
                                                                    targetNalUnitPrefixFormat: OutputNalUnitPrefixFormat);
            }).ToArray();
            // The composition offset is the start time minus the decode time, in 90 kHz ticks: a
            // frame shown 40 ms after it is decoded gets 3600.
            var ctsOffsets = videoFrameAndDtsItems.Select(frameAndDts => (uint)Mp4Service.ScaleTime(frameAndDts.mediaFrame.StartTime - frameAndDts.dts, VideoTimeScale)).ToList();

            MediaDataBox mediaDataBox;
            // The video durations are computed from the decode times of the frames, with the next
            // video start time ending the last one.
            var videoTrackFragmentBoxProvider = new TrackFragmentBoxProvider(trackId: VideoTrackId,
                                                                             timeFromStart: videoTimestampProvider.GetTimeFromStart(videoFrameAndDtsItems.First().mediaFrame),
                                                                             mediaFramesCount: (uint)videoFrameAndDtsItems.Count(),
                                                                             frameDurations: videoTimestampProvider.GetFrameDurations(videoFrameAndDtsItems.Select(frameAndDts => frameAndDts.dts).ToList(), nextVideoFrameStartTime),
                                                                             sampleSizes: videoSampleDatas.Select(data => (uint)data.Length).ToArray(),
                                                                             firstSampleFlags: null,
                                                                             videoFrameAndDtsItems.Select(frameAndDts => GetSampleFlags(frameAndDts.mediaFrame)).ToList(),
                                                                             sampleCompositionTimeOffsets: ctsOffsets);
            TrackFragmentBoxProvider audioTrackFragmentBoxProvider = null;
            if (audioFrames is not null && audioFrames.Any())
            {
                var audioSampleDatas = audioFrames.Select(frame => frame.Data).ToArray();
                // The mdat order, all video samples and then all audio samples, must match the two
                // data offsets given to the trafs below.
                mediaDataBox = new MediaDataBox(videoSampleDatas.Concat(audioSampleDatas).ToArray());
                // The audio durations come from the start times of the audio frames, closed by the
                // start time of the next fragment's first audio frame when one is known.
                audioTrackFragmentBoxProvider = new TrackFragmentBoxProvider(trackId: AudioTrackId,
                                                                             timeFromStart: audioTimestampProvider.GetTimeFromStart(audioFrames.First()),
                                                                             mediaFramesCount: (uint)audioFrames.Count(),
                                                                             frameDurations: audioTimestampProvider.GetFrameDurations(audioFrames.Select(frame => frame.StartTime).ToList(), nextAudioFrameStartTime),
                                                                             sampleSizes: audioSampleDatas.Select(data => (uint)data.Length).ToArray(),
                                                                             firstSampleFlags: null,
                                                                             null,
                                                                             sampleCompositionTimeOffsets: null);
            }
            else
            {
                mediaDataBox = new MediaDataBox(videoSampleDatas);
            }

            // The audio data begins after all video bytes: with a data offset of 500 and video
            // samples of 1000 and 200 bytes, the audio offset is 1700.
            var movieFragmentBox = CreateMovieFragmentBox(offset => GetTrackFragmentBoxes(videoTrackFragmentBoxProvider, audioTrackFragmentBoxProvider, offset, offset + (uint)videoSampleDatas.Sum(span => span.Length)));

            WriteFragment(movieFragmentBox, mediaDataBox);
        }

        private static List<TrackFragmentBox> GetTrackFragmentBoxes(TrackFragmentBoxProvider videoTrackFragmentBoxProvider, TrackFragmentBoxProvider audioTrackFragmentBoxProvider, ulong videoOffset, ulong audioOffset)
        {
            // The video traf is always first, followed by the audio traf only when the fragment
            // has audio.
            var trackFragmentBoxes = new List<TrackFragmentBox> { videoTrackFragmentBoxProvider.GetTrackFragmentBox(videoOffset) };
            if (audioTrackFragmentBoxProvider is not null)
            {
                trackFragmentBoxes.Add(audioTrackFragmentBoxProvider.GetTrackFragmentBox(audioOffset));
            }
            return trackFragmentBoxes;
        }

        private static bool IsVideoSyncPoint(MediaFrame mediaFrame) => mediaFrame.MajorFormat is MajorFormat.Video && mediaFrame.IsSyncPoint;
        private int GetCurrentFragmentFrameCount(MajorFormat format) => CurrentFragmentBuffer.Count(frameAndDts => frameAndDts.mediaFrame.MajorFormat == format);
        /// <summary>
        /// Sync frames get no flags, and every other frame is marked as a difference sample.
        /// </summary>
        private static SampleFlags GetSampleFlags(MediaFrame mediaFrame) => mediaFrame.IsSyncPoint ? SampleFlags.None : SampleFlags.IsDifferenceSample;

        private MovieFragmentBox CreateMovieFragmentBox(Func<ulong, IReadOnlyList<TrackFragmentBox>> getTrackFragmentBoxes)
        {
            var movieFragmentHeaderBox = new MovieFragmentHeaderBox(fragmentSequenceNumber);
            // The moof is built once with a zero offset only to measure it; the data offset is
            // that size plus the 8-byte mdat header (32-bit size and type), pointing at the first
            // sample. This holds only while the moof size does not change with the offset value.
            var trackMediaDataOffset = new MovieFragmentBox(movieFragmentHeaderBox, getTrackFragmentBoxes(0)).Size + 8ul;
            var movieFragmentBox = new MovieFragmentBox(movieFragmentHeaderBox, getTrackFragmentBoxes(trackMediaDataOffset));
            log.Trace($"Creating movie fragment {fragmentSequenceNumber}");
            return movieFragmentBox;
        }

        private static void ThrowIfInvalidVideoEncoding(VideoEncoding encoding)
        {
            // Only the AVC and HEVC sample entry variants are accepted.
            if (encoding is not (VideoEncoding.AvcC or VideoEncoding.Avc1
                                 or VideoEncoding.HvcC or VideoEncoding.Hvc1 or VideoEncoding.Hev1))
            {
                throw new GeneralMediaException($"Cannot write media to MP4 container. Video encoding {VideoEncodingConverter.ToText(encoding)} is not supported.");
            }
        }

        private void WriteBox(BaseBox box)
        {
            // Each box is serialized and written as one data span, in the order the writer calls
            // this.
            output.Write(box.Serialize());
        }
    }
}
