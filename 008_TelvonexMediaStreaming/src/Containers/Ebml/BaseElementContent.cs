/*
 * Reads one EBML element header, the ID followed by the size integer, and keeps the ID, the header
 * length and the data size, which is null when the size decodes as unknown. ElementDataSize throws
 * in that null case, so callers test HasElementDataSize or let parsing stop.
 */
using System;

namespace Telvonex.MediaStreaming.Containers.Ebml
{
    internal class BaseElementContent
    {
        private readonly ulong? elementDataSize;

        public BaseElementContent(EbmlElementId elementId, ulong? elementDataSize, uint size)
        {
            ElementId = elementId;
            this.elementDataSize = elementDataSize;
            Size = size;
        }

        public EbmlElementId ElementId { get; }
        public bool HasElementDataSize => elementDataSize.HasValue;

        /// <exception cref="EbmlSerializationException">The <see cref="elementDataSize"/> is <see langword="null"/>.</exception>
        public ulong ElementDataSize
        {
            get
            {
                if (elementDataSize.HasValue)
                    return elementDataSize.Value;

                // Known IDs print by enum name and others in hex.
                string elementId = Enum.IsDefined(typeof(EbmlElementId), (EbmlElementId)ElementId)
                    ? ElementId.ToString()
                    : $"0x{ElementId:X}";

                throw new EbmlSerializationException($"Unknown Element Size for {elementId}.");
            }
        }

        public uint Size { get; }

        public ulong TotalSize => Size + ElementDataSize;

        public static BaseElementContent Deserialize(ProvideDataSpan dataProvider)
        {
            EbmlElementIdDeserializationResult elementId = EbmlTypeDeserializer.DeserializeElementId(dataProvider);

            // For the invalid-identifier byte no size is read; the element gets data size 0 and a
            // one-byte header, so callers skip it without consuming more.
            if (elementId.Id == (EbmlElementId)EbmlConstants.InvalidEbmlIdentifier)
                return new BaseElementContent(elementId.Id, 0, elementId.BytesRead);

            EbmlUInt64DeserializationResult dataSize = EbmlTypeDeserializer.DeserializeVariableSizeUnsignedInteger(dataProvider);

            uint headerSize = elementId.BytesRead + dataSize.BytesRead;

            return new BaseElementContent(elementId.Id, dataSize.Value, headerSize);
        }
    }
}
