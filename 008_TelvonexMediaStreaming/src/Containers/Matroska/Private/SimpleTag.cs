/*
 * Encodes one tag as a SimpleTag element holding its name, language, default flag and value, in
 * that order.
 */
using System.Collections.Generic;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class SimpleTag
    {
        /// <summary>
        /// The NotNull marks are annotations for static analysis only; the constructor stores the
        /// arguments without checking them.
        /// </summary>
        public SimpleTag([NotNull] string name, [NotNull] string language, bool @default, [NotNull] IMatroskaTagValue value)
        {
            Name = name;
            Language = language;
            Default = @default;
            Value = value;
        }
        
        [NotNull] public string Name { get; }
        [NotNull] public string Language { get; }
        public bool Default { get; }
        [NotNull] public IMatroskaTagValue Value { get; }

        public DataSpan Serialize()
        {
            // Name is written as UTF-8 and Language with the plain string serializer. The flag is
            // cast to byte to pick the one-byte overload, giving 1 or 0. The value encodes itself
            // last.
            List<DataSpan> elements = new List<DataSpan>
            {
                EbmlElementSerializer.SerializeUtf8Element(EbmlElementId.TagName, Name),
                EbmlElementSerializer.SerializeStringElement(EbmlElementId.TagLanguage, Language),
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.TagDefault, (byte) (Default ? 1 : 0)),
                Value.Serialize()
            };

            return EbmlElementSerializer.SerializeElement(EbmlElementId.SimpleTag, new DataSpan(elements));
        }
    }
}
