/*
 * Writes primitives to a ByteSequenceWriter in big-endian order, mirroring BigEndianDeserializer.
 * Each integer overload runs the writer's capacity check for its full width before writing. It
 * then emits bytes from the most significant down by shifting and truncating with a byte cast. The
 * float and double overloads copy the value's bits into an unsigned integer of the same width and
 * hand it to that overload, so their byte order and capacity check come from it.
 */
namespace Telvonex.MediaStreaming.Serialization
{
    public static class BigEndianSerializer
    {
        public static void Serialize(byte value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.ByteSize);
            target.Write(value);
        }

        public static void Serialize(sbyte value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.SByteSize);
            target.Write((byte) value);
        }

        public static void Serialize(ushort value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt16Size);
            // Example: 0x1234 writes 0x12 then 0x34; the byte cast keeps only the low eight bits
            // of each shifted value.
            target.Write((byte) (value >> 8));
            target.Write((byte) value);
        }

        public static void Serialize(short value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int16Size);
            // short is sign-extended before the shift, but the byte cast discards the extra bits:
            // -2 (0xFFFE) writes 0xFF then 0xFE.
            target.Write((byte) (value >> 8));
            target.Write((byte) value);
        }

        public static void Serialize(uint value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt32Size);
            target.Write((byte) (value >> 24));
            target.Write((byte) (value >> 16));
            target.Write((byte) (value >> 8));
            target.Write((byte) value);
        }

        public static void Serialize(int value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int32Size);
            target.Write((byte) (value >> 24));
            target.Write((byte) (value >> 16));
            target.Write((byte) (value >> 8));
            target.Write((byte) value);
        }

        public static void Serialize(ulong value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt64Size);
            target.Write((byte) (value >> 56));
            target.Write((byte) (value >> 48));
            target.Write((byte) (value >> 40));
            target.Write((byte) (value >> 32));
            target.Write((byte) (value >> 24));
            target.Write((byte) (value >> 16));
            target.Write((byte) (value >> 8));
            target.Write((byte) value);
        }

        public static void Serialize(long value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int64Size);
            // Each shift moves the next byte into the lowest eight bits, stepping from 56 down to
            // 0, which gives eight bytes with the sign-carrying byte first.
            target.Write((byte) (value >> 56));
            target.Write((byte) (value >> 48));
            target.Write((byte) (value >> 40));
            target.Write((byte) (value >> 32));
            target.Write((byte) (value >> 24));
            target.Write((byte) (value >> 16));
            target.Write((byte) (value >> 8));
            target.Write((byte) value);
        }

        public static unsafe void Serialize(float value, ByteSequenceWriter target)
        {
            // Pointer reinterpretation copies the IEEE 754 bit pattern unchanged, so negative zero
            // and NaN payloads survive the round trip; it needs unsafe code enabled.
            uint rawValue = *((uint*) &value);
            Serialize(rawValue, target);
        }

        public static unsafe void Serialize(double value, ByteSequenceWriter target)
        {
            ulong rawValue = *((ulong*) &value);
            Serialize(rawValue, target);
        }
    }
}
