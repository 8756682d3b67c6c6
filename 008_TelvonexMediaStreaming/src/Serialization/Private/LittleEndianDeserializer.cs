namespace Telvonex.MediaStreaming.Serialization.Private
{
    using System;

    /// <summary>
    /// Mirror of the big-endian reader with the least significant byte first; the size is checked
    /// before any byte is consumed.
    /// </summary>
    internal class LittleEndianDeserializer : ILittleEndianDeserializer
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
            // Left-to-right evaluation makes the first Read the low byte; bytes 34 12 give 0x1234.
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt16Size);

            // construct the value, starting with the least significant byte
            return (ushort)(source.Read() | source.Read() << 8);
        }

        public short DeserializeInt16(ByteSequenceReader source)
        {
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int16Size);

            // construct the value, starting with the least significant byte
            return (short)(source.Read() | source.Read() << 8);
        }

        /// <summary>
        /// The first byte stays an int but is never negative, so combining it with the uint terms
        /// is exact.
        /// </summary>
        public UInt32 DeserializeUInt32(ByteSequenceReader source)
        {
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt32Size);

            // construct the value, starting with the least significant byte
            return source.Read() | (uint)source.Read() << 8 | (uint)source.Read() << 16 | (uint)source.Read() << 24;
        }

        public int DeserializeInt32(ByteSequenceReader source)
        {
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int32Size);

            // construct the value, starting with the least significant byte
            return source.Read() | source.Read() << 8 | source.Read() << 16 | source.Read() << 24;
        }

        public UInt64 DeserializeUInt64(ByteSequenceReader source)
        {
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt64Size);

            // construct the value, starting with the least significant byte
            int lsb = source.Read() | source.Read() << 8 | source.Read() << 16 | source.Read() << 24;
            // The high half is built as uint so shifting it by 32 does not sign-extend.
            uint msb = source.Read() | (uint)source.Read() << 8 | (uint)source.Read() << 16 | (uint)source.Read() << 24;
            // Casting the low half to uint first stops a set bit 31 from filling the upper word;
            // bytes 08 07 06 05 04 03 02 01 give 0x0102030405060708.
            return (uint)lsb | (ulong)msb << 32;
        }

        public long DeserializeInt64(ByteSequenceReader source)
        {
            source
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int64Size);

            // construct the value, starting with the least significant byte
            int lsb = source.Read() | source.Read() << 8 | source.Read() << 16 | source.Read() << 24;
            uint msb = source.Read() | (uint)source.Read() << 8 | (uint)source.Read() << 16 | (uint)source.Read() << 24;
            return (uint)lsb | (long)msb << 32;
        }

        /// <summary>
        /// Reuses the integer read and reinterprets its bits, so the byte order matches the UInt32
        /// path.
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
