/*
 * Implements IMatroskaTagValue for text: Serialize writes Value as a UTF-8 TagString element, with
 * no length or content checks of its own.
 */
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Containers.Matroska
{
    public class StringTagValue : IMatroskaTagValue
    {
        public StringTagValue([NotNull] string value)
        {
            Value = value;
        }
        
        [NotNull]
        public string Value { get; }
        
        public DataSpan Serialize()
        {
            return EbmlElementSerializer.SerializeUtf8Element(EbmlElementId.TagString, Value);
        }
    }
}
