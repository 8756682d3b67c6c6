/*
 * Contract for reading one primitive per call from a ByteSequenceReader. Byte order is not a
 * parameter, so it is fixed by whichever implementation the caller holds, and each call consumes
 * the next bytes of the source.
 */
using System;

namespace Telvonex.MediaStreaming.Serialization
{
    internal interface ISystemTypeDeserializer
    {
        byte DeserializeByte(ByteSequenceReader source);
        sbyte DeserializeSByte(ByteSequenceReader source);
        ushort DeserializeUInt16(ByteSequenceReader source);
        Int16 DeserializeInt16(ByteSequenceReader source);
        UInt32 DeserializeUInt32(ByteSequenceReader source);
        int DeserializeInt32(ByteSequenceReader source);
        UInt64 DeserializeUInt64(ByteSequenceReader source);
        Int64 DeserializeInt64(ByteSequenceReader source);
        float DeserializeSingle(ByteSequenceReader source);
        double DeserializeDouble(ByteSequenceReader source);
    }
}
