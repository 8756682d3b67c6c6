/*
 * Writes and reads the Matroska segment Info element: segment UID, timecode scale, duration,
 * muxing and writing application names, and date. Serialize emits each child in a fixed order,
 * using an empty span for optional values that are null, and wraps them in one Info element.
 * Deserialize walks the children from a data provider into locals that start at null or at the
 * default scale. It then checks that the required children exist and that their values are in
 * range before building an instance.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    using System;

    using Ebml;

    internal class SegmentInformationElement : MasterElement
    {
        /// <summary>
        /// Values are stored exactly as given, with no checks. Only values read by Deserialize pass
        /// through the validation below.
        /// </summary>
        public SegmentInformationElement(
            DataSpan? segmentUid,
            ulong timecodeScale,
            double? duration,
            string muxingApp,
            string writingApp,
            DateTime? dateUtc)
        {
            this.SegmentUid = segmentUid;
            this.TimecodeScale = timecodeScale;
            this.Duration = duration;
            this.MuxingApp = muxingApp;
            this.WritingApp = writingApp;
            this.DateUtc = dateUtc;
        }

        public DataSpan? SegmentUid { get; }

        public ulong TimecodeScale { get; }

        public double? Duration { get; }

        public string MuxingApp { get; }

        public string WritingApp { get; }

        public DateTime? DateUtc { get; }

        public DataSpan Serialize()
        {
            // An empty byte array is used for an absent child, so it can stay in the fixed list
            // below while adding no bytes to the Info element's content.
            DataSpan segmentUid = new byte[0];
            if (this.SegmentUid.HasValue)
            {
                segmentUid = SerializeElement((EbmlElementId)MatroskaElementId.SegmentUid, this.SegmentUid.Value);
            }

            var timecodeScaleSpan = SerializeUnsignedIntegerElement(
                (EbmlElementId)MatroskaElementId.TimecodeScale,
                this.TimecodeScale);

            DataSpan durationSpan = new byte[0];
            if (this.Duration.HasValue)
            {
                durationSpan = SerializeFloatElement((EbmlElementId)MatroskaElementId.Duration, this.Duration.Value);
            }

            // MuxingApp and WritingApp are always written, unlike the nullable children around
            // them.
            var muxingAppSpan = SerializeUtf8Element((EbmlElementId)MatroskaElementId.MuxingApp, this.MuxingApp);
            var writingAppSpan = SerializeUtf8Element((EbmlElementId)MatroskaElementId.WritingApp, this.WritingApp);

            DataSpan dateUtcSpan = new byte[0];
            if (this.DateUtc.HasValue)
            {
                dateUtcSpan = SerializeDateElement((EbmlElementId)MatroskaElementId.DateUtc, this.DateUtc.Value);
            }

            // Children are written in this order: UID, timecode scale, duration, muxing app,
            // writing app, date.
            return SerializeElement(
                (EbmlElementId)MatroskaElementId.Info,
                new DataSpan(
                    new[]
                        {
                            segmentUid,
                            timecodeScaleSpan,
                            durationSpan,
                            muxingAppSpan,
                            writingAppSpan,
                            dateUtcSpan
                        }));
        }

        /// <summary>
        /// elementDataSize is the Info element's content length. Children may come in any order, a
        /// repeated child overwrites the earlier value, and unknown children are skipped.
        /// </summary>
        public static SegmentInformationElement Deserialize(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            DataSpan? segmentUid = null;
            // One million is the Matroska default timecode scale, used when the stream omits
            // TimecodeScale. Because the scale is in nanoseconds per tick, this means one tick per
            // millisecond.
            ulong timeCodeScale = 1000000;
            double? duration = null;
            string muxingApp = null;
            string writingApp = null;
            DateTime? dateUtc = null;

            for (ulong byteOffset = 0; byteOffset < elementDataSize;)
            {
                var element = BaseElementContent.Deserialize(dataProvider);
                // Each child's header size plus data size advances the offset, and the loop stops
                // once the offset reaches elementDataSize.
                byteOffset += element.Size;

                switch ((MatroskaElementId)element.ElementId)
                {
                    case MatroskaElementId.TimecodeScale:
                        timeCodeScale = dataProvider(element.ElementDataSize).DeserializeUnsignedInteger();
                        break;
                    case MatroskaElementId.Duration:
                        duration = dataProvider(element.ElementDataSize).DeserializeFloat();
                        break;
                    case MatroskaElementId.MuxingApp:
                        muxingApp = dataProvider(element.ElementDataSize).DeserializeUtf8();
                        break;
                    case MatroskaElementId.WritingApp:
                        writingApp = dataProvider(element.ElementDataSize).DeserializeUtf8();
                        break;
                    case MatroskaElementId.SegmentUid:
                        // The UID is kept as the raw bytes returned by the provider, without
                        // decoding.
                        segmentUid = dataProvider(element.ElementDataSize);
                        break;
                    case MatroskaElementId.DateUtc:
                        dateUtc = dataProvider(element.ElementDataSize).DeserializeDate();
                        break;
                    default:
                        // Skipping still reads the child's data, so the provider lands on the next
                        // child header.
                        dataProvider(element.ElementDataSize);
                        break;
                }

                byteOffset += element.ElementDataSize;
            }

            // Presence is checked before ranges, so a missing writing app is reported as missing
            // rather than as empty.
            ThrowIfMissingElement(segmentUid, muxingApp, writingApp);
            ValidateElementsData(timeCodeScale, duration, muxingApp, writingApp);

            return new SegmentInformationElement(
                segmentUid,
                timeCodeScale,
                duration,
                muxingApp,
                writingApp,
                dateUtc);
        }

        /// <summary>
        /// Accepts a timecode scale from 1 to uint.MaxValue, a duration that is null or
        /// non-negative, and application names that are not blank. For example, a scale of 0 or a
        /// writing app of three spaces throws MediaException.
        /// </summary>
        private static void ValidateElementsData(
            ulong timecodeScale,
            double? duration,
            string muxingApp,
            string writingApp)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(muxingApp);
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(writingApp);

            if (timecodeScale > uint.MaxValue)
            {
                throw new MediaException(
                    "Implementation does not support timecode scale larger than: {0}. Timecode scale: {1}",
                    uint.MaxValue,
                    timecodeScale);
            }

            if (timecodeScale == 0)
            {
                throw new MediaException("Timecode scale cannot be 0.");
            }

            if (duration != null && duration < 0)
            {
                throw new MediaException("Duration cannot be negative. Duration: {0}", duration.Value);
            }

            if (string.IsNullOrWhiteSpace(muxingApp))
            {
                throw new MediaException("Muxing app cannot be empty.");
            }

            if (string.IsNullOrWhiteSpace(writingApp))
            {
                throw new MediaException("Writing app cannot be empty.");
            }
        }

        /// <summary>
        /// These annotations tell JetBrains analysis that execution stops when segmentUid is null,
        /// so later uses of the UID are treated as non-null.
        /// </summary>
        [JetBrains.Annotations.ContractAnnotation("segmentUid:null => halt")]
        [JetBrains.Annotations.AssertionMethod]
        private static void ThrowIfMissingElement(DataSpan? segmentUid, string muxingApp, string writingApp)
        {
            if (segmentUid == null)
            {
                throw new MediaException("Segment UID element missing in segment information element.");
            }

            if (muxingApp == null)
            {
                throw new MediaException("Muxing app element missing in segment information element.");
            }

            if (writingApp == null)
            {
                throw new MediaException("Writing app element missing in segment information element.");
            }
        }
    }
}
