/*
 * Represents a media data box, either as a begin position plus one data span, or as an ordered
 * list of sample spans whose lengths set the content size. Both Serialize overloads emit the base
 * header followed by every sample in list order. One returns them as a combined DataSpan; the
 * other writes into a ByteSequenceWriter after checking there is room for the full Size.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class MediaDataBox : BaseBox
    {
        private readonly IReadOnlyList<DataSpan> samples;

        public MediaDataBox(uint beginPosition, DataSpan mediaDataSpan)
        {
            BeginPosition = beginPosition;
            MediaDataSpan = mediaDataSpan;
        }

        // Creates a new box with the same samples as the input
        public MediaDataBox(IReadOnlyList<DataSpan> samples)
        {
            this.samples = samples;
            // ContentLength is the sum of the sample lengths; for example, samples of 1200 and 800
            // bytes give 2000, and Size adds the header to it.
            ContentLength = (uint) samples.Sum(sample => sample.Length);
        }

        public DataSpan MediaDataSpan { get; }
        public uint BeginPosition { get; }

        public override ulong Size => base.Size + ContentLength;

        public override BoxType Type => BoxType.MediaDataType;

        public uint ContentLength { get; }

        public override DataSpan Serialize()
        {
            List<DataSpan> sampleSpans = new List<DataSpan>(1 + samples.Count);
            // The header is serialized into its own buffer of base.Size bytes so it can lead the
            // span list ahead of the samples.
            byte[] headerBytes = new byte[base.Size];
            base.Serialize(new ByteSequenceWriter(headerBytes));

            sampleSpans.Add(headerBytes);
            foreach (DataSpan sample in samples)
            {
                sampleSpans.Add(sample);
            }

            return new DataSpan(sampleSpans);
        }
        
        public override void Serialize(ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(Size);
            base.Serialize(target);
            foreach (DataSpan sample in samples)
            {
                sample.WriteTo((data, index, count) => { target.Write(data, index, count); });
            }
        }
    }
}
