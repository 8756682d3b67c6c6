/*
 * Reads the header of one EBML element, its id and then its size field from the same provider, and
 * keeps both with the header's byte length so that parent parsers can track how far they have
 * read. An unknown size is stored as null. It is only rejected when ElementDataSize is read, so
 * HasElementDataSize can test for it without throwing.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml
{
    internal class BaseElementContent
    {
        /// <summary>
        /// Null means the size field gave no size. Only the ElementDataSize getter turns this into
        /// an error.
        /// </summary>
        private readonly ulong? elementDataSize;

        public BaseElementContent(EbmlElementId elementId, ulong? elementDataSize, uint size)
        {
            ElementId = elementId;
            this.elementDataSize = elementDataSize;
            Size = size;
        }

        public EbmlElementId ElementId { get; }
        public bool HasElementDataSize => elementDataSize != null;

        /// <remark>
        /// Matroska implementation does not support unknown element sizes.
        /// </remark>
        public ulong ElementDataSize
        {
            get
            {
                // Every parent loop that reads this property therefore rejects unknown-sized
                // children at this point.
                if (elementDataSize == null)
                {
                    // Ids with no enum member are shown in hex, for example 0x4321, instead of as
                    // a bare decimal number.
                    string elementIdentifier = EbmlElementId.IsDefined(typeof(EbmlElementId), ElementId)
                                                   ? ElementId.ToString()
                                                   : $"0x{(ulong) ElementId:X}";

                    throw new EbmlSerializationMediaException($"Unknown Element Size for {elementIdentifier}.");
                }

                return elementDataSize.Value;
            }
        }

        /// <summary>
        /// Byte count of the id plus the size field only, not of the body.
        /// </summary>
        public uint Size { get; }
        public ulong TotalSize => Size + ElementDataSize;

        public static BaseElementContent Deserialize(ProvideDataSpan dataProvider)
        {
            EbmlElementIdDeserializationResult elementIdResult = EbmlTypeDeserializer.DeserializeElementId(dataProvider);
            uint elementIdByteCount = elementIdResult.BytesRead;

            EbmlUInt64DeserializationResult elementSizeResult = EbmlTypeDeserializer.DeserializeVariableSizeUnsignedInteger(dataProvider);
            uint elementSizeByteCount = elementSizeResult.BytesRead;

            // Header length: for example, a 4-byte id and a 1-byte size field give a Size of 5.
            uint size = elementIdByteCount + elementSizeByteCount;
            return new BaseElementContent(elementIdResult.Id, elementSizeResult.Value, size);
        }
    }
}
