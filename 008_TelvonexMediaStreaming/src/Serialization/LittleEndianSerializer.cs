/*
 * Writes primitives to a ByteSequenceWriter least significant byte first, producing what
 * LittleEndianDeserializer reads back. Each integer overload runs the writer's capacity check for
 * the whole width before the first Write. It then emits the value's bytes by shifting right in
 * steps of eight and truncating with a byte cast. Float and double go through their same-width
 * unsigned overload after a bit-for-bit pointer copy.
 */
namespace Telvonex.MediaStreaming.Serialization
{
    public static class LittleEndianSerializer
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
            // Example: 0x1234 writes 0x34 then 0x12, the reverse of BigEndianSerializer.
            target.Write((byte) (value));
            target.Write((byte) (value >> 8));
        }

        public static void Serialize(short value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int16Size);
            target.Write((byte) (value));
            target.Write((byte) (value >> 8));
        }

        public static void Serialize(uint value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt32Size);
            target.Write((byte) (value));
            target.Write((byte) (value >> 8));
            target.Write((byte) (value >> 16));
            target.Write((byte) (value >> 24));
        }

        public static void Serialize(int value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int32Size);
            target.Write((byte) (value));
            // Right shift of a negative int is arithmetic, but each byte cast keeps only eight
            // bits, so -2 writes 0xFE 0xFF 0xFF 0xFF.
            target.Write((byte) (value >> 8));
            target.Write((byte) (value >> 16));
            target.Write((byte) (value >> 24));
        }

        public static void Serialize(ulong value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt64Size);
            // Example: 0x0102030405060708 writes 0x08 first and 0x01 last.
            target.Write((byte) (value));
            target.Write((byte) (value >> 8));
            target.Write((byte) (value >> 16));
            target.Write((byte) (value >> 24));
            target.Write((byte) (value >> 32));
            target.Write((byte) (value >> 40));
            target.Write((byte) (value >> 48));
            target.Write((byte) (value >> 56));
        }

        public static void Serialize(long value, ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int64Size);
            target.Write((byte) (value));
            target.Write((byte) (value >> 8));
            target.Write((byte) (value >> 16));
            target.Write((byte) (value >> 24));
            target.Write((byte) (value >> 32));
            target.Write((byte) (value >> 40));
            target.Write((byte) (value >> 48));
            target.Write((byte) (value >> 56));
        }

        public static unsafe void Serialize(float value, ByteSequenceWriter target)
        {
            // The bits are copied unchanged, not converted, so 1.0f (0x3F800000) goes out as 0x00
            // 0x00 0x80 0x3F.
            uint rawValue = *((uint*) &value);
            Serialize(rawValue, target);
        }

        public static unsafe void Serialize(double value, ByteSequenceWriter target)
        {
            // Same reinterpretation for double; it requires unsafe code to be enabled for the
            // assembly.
            ulong rawValue = *((ulong*) &value);
            Serialize(rawValue, target);
        }
    }
}
