/*
 * Represents one track entry: its number, type, unique id and codec id, plus an optional default
 * frame duration, optional codec private data and an optional video or audio element. Serialize
 * writes the required children first, then each optional one that is set. Deserialize walks the
 * entry body child by child with the same bounds check as the other parsers. It collects the
 * recognised children and skips the rest. It then checks that the required ones are present and
 * supported before building the entry. Durations move between TimeSpan and whole nanoseconds in
 * both directions.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
using Telvonex.MediaStreaming.MediaExceptions;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class TrackEntryElement
    {
        public TrackEntryElement(uint trackNumber, TrackType trackType, ulong trackUid, TimeSpan? defaultFrameDuration,
                                 string codecId, DataSpan? codecPrivateData, MediaElement mediaElement)
        {
            // Only codecId is checked; a null mediaElement is allowed and is simply not written.
            Parameter.RequiresNotNull(codecId);

            TrackNumber = trackNumber;
            TrackType = trackType;
            TrackUid = trackUid;
            DefaultFrameDuration = defaultFrameDuration;
            CodecId = codecId;
            CodecPrivateData = codecPrivateData;
            MediaElement = mediaElement;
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
            // Writes the enum's numeric value cast to uint, while reading maps bytes through
            // TrackTypeElement; changing TrackType's values changes what is written but not what
            // is read.
            DataSpan trackType = EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.TrackType,
                                                                                       (uint) TrackType);

            System.Collections.Generic.List<DataSpan> trackEntryElements = new System.Collections.Generic.List<DataSpan>
            {
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.TrackNumber, TrackNumber),
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.TrackUid, TrackUid),
                trackType,
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.FlagLacing, (byte) 0),
                EbmlElementSerializer.SerializeStringElement(EbmlElementId.CodecID, CodecId)
            };

            // Optional children are appended after the required ones in a fixed order: default
            // duration, codec private data, then the media element.
            if (DefaultFrameDuration != null)
            {
                // Converted to whole nanoseconds, for example 40 ms becomes 40,000,000.
                trackEntryElements.Add(
                    EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.DefaultDuration,
                                                                          ToNanoSeconds(DefaultFrameDuration.Value)));
            }

            if (CodecPrivateData != null)
            {
                trackEntryElements.Add(EbmlElementSerializer.SerializeElement(EbmlElementId.CodecPrivate,
                                                                              CodecPrivateData.Value));
            }

            if (MediaElement != null)
                trackEntryElements.Add(MediaElement.Serialize());

            return EbmlElementSerializer.SerializeElement(EbmlElementId.TrackEntry, new DataSpan(trackEntryElements));
        }

        /// <summary>
        /// elementDataSize is the entry's body length, and the provider must be positioned at its
        /// first child.
        /// </summary>
        public static TrackEntryElement Deserialize(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            ulong? trackNumber = null;
            TrackTypeElement trackType = null;
            ulong? trackUid = null;
            ulong? defaultFrameDurationNano = null;
            string codecId = null;
            MediaElement mediaElement = null;
            DataSpan? codecPrivateBytes = null;

            for (ulong bytesRead = 0; bytesRead < elementDataSize;)
            {
                BaseElementContent elementContent = BaseElementContent.Deserialize(dataProvider);
                bytesRead += elementContent.Size;

                // Rejects a child whose header or body runs past the entry body. The first test
                // keeps the unsigned subtraction from wrapping. An unknown child size throws
                // earlier, from ElementDataSize.
                if (bytesRead > elementDataSize || elementContent.ElementDataSize > elementDataSize - bytesRead)
                {
                    throw new GeneralMediaException(
                        $"Element size {elementContent.ElementDataSize} exceeds the size of the track entry element.");
                }

                // Ids are compared as MatroskaElementId values, and a repeated child overwrites
                // the earlier one.
                switch ((MatroskaElementId) elementContent.ElementId)
                {
                    case MatroskaElementId.TrackNumber:
                        trackNumber = EbmlTypeDeserializer.DeserializeUnsignedInteger(
                            dataProvider(elementContent.ElementDataSize));

                        break;
                    case MatroskaElementId.TrackType:
                        // The type must take exactly one byte, and TrackTypeElement accepts only
                        // three byte values.
                        trackType = TrackTypeElement.Deserialize(GetTrackTypeByte(dataProvider,
                                                                                  elementContent.ElementDataSize));
                        break;
                
                    case MatroskaElementId.TrackUid:
                        trackUid = EbmlTypeDeserializer.DeserializeUnsignedInteger(
                            dataProvider(elementContent.ElementDataSize));

                        break;
                    case MatroskaElementId.DefaultDuration:
                        defaultFrameDurationNano = EbmlTypeDeserializer.DeserializeUnsignedInteger(
                            dataProvider(elementContent.ElementDataSize));

                        break;
                    case MatroskaElementId.CodecId:
                        codecId = EbmlTypeDeserializer.DeserializeString(
                            dataProvider(elementContent.ElementDataSize));

                        break;
                    case MatroskaElementId.CodecPrivate:
                        // Kept as the raw span returned by the provider, without decoding.
                        codecPrivateBytes = dataProvider(elementContent.ElementDataSize);

                        break;
                    case MatroskaElementId.Video:
                        // The nested parser reads the video body from the same provider using this
                        // child's declared size; the audio case works the same way.
                        mediaElement = VideoElement.Deserialize(elementContent.ElementDataSize, dataProvider);
                        break;
                    case MatroskaElementId.Audio:
                        mediaElement = AudioElement.Deserialize(elementContent.ElementDataSize, dataProvider);
                        break;
                    default:
                        // Unrecognised children are skipped by requesting and discarding their
                        // bodies.
                        dataProvider(elementContent.ElementDataSize);
                        break;
                }

                // Advances by the declared body size in every branch, including the nested video
                // and audio parsers.
                bytesRead += elementContent.ElementDataSize;
            }

            // Presence is checked first so that the .Value reads below cannot hit null.
            ThrowIfMissingElement(trackNumber, trackType, trackUid, codecId, mediaElement);
            // Runs after the presence check because it dereferences trackType and needs
            // trackNumber to be set.
            ValidateElementData(trackNumber.Value, trackType);

            // The uint cast keeps the full value because ValidateElementData has already refused
            // anything larger.
            return new TrackEntryElement((uint) trackNumber.Value, trackType.TrackType, trackUid.Value,
                                         ToTimeSpan(defaultFrameDurationNano), codecId,
                                         codecPrivateBytes, mediaElement);
        }

        /// <summary>
        /// Reads the track type body, which must be one byte; a body of any other length, such as
        /// two bytes, throws before anything is read.
        /// </summary>
        private static byte GetTrackTypeByte(ProvideDataSpan dataProvider, ulong elementDataSize)
        {
            if (elementDataSize != 1)
            {
                throw new GeneralMediaException(
                    $"Unexpected data length for track type byte: {elementDataSize}");
            }

            return dataProvider(1)[0];
        }

        [ContractAnnotation("trackType:null => halt")]
        private static void ValidateElementData(ulong trackNumber, TrackTypeElement trackType)
        {
            Parameter.RequiresNotNull(trackType);

            // Track numbers are parsed as 64-bit but stored as uint, so anything above
            // 4,294,967,295 is refused.
            if (trackNumber > uint.MaxValue)
            {
                throw new GeneralMediaException(
                    $"Implementation does not support track numbers larger than: {uint.MaxValue}. " +
                    $"track number: {trackNumber}");
            }

            // Repeats the check on the parsed type; TrackTypeElement already throws for any other
            // byte.
            if (trackType.TrackType != TrackType.Video &&
                trackType.TrackType != TrackType.Audio &&
                trackType.TrackType != TrackType.Metadata)
            {
                throw new GeneralMediaException($"Unsupported track type: {trackType.TrackType}");
            }
        }

        [AssertionMethod]
        [ContractAnnotation("trackNumber:null => halt; trackUid:null => halt")]
        private static void ThrowIfMissingElement(ulong? trackNumber, TrackTypeElement trackTypeElement,
                                                  ulong? trackUid, string codecId, MediaElement mediaElement)
        {
            // Checks run in field order, and the first missing field is the one reported.
            if (trackNumber == null)
            {
                throw new GeneralMediaException("Track number element is missing in track entry element.");
            }

            if (trackTypeElement == null)
            {
                throw new GeneralMediaException("Track type element is missing in track entry element.");
            }

            if (trackUid == null)
            {
                throw new GeneralMediaException("Track UID element is missing in track entry element.");
            }

            if (codecId == null)
            {
                throw new GeneralMediaException("Codec ID element is missing in track entry element.");
            }

            // Metadata tracks may omit the media element, while video and audio tracks must have
            // one; the media element's kind is not compared with the track type.
            if (mediaElement == null && trackTypeElement.TrackType != TrackType.Metadata)
            {
                throw new GeneralMediaException(
                    "Media (video or audio) element is missing in track entry element.");
            }
        }

        private static ulong ToNanoSeconds(TimeSpan timeSpan)
        {
            // The double product is rounded to the nearest nanosecond; for example, 333,333 ticks
            // gives TotalSeconds 0.0333333 and 33,333,300 ns.
            return (ulong) Math.Round(timeSpan.TotalSeconds * 1e9);
        }

        private static TimeSpan? ToTimeSpan(ulong? nanoSeconds)
        {
            // Ticks are 100 ns, so the result is rounded to the nearest tick: 33,333,333 ns gives
            // 333,333 ticks, which serializes back as 33,333,300 ns.
            if (nanoSeconds != null)
                return TimeSpan.FromTicks((long) Math.Round(nanoSeconds.Value / 1e9 * TimeSpan.TicksPerSecond));

            // No DefaultDuration child gives null, and Serialize then leaves the element out.
            return null;
        }
    }
}
