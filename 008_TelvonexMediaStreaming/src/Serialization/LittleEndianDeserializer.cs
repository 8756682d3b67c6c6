/*
 * Reads little-endian (least significant byte first) primitives from a ByteSequenceReader, the
 * counterpart of LittleEndianSerializer. Each integer method checks the full width first, so a
 * short buffer throws ByteSerializationMediaException without consuming any byte. It then ORs
 * successive Read results shifted by 0, 8, 16 and so on, relying on left-to-right evaluation.
 * Unlike BigEndianDeserializer, these are plain static methods, and DeserializeDouble takes an
 * already-read 64-bit value instead of a reader.
 */
namespace Telvonex.MediaStreaming.Serialization
{
    public static class LittleEndianDeserializer
    {
        public static byte DeserializeByte(ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.ByteSize);
            return source.Read();
        }

        public static sbyte DeserializeSByte(ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.SByteSize);
            return (sbyte) source.Read();
        }

        public static ushort DeserializeUInt16(ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt16Size);
            return (ushort) (source.Read() | source.Read() << 8);
        }

        public static short DeserializeInt16(ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int16Size);
            // Example: bytes 0xFE 0xFF give 0xFFFE, which the short cast turns into -2.
            return (short) (source.Read() | source.Read() << 8);
        }

        public static uint DeserializeUInt32(ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt32Size);
            return source.Read() | (uint) source.Read() << 8 | (uint) source.Read() << 16 | (uint) source.Read() << 24;
        }

        public static int DeserializeInt32(ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int32Size);
            return source.Read() | source.Read() << 8 | source.Read() << 16 | source.Read() << 24;
        }

        public static ulong DeserializeUInt64(ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt64Size);

            int low = source.Read() | source.Read() << 8 | source.Read() << 16 | source.Read() << 24;
            uint high = source.Read() | (uint) source.Read() << 8 | (uint) source.Read() << 16 | (uint) source.Read() << 24;

            // low was built as int, so it is cast to uint first; otherwise a set top bit would
            // sign-extend and fill the high 32 bits.
            return (uint) low | (ulong) high << 32;
        }

        public static long DeserializeInt64(ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int64Size);

            int low = source.Read() | source.Read() << 8 | source.Read() << 16 | source.Read() << 24;
            uint high = source.Read() | (uint) source.Read() << 8 | (uint) source.Read() << 16 | (uint) source.Read() << 24;

            return (uint) low | (long) high << 32;
        }

        public static unsafe float DeserializeSingle(ByteSequenceReader source)
        {
            ulong rawValue = DeserializeUInt32(source);
            return *((float*) &rawValue);
        }

        /// <summary>
        /// Reads nothing: it only reinterprets the given bit pattern as a double, so callers obtain
        /// the value first, for example with DeserializeUInt64.
        /// </summary>
        public static unsafe double DeserializeDouble(ulong deserializeUInt64)
        {
            ulong rawValue = deserializeUInt64;
            return *((double*) &rawValue);
        }
    }
}
