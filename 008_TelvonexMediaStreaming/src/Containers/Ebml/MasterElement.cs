/*
 * Base for master elements, giving subclasses helpers that wrap one typed value, serialized by
 * EbmlTypeSerializer, in an element with its ID and size. Which unsigned or float overload runs
 * depends on the static type of the argument, and that fixes the largest width the value can take.
 */
using System;

namespace Telvonex.MediaStreaming.Containers.Ebml
{
    internal class MasterElement : EbmlElement
    {
        protected static DataSpan SerializeUnknownSizedElementHeader(EbmlElementId elementId)
        {
            DataSpan idBytes = EbmlTypeSerializer.SerializeElementId(elementId);
            // A one-byte 0xFF size clears to the first VintDataPatterns entry when read, so
            // BaseElementContent reports no data size for this element.
            var dataSizePlaceHolder = new byte[] { 0xFF };

            return new DataSpan(new DataSpan[] { idBytes, dataSizePlaceHolder });
        }

        protected static DataSpan SerializeUnsignedIntegerElement(EbmlElementId elementId, byte value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeUnsignedInteger(value));

        protected static DataSpan SerializeUnsignedIntegerElement(EbmlElementId elementId, ushort value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeUnsignedInteger(value));

        protected static DataSpan SerializeUnsignedIntegerElement(EbmlElementId elementId, uint value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeUnsignedInteger(value));

        protected static DataSpan SerializeUnsignedIntegerElement(EbmlElementId elementId, ulong value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeUnsignedInteger(value));

        protected static DataSpan SerializeFloatElement(EbmlElementId elementId, float value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeFloat(value));

        protected static DataSpan SerializeFloatElement(EbmlElementId elementId, double value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeFloat(value));

        protected static DataSpan SerializeStringElement(EbmlElementId elementId, string value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeString(value));

        protected static DataSpan SerializeUtf8Element(EbmlElementId elementId, string value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeUtf8(value));

        /// <summary>
        /// Dates go through SerializeDate, so their data is the shortest signed form rather than a
        /// fixed width.
        /// </summary>
        protected static DataSpan SerializeDateElement(EbmlElementId elementId, DateTime value) =>
            SerializeElement(elementId, EbmlTypeSerializer.SerializeDate(value));
    }
}
