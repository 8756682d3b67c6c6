/*
 * Builds the EBML bytes of a Matroska Cluster from its timecode and an optional list of blocks.
 * Serialize emits a complete sized Cluster when blocks are given, or an unknown-sized Cluster
 * header plus the Timecode when they are null. SerializeWithReplaceableSize instead writes a
 * fixed-size header with content size 0, followed by the Timecode.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class ClusterElement
    {
        public ClusterElement(ulong timecode, IReadOnlyList<SimpleBlockElement> blockElements = null)
        {
            Timecode = timecode;
            BlockElements = blockElements;
        }

        public ulong Timecode { get; }

        /// <summary>
        /// Optional content.
        /// </summary>
        public IReadOnlyList<SimpleBlockElement> BlockElements { get; }

        public static DataSpan GetSerializeElementHeader(ulong contentSize = 0)
        {
            return EbmlElementSerializer.SerializeFixedSizeElementHeader(EbmlElementId.Cluster, contentSize);
        }

        /// <summary>
        /// The header size is written as 0 here. GetSerializeElementHeader with a real content size
        /// produces the matching header bytes for when the cluster length is known.
        /// </summary>
        public DataSpan SerializeWithReplaceableSize()
        {
            return new DataSpan(new[]
            {
                GetSerializeElementHeader(contentSize: 0),
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.Timecode, Timecode),
            });
        }

        public DataSpan Serialize()
        {
            var timecodeElement = EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.Timecode, Timecode);

            // Null blocks mean no content length can be computed, so the header carries the
            // unknown-size form instead of a length.
            if (BlockElements == null)
            {
                return new DataSpan(new[]
                {
                    EbmlElementSerializer.SerializeUnknownSizedElementHeader(EbmlElementId.Cluster),
                    timecodeElement,
                });
            }

            var elements = new List<DataSpan>
            {
                timecodeElement
            };

            // Blocks follow the timecode in list order, and an empty list yields a sized Cluster
            // holding only the Timecode.
            elements.AddRange(BlockElements.Select(element => element.Serialize()).ToArray());
            
            return EbmlElementSerializer.SerializeElement(EbmlElementId.Cluster, new DataSpan(elements));
        }
    }
}
