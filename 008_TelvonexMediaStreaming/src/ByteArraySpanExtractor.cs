/*
 * Reads a DataSpan in order through a forward-only cursor, either returning each requested chunk
 * as one contiguous ByteArraySpan or skipping bytes.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming
{
    /// <summary />
    internal class ByteArraySpanExtractor
    {
        /// <summary>
        /// Captured once, because DataSpan.Length sums every component span on each call.
        /// </summary>
        private readonly uint size;
        private readonly DataSpan source;
        private uint position;

        public ByteArraySpanExtractor(DataSpan source)
        {
            this.source = source;
            size = source.Length;
            position = 0;
        }

        public uint RemainingBytes => size - position;

        public ByteArraySpan Read(uint length)
        {
            // Bounds checking is left to DataSpan.Slice, which throws GeneralMediaException when
            // position plus length exceeds the source, so position advances only after a
            // successful slice.
            DataSpan dataSpan = source.Slice(position, length);
            ByteArraySpan byteArraySpan = dataSpan.ToByteArraySpan();
            position += length;
            return byteArraySpan;
        }

        public void Advance(uint length)
        {
            ThrowIfNotEnoughSourceData(length);
            position += length;
        }

        private void ThrowIfNotEnoughSourceData(uint length)
        {
            if (position + length > size)
            {
                throw new GeneralMediaException($"Not enough data. Requested length: {length}, position: {position},"
                                                + $" total available: {size}");
            }
        }
    }
}
