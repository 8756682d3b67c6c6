namespace Telvonex.MediaStreaming.Serialization
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Core.Contracts;

    /// <summary>
    ///    Represents a sequence of bytes.
    /// </summary>
    public class ByteSequence
    {
        /// <summary>
        /// The sequence is a cursor over a span that may be shared with clones, so writes through
        /// one sequence are visible to every sequence over the same span.
        /// </summary>
        ByteArraySpan byteArraySpan;
        /// <summary>
        /// Offset from the start of the span; Advance keeps it no greater than the span length, so
        /// RemainingBytes does not wrap below zero.
        /// </summary>
        uint position;

        /// <summary>
        ///    Initializes an instance of <see cref="Telvonex.MediaStreaming.Serialization.ByteSequence"/> class.
        /// </summary>
        /// <param name="dataSpan">The data span to use when initalizing <see cref="Telvonex.MediaStreaming.Serialization.ByteSequence"/> class.</param>
        public ByteSequence(DataSpan dataSpan)
        {
            // Every sequence starts at offset zero of the converted span.
            this.byteArraySpan = dataSpan.ToByteArraySpan();
            this.position = 0;
        }

        /// <summary>
        ///    Initializes an instance of <see cref="Telvonex.MediaStreaming.Serialization.ByteSequence"/> class.
        /// </summary>
        /// <param name="byteArraySpan">The byte array span.</param>
        /// <param name="position">The position.</param>
        ByteSequence(ByteArraySpan byteArraySpan, uint position)
        {
            // The span is shared, not copied; only the position belongs to this instance.
            this.byteArraySpan = byteArraySpan;
            this.position = position;
        }

        /// <summary>
        ///   Gets the remaining bytes.
        /// </summary>
        public uint RemainingBytes { get { return this.byteArraySpan.Length - this.position; } }

        /// <summary>
        ///   Gets the byte value at the given offset.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The byte value at the given index.</returns>
        [SuppressMessage("Microsoft.Design", "CA1043:UseIntegralOrStringArgumentForIndexers", Justification = "An unsigned integer shall be possible to use as offset since negative values are not allowed.")]
        public byte this[uint index]
        {
            // The index is relative to the current position, so index 0 is the next unread byte.
            // No remaining-bytes check is made here; bounds are left to the span indexer.
            get { return this.byteArraySpan[this.position + index]; }
            set { this.byteArraySpan[this.position + index] = value; }
        }

        /// <summary>
        ///   Writes the given byte span.
        /// </summary>
        /// <param name="span">The span.</param>
        public void Write(ByteArraySpan span)
        {
            // The span is written before the position moves. If Advance then throws for lack of
            // room, the bytes may already be in place while the position is unchanged.
            this.byteArraySpan.Write(span, this.position);
            this.Advance(span.Length);
        }
        
        /// <summary>
        ///   Extracts a byte array span from the byte sequence.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <returns>The extracted byte array span.</returns>
        public ByteArraySpan Extract(uint length)
        {
            // The check runs before slicing, so a short sequence throws ByteSerializationException
            // and the position stays where it was.
            this.ThrowIfNotEnoughBytesAvailable(length);

            // The slice shares the same bytes, so changes through the extract are visible in this
            // sequence.
            var extract = this.byteArraySpan.Slice(this.position, length);

            this.Advance(length);
            return extract;
        }

        /// <summary>
        /// Advances the byte sequence by the given length.
        /// </summary>
        /// <param name="numberBytes">The number of bytes.</param>
        public void Advance(uint numberBytes)
        {
            // A zero count passes the check and leaves the position unchanged.
            this.ThrowIfNotEnoughBytesAvailable(numberBytes);
            this.position += numberBytes;
        }
        
        /// <summary>
        ///    Throws a <see cref="ByteSerializationException"/> if not enough bytes are available in the byte sequence.
        /// </summary>
        /// <param name="numberBytes">The number of required bytes.</param>
        /// <exception cref="ByteSerializationException">If not enough bytes remaining.</exception>
        public void ThrowIfNotEnoughBytesAvailable(uint numberBytes)
        {
            // Comparing against RemainingBytes, not adding to the position, means a large request
            // cannot wrap around uint.
            if (numberBytes > this.RemainingBytes)
            {
                throw new ByteSerializationException(
                    $"Not enough remaining bytes available. ",
                    $"Number of requested bytes: {numberBytes}, position: {this.position}, ",
                    $"length: {this.byteArraySpan.Length}");
            }
        }
        
        /// <summary>
        ///   Clones the current byte sequence sharing the same underlying byte array span.
        /// </summary>
        /// <returns>The cloned byte sequence with the current position</returns>
        public ByteSequence Clone()
        {
            // Only the position is copied. Both sequences then move independently but read and
            // write the same bytes.
            return new ByteSequence(this.byteArraySpan, this.position);
        }
    }
}
