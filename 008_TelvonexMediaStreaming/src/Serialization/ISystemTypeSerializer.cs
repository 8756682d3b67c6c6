/*
 * Contract for writing one primitive per call into a ByteSequenceWriter, with one Serialize
 * overload per type so the argument's static type decides how many bytes go out. Byte order comes
 * from the implementation, not a parameter.
 */
using System;

namespace Telvonex.MediaStreaming.Serialization
{
    internal interface ISystemTypeSerializer
    {
        void Serialize(byte value, ByteSequenceWriter target);
        void Serialize(sbyte value, ByteSequenceWriter target);
        void Serialize(ushort value, ByteSequenceWriter target);
        void Serialize(Int16 value, ByteSequenceWriter target);
        void Serialize(UInt32 value, ByteSequenceWriter target);
        void Serialize(int value, ByteSequenceWriter target);
        void Serialize(UInt64 value, ByteSequenceWriter target);
        void Serialize(Int64 value, ByteSequenceWriter target);
        void Serialize(float value, ByteSequenceWriter target);
        void Serialize(double value, ByteSequenceWriter target);
    }
}
