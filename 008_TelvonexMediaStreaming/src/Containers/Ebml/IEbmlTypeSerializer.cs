
/*
 * Encoding contract for the element format: each method turns one value into a returned DataSpan
 * of bytes. Unsigned integers have one overload per width and floats two, so the caller's static
 * argument type picks the overload and therefore the encoding used.
 */
using System;

namespace Telvonex.MediaStreaming.Containers.Ebml
{
    internal interface IEbmlTypeSerializer
    {
        DataSpan SerializeElementId(EbmlElementId elementId);
        DataSpan SerializeVariableSizedInteger(UInt64 value);
        DataSpan SerializeUnsignedInteger(byte value);
        DataSpan SerializeUnsignedInteger(ushort value);
        DataSpan SerializeUnsignedInteger(uint value);
        DataSpan SerializeUnsignedInteger(UInt64 value);
        DataSpan SerializeSignedInteger(Int64 data);
        DataSpan SerializeFloat(Single value);
        DataSpan SerializeFloat(Double value);
        DataSpan SerializeString(String value);
        DataSpan SerializeUtf8(String value);
        DataSpan SerializeDate(DateTime value);
    }
}
