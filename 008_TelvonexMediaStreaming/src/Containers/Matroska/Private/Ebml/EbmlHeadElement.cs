/*
 * Models the EBML header element through its document type and two version numbers, and writes and
 * reads only those three children. Serialize nests the three encoded children inside an Ebml
 * element. Deserializer is called after the header's own id and size have been read. It walks the
 * body child by child until the declared body length is used up. Version children that are absent
 * fall back to 1.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml
{
    internal class EbmlHeadElement
    {
        public EbmlHeadElement(string docType, ulong docTypeVersion, ulong docTypeReadVersion)
        {
            DocType = docType;
            DocTypeVersion = docTypeVersion;
            DocTypeReadVersion = docTypeReadVersion;
        }

        public string DocType { get; }
        public ulong DocTypeVersion { get; }
        public ulong DocTypeReadVersion { get; }

        private const ulong DefaultDocTypeVersion = 1;
        private const ulong DefaultDocTypeReadVersion = 1;

        public DataSpan Serialize()
        {
            DataSpan docTypeSpan = EbmlElementSerializer.SerializeStringElement(EbmlElementId.DocType, DocType);
            DataSpan docTypeVersionSpan =
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.DocTypeVersion, DocTypeVersion);
            DataSpan docTypeReadVersionSpan =
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.DocTypeReadVersion,
                                                                      DocTypeReadVersion);

            return EbmlElementSerializer.SerializeElement(EbmlElementId.Ebml,
                                                          new DataSpan(new[] {docTypeSpan, docTypeVersionSpan,
                                                                       docTypeReadVersionSpan}));
        }

        /// <summary>
        /// elementDataSize is the header body length, and the provider must be positioned at the
        /// first child.
        /// </summary>
        public static EbmlHeadElement Deserializer(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            // DocType has no default and stays null if the body holds no DocType child.
            string docType = null;
            ulong? docTypeVersion = null;
            ulong? docTypeReadVersion = null;

            for (ulong bytesRead = 0; bytesRead < elementDataSize;)
            {
                BaseElementContent elementContent = BaseElementContent.Deserialize(dataProvider);
                // The child's header is counted before checking that its body still fits.
                bytesRead += elementContent.Size;

                // The first test stops the unsigned subtraction from wrapping. Example: body 20,
                // 15 bytes read, and a 3-byte child header makes 18; a declared child size of 5
                // exceeds the 2 bytes left, so this throws. An unknown child size throws from
                // ElementDataSize instead.
                if (bytesRead > elementDataSize || elementContent.ElementDataSize > elementDataSize - bytesRead)
                {
                    throw new EbmlSerializationMediaException(
                        $"Element size {elementContent.ElementDataSize} exceeds the size of the EBML header element.");
                }

                ulong dataSize = elementContent.ElementDataSize;

                // A repeated child overwrites the earlier value, so the last one wins.
                switch (elementContent.ElementId)
                {
                    case EbmlElementId.DocType:
                        docType = EbmlTypeDeserializer.DeserializeString(dataProvider(dataSize));

                        break;
                    case EbmlElementId.DocTypeVersion:
                        docTypeVersion = EbmlTypeDeserializer.DeserializeUnsignedInteger(dataProvider(dataSize));

                        break;
                    case EbmlElementId.DocTypeReadVersion:
                        docTypeReadVersion = EbmlTypeDeserializer.DeserializeUnsignedInteger(dataProvider(dataSize));

                        break;
                    // Any other child is skipped by requesting and discarding its body bytes,
                    // which keeps the reader aligned with the next child.
                    default:
                        dataProvider(dataSize);
                        break;
                }

                // Advances by the declared size, which equals what each branch requested from the
                // provider.
                bytesRead += dataSize;
            }

            return new EbmlHeadElement(docType,
                                       docTypeVersion ?? DefaultDocTypeVersion,
                                       docTypeReadVersion ?? DefaultDocTypeReadVersion);
        }
    }
}
