/*
 * Writes and reads the EBML header element, holding the doc type and two version numbers.
 * Serialize nests the three children inside one Ebml element; Deserializer walks children until
 * elementDataSize is used up, keeps the three it knows, skips others and uses version 1 for any
 * version child that is absent.
 */
namespace Telvonex.MediaStreaming.Containers.Ebml
{
    internal class EbmlHeadElement : MasterElement
    {
        private const ulong DefaultDocTypeVersion = 1;
        private const ulong DefaultDocTypeReadVersion = 1;

        public EbmlHeadElement(string docType, ulong docTypeVersion, ulong docTypeReadVersion)
        {
            DocType = docType;
            DocTypeVersion = docTypeVersion;
            DocTypeReadVersion = docTypeReadVersion;
        }

        public string DocType { get; }
        public ulong DocTypeVersion { get; }
        public ulong DocTypeReadVersion { get; }

        public DataSpan Serialize()
        {
            return SerializeElement(EbmlElementId.Ebml, new DataSpan(new DataSpan[] {
                SerializeStringElement(EbmlElementId.DocType, DocType),
                SerializeUnsignedIntegerElement(EbmlElementId.DocTypeVersion, DocTypeVersion),
                SerializeUnsignedIntegerElement(EbmlElementId.DocTypeReadVersion, DocTypeReadVersion) }));
        }

        public static EbmlHeadElement Deserializer(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            string docType = null;

            ulong? docTypeVersion = null;
            ulong? docTypeReadVersion = null;

            for (ulong parsedSize = 0; parsedSize < elementDataSize; )
            {
                BaseElementContent element = BaseElementContent.Deserialize(dataProvider);

                // Reading the size throws for an unknown-size child, since the loop needs a
                // definite size to advance.
                var size = element.ElementDataSize;

                parsedSize += element.Size;

                // The header is counted first so header and data must both fit, and subtracting
                // avoids overflow. Example: parent 10, child header 3 and data 8 gives 8 > 7,
                // which throws.
                if (parsedSize > elementDataSize || size > elementDataSize - parsedSize)
                    throw new EbmlSerializationException($"Element data size {size} exceeds the size of the enclosing element ({elementDataSize}).");

                switch (element.ElementId)
                {
                    case EbmlElementId.DocType:
                        docType = EbmlTypeDeserializer.DeserializeString(dataProvider(size));
                        break;
                    case EbmlElementId.DocTypeReadVersion:
                        docTypeReadVersion = EbmlTypeDeserializer.DeserializeUnsignedInteger(dataProvider(size));
                        break;
                    case EbmlElementId.DocTypeVersion:
                        docTypeVersion = EbmlTypeDeserializer.DeserializeUnsignedInteger(dataProvider(size));
                        break;
                    default:
                        // Unknown children are read and dropped so the provider stays at the next
                        // header.
                        dataProvider(size);
                        break;
                }

                parsedSize += size;
            }

            // DocType stays null without a DocType child; repeated children keep the last value.
            return new EbmlHeadElement(docType, docTypeVersion ?? DefaultDocTypeVersion, docTypeReadVersion ?? DefaultDocTypeReadVersion);
        }
    }
}
