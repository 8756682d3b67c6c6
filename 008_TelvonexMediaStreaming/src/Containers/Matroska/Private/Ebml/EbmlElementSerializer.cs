/*
 * Builds encoded EBML elements by placing an encoded id and a size field in front of a payload
 * span. SerializeElement sizes the field from the payload. The two header-only methods let a
 * caller write the body separately, either with a stated size or with the unknown-size marker. The
 * typed helpers only encode a value and pass it to SerializeElement.
 */
using System;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml
{
    internal static class EbmlElementSerializer
    {
        public static DataSpan SerializeElement(EbmlElementId elementId, DataSpan data)
        {
            DataSpan elementIdSpan = EbmlTypeSerializer.SerializeElementId(elementId);
            // The size field always equals the payload length, so the payload must be complete
            // before the element is built.
            DataSpan sizeSpan = EbmlTypeSerializer.SerializeVariableSizedInteger(data.Length);

            return new DataSpan(new[] {elementIdSpan, sizeSpan, data});
        }

        /// <summary>
        /// Writes only the id and size; the caller then has to write exactly dataSize body bytes
        /// itself.
        /// </summary>
        public static DataSpan SerializeFixedSizeElementHeader(EbmlElementId elementId, ulong dataSize)
        {
            DataSpan elementIdSpan = EbmlTypeSerializer.SerializeElementId(elementId);
            // Uses the 8-byte size serializer with the given value, unlike SerializeElement, which
            // takes the size from a payload.
            DataSpan sizeSpan = EbmlTypeSerializer.Serialize8ByteVariableSizedUInt64(dataSize);

            return new DataSpan(new[] {elementIdSpan, sizeSpan});
        }

        public static DataSpan SerializeUtf8Element(EbmlElementId elementId, string value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeUtf8(value));

        public static DataSpan SerializeUnknownSizedElementHeader(EbmlElementId elementId)
        {
            DataSpan elementIdSpan = EbmlTypeSerializer.SerializeElementId(elementId);
            // A single 0xFF byte is the one-byte EBML size with all value bits set, which means
            // unknown size; BaseElementContent.ElementDataSize refuses such elements when reading.
            DataSpan sizeSpan = new Byte[] {0xFF};

            return new DataSpan(new[] {elementIdSpan, sizeSpan});
        }

        /// <summary>
        /// The overload is chosen by the argument's compile-time type, so callers cast, for example
        /// (byte) 0, to pick the byte form.
        /// </summary>
        public static DataSpan SerializeUnsignedIntegerElement(EbmlElementId elementId, byte value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeUnsignedInteger(value));

        public static DataSpan SerializeUnsignedIntegerElement(EbmlElementId elementId, ushort value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeUnsignedInteger(value));

        public static DataSpan SerializeUnsignedIntegerElement(EbmlElementId elementId, uint value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeUnsignedInteger(value));

        public static DataSpan SerializeUnsignedIntegerElement(EbmlElementId elementId, ulong value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeUnsignedInteger(value));

        public static DataSpan SerializeFloatElement(EbmlElementId elementId, float value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeFloat(value));

        public static DataSpan SerializeFloatElement(EbmlElementId elementId, double value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeFloat(value));

        public static DataSpan SerializeStringElement(EbmlElementId elementId, string value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeString(value));

        public static DataSpan SerializeDateElement(EbmlElementId elementId, DateTime value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeDate(value));
    }
}
