/*
 * Turns typed values into complete EBML elements: unsigned integers of four widths, floats, plain
 * and UTF-8 strings, and dates. Each value is encoded by EbmlTypeSerializer, and the resulting
 * bytes go to the inherited SerializeElement, which puts the ID and the length in front. It can
 * also build a header whose size is marked as unknown.
 */
using System;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml
{
    internal class MasterElement : EbmlElement
    {
        /// <summary>
        /// Returns only the ID and a one-byte size field, with no payload, so whatever follows this
        /// header has no length written ahead of it.
        /// </summary>
        protected static DataSpan SerializeUnknownSizedElementHeader(EbmlElementId elementId)
        {
            var idData = EbmlTypeSerializer.SerializeElementId(elementId);
            
            // According to the specifications, "An Unknown Element Size is an element size of all 1 bits"
            // Case in question here is all ones for "VINTWIDTH of 1"
            var sizeData = new byte[] { 0b11111111 };

            return new DataSpan(new DataSpan[] { idData, sizeData });
        }

        /// <summary>
        /// These overloads differ only in input width; the element's size field records however
        /// many bytes the serializer returns for that type.
        /// </summary>
        protected static DataSpan SerializeUnsignedIntegerElement(EbmlElementId elementId, byte value)
        {
            return SerializeElement(elementId, EbmlTypeSerializer.SerializeUnsignedInteger(value));
        }

        protected static DataSpan SerializeUnsignedIntegerElement(EbmlElementId elementId, ushort value)
        {
            return SerializeElement(elementId, EbmlTypeSerializer.SerializeUnsignedInteger(value));
        }

        protected static DataSpan SerializeUnsignedIntegerElement(EbmlElementId elementId, uint value)
        {
            return SerializeElement(elementId, EbmlTypeSerializer.SerializeUnsignedInteger(value));
        }

        protected static DataSpan SerializeUnsignedIntegerElement(EbmlElementId elementId, ulong value)
        {
            return SerializeElement(elementId, EbmlTypeSerializer.SerializeUnsignedInteger(value));
        }

        /// <summary>
        /// The float and double overloads let the argument type decide the float encoding, and the
        /// size field records its width.
        /// </summary>
        protected static DataSpan SerializeFloatElement(EbmlElementId elementId, float value)
        {
            return SerializeElement(elementId, EbmlTypeSerializer.SerializeFloat(value));
        }

        protected static DataSpan SerializeFloatElement(EbmlElementId elementId, double value)
        {
            return SerializeElement(elementId, EbmlTypeSerializer.SerializeFloat(value));
        }

        protected static DataSpan SerializeStringElement(EbmlElementId elementId, string value)
        {
            return SerializeElement(elementId, EbmlTypeSerializer.SerializeString(value));
        }

        protected static DataSpan SerializeUtf8Element(EbmlElementId elementId, string value)
        {
            return SerializeElement(elementId, EbmlTypeSerializer.SerializeUtf8(value));
        }

        /// <summary>
        /// The date is encoded by SerializeDate and wrapped like any other value, with the length
        /// taken from the bytes it returns.
        /// </summary>
        protected static DataSpan SerializeDateElement(EbmlElementId elementId, DateTime value)
        {
            return SerializeElement(elementId, EbmlTypeSerializer.SerializeDate(value));
        }
    }
}
