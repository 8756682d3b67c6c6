/*
 * Reads big-endian (most significant byte first) primitives from a ByteSequenceReader as extension
 * methods. Each integer method checks the full width against RemainingBytes before reading, so a
 * short buffer throws ByteSerializationMediaException with the position unchanged. It then
 * assembles the value from successive Read calls, relying on C#'s left-to-right operand evaluation
 * so the first byte lands in the highest position. The floating-point methods reuse the unsigned
 * integer readers and reinterpret the bits.
 */
namespace Telvonex.MediaStreaming.Serialization
{
    public static class BigEndianDeserializer
    {
        public static byte DeserializeByte(this ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.ByteSize);
            return source.Read();
        }

        public static sbyte DeserializeSByte(this ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.SByteSize);
            return (sbyte) source.Read();
        }

        public static ushort DeserializeUInt16(this ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt16Size);
            return (ushort) ((source.Read() << 8) | source.Read());
        }

        public static short DeserializeInt16(this ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int16Size);
            // The int result is truncated to short, so the sign comes from the first byte: 0xFF
            // 0xFE gives 0xFFFE, which is -2.
            return (short) ((source.Read() << 8) | source.Read());
        }

        public static uint DeserializeUInt32(this ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt32Size);
            return (uint) source.Read() << 24 | (uint) source.Read() << 16 | (uint) source.Read() << 8 | source.Read();
        }

        public static int DeserializeInt32(this ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int32Size);
            return source.Read() << 24 | source.Read() << 16 | source.Read() << 8 | source.Read();
        }

        public static ulong DeserializeUInt64(this ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt64Size);

            int high = source.Read() << 24 | source.Read() << 16 | source.Read() << 8 | source.Read();
            // low stays uint so the OR below does not sign-extend it into the upper 32 bits when
            // its top bit is set.
            uint low = (uint) source.Read() << 24 | (uint) source.Read() << 16 | (uint) source.Read() << 8 | source.Read();

            return (ulong) (uint) high << 32 | low;
        }

        public static long DeserializeInt64(this ByteSequenceReader source)
        {
            source.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int64Size);

            int high = source.Read() << 24 | source.Read() << 16 | source.Read() << 8 | source.Read();
            uint low = (uint) source.Read() << 24 | (uint) source.Read() << 16 | (uint) source.Read() << 8 | source.Read();

            return (long) (uint) high << 32 | low;
        }

        public static unsafe float DeserializeSingle(this ByteSequenceReader source)
        {
            // The pointer cast reinterprets the bits read by DeserializeUInt32 as a float without
            // any numeric conversion; it needs unsafe code enabled for the assembly.
            ulong rawValue = DeserializeUInt32(source);
            return *((float*) &rawValue);
        }
		
        public static unsafe double DeserializeDouble(this ByteSequenceReader source)
        {
			ulong rawValue = DeserializeUInt64(source);
			return *((double*) &rawValue);
		}
    }
}
