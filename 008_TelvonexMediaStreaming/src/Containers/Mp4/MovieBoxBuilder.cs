/*
 * Collects per-sample metadata while video and audio frames are written, then builds the 'moov'
 * box tree that describes those samples. WriteMediaType reads the stream's media information and
 * fixes the source NAL prefix format. Start resets the per-file lists, time bases and chunk
 * provider. Each write method records a sample's size, times, sync flag and byte offset.
 * GetMovieBox turns those lists into sample tables and track boxes through IMp4Service. Sample
 * times are kept relative to each track's first frame, and both tracks report their offsets to one
 * shared SampleToChunkProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.Codecs.Aac;
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Private;

namespace Telvonex.MediaStreaming.Containers.Mp4 {

    /// <summary>
    /// This class is responsible for serialization of an MP4 response so that a media player is capable of
    /// playing it.
    /// Note that only a pseudo file structure is serialized. The MovieBoxBuilder relies on a underlying stream handling
    /// the actual writing to the response stream.
    /// </summary>
    internal class MovieBoxBuilder
    {
        /// <summary>
        /// Track ids written into the track boxes: video is always track 1 and audio, when present,
        /// track 2.
        /// </summary>
        private const uint VideoTrackId = 1;
        private const uint AudioTrackId = 2;
        // Arbitrary number. It can be changed to any value and the number will be propagated through the code.
        private const uint VideoTimeScale = 16000;
        // Same timescale as for video
        private const uint AudioTimeScale = 16000;

        /// <summary>
        /// Video samples are always rewritten to four-byte length-prefixed NAL units, and this same
        /// format is passed to the video sample entry and the track box.
        /// </summary>
        private const NalUnitPrefixFormat OutputNalUnitPrefixFormat = NalUnitPrefixFormat.FourByteLengthField;

        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly IMp4Service mp4Service;

        private MediaInformation mediaInformation;
        /// <summary>
        /// Prefix format of the incoming NAL units, derived from the video FourCC in
        /// WriteMediaType; GetVideoSampleData needs it to convert each frame.
        /// </summary>
        private NalUnitPrefixFormat sourceNalUnitPrefixFormat;

        /// <summary>
        /// Created anew by Start. It receives every sample's byte offset from both write methods
        /// and later yields each track's sample-to-chunk and 64-bit chunk offset tables.
        /// </summary>
        private SampleToChunkProvider chunkProvider;

        /// <summary>
        /// One entry per written sample, in write order; an entry's index plus one is the sample
        /// number used in the sync sample table.
        /// </summary>
        private List<MdatEntryInformation> videoData;
        private List<MdatEntryInformation> audioData;

        /// <summary>
        /// Start time of each track's first frame. It stays null until that frame arrives, after
        /// which every timestamp of the track is an offset from it, so each track starts at zero.
        /// </summary>
        private DateTime? videoBaseTime;
        private DateTime? audioBaseTime;

        private DecodeOrderBuffer decodeOrderBuffer;

        internal MovieBoxBuilder() : this(ObjectProvider.GetTelvonexMediaTypeService(), ObjectProvider.GetMp4Service())
        {

        }

        private MovieBoxBuilder(ITelvonexMediaTypeService telvonexMediaTypeService, IMp4Service mp4Service)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.mp4Service = mp4Service;
            decodeOrderBuffer = new DecodeOrderBuffer(telvonexMediaTypeService);
        }

        /// <summary>
        /// Set when the stream carries non-AAC audio. Start clears it, so a value set by
        /// WriteMediaType survives only if WriteMediaType runs after Start.
        /// </summary>
        public bool IgnoreAudio { get; private set; }

        /// <summary>
        /// Must run before any frame is written, because sample conversion and the video sample
        /// entry both read mediaInformation. Video encodings other than the five accepted ones
        /// throw. Non-AAC audio only sets IgnoreAudio and logs a warning, and a stream without
        /// audio leaves the flag as it was.
        /// </summary>
        internal void WriteMediaType(MediaFrame mediaTypeFrame)
        {
            mediaInformation = telvonexMediaTypeService.GetMediaInformation(mediaTypeFrame);
            sourceNalUnitPrefixFormat = NalUnitPrefixService.GetNalUnitPrefixFormat(mediaInformation.Video.FourCC);
            ThrowIfInvalidVideoEncoding(mediaInformation.Video.VideoEncoding);
            AudioInformation audioInformation = mediaInformation.Audio;
            if (audioInformation != null && audioInformation.AudioEncoding != AudioEncoding.Aac)
            {
                IgnoreAudio = true;
                Log.Warn($"Audio encoding {mediaInformation.Audio.AudioEncoding} is not supported by this implementation and will be ignored.");
            }
        }

        /// <summary>
        /// The lists are null until this runs, so it must precede the first write call and
        /// GetMovieBox.
        /// </summary>
        internal void Start()
        {
            videoData = new List<MdatEntryInformation>();
            audioData = new List<MdatEntryInformation>();
            chunkProvider = new SampleToChunkProvider();
            videoBaseTime = null;
            audioBaseTime = null;
            IgnoreAudio = false;
        }

        internal void BreakChunk()
        {
            chunkProvider.BreakChunk();
        }

        /// <summary>
        /// Converts the frame to the output NAL format and records its offset and times. The size
        /// stored for the sample table is the length of the returned, converted data, not the
        /// source frame's length.
        /// </summary>
        internal DataSpan WriteVideoFrame(MediaFrame videoFrame, DateTime decodeTime, UInt64 byteOffset)
        {
            DataSpan data = GetVideoSampleData(videoFrame);

            if (!videoBaseTime.HasValue)
            {
                videoBaseTime = videoFrame.StartTime;
            }

            chunkProvider.AddOffset(byteOffset, MajorFormat.Video);
            // Example: a frame starting 40 ms after the first video frame, with decodeTime 80 ms
            // after it, gives offsets of 40 ms and 80 ms. The four-argument constructor stores its
            // first argument as CompositionTime, so the StartTime offset becomes CompositionTime
            // and the decodeTime offset becomes DecodeTime.
            TimeSpan decodeTimestamp = videoFrame.StartTime - videoBaseTime.Value;
            TimeSpan compositionTimestamp = decodeTime - videoBaseTime.Value;
            videoData.Add(new MdatEntryInformation(decodeTimestamp, compositionTimestamp, data.Length, videoFrame.IsSyncPoint));

            return data;
        }

        internal DataSpan GetVideoSampleData(MediaFrame videoFrame)
        {
            return VideoSampleDataUtility.GetVideoSampleData(videoFrame, mediaInformation.Video.VideoEncoding, sourceNalUnitPrefixFormat, OutputNalUnitPrefixFormat);
        }

        /// <summary>
        /// Audio bytes are passed through unchanged. The three-argument entry uses one timestamp
        /// for both composition and decode time.
        /// </summary>
        internal DataSpan WriteAudioFrame(MediaFrame audioFrame, UInt64 byteOffset)
        {
            DataSpan data = audioFrame.Data;

            if (!audioBaseTime.HasValue)
            {
                audioBaseTime = audioFrame.StartTime;
            }

            chunkProvider.AddOffset(byteOffset, MajorFormat.Audio);
            TimeSpan decodeTimestamp = audioFrame.StartTime - audioBaseTime.Value;
            audioData.Add(new MdatEntryInformation(decodeTimestamp, (uint) data.Length, audioFrame.IsSyncPoint));

            return data;
        }

        /// <summary>
        /// Throws when no video frame was written, so audio-only output is rejected. The movie
        /// header uses the video timescale, and its duration comes from GetTotalFileDuration.
        /// </summary>
        internal MovieBox GetMovieBox()
        {
            if (videoData.IsEmpty())
            {
                throw new GeneralMediaException("No video data found for MP4 file");
            }

            List<TrackBox> trackBoxes = new List<TrackBox>();

            TrackBox videoTrackBox = GetVideoTrackBox();
            if (videoTrackBox != null)
            {
                trackBoxes.Add(videoTrackBox);
            }

            TrackBox audioTrackBox = GetAudioTrackBox();
            if (audioTrackBox != null)
            {
                trackBoxes.Add(audioTrackBox);
            }

            return mp4Service.CreateMovieBox(
                trackBoxes,
                VideoTimeScale,
                (uint)Mp4Service.ScaleTime(GetTotalFileDuration(), VideoTimeScale));
        }

        private TrackBox GetVideoTrackBox()
        {
            if (videoData.IsEmpty())
            {
                return null;
            }

            SampleTableBox sampleTableBox = GetVideoSampleTableBox();

            // The track duration passed is the CompositionTime of the last entry written, which is
            // not necessarily the largest one.
            return mp4Service.GetVideoTrackBox(
                VideoTrackId,
                mediaInformation.Video,
                sampleTableBox,
                VideoTimeScale,
                videoData.Last().CompositionTime,
                OutputNalUnitPrefixFormat);
        }

        private SampleTableBox GetVideoSampleTableBox()
        {
            SampleEntry videoSampleEntry = mp4Service.GetVideoSampleEntry(mediaInformation.Video, OutputNalUnitPrefixFormat);

            // Produces the stts, stss and ctts contents from the recorded times. Audio runs the
            // same computation but drops the composition table.
            TimeBoxes videoTimeBoxes = GetTimeSampleBoxForFrames(videoData, VideoTimeScale);

            ChunkBoxes chunkBoxes = chunkProvider.GetVideoSampleChunkBoxes();

            SampleSizeBox sampleSizeBox = new SampleSizeBox(
                0,
                videoData
                    .Select(v => v.ByteSize)
                    .ToList());

            // Video fills the sync and composition slots and leaves the last slot null.
            return new SampleTableBox(
                new SampleDescriptionBox(new SampleEntry[] { videoSampleEntry }),
                videoTimeBoxes.TimeToSampleBox,
                chunkBoxes.SampleToChunkBox,
                chunkBoxes.ChunkLargeOffsetBox,
                sampleSizeBox,
                videoTimeBoxes.SyncSampleBox,
                videoTimeBoxes.CompositionTimeToSampleBox,
                null);
        }

        private TrackBox GetAudioTrackBox()
        {
            if (audioData.IsEmpty())
            {
                return null;
            }

            SampleTableBox sampleTableBox = GetAudioSampleTableBox();

            return mp4Service.GetAudioTrackBox(
                AudioTrackId,
                sampleTableBox,
                AudioTimeScale,
                audioData.Last().CompositionTime);
        }

        private SampleTableBox GetAudioSampleTableBox()
        {
            SampleEntry audioSampleEntry = mp4Service.GetAudioSampleEntry(mediaInformation.Audio, AudioTrackId);

            TimeBoxes audioTimeBoxes = GetTimeSampleBoxForFrames(audioData, AudioTimeScale);

            ChunkBoxes chunkBoxes = chunkProvider.GetAudioSampleChunkBoxes();

            SampleSizeBox sampleSizeBox = new SampleSizeBox(
                0,
                audioData
                    .Select(v => v.ByteSize)
                    .ToList());

            // Audio passes null for the composition offset table. Its sync table lists every
            // sample whose frame reported a sync point.
            return new SampleTableBox(
                new SampleDescriptionBox(new SampleEntry[] { audioSampleEntry }),
                audioTimeBoxes.TimeToSampleBox,
                chunkBoxes.SampleToChunkBox,
                chunkBoxes.ChunkLargeOffsetBox,
                sampleSizeBox,
                audioTimeBoxes.SyncSampleBox,
                null,
                null);
        }

        private TimeSpan GetTotalFileDuration()
        {
            // GetMovieBox has already rejected an empty video list, so the video value is used
            // there. The audio fallback applies only when no video entry exists, and
            // audioData.Last then throws if audio is empty too.
            return videoData.LastOrDefault()?.CompositionTime ?? audioData.Last().CompositionTime;
        }
        
        /// <summary>
        /// Walks the samples once in write order and run-length encodes decode deltas and
        /// composition offsets, while collecting 1-based sync sample numbers. Each delta is the gap
        /// to the next sample's DecodeTime, with both times scaled to timeScale. The last sample
        /// gets 0.
        /// </summary>
        private static TimeBoxes GetTimeSampleBoxForFrames(List<MdatEntryInformation> frames, uint timeScale)
        {
            List<CompositionOffsetEntry> compositionOffsetEntryList = new List<CompositionOffsetEntry>();
            List<TimeToSampleEntry> timeToSampleEntryList = new List<TimeToSampleEntry>();
            List<uint> syncSampleList = new List<uint>();

            // Largest DecodeTime seen so far, including the current sample. It starts below zero
            // so the first sample always sets it.
            TimeSpan latestDecodeTime = TimeSpan.FromTicks(-1);
            // Count of 1-unit deltas given to non-increasing times that have not yet been taken
            // back from later gaps.
            int duplicateCount = 0;
            for (int frameCounter = 0; frameCounter < frames.Count; frameCounter++)
            {
                if (frames[frameCounter].IsSyncFrame)
                {
                    syncSampleList.Add((uint)frameCounter + 1);
                }

                if (frames[frameCounter].DecodeTime > latestDecodeTime)
                {
                    latestDecodeTime = frames[frameCounter].DecodeTime;
                }

                uint deltaValue;
                if (frameCounter >= frames.Count || frameCounter + 1 == frames.Count)
                {
                    // Last sample in container. Delta value does not matter.
                    deltaValue = 0;
                }
                else
                {
                    TimeSpan nextSampleDecodeTime = frames[frameCounter + 1].DecodeTime;
                    TimeSpan currentSampleDecodeTime = frames[frameCounter].DecodeTime;
                    // A sample whose time is below an earlier maximum, or not below the next
                    // sample's time, gets delta 1, so the decode times stored keep increasing.
                    if (currentSampleDecodeTime < latestDecodeTime || currentSampleDecodeTime >= nextSampleDecodeTime)
                    {
                        // We had a duplicate time stamp. Set the delta to 1. We don't support that amount of frames.
                        // This makes the total time become whatever the next frame is. 
                        deltaValue = 1;
                        duplicateCount++;
                    }
                    else
                    {
                        uint nextDecodeTimeScaled = (uint)Mp4Service.ScaleTime(nextSampleDecodeTime, timeScale);
                        uint currentDecodeTimeScaled = (uint)Mp4Service.ScaleTime(currentSampleDecodeTime, timeScale);
                        deltaValue = (nextDecodeTimeScaled - currentDecodeTimeScaled);

                        // Example: decode times 0, 0, then T, where T scales to 1600. Sample 1
                        // gets delta 1 and duplicateCount becomes 1. Sample 2 scales to 1600 and
                        // is reduced by min(1599, 1) to 1599, which returns the count to 0. The
                        // deltas 1 + 1599 still sum to 1600, so later samples keep their times,
                        // and a reduced delta never drops below 1.
                        if (deltaValue > 1 && duplicateCount > 0)
                        {
                            // If we previously have had duplicates, it is safe to reduce the following deltas.
                            uint deltaReduction = Math.Min(deltaValue - 1, (uint) duplicateCount);
                            deltaValue -= deltaReduction;
                            duplicateCount -= (int) deltaReduction;
                        }
                    }
                }

                // Scaled difference of CompositionTime minus DecodeTime; the difference may be
                // negative, hence long.
                long compositionOffset = GetFrameCompositionOffset(frames[frameCounter], timeScale);

                // Consecutive samples with equal deltas share one entry: deltas 1599, 1599, 0
                // become (2, 1599) and (1, 0).
                if (timeToSampleEntryList.Count == 0 || timeToSampleEntryList.Last().SampleDelta != deltaValue)
                {
                    timeToSampleEntryList.Add(new TimeToSampleEntry(1, deltaValue));
                }
                else
                {
                    timeToSampleEntryList.Last().SampleCount++;
                }

                // Offsets are run-length encoded the same way. Audio entries have equal times, so
                // every audio sample gets the same offset.
                if (compositionOffsetEntryList.Count == 0 || compositionOffsetEntryList.Last().SampleOffset != compositionOffset)
                {
                    compositionOffsetEntryList.Add(new CompositionOffsetEntry(1, compositionOffset));
                }
                else
                {
                    compositionOffsetEntryList.Last().SampleCount++;
                }
            }

            return new TimeBoxes(new TimeToSampleBox(timeToSampleEntryList), new SyncSampleBox(syncSampleList), new CompositionTimeToSampleBox(compositionOffsetEntryList));
        }

        private static long GetFrameCompositionOffset(MdatEntryInformation frame, uint timeScale)
        {
            return (long)Mp4Service.ScaleTime(frame.CompositionTime - frame.DecodeTime, timeScale);
        }

        /// <summary>
        /// Accepts only H264, H265, AV1, MPEG-4 Part 2 and JPEG; any other value throws an error
        /// that names it as text.
        /// </summary>
        private static void ThrowIfInvalidVideoEncoding(VideoEncoding encoding)
        {
            switch (encoding)
            {
                case VideoEncoding.H264:
                case VideoEncoding.H265:
                case VideoEncoding.Av1:
                case VideoEncoding.Mpeg4Part2:
                case VideoEncoding.Jpeg:
                    break;

                default:
                    throw new GeneralMediaException("Video encoding " + VideoEncodingConverter.ToText(encoding) +
                                                     " is not supported");
            }
        }

        private class TimeBoxes
        {
            public TimeBoxes(TimeToSampleBox timeToSampleBox, SyncSampleBox syncSampleBox,
                CompositionTimeToSampleBox compositionTimeToSampleBox)
            {
                TimeToSampleBox = timeToSampleBox;
                SyncSampleBox = syncSampleBox;
                CompositionTimeToSampleBox = compositionTimeToSampleBox;
            }

            public TimeToSampleBox TimeToSampleBox { get; }
            public SyncSampleBox SyncSampleBox { get; }
            public CompositionTimeToSampleBox CompositionTimeToSampleBox { get; }
        }

        /// <summary>
        /// Recorded per sample: times relative to the track's first frame, the byte size put in the
        /// sample size table, and the sync flag.
        /// </summary>
        private class MdatEntryInformation
        {
            // This is for audio, no composition times for audio
            public MdatEntryInformation(TimeSpan decodeTime, uint byteSize, bool isSyncFrame)
            {
                CompositionTime = decodeTime;
                DecodeTime = decodeTime;
                ByteSize = byteSize;
                IsSyncFrame = isSyncFrame;
            }

            public MdatEntryInformation(TimeSpan compositionTime, TimeSpan decodeTime, uint byteSize, bool isSyncFrame)
            {
                CompositionTime = compositionTime;
                DecodeTime = decodeTime;
                ByteSize = byteSize;
                IsSyncFrame = isSyncFrame;
            }

            public TimeSpan CompositionTime { get; }
            public TimeSpan DecodeTime { get; }
            public uint ByteSize { get; }
            public bool IsSyncFrame { get; }
        }
    }
}
