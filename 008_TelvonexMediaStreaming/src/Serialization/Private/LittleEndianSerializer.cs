/*
 * Writes primitive values into a ByteSequenceWriter with the least significant byte first, the
 * reverse of the big-endian writer. Each integer overload checks available room with its
 * TypeByteSizes width through ThrowIfNotEnoughBytesAvailable before any Write, then emits bytes
 * from shift 0 upward. Floats and doubles reuse the uint and ulong overloads on their raw bits,
 * inheriting their size check and byte order.
 */
namespace Telvonex.MediaStreaming.Serialization.Private
{
    internal class LittleEndianSerializer : ILittleEndianSerializer
    {
        #region ISystemTypeSerializer

        public void Serialize(byte value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.ByteSize);

            target.Write(value);
        }

        public void Serialize(sbyte value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.SByteSize);

            target.Write((byte)value);
        }

        public void Serialize(ushort value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt16Size);

            // Low byte first: 0x1234 writes 0x34 then 0x12.
            target.Write((byte)value);
            target.Write((byte)(value >> 8));
        }

        public void Serialize(short value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int16Size);

            // For -2 (0xFFFE) the cast keeps the low byte, giving 0xFE, then the shifted sign bits
            // give 0xFF.
            target.Write((byte)value);
            target.Write((byte)(value >> 8));
        }

        public void Serialize(uint value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt32Size);

            // For example 0x01020304 writes 04, 03, 02, 01.
            target.Write((byte)value);
            target.Write((byte)(value >> 8));
            target.Write((byte)(value >> 16));
            target.Write((byte)(value >> 24));
        }

        public void Serialize(int value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int32Size);

            // A negative int such as -1 writes four 0xFF bytes, since each cast keeps only the low
            // 8 bits of the shifted value.
            target.Write((byte)value);
            target.Write((byte)(value >> 8));
            target.Write((byte)(value >> 16));
            target.Write((byte)(value >> 24));
        }

        public void Serialize(ulong value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt64Size);

            // Shifts rise by 8 up to 56, so the last byte written holds bits 63 to 56.
            target.Write((byte)value);
            target.Write((byte)(value >> 8));
            target.Write((byte)(value >> 16));
            target.Write((byte)(value >> 24));
            target.Write((byte)(value >> 32));
            target.Write((byte)(value >> 40));
            target.Write((byte)(value >> 48));
            target.Write((byte)(value >> 56));
        }

        public void Serialize(long value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int64Size);

            target.Write((byte)value);
            target.Write((byte)(value >> 8));
            target.Write((byte)(value >> 16));
            target.Write((byte)(value >> 24));
            target.Write((byte)(value >> 32));
            target.Write((byte)(value >> 40));
            target.Write((byte)(value >> 48));
            target.Write((byte)(value >> 56));
        }

        public unsafe void Serialize(float value, ByteSequenceWriter target)
        {
            // Raw bit copy, not conversion: 1.0f is 0x3F800000 and is written 00 00 80 3F.
            var value32 = *(uint*)&value;
            Serialize(value32, target);
        }

        public unsafe void Serialize(double value, ByteSequenceWriter target)
        {
            // 1.0 is 0x3FF0000000000000, written as six zero bytes then F0 3F.
            var value64 = *(ulong*)&value;
            Serialize(value64, target);
        }

        #endregion
    }
}
