using System;

namespace Telvonex.MediaStreaming.Serialization.Private
{
    /// <summary>
    /// Reads big-endian values from a ByteSequenceReader, checking the full size up front so a
    /// short input throws before any byte is consumed.
    /// </summary>
    internal class BigEndianDeserializer : IBigEndianDeserializer
    {
        #region ISystemTypeDeserializer

        public byte DeserializeByte(ByteSequenceReader source)
        {
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.ByteSize);

            // no property, read one byte and move to the end
            return source.Read();
        }

        public sbyte DeserializeSByte(ByteSequenceReader source)
        {
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.SByteSize);

            // no property, read one byte and move to the end
            return (sbyte)source.Read();
        }

        public ushort DeserializeUInt16(ByteSequenceReader source)
        {
            // C# evaluates operands left to right, so the first Read is the high byte; reordering
            // the expression would swap the bytes.
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt16Size);

            // construct the value, starting with the most significant byte
            return (ushort)(source.Read() << 8 | source.Read());
        }

        public short DeserializeInt16(ByteSequenceReader source)
        {
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int16Size);

            // construct the value, starting with the most significant byte
            return (short)(source.Read() << 8 | source.Read());
        }

        /// <summary>
        /// Each byte is cast to uint before shifting so a top byte of 0x80 or more does not go
        /// through a signed int.
        /// </summary>
        public UInt32 DeserializeUInt32(ByteSequenceReader source)
        {
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt32Size);

            // construct the value, starting with the most significant byte
            return (UInt32)source.Read() << 24 | (uint)source.Read() << 16 | (uint)source.Read() << 8 | source.Read();
        }

        /// <summary>
        /// The shifted bytes land directly in an int, so a top byte of 0xFF yields a negative
        /// value, which is the intended two's-complement result.
        /// </summary>
        public int DeserializeInt32(ByteSequenceReader source)
        {
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int32Size);

            // construct the value, starting with the most significant byte
            return source.Read() << 24 | source.Read() << 16 | source.Read() << 8 | source.Read();
        }

        public UInt64 DeserializeUInt64(ByteSequenceReader source)
        {
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt64Size);

            // construct the value, starting with the most significant byte
            int msb = source.Read() << 24 | source.Read() << 16 | source.Read() << 8 | source.Read();
            // Masking the low half through uint keeps its sign bit from spreading into the upper
            // 32 bits when combined.
            uint lsb = (uint)(source.Read() << 24 | source.Read() << 16 | source.Read() << 8 | source.Read());
            // The int high half is sign-extended by the ulong cast, but shifting left by 32
            // discards those extended bits, so bytes 01 02 03 04 05 06 07 08 give
            // 0x0102030405060708.
            return (ulong)msb << 32 | lsb;
        }

        public long DeserializeInt64(ByteSequenceReader source)
        {
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int64Size);

            // construct the value, starting with the most significant byte
            int msb = source.Read() << 24 | source.Read() << 16 | source.Read() << 8 | source.Read();
            uint lsb = (uint)(source.Read() << 24 | source.Read() << 16 | source.Read() << 8 | source.Read());
            return (long)msb << 32 | lsb;
        }

        /// <summary>
        /// Reinterprets the raw 32 bits as an IEEE float without conversion, so NaN payloads and
        /// negative zero survive.
        /// </summary>
        public unsafe float DeserializeSingle(ByteSequenceReader source)
        {
            var value32 = DeserializeUInt32(source);
            return *(float*)&value32;
        }

        public unsafe double DeserializeDouble(ByteSequenceReader source)
        {
            var value64 = DeserializeUInt64(source);
            return *(double*)&value64;
        }

        #endregion
    }
}
