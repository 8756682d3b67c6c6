/*
 * Writes and reads one Matroska TrackEntry: track number, UID, type, codec ID, optional default
 * frame duration and codec private data, plus the nested audio or video settings. Serialize emits
 * the fixed children, then the optional ones, then delegates to the MediaElement's own Serialize.
 * Deserialize walks the children with the shared data provider and hands Video and Audio children
 * to their own Deserialize methods, which read from the same provider, before checking presence
 * and ranges. Frame duration is held as a TimeSpan but carried in the stream as whole nanoseconds.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    using System;

    using Ebml;

    using JetBrains.Annotations;

    using static Core.Contracts.Parameter;

    internal class TrackEntryElement : MasterElement
    {
        /// <summary>
        /// Only codecId is checked here, but Serialize calls mediaElement.Serialize, so serializing
        /// needs a non-null media element.
        /// </summary>
        public TrackEntryElement(
            uint trackNumber,
            TrackType trackType,
            ulong trackUid,
            TimeSpan? defaultFrameDuration,
            string codecId,
            DataSpan? codecPrivateData,
            MediaElement mediaElement)
        {
            RequiresNotNull(codecId);

            this.TrackNumber = trackNumber;
            this.TrackType = trackType;
            this.TrackUid = trackUid;
            this.DefaultFrameDuration = defaultFrameDuration;
            this.CodecId = codecId;
            this.CodecPrivateData = codecPrivateData;
            this.MediaElement = mediaElement;
        }

        public uint TrackNumber { get; }

        public TrackType TrackType { get; }

        public ulong TrackUid { get; }

        public TimeSpan? DefaultFrameDuration { get; }

        public string CodecId { get; }

        public DataSpan? CodecPrivateData { get; }

        public MediaElement MediaElement { get; }

        public DataSpan Serialize()
        {
            // Track number, UID, type, a lacing flag of 0 and the codec ID are always written, in
            // this order. The zero lacing flag agrees with SimpleBlockElement, which never writes
            // laced blocks.
            var content = new System.Collections.Generic.List<DataSpan>
                              {
                                  SerializeUnsignedIntegerElement(
                                      (EbmlElementId)MatroskaElementId.TrackNumber,
                                      this.TrackNumber),
                                  SerializeUnsignedIntegerElement(
                                      (EbmlElementId)MatroskaElementId.TrackUid,
                                      this.TrackUid),
                                  SerializeUnsignedIntegerElement(
                                      (EbmlElementId)MatroskaElementId.TrackType,
                                      (uint)this.TrackType),
                                  SerializeUnsignedIntegerElement(
                                      (EbmlElementId)MatroskaElementId.FlagLacing,
                                      (byte)0),
                                  SerializeStringElement((EbmlElementId)MatroskaElementId.CodecId, this.CodecId)
                              };

            // Default duration is written as integer nanoseconds; for example, 40 ms becomes
            // 40000000.
            if (this.DefaultFrameDuration.HasValue)
            {
                content.Add(SerializeUnsignedIntegerElement(
                    (EbmlElementId)MatroskaElementId.DefaultDuration,
                    ToNanoSeconds(this.DefaultFrameDuration.Value)));
            }

            // The codec private bytes become the raw content of a CodecPrivate element.
            if (this.CodecPrivateData != null)
            {
                content.Add(
                    SerializeElement(
                        (EbmlElementId)MatroskaElementId.CodecPrivate,
                        this.CodecPrivateData.Value));
            }

            // The audio or video element comes last and is produced by that element's own
            // Serialize.
            content.Add(this.MediaElement.Serialize());

            return SerializeElement(
                (EbmlElementId)MatroskaElementId.TrackEntry,
                new DataSpan(content));
        }

        /// <summary>
        /// Children may come in any order, and a repeated child replaces the earlier value. If both
        /// Video and Audio are present, the later one becomes the media element, and unknown
        /// children are skipped by reading past their data.
        /// </summary>
        public static TrackEntryElement Deserialize(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            ulong? trackNumber = null;
            TrackTypeElement trackTypeElement = null;
            ulong? trackUid = null;
            ulong? defaultFrameDuration = null;
            string codecId = null;
            MediaElement mediaElement = null;
            DataSpan? codecPrivateDataSpan = null;

            for (ulong byteOffset = 0; byteOffset < elementDataSize;)
            {
                var element = BaseElementContent.Deserialize(dataProvider);
                byteOffset += element.Size;

                switch ((MatroskaElementId)element.ElementId)
                {
                    case MatroskaElementId.TrackNumber:
                        trackNumber = dataProvider(element.ElementDataSize).DeserializeUnsignedInteger();
                        break;
                    case MatroskaElementId.TrackType:
                        // The track type must be exactly one byte; it is read here and decoded by
                        // TrackTypeElement.
                        trackTypeElement = TrackTypeElement.Deserialize(GetTrackTypeByte(dataProvider, element.ElementDataSize));
                        break;
                    case MatroskaElementId.TrackUid:
                        trackUid = dataProvider(element.ElementDataSize).DeserializeUnsignedInteger();
                        break;
                    case MatroskaElementId.DefaultDuration:
                        defaultFrameDuration = dataProvider(element.ElementDataSize).DeserializeUnsignedInteger();
                        break;
                    case MatroskaElementId.CodecId:
                        codecId = dataProvider(element.ElementDataSize).DeserializeString();
                        break;
                    case MatroskaElementId.CodecPrivate:
                        codecPrivateDataSpan = dataProvider(element.ElementDataSize);
                        break;
                    case MatroskaElementId.Video:
                        // The nested reader consumes the Video child's content from the same
                        // provider, and this loop then adds that child's data size to the offset,
                        // as for any other child.
                        mediaElement = VideoElement.Deserialize(element.ElementDataSize, dataProvider);
                        break;
                    case MatroskaElementId.Audio:
                        mediaElement = AudioElement.Deserialize(element.ElementDataSize, dataProvider);
                        break;
                    default:
                        dataProvider(element.ElementDataSize);
                        break;
                }

                byteOffset += element.ElementDataSize;
            }

            // Presence checks come first, so trackNumber, trackUid and trackTypeElement are
            // non-null from here on.
            ThrowIfMissingElement(trackNumber, trackTypeElement, trackUid, codecId, mediaElement);
            ValidateElementData(trackNumber.Value, trackTypeElement);

            // The uint cast keeps the full value, because ValidateElementData rejected track
            // numbers above uint.MaxValue.
            return new TrackEntryElement(
                (uint)trackNumber.Value,
                trackTypeElement.TrackType,
                trackUid.Value,
                ToTimeSpan(defaultFrameDuration),
                codecId,
                codecPrivateDataSpan,
                mediaElement);
        }

        /// <summary>
        /// Any length other than one byte throws before anything is read, so a two-byte track type
        /// is rejected rather than truncated.
        /// </summary>
        private static byte GetTrackTypeByte(
            ProvideDataSpan dataProvider,
            ulong elementDataSize)
        {
            if (elementDataSize != sizeof(byte))
            {
                throw new MediaException("Unexpected data length for track type byte: {0}", elementDataSize);
            }

            return dataProvider(sizeof(byte))[0];
        }

        /// <summary>
        /// Accepts only track numbers up to uint.MaxValue and only video or audio tracks; anything
        /// else throws MediaException.
        /// </summary>
        [ContractAnnotation("trackType:null => halt")]
        private static void ValidateElementData(ulong trackNumber, TrackTypeElement trackType)
        {
            RequiresNotNull(trackType);

            if (trackNumber > uint.MaxValue)
            {
                throw new MediaException(
                    "Implementation does not support track numbers larger than: {0}. track number: {1}",
                    uint.MaxValue,
                    trackNumber);
            }

            if (trackType.TrackType != TrackType.Video && trackType.TrackType != TrackType.Audio)
            {
                throw new MediaException("Unsupported track type: {0}", trackType.TrackType);
            }
        }

        /// <summary>
        /// Throws MediaException naming the first missing child, checked in the order track number,
        /// track type, UID, codec ID, media element. Default duration and codec private data are
        /// optional.
        /// </summary>
        [ContractAnnotation("trackNumber:null => halt; trackUid:null => halt")]
        [JetBrains.Annotations.AssertionMethod]
        private static void ThrowIfMissingElement(
            ulong? trackNumber,
            TrackTypeElement trackTypeElement,
            ulong? trackUid,
            string codecId,
            MediaElement mediaElement)
        {
            if (trackNumber == null)
            {
                throw new MediaException("Track number element is missing in track entry element.");
            }

            if (trackTypeElement == null)
            {
                throw new MediaException("Track type element is missing in track entry element.");
            }

            if (trackUid == null)
            {
                throw new MediaException("Track UID element is missing in track entry element.");
            }

            if (codecId == null)
            {
                throw new MediaException("Codec ID element is missing in track entry element.");
            }

            if (mediaElement == null)
            {
                throw new MediaException("Media (video or audio) element is missing in track entry element.");
            }
        }

        /// <summary>
        /// Rounds to the nearest nanosecond; for example, 40 ms is 0.04 s times 1e9, giving
        /// 40000000.
        /// </summary>
        private static ulong ToNanoSeconds(TimeSpan timeSpan)
        {
            return (ulong)Math.Round(timeSpan.TotalSeconds * 1e9);
        }

        /// <summary>
        /// Converts nanoseconds to 100 ns ticks by dividing by 1e9 and multiplying by 1e7, so
        /// 40000000 ns gives 400000 ticks, which is 40 ms. Null stays null.
        /// </summary>
        private static TimeSpan? ToTimeSpan(ulong? nanoSeconds)
        {
            if (nanoSeconds.HasValue)
            {
                return TimeSpan.FromTicks((long)Math.Round(nanoSeconds.Value / 1e9 * 1e7));
            }

            return null;
        }
    }
}
