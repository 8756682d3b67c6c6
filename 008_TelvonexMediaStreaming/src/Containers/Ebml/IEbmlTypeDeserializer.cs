
/*
 * Decoding contract for the container's element format: element IDs and variable-size integers are
 * pulled through a ProvideDataSpan and come back as an EbmlDeserializationResult, while
 * fixed-width types decode a DataSpan passed in whole.
 */
using System;

namespace Telvonex.MediaStreaming.Containers.Ebml
{
    internal interface IEbmlTypeDeserializer
    {
        EbmlDeserializationResult DeserializeElementId(ProvideDataSpan dataProvider);
        EbmlDeserializationResult DeserializeVariableSizeUnsignedInteger(ProvideDataSpan dataProvider);
        UInt64 DeserializeUnsignedInteger(DataSpan data);
        Int64 DeserializeSignedInteger(DataSpan data);
        Double DeserializeFloat(DataSpan data);
        String DeserializeString(DataSpan data);
        String DeserializeUtf8(DataSpan data);
        DateTime DeserializeDate(DataSpan data);
    }
}
