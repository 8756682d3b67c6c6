/*
 * Converts the Matroska segment information element between its object form and EBML bytes.
 * Serialize writes SegmentUid, TimecodeScale, Duration, MuxingApp, WritingApp and DateUtc in that
 * order, leaving out the three optional ones when they are null. Deserialize walks the body's
 * children from a data provider, keeps the six known values and reads past the rest. It then
 * requires SegmentUid, MuxingApp and WritingApp to be present before range-checking the values, so
 * a missing child is reported before any emptiness or range error.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
using Telvonex.MediaStreaming.MediaExceptions;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class SegmentInformationElement
    {
        public SegmentInformationElement(DataSpan? segmentUid, ulong timecodeScale, double? duration, string muxingApp, string writingApp, DateTime? dateUtc)
        {
            SegmentUid = segmentUid;
            TimecodeScale = timecodeScale;
            Duration = duration;
            MuxingApp = muxingApp;
            WritingApp = writingApp;
            DateUtc = dateUtc;
        }

        public DataSpan? SegmentUid { get; }

        /// <summary>
        /// Multiply with header time scale to receive time in nanoseconds.
        /// </summary>
        public ulong TimecodeScale { get; }

        /// <summary>
        /// Duration of the media file as float in segments.
        /// </summary>
        public double? Duration { get; }

        /// <summary>
        /// Name of the muxing application or library.
        /// </summary>
        public string MuxingApp { get; }

        /// <summary>
        /// Name of the writing application.
        /// </summary>
        public string WritingApp { get; }

        /// <summary>
        /// Date Of creation of the media file.
        /// </summary>
        public DateTime? DateUtc { get; }

        public DataSpan Serialize()
        {
            // An empty span adds no bytes when joined into the parent, so SegmentUid is left out
            // entirely when it has no value; Duration and DateUtc use the same approach.
            var serializedSegmentUid = (DataSpan) Array.Empty<byte>();
            
            if (SegmentUid.HasValue)
            {
                serializedSegmentUid = EbmlElementSerializer.SerializeElement(EbmlElementId.SegmentUid, SegmentUid.Value);
            }

            var serializedTimeCodeScale = EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.TimecodeScale, TimecodeScale);
            var serializedDuration = (DataSpan) Array.Empty<byte>();

            if (Duration.HasValue)
            {
                serializedDuration = EbmlElementSerializer.SerializeFloatElement(EbmlElementId.Duration, Duration.Value);
            }

            // MuxingApp and WritingApp are written unconditionally, unlike the three optional
            // children.
            var serializedMuxingApp = EbmlElementSerializer.SerializeUtf8Element(EbmlElementId.MuxingApp, MuxingApp);
            var serializedWritingApp = EbmlElementSerializer.SerializeUtf8Element(EbmlElementId.WritingApp, WritingApp);
            var serializedDate = (DataSpan) Array.Empty<byte>();
            
            if (DateUtc.HasValue)
            {
                serializedDate = EbmlElementSerializer.SerializeDateElement(EbmlElementId.DateUtc, DateUtc.Value);
            }
            
            // Skipped optional children leave no gap, so the parent's size covers only the parts
            // actually written.
            return EbmlElementSerializer.SerializeElement(EbmlElementId.Segment_Info,
                new DataSpan(new[]
                {
                    serializedSegmentUid,
                    serializedTimeCodeScale,
                    serializedDuration,
                    serializedMuxingApp,
                    serializedWritingApp,
                    serializedDate
                }));
        }

        /// <summary>
        /// elementDataSize is the body length of the info element, and the provider must be
        /// positioned right after its header.
        /// </summary>
        public static SegmentInformationElement Deserialize(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            DataSpan? segmentUid = null;
            // Used when no TimecodeScale child is present. With this scale, a timecode of 500
            // means 500 × 1,000,000 = 500,000,000 ns, which is half a second.
            ulong timecodeScale = 1000000;
            double? duration = null;
            string muxingApp = null;
            string writingApp = null;
            DateTime? dateUtc = null;

            BaseElementContent elementHeader;
            // Header bytes are added in the body and payload bytes in the increment. Each case
            // must read exactly ElementDataSize bytes so the offset keeps pace with the provider.
            for (ulong currentElementOffset = 0; currentElementOffset < elementDataSize; currentElementOffset += elementHeader.ElementDataSize)
            {
                elementHeader = BaseElementContent.Deserialize(dataProvider);

                currentElementOffset += elementHeader.Size;

                switch ((MatroskaElementId) elementHeader.ElementId)
                {
                    case MatroskaElementId.SegmentUid:
                        // The UID is kept as the raw bytes returned by the provider, with no
                        // decoding.
                        segmentUid = dataProvider.Invoke(elementHeader.ElementDataSize);
                        break;
                    
                    case MatroskaElementId.TimecodeScale:
                        timecodeScale = EbmlTypeDeserializer.DeserializeUnsignedInteger(dataProvider.Invoke(elementHeader.ElementDataSize));
                        break;

                    case MatroskaElementId.Duration:
                        duration = EbmlTypeDeserializer.DeserializeFloat(dataProvider.Invoke(elementHeader.ElementDataSize));
                        break;

                    case MatroskaElementId.MuxingApp:
                        muxingApp = EbmlTypeDeserializer.DeserializeUtf8(dataProvider.Invoke(elementHeader.ElementDataSize));
                        break;
                    
                    case MatroskaElementId.WritingApp:
                        writingApp = EbmlTypeDeserializer.DeserializeUtf8(dataProvider.Invoke(elementHeader.ElementDataSize));
                        break;

                    case MatroskaElementId.DateUtc:
                        dateUtc = EbmlTypeDeserializer.DeserializeDate(dataProvider.Invoke(elementHeader.ElementDataSize));
                        break;
                    
                    // Void padding is read and dropped in the same way as any unhandled child.
                    case MatroskaElementId.Void:
                        dataProvider.Invoke(elementHeader.ElementDataSize);
                        break;
                    
                    default:
                        // Skip other unimportant elements
                        dataProvider.Invoke(elementHeader.ElementDataSize);
                        break;
                }
            }
            
            // Presence is checked before ranges, so a null MuxingApp is reported as missing rather
            // than as empty.
            ThrowIfMissingElement(segmentUid, muxingApp, writingApp);
            ValidateElementsData(timecodeScale, duration, muxingApp, writingApp);

            return new SegmentInformationElement(segmentUid, timecodeScale, duration, muxingApp, writingApp, dateUtc);
        }

        private static void ValidateElementsData(ulong timecodeScale, double? duration, string muxingApp, string writingApp)
        {
            Parameter.RequiresNotNull(muxingApp);
            Parameter.RequiresNotNull(writingApp);

            // The scale is read as a 64-bit value but must fit in 32 bits; 5,000,000,000 is
            // rejected, while 1,000,000 passes.
            if (timecodeScale > uint.MaxValue)
            {
                throw new GeneralMediaException($"Implementation does not support time code scale larger than: {uint.MaxValue}. Time code scale: {timecodeScale}");
            }
            
            // A zero scale would map every timecode to 0 ns, so it is refused.
            if (timecodeScale == 0)
            {
                throw new GeneralMediaException($"Time code scale cannot be 0.");
            }
            
            // The pattern does not match null, so an absent duration passes; only a present
            // negative value throws.
            if (duration is < 0)
            {
                throw new GeneralMediaException($"Duration cannot be negative. Duration: {duration.Value}");
            }

            // A whitespace-only name such as " " fails here even though it passed the null check
            // in ThrowIfMissingElement.
            if (string.IsNullOrWhiteSpace(muxingApp))
            {
                throw new GeneralMediaException("Muxing app cannot be empty.");
            }

            if (string.IsNullOrWhiteSpace(writingApp))
            {
                throw new GeneralMediaException("Writing app cannot be empty.");
            }
        }

        /// <summary>
        /// These JetBrains annotations let code analysis treat segmentUid as having a value after
        /// this method returns, because it throws otherwise.
        /// </summary>
        [AssertionMethod]
        [ContractAnnotation("segmentUid:null => halt")]
        private static void ThrowIfMissingElement(DataSpan? segmentUid, string muxingApp, string writingApp)
        {
            if (!segmentUid.HasValue)
            {
                throw new GeneralMediaException("Segment UID element missing in segment information element.");
            }
            
            if (muxingApp == null)
            {
                throw new GeneralMediaException("Muxing app element missing in segment information element.");
            }
            
            if (writingApp == null)
            {
                throw new GeneralMediaException("Writing app element missing in segment information element.");
            }
        }
    }
}
