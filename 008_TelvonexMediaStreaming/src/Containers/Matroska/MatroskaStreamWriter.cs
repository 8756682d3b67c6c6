/*
 * Turns a sequence of MediaFrame items into a Matroska byte stream and passes it to the Output
 * filter. A media type frame must come first to fix the video track and the optional audio and
 * metadata tracks. The first video frame then writes the EBML head, the segment start, the tracks
 * and the tags. Each later frame becomes a SimpleBlock inside a cluster. Audio and metadata frames
 * that arrive before that first video frame are dropped. When a stream-position callback is given,
 * the writer counts every byte it writes and leaves size placeholders; it seeks back to fill in
 * each cluster's size when the cluster closes, and on Stop it writes cues and rewrites the segment
 * start with a seek head and a duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.Codecs.Aac;
using Telvonex.MediaStreaming.Codecs.Av1;
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.Codecs.Mpeg4;
using Telvonex.MediaStreaming.Codecs.PcmAudio;
using Telvonex.MediaStreaming.Containers.Matroska.Private;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
using Telvonex.MediaStreaming.DirectShow;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Containers.Matroska;

/// <summary>
/// Only one Output can be attached, and Start must be called before Write, because Start resets the
/// output position and the per-recording state.
/// </summary>
public class MatroskaStreamWriter : IWriteFilter<MediaFrame>
{
    private readonly ILog log = Log.Create();

    /// <summary>
    /// Fixed track numbers shared by the track entries and the SimpleBlocks; cue points always
    /// refer to the video track.
    /// </summary>
    private const int VideoTrackNumber = 1;

    private const int AudioTrackNumber = 2;

    private const int MetadataTrackNumber = 3;

    private const string ApplicationName = "Telvonex.MediaStreaming";

    /// <summary>
    /// Frame times that are not later than this threshold are treated as an unset clock, and the
    /// segment date is then left out.
    /// </summary>
    private static readonly DateTime ValidUtcTimeThreshold = new DateTime(1990, 1, 1);

    /// <summary>
    /// Language code "undefined".
    /// Reference to: https://www.loc.gov/standards/iso639-2/php/code_list.php.
    /// </summary>
    private const string LanguageCodeUndefined = "und";

    // 200 bytes is reserved for the Meta Seek and Segment Info elements. The Meta Seek is is around 64 bytes,
    // and the Segment Info is around 61 bytes without title. The writer adds a Void element to fill the empty
    // space, so the exact number of bytes reserved for the Meta Seek and Segment Info does not need to be
    // accurately calculated.
    private const int SizeReservedForMetaSeekAndSegmentInfo = 200;

    /// <summary>
    /// Video blocks are converted to four-byte length prefixes, which is the same format the AVC
    /// and HEVC decoder configuration records declare below.
    /// </summary>
    private const NalUnitPrefixFormat OutputNalUnitPrefixFormat = NalUnitPrefixFormat.FourByteLengthField;

    private readonly ITelvonexMediaTypeService telvonexMediaTypeService;

    private readonly int minimumNumberFramesPerCluster;

    /// <summary>
    /// Nanoseconds per timecode unit; the default of 1,000,000 gives millisecond timecodes.
    /// </summary>
    private readonly uint timecodeScale;

    private readonly Action<ulong> setOutputStreamPosition;

    /// <summary>
    /// Source of the random track UIDs; it is shared by every track entry.
    /// </summary>
    private readonly Random random = new();

    private IWriteFilter<DataSpan> output;

    private Guid segmentUid;

    /// <summary>
    /// Null until the first video frame arrives; it marks that the headers have been written and
    /// that audio and metadata frames are accepted.
    /// </summary>
    private DateTime? firstFrameTime;

    /// <summary>
    /// Updated only by video frames; together with firstFrameTime it gives the segment duration
    /// written on Stop.
    /// </summary>
    private DateTime? latestFrameTime;

    /// <summary>
    /// Base time that each SimpleBlock timecode in the open cluster is measured from.
    /// </summary>
    private DateTime? currentClusterStartTime;

    /// <summary>
    /// Counts video frames only; audio and metadata blocks do not move it toward
    /// minimumNumberFramesPerCluster.
    /// </summary>
    private int numberFramesInCurrentCluster;

    private VideoInformation videoInformation;

    /// <summary>
    /// Set by a VideoInfo frame; when present, it takes priority over applicationData for the
    /// metadata track's codec private data.
    /// </summary>
    private VideoInfo videoInfo;

    private AudioInformation audioInformation;

    private ApplicationDataInformation applicationData;

    /// <summary>
    /// Logical byte offset in the output. Every WriteElementData adds to it and
    /// SetCurrentOutputPosition overwrites it; all stored positions, sizes and seek offsets are
    /// derived from it.
    /// </summary>
    private ulong currentOutputPosition;

    // Cues are only used if the output stream supports seeking.
    private List<CuePointElement> cuePointElements;

    /// <summary>
    /// Offset of the first byte after the segment header, set only in seekable mode. Cue and seek
    /// positions are measured from here.
    /// </summary>
    private ulong? segmentContentOutputPosition;

    /// <summary>
    /// Start offset of the cluster whose size is still a placeholder; it is non-null only in
    /// seekable mode while a cluster is open.
    /// </summary>
    private ulong? currentClusterOutputPosition;

    /// <summary>
    /// Absolute offset of the Tags element; it stays null when GlobalTags is empty, so the seek
    /// head then has no Tags entry.
    /// </summary>
    private ulong? tagsPosition;

    /// <param name="minimumNumberFramesPerCluster">
    /// Clusters are started on keyframes. This is the minimum number of frames
    /// made up by a cluster. The writer will wait until this number of frames
    /// is received before starting a new cluster, and waiting for the next key frame.
    /// </param>
    /// <param name="timecodeScale">The scale of all timecodes, in nanoseconds.</param>
    /// <param name="setOutputStreamPosition">
    /// If set, the writer creates a seek head element and cues, and seeks in the
    /// output stream to update metadata at the end of the recording.
    /// If set to null, no seek head or cues are created, and the writer writes to the output
    /// without seeking.
    /// </param>
    public MatroskaStreamWriter(
        int minimumNumberFramesPerCluster = 10,
        uint timecodeScale = 1000000,
        Action<ulong> setOutputStreamPosition = null)
        : this(
            TypeResolver.Resolve<ITelvonexMediaTypeService>(),
            minimumNumberFramesPerCluster,
            timecodeScale,
            setOutputStreamPosition)
    {
    }

    internal MatroskaStreamWriter(
        ITelvonexMediaTypeService telvonexMediaTypeService,
        int minimumNumberFramesPerCluster,
        uint timecodeScale = 1000000,
        Action<ulong> setOutputStreamPosition = null)
    {
        this.telvonexMediaTypeService = telvonexMediaTypeService;
        this.minimumNumberFramesPerCluster = minimumNumberFramesPerCluster;
        this.timecodeScale = timecodeScale;
        this.setOutputStreamPosition = setOutputStreamPosition;
        // Starts empty. Tags must be added before the first video frame, because that frame is
        // when they are written.
        this.GlobalTags = new Dictionary<string, IMatroskaTagValue>();
    }

    public IWriteFilter<DataSpan> Output
    {
        get
        {
            return this.output;
        }

        set
        {
            // Replacing the output is refused even after Stop, so each writer instance serves one
            // output filter.
            if (this.output != null)
            {
                throw new InvalidOperationException("Output filter already set.");
            }

            this.output = value;
        }
    }

    /// <summary>
    /// Sets the tags to be returned in the Tags element.
    /// The index key is the <see href="https://www.matroska.org/technical/specs/tagging/index.html#available-tags">tag name</see>,
    /// and the value is the value of the tag.
    /// </summary>
    [NotNull]
    public IDictionary<string, IMatroskaTagValue> GlobalTags { get; }

    /// <summary>
    /// Block timecodes are signed 16-bit offsets from the cluster time. With the default scale,
    /// 1e9/1e6 = 1000 units per second, so clusters may span 32767/1000 = 32.767 seconds.
    /// </summary>
    private TimeSpan MaxClusterDuration => TimeSpan.FromSeconds(short.MaxValue / (1e9d / this.timecodeScale));

    /// <summary>
    /// Seeking back is needed both for the index and for filling in sizes, so both depend on the
    /// callback.
    /// </summary>
    private bool DoCreateIndex => this.setOutputStreamPosition != null;

    public void Start()
    {
        Asserter.Requires(this.output != null, "Missing output filter.");

        log.Debug(nameof(this.Start));
        this.output.Start();
        // A fresh segment UID is used for each Start. Tags, tracks and headers are written lazily
        // by the first video frame rather than here.
        this.segmentUid = Guid.NewGuid();
        this.firstFrameTime = null;
        this.numberFramesInCurrentCluster = 0;
        this.currentOutputPosition = 0;
        this.currentClusterOutputPosition = null;
        this.tagsPosition = null;
        // In non-seekable mode the list stays null, and GetCuePointElement is never reached
        // because StartNewCluster skips it.
        if (this.setOutputStreamPosition != null)
        {
            this.cuePointElements = new List<CuePointElement>();
        }
    }

    public void Stop()
    {
        log.Debug(nameof(this.Stop));

        if (this.DoCreateIndex)
        {
            try
            {
                // Closing the open cluster first fills in its size and leaves the position at the
                // true end of the data, which is where the cues begin.
                this.CompleteCurrentCluster();
                var cuesStreamPosition = this.currentOutputPosition;

                this.WriteCues();
                // This is passed the cues offset from before the cues were written, so the seek
                // head points at the cues' first byte.
                this.WriteReplacementSegmentElementBeginning(cuesStreamPosition);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // A failure here only loses the index and the final sizes; the output filter is
                // still stopped below.
                Log.Warn($"Failed to write index data: {e}");
            }
        }

        this.output.Stop();
        this.cuePointElements = null;
    }

    /// <summary>
    /// Frames are routed by MajorFormat. MediaType and VideoInfo frames only store configuration,
    /// and formats with no case are logged and skipped.
    /// </summary>
    public void Write(MediaFrame mediaItem)
    {
        log.Trace(mediaItem);
        switch (mediaItem.MajorFormat)
        {
            case MajorFormat.MediaType:
                this.WriteMediaType(mediaItem);
                break;

            case MajorFormat.VideoInfo:
                this.WriteVideoInfo(mediaItem);
                break;

            case MajorFormat.Video:
                this.WriteVideoFrame(mediaItem);
                break;

            case MajorFormat.Audio:
                this.WriteAudioFrame(mediaItem);
                break;

            case MajorFormat.ApplicationData:
                this.WriteMetadataFrame(mediaItem);
                break;

            default:
                log.Trace($"Ignoring unsupported major format: {mediaItem.MajorFormat}");
                break;
        }
    }

    public FilterInfo GetFilterInfo()
    {
        // Reports this writer's settings and nests the output filter's info, so Output must be set
        // before this is called.
        return new FilterInfo(
            "MatroskaStreamWriter",
            this.GetHashCode(),
            new Dictionary<string, string>
            {
                { "minimumNumberFramesPerCluster", $"{this.minimumNumberFramesPerCluster}" },
                { "timecodeScale", $"{this.timecodeScale}" },
            },
            this.Output.GetFilterInfo());
    }

    private void WriteCues()
    {
        // Holds one cue point per cluster started since Start, in the order the clusters were
        // written.
        var cues = new CuesElement(this.cuePointElements);
        this.WriteElementData(cues.Serialize());
    }

    /// <summary>
    /// infoPosition and tracksPosition arrive already relative to the segment data. Cues and tags
    /// arrive as absolute offsets, so they are made relative by subtracting the seek head start,
    /// which is the segment data start.
    /// </summary>
    private static SeekHeadElement GetSeekHeadElement(
        ulong seekHeadStartPosition,
        ulong infoPosition,
        ulong tracksPosition,
        ulong cuesPosition,
        ulong? tagsPosition)
    {
        var seekElements = new List<SeekElement>
        {
            new(EbmlElementId.SegmentInfo, infoPosition),
            new(EbmlElementId.Tracks, tracksPosition),
            new(EbmlElementId.Cues, cuesPosition - seekHeadStartPosition),
        };

        if (tagsPosition.HasValue)
        {
            var tagsPositionValue = tagsPosition.GetValueOrDefault();
            seekElements.Add(new SeekElement(EbmlElementId.Tags, tagsPositionValue - seekHeadStartPosition));
        }

        return new SeekHeadElement(seekElements);
    }

    /// <summary>
    /// Every byte goes through here, so currentOutputPosition stays equal to the output's length,
    /// or to the write position after a seek.
    /// </summary>
    private void WriteElementData(DataSpan elementData)
    {
        this.output.Write(elementData);
        this.currentOutputPosition += elementData.Length;
    }

    private bool ExceedsMaxClusterDuration(MediaFrame mediaFrame)
    {
        Asserter.Requires(this.currentClusterStartTime.HasValue);

        // For example, with millisecond timecodes, a frame 32.8 seconds after the cluster start
        // exceeds 32.767 seconds and forces a new cluster, even in the middle of a GOP.
        return (mediaFrame.StartTime - this.currentClusterStartTime.Value) > this.MaxClusterDuration;
    }

    private void StartNewCluster(MediaFrame mediaFrame)
    {
        this.currentClusterStartTime = mediaFrame.StartTime;

        Asserter.Requires(this.firstFrameTime.HasValue);
        // The cluster timecode is measured from the first video frame. For example, a frame 12.345
        // s later at a 1 ms scale gives 12345.
        var newClusterTimecode = (ulong)this.ToTimeCode(this.currentClusterStartTime.Value - this.firstFrameTime.Value);
        var element = new ClusterElement(newClusterTimecode);
        if (this.DoCreateIndex)
        {
            // The previous cluster must be closed first: its size is filled in, and the position
            // returns to the end before it is used as the new cluster's cue offset.
            this.CompleteCurrentCluster();
            this.cuePointElements.Add(this.GetCuePointElement(newClusterTimecode));
            this.currentClusterOutputPosition = this.currentOutputPosition;
            // The cluster header is written with a size that can be replaced, so
            // CompleteCurrentCluster can overwrite it later in place.
            this.WriteElementData(element.SerializeWithReplaceableSize());
        }
        else
        {
            this.WriteElementData(element.Serialize());
        }

        this.numberFramesInCurrentCluster = 0;
    }

    /// <summary>
    /// Fills in the open cluster's size by seeking back to its header, writing the real size and
    /// seeking forward again. It does nothing when no cluster is open or in non-seekable mode.
    /// </summary>
    private void CompleteCurrentCluster()
    {
        if (!this.currentClusterOutputPosition.HasValue)
        {
            return;
        }

        var currentPosition = this.currentOutputPosition;
        // Data starts right after the header. For example, a cluster at 1000 with an 8-byte header
        // and the output now at 51008 gets a size of 50000.
        var clusterStartDataPosition = this.currentClusterOutputPosition.Value + ClusterElement.GetSerializeElementHeader().Length;
        this.SetCurrentOutputPosition(this.currentClusterOutputPosition.Value);
        // The sized header must be exactly as long as the placeholder, or it would overwrite the
        // cluster's first block.
        this.WriteElementData(ClusterElement.GetSerializeElementHeader(currentPosition - clusterStartDataPosition));
        this.SetCurrentOutputPosition(currentPosition);
        this.currentClusterOutputPosition = null;
    }

    private void WriteVideoFrame(MediaFrame mediaFrame)
    {
        // With the default minimum of 10, a keyframe can start a new cluster only once 10 video
        // frames are already in the current one; keyframes before that stay inside it.
        bool DoBeginClusterBecauseOfSyncPoint() => this.numberFramesInCurrentCluster >= this.minimumNumberFramesPerCluster && mediaFrame.IsSyncPoint;

        var isFirstFrame = !this.firstFrameTime.HasValue;
        // The isFirstFrame check must come first: its short-circuit keeps
        // ExceedsMaxClusterDuration from asserting on a cluster start time that has not been set
        // yet.
        var doStartNewCluster = isFirstFrame || DoBeginClusterBecauseOfSyncPoint() || this.ExceedsMaxClusterDuration(mediaFrame);

        if (isFirstFrame)
        {
            this.firstFrameTime = mediaFrame.StartTime;

            // The order is EBML head, segment start, tracks, tags. In seekable mode the tracks
            // then begin exactly SizeReservedForMetaSeekAndSegmentInfo bytes into the segment
            // data, which the seek head relies on.
            this.WriteEbmlHeadElement();
            this.WriteSegmentElementBeginning();
            this.WriteTracks();
            this.WriteTags();
        }

        if (doStartNewCluster)
        {
            this.StartNewCluster(mediaFrame);
        }

        this.WriteVideoSimpleBlock(mediaFrame);
        this.numberFramesInCurrentCluster++;
        this.latestFrameTime = mediaFrame.StartTime;
    }

    /// <summary>
    /// Each dictionary entry becomes its own TagElement holding one SimpleTag with the undefined
    /// language code. An empty dictionary writes nothing.
    /// </summary>
    private void WriteTags()
    {
        static TagElement ConvertToTagElement(KeyValuePair<string, IMatroskaTagValue> pair)
        {
            var simpleTag = new SimpleTag(pair.Key, LanguageCodeUndefined, false, pair.Value);
            return new TagElement(simpleTag);
        }

        if (GlobalTags.IsEmpty())
        {
            return;
        }

        this.tagsPosition = this.currentOutputPosition;
        var tags = new TagsElement(this.GlobalTags.Select(ConvertToTagElement).ToList());
        this.WriteElementData(tags.Serialize());
    }

    /// <summary>
    /// The video track is always present. The audio and metadata tracks are added only if the last
    /// media type frame carried them, so that frame must come before the first video frame.
    /// </summary>
    private void WriteTracks()
    {
        var videoTrack = this.GetVideoTrackEntryElement();
        var trackEntryElements = new List<TrackEntryElement> { videoTrack };
        if (this.audioInformation != null)
        {
            trackEntryElements.Add(this.GetAudioTrackEntryElement());
        }

        if (this.applicationData != null)
        {
            trackEntryElements.Add(this.GetMetadataTrackEntryElement());
        }

        var tracks = new TracksElement(trackEntryElements);
        this.WriteElementData(tracks.Serialize());
    }

    private CuePointElement GetCuePointElement(ulong timecode)
    {
        Asserter.Requires(this.segmentContentOutputPosition.HasValue);

        // The cue position is the cluster's offset from the start of the segment data, not from
        // the start of the file.
        var position = this.currentOutputPosition - this.segmentContentOutputPosition.Value;
        var element = new CuePointElement(
            timecode,
            new[] { new CueTrackPositionsElement(VideoTrackNumber, position) });
        return element;
    }

    private void WriteVideoSimpleBlock(MediaFrame mediaFrame)
    {
        // The input prefix format is derived from the FourCC, and the sample data is converted to
        // four-byte length fields to match the codec private data.
        var inputNalUnitPrefixFormat = NalUnitPrefixService.GetNalUnitPrefixFormat(this.videoInformation.FourCC);
        var videoSampleData = VideoSampleDataUtility.GetVideoSampleData(
            mediaFrame,
            this.videoInformation.VideoEncoding,
            inputNalUnitPrefixFormat,
            OutputNalUnitPrefixFormat);
        this.WriteSimpleBlock(VideoTrackNumber, mediaFrame, videoSampleData);
    }

    /// <summary>
    /// Audio never starts clusters on sync points and does not count toward the cluster frame
    /// count; only the duration limit can split a cluster here.
    /// </summary>
    private void WriteAudioFrame(MediaFrame mediaFrame)
    {
        if (!this.firstFrameTime.HasValue)
        {
            log.Trace("Ignoring audio frames until first video frame is received.");
            return;
        }

        if (this.ExceedsMaxClusterDuration(mediaFrame))
        {
            this.StartNewCluster(mediaFrame);
        }

        this.WriteSimpleBlock(AudioTrackNumber, mediaFrame, mediaFrame.Data);
    }

    private void WriteMetadataFrame(MediaFrame mediaFrame)
    {
        if (!this.firstFrameTime.HasValue)
        {
            log.Trace("Ignoring metadata frames until first video frame is received.");
            return;
        }

        if (this.ExceedsMaxClusterDuration(mediaFrame))
        {
            this.StartNewCluster(mediaFrame);
        }

        this.WriteSimpleBlock(MetadataTrackNumber, mediaFrame, mediaFrame.Data);
    }

    private void WriteSimpleBlock(uint trackNumber, MediaFrame mediaFrame, DataSpan data)
    {
        // Each block carries its own keyframe flag and pre-roll, and its timecode is relative to
        // the open cluster.
        var element = new SimpleBlockElement(
            trackNumber,
            this.GetSimpleBlockTimeCode(mediaFrame),
            mediaFrame.IsSyncPoint,
            mediaFrame.PreRoll,
            false,
            data);
        this.WriteElementData(element.Serialize());
    }

    private short GetSimpleBlockTimeCode(MediaFrame mediaFrame)
    {
        Asserter.Requires(this.currentClusterStartTime.HasValue);

        var timeCode = this.ToTimeCode(mediaFrame.StartTime - this.currentClusterStartTime.Value);
        // A frame more than 32767 units before or after the cluster start cannot be encoded. For
        // example, an audio frame 40 s older than the cluster at a 1 ms scale gives -40000 and
        // throws.
        if (timeCode is < short.MinValue or > short.MaxValue)
        {
            throw new GeneralMediaException($"Invalid timeCode {timeCode}, {mediaFrame}, cluster start time: {currentClusterStartTime}.");
        }

        return (short)timeCode;
    }

    private long ToTimeCode(TimeSpan timeSpan)
    {
        // Rounds to the nearest unit. For example, 1.5004 s at the default scale gives 1500.4,
        // which rounds to 1500.
        return (long)Math.Round(timeSpan.TotalSeconds * (1e9 / this.timecodeScale));
    }

    /// <summary>
    /// Replaces all stored track configuration. A media type without video, or with an unsupported
    /// video or audio encoding, is rejected before anything is written.
    /// </summary>
    private void WriteMediaType(MediaFrame mediaTypeFrame)
    {
        var mediaInformation = this.telvonexMediaTypeService.GetMediaInformation(mediaTypeFrame);
        this.videoInformation = mediaInformation.Video;
        if (this.videoInformation == null)
        {
            throw new GeneralMediaException($"Cannot write media to Matroska container. Missing video.");
        }

        ThrowIfInvalidVideoEncoding(this.videoInformation.VideoEncoding);
        this.audioInformation = mediaInformation.Audio;
        if (this.audioInformation != null)
        {
            ThrowIfInvalidAudioEncoding(this.audioInformation.AudioEncoding);
        }

        // It may be null, and in that case WriteTracks leaves out the metadata track.
        this.applicationData = mediaInformation.ApplicationData;
    }

    private void WriteVideoInfo(MediaFrame mediaFrame)
    {
        // Only used if it arrives before the first video frame, because the metadata track entry
        // is built then.
        this.videoInfo = VideoInfo.FromMediaFrame(mediaFrame);
    }

    /// <summary>
    /// The accepted video encodings match the cases in GetVideoCodecId and GetCodecPrivateData.
    /// </summary>
    private static void ThrowIfInvalidVideoEncoding(VideoEncoding encoding)
    {
        switch (encoding)
        {
            case VideoEncoding.H264:
            case VideoEncoding.H265:
            case VideoEncoding.Mjpeg:
            case VideoEncoding.Mpeg4:
            case VideoEncoding.Av1:
                break;

            default:
                throw new GeneralMediaException($"Cannot write media to Matroska container. " +
                    $"Video encoding {VideoEncodingConverter.ToText(encoding)} is not supported.");
        }
    }

    /// <summary>
    /// The accepted audio encodings match the cases in GetAudioCodecId, GetBitDepth and
    /// GetAudioCodecPrivateData.
    /// </summary>
    private static void ThrowIfInvalidAudioEncoding(AudioEncoding encoding)
    {
        switch (encoding)
        {
            case AudioEncoding.Aac:
            case AudioEncoding.G711:
            case AudioEncoding.G726:
            case AudioEncoding.TelvonexMulaw128:
                break;

            default:
                throw new GeneralMediaException($"Cannot write media to Matroska container. " +
                    $"Audio encoding {AudioEncodingConverter.ToText(encoding)} is not supported.");
        }
    }

    private void WriteEbmlHeadElement()
    {
        var element = new EbmlHeadElement(docType: "matroska", docTypeVersion: 2, docTypeReadVersion: 2);
        this.WriteElementData(element.Serialize());
    }

    /// <summary>
    /// Non-seekable mode: the segment header is written without a size argument and the segment
    /// info without a duration, because nothing is revisited later.
    /// </summary>
    private void WriteIrreplaceableSegmentElementBeginning()
    {
        this.WriteElementData(SegmentElement.GetSerializeElementHeader());

        var element = this.GetSegmentInformationElement();
        this.WriteElementData(element.Serialize());
    }

    /// <summary>
    /// Seekable mode: a header with size 0 is written to be overwritten on Stop. The segment info
    /// and a Void element fill the reserved block that is later replaced by a seek head, a Void
    /// element and the segment info.
    /// </summary>
    private void WriteReplaceableSegmentElementBeginning()
    {
        var header = SegmentElement.GetSerializeElementHeader(0);
        this.WriteElementData(header);

        // This is recorded right after the header, so it is the base for cue and seek offsets.
        this.segmentContentOutputPosition = this.currentOutputPosition;

        var segmentInformationElement = this.GetSegmentInformationElement().Serialize();
        this.WriteElementData(segmentInformationElement);

        // For example, 61 bytes of segment info leaves 139 bytes for the Void element, so the
        // tracks begin 200 bytes into the segment data.
        var voidElementSize = SizeReservedForMetaSeekAndSegmentInfo - segmentInformationElement.Length;
        this.WriteElementData(EbmlVoidElement.GetSerializedElementData(voidElementSize));
    }

    /// <summary>
    /// Restores the current output position to the position before the call.
    /// </summary>
    private void WriteReplacementSegmentElementBeginning(ulong cuesStreamPosition)
    {
        // Stop calls this after writing the cues. Returning to the end keeps the logical position
        // consistent with the output.
        var oldPosition = this.currentOutputPosition;
        this.WriteReplacementSegmentElementBeginningInternal(cuesStreamPosition);
        this.SetCurrentOutputPosition(oldPosition);
    }

    /// <summary>
    /// Changes the current output position.
    /// </summary>
    private void WriteReplacementSegmentElementBeginningInternal(ulong cuesStreamPosition)
    {
        if (!this.segmentContentOutputPosition.HasValue)
        {
            throw new GeneralMediaException(
                "Missing replacement segment for beginning. " +
                $"First frame time is {this.firstFrameTime} and current position is {this.currentOutputPosition}");
        }

        // Seek to the segment start, and update the header with the new size.
        var header = SegmentElement.GetSerializeElementHeader(this.currentOutputPosition - this.segmentContentOutputPosition.Value);
        // The sized header has to be as long as the size-0 placeholder, or the rewrite would not
        // line up with the data after it.
        this.SetCurrentOutputPosition(this.segmentContentOutputPosition.Value - header.Length);
        this.WriteElementData(header);

        // This equals segmentContentOutputPosition, and the seek head is written there.
        var segmentInformationOutputPosition = this.currentOutputPosition;
        var segmentInformationData = this.GetSegmentInformationElementData();

        // This is the space the seek head and the Void element share. The segment info is placed
        // after them, so its offset from the segment data start is exactly this value.
        var voidElementSize = SizeReservedForMetaSeekAndSegmentInfo - segmentInformationData.Length;
        var seekHeadData = GetSeekHeadElementData(
            cuesStreamPosition,
            segmentInformationOutputPosition,
            voidElementSize,
            this.tagsPosition);
        this.WriteElementData(seekHeadData);

        // The Void element absorbs whatever the seek head does not use, so the block still ends at
        // the reserved size and the tracks do not move. The seek head must be shorter than this
        // space.
        var voidElementData = EbmlVoidElement.GetSerializedElementData(voidElementSize - seekHeadData.Length);
        this.WriteElementData(voidElementData);

        this.WriteElementData(segmentInformationData);
    }

    /// <summary>
    /// Updates the logical position before calling the callback. A failure in the callback is
    /// wrapped in GeneralMediaException, which Stop catches and logs.
    /// </summary>
    private void SetCurrentOutputPosition(ulong position)
    {
        Asserter.Requires(this.setOutputStreamPosition != null);

        this.currentOutputPosition = position;
        try
        {
            this.setOutputStreamPosition.Invoke(this.currentOutputPosition);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            throw new GeneralMediaException("Could not set output stream position.", e);
        }
    }

    private static DataSpan GetSeekHeadElementData(
        ulong cuesStreamPosition,
        ulong seekHeadStartPosition,
        ulong infoPosition,
        ulong? tagsPosition)
    {
        // The final length of the seek head is allowed to be off by a few bytes since the
        // writer creates a Void element with the exact needed size to pad it if needed.
        var seekHeadElement = GetSeekHeadElement(
            seekHeadStartPosition,
            infoPosition,
            tracksPosition: SizeReservedForMetaSeekAndSegmentInfo,
            cuesStreamPosition,
            tagsPosition);
        return seekHeadElement.Serialize();
    }

    /// <summary>
    /// Both times must be set, which is true only after at least one video frame; otherwise this
    /// throws.
    /// </summary>
    private DataSpan GetSegmentInformationElementData()
    {
        if (this.firstFrameTime == null)
        {
            throw new GeneralMediaException("The first frame does not have a time value");
        }

        if (this.latestFrameTime == null)
        {
            throw new GeneralMediaException("The last frame does not have a time value");
        }

        // The duration is in timecode units. For example, frames 5.5 s apart at a 1 ms scale give
        // 5500.
        double? duration = this.ToTimeCode(this.latestFrameTime.Value - this.firstFrameTime.Value);
        return this.GetSegmentInformationElement(duration).Serialize();
    }

    private void WriteSegmentElementBeginning()
    {
        if (this.setOutputStreamPosition == null)
        {
            this.WriteIrreplaceableSegmentElementBeginning();
        }
        else
        {
            this.WriteReplaceableSegmentElementBeginning();
        }
    }

    private SegmentInformationElement GetSegmentInformationElement(double? duration = null)
    {
        // If munin generates the time v-tag before the sensor has started the stream
        // after a cold startup. The time will be short after the RTC validity
        // check in Munin and will then will start from 1970 when the stream starts.
        // These are potential reasons that the time is invalid. We skip those.
        var dateTime = this.firstFrameTime is { } value && value > ValidUtcTimeThreshold
            ? this.firstFrameTime
            : null;
        // The same segment UID and timecode scale are used in both the initial and the replacement
        // segment info, so the two match apart from the duration.
        return new SegmentInformationElement(
            segmentUid.ToByteArray(),
            this.timecodeScale,
            duration,
            ApplicationName,
            ApplicationName,
            dateTime);
    }

    /// <summary>
    /// Throws if no media type frame has been received, because the resolution, frame rate,
    /// encoding and configuration all come from it.
    /// </summary>
    private TrackEntryElement GetVideoTrackEntryElement()
    {
        if (this.videoInformation == null)
        {
            throw new GeneralMediaException("No media type data received.");
        }

        var video = new VideoElement(this.videoInformation.Resolution.Width, this.videoInformation.Resolution.Height);
        var trackEntryElement = new TrackEntryElement(
            VideoTrackNumber,
            TrackType.Video,
            this.GetTrackUid(),
            GetFrameDuration(this.videoInformation.FrameRate),
            GetVideoCodecId(this.videoInformation.VideoEncoding),
            this.GetCodecPrivateData(),
            video);
        return trackEntryElement;
    }

    /// <summary>
    /// The codec private data is chosen by video encoding; H.264 and H.265 use decoder
    /// configuration records, and MPEG-4 and AV1 pass their stored configuration bytes through.
    /// </summary>
    private DataSpan? GetCodecPrivateData()
    {
        switch (this.videoInformation.VideoEncoding)
        {
            case VideoEncoding.H264:
                return this.GetAvcDecoderConfigurationRecord().Serialize();

            case VideoEncoding.H265:
                return this.GetHevcDecoderConfigurationRecord().Serialize();

            case VideoEncoding.Mjpeg:
                return this.GetMjpegBitmapInfoHeader().Serialize();

            case VideoEncoding.Mpeg4:
            {
                var mpeg4ConfigurationData = (Mpeg4ConfigurationData)this.videoInformation.ConfigurationData;
                return mpeg4ConfigurationData.Data;
            }

            case VideoEncoding.Av1:
            {
                var configurationData = (Av1ConfigurationData)this.videoInformation.ConfigurationData;
                return configurationData.CodecPrivate;
            }

            default:
                return null;
        }
    }

    /// <summary>
    /// One frame's duration in 100 ns ticks, rounded. For example, 25 fps gives 400000 ticks (40
    /// ms), and 29.97 fps gives 333667 ticks.
    /// </summary>
    private static TimeSpan? GetFrameDuration(double? frameRate)
    {
        if (frameRate == null)
        {
            return null;
        }

        return TimeSpan.FromTicks((long)Math.Round(1e7 / frameRate.Value));
    }

    private static string GetVideoCodecId(VideoEncoding encoding)
    {
        switch (encoding)
        {
            case VideoEncoding.H264:
                return "V_MPEG4/ISO/AVC";

            case VideoEncoding.H265:
                return "V_MPEGH/ISO/HEVC";

            case VideoEncoding.Mjpeg:
                return "V_MS/VFW/FOURCC";

            case VideoEncoding.Mpeg4:
                return "V_MPEG4/ISO/ASP";

            case VideoEncoding.Av1:
                return "V_AV1";

            default:
                throw Asserter.FailException($"Unsupported encoding: {encoding}");
        }
    }

    /// <summary>
    /// Audio tracks carry no default frame duration; the channel count is cast to a byte for the
    /// audio element.
    /// </summary>
    private TrackEntryElement GetAudioTrackEntryElement()
    {
        var audio = new AudioElement(
            (byte)this.audioInformation.Channels,
            this.audioInformation.SampleFrequency,
            GetBitDepth(this.audioInformation));
        return new TrackEntryElement(
            AudioTrackNumber,
            TrackType.Audio,
            this.GetTrackUid(),
            defaultFrameDuration: null,
            GetAudioCodecId(this.audioInformation.AudioEncoding),
            GetAudioCodecPrivateData(this.audioInformation),
            audio);
    }

    private TrackEntryElement GetMetadataTrackEntryElement()
    {
        return new TrackEntryElement(
            MetadataTrackNumber,
            TrackType.Metadata,
            this.GetTrackUid(),
            null,
            "M_ONVIF",
            this.GetMetadataCodecPrivateData(),
            null);
    }

    /// <summary>
    /// The matrix is taken from the VideoInfo frame if one arrived, and otherwise from the
    /// application data of the media type.
    /// </summary>
    private DataSpan GetMetadataCodecPrivateData()
    {
        return (this.videoInfo != null ? this.videoInfo.TransformMetadataToVideo : this.applicationData.Matrix).Serialize();
    }

    private static uint? GetBitDepth(AudioInformation information)
    {
        switch (information.AudioEncoding)
        {
            case AudioEncoding.G711:
            case AudioEncoding.G726:
            case AudioEncoding.TelvonexMulaw128:
                // Bits per sample are derived from the bitrate. For example, 64000 bit/s at 8000
                // Hz gives 8.
                return information.Bitrate / information.SampleFrequency;

            default:
                return null;
        }
    }

    private static DataSpan? GetAudioCodecPrivateData(AudioInformation information)
    {
        switch (information.AudioEncoding)
        {
            case AudioEncoding.Aac:
                // For AAC, the extra bytes are built from only the channel count and the sample
                // rate.
                return AacService.GetAacExtraBytes((byte)information.Channels, information.SampleFrequency);

            case AudioEncoding.G711:
            case AudioEncoding.G726:
            case AudioEncoding.TelvonexMulaw128:
                // The listed PCM-style encodings share one codec ID and a WAVEFORMATEX built from
                // the encoding and the bitrate.
                return PcmAudioService.GetWaveFormatEx(information.AudioEncoding, information.Bitrate).Serialize();

            default:
                return null;
        }
    }

    private static string GetAudioCodecId(AudioEncoding encoding)
    {
        switch (encoding)
        {
            case AudioEncoding.Aac:
                return "A_AAC";

            case AudioEncoding.G711:
            case AudioEncoding.G726:
            case AudioEncoding.TelvonexMulaw128:
                return "A_MS/ACM";

            default:
                throw Asserter.FailException($"Unsupported encoding: {encoding}");
        }
    }

    private AvcDecoderConfigurationRecord GetAvcDecoderConfigurationRecord()
    {
        var configurationData = (H264ConfigurationData)this.videoInformation.ConfigurationData;
        // The profile is cast to a byte, and the record declares four-byte NAL lengths to match
        // OutputNalUnitPrefixFormat.
        var record = new AvcDecoderConfigurationRecord(
            (byte)configurationData.ProfileIdc,
            0,
            configurationData.LevelIdc,
            configurationData.ChromaFormatIdc,
            configurationData.BitDepthLumaMinus8,
            configurationData.BitDepthChromaMinus8,
            NalUnitPrefixFormat.FourByteLengthField,
            configurationData.SequenceParameterSets,
            configurationData.PictureParameterSets);
        return record;
    }

    private HevcDecoderConfigurationRecord GetHevcDecoderConfigurationRecord()
    {
        var configurationData = (H265ConfigurationData)this.videoInformation.ConfigurationData;
        // The stored parameter sets are split by NAL type into the VPS, SPS and PPS lists the
        // record expects.
        var record = new HevcDecoderConfigurationRecord(
            configurationData.GeneralTierFlag,
            configurationData.ProfileIdc,
            configurationData.GeneralProfileCompatibilityFlags,
            configurationData.LevelIdc,
            configurationData.MinSpatialSegmentationIdc,
            configurationData.ChromaFormatIdc,
            configurationData.BitDepthLumaMinus8,
            configurationData.BitDepthChromaMinus8,
            NalUnitPrefixFormat.FourByteLengthField,
            configurationData.ParameterSets.GetNalUnitsByType(H265NalUnitType.VideoParameterSet),
            configurationData.ParameterSets.GetNalUnitsByType(H265NalUnitType.SequenceParameterSet),
            configurationData.ParameterSets.GetNalUnitsByType(H265NalUnitType.PictureParameterSet));
        return record;
    }

    private BitmapInfoHeader GetMjpegBitmapInfoHeader()
    {
        // The header declares 1 plane, 24 bits per pixel and a size of width times height times 3.
        // For example, 1920x1080 gives 6220800.
        return new BitmapInfoHeader(
            (int)this.videoInformation.Resolution.Width,
            (int)this.videoInformation.Resolution.Height,
            1,
            24,
            (uint)FourCC.Mjpg,
            this.videoInformation.Resolution.Width * this.videoInformation.Resolution.Height * 3,
            0,
            0,
            0,
            0);
    }

    /// <summary>
    /// Each call draws 8 fresh random bytes, so every track in a recording gets its own UID, and
    /// the UIDs differ between recordings.
    /// </summary>
    private ulong GetTrackUid()
    {
        var trackUidBytes = new byte[8];
        this.random.NextBytes(trackUidBytes);
        return new ByteSequenceReader(trackUidBytes).DeserializeUInt64();
    }
}
