/*
 * Writes primitive values into a ByteSequenceWriter with the most significant byte first. Every
 * integer overload first calls ThrowIfNotEnoughBytesAvailable with that type's width from
 * TypeByteSizes and only then writes, one byte per Write call. The float and double overloads
 * reinterpret their bits as uint or ulong and delegate, so their size check and byte order come
 * from those overloads.
 */
namespace Telvonex.MediaStreaming.Serialization.Private
{
    internal class BigEndianSerializer : IBigEndianSerializer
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

            // The cast keeps only the low 8 bits after the shift, so 0x1234 writes 0x12 then 0x34.
            target.Write((byte)(value >> 8));
            target.Write((byte)value);
        }

        public void Serialize(short value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int16Size);

            // A negative value shifts in sign bits, but the byte cast drops them: -2 (0xFFFE)
            // writes 0xFF then 0xFE.
            target.Write((byte)(value >> 8));
            target.Write((byte)value);
        }

        public void Serialize(uint value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt32Size);

            // For example 0x01020304 writes 01, 02, 03, 04 in that order.
            target.Write((byte)(value >> 24));
            target.Write((byte)(value >> 16));
            target.Write((byte)(value >>  8));
            target.Write((byte)value);
        }

        public void Serialize(int value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int32Size);

            target.Write((byte)(value >> 24));
            target.Write((byte)(value >> 16));
            target.Write((byte)(value >>  8));
            target.Write((byte)value);
        }

        public void Serialize(ulong value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.UInt64Size);

            // Shifts step down by 8 from 56, so the first byte written holds bits 63 to 56.
            target.Write((byte)(value >> 56));
            target.Write((byte)(value >> 48));
            target.Write((byte)(value >> 40));
            target.Write((byte)(value >> 32));
            target.Write((byte)(value >> 24));
            target.Write((byte)(value >> 16));
            target.Write((byte)(value >>  8));
            target.Write((byte)value);
        }

        public void Serialize(long value, ByteSequenceWriter target)
        {
            target
                .ThrowIfNotEnoughBytesAvailable(TypeByteSizes.Int64Size);

            target.Write((byte)(value >> 56));
            target.Write((byte)(value >> 48));
            target.Write((byte)(value >> 40));
            target.Write((byte)(value >> 32));
            target.Write((byte)(value >> 24));
            target.Write((byte)(value >> 16));
            target.Write((byte)(value >>  8));
            target.Write((byte)value);
        }

        public unsafe void Serialize(float value, ByteSequenceWriter target)
        {
            // The pointer cast copies the IEEE 754 bit pattern without numeric conversion: 1.0f
            // becomes 0x3F800000 and is written 3F 80 00 00.
            var value32 = *(uint*)&value;
            Serialize(value32, target);
        }

        public unsafe void Serialize(double value, ByteSequenceWriter target)
        {
            // Same bit copy for double: 1.0 becomes 0x3FF0000000000000, written 3F F0 then six
            // zero bytes.
            var value64 = *(ulong*)&value;
            Serialize(value64, target);
        }

        #endregion
    }
}
