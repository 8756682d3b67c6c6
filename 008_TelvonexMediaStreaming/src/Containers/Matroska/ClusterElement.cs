/*
 * Builds a Matroska Cluster element from a cluster timecode and an optional list of blocks. With
 * blocks present, the timecode child and each block's serialized bytes, in list order, are wrapped
 * in one sized Cluster element.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    using System.Collections.Generic;
    using System.Linq;

    using Ebml;

    internal class ClusterElement : MasterElement
    {
        public ClusterElement(ulong timecode, IReadOnlyList<SimpleBlockElement> blockElements = null)
        {
            this.Timecode = timecode;
            this.BlockElements = blockElements;
        }

        public ulong Timecode { get; }

        public IReadOnlyList<SimpleBlockElement> BlockElements { get; }

        public DataSpan Serialize()
        {
            var timecodeSpan = SerializeUnsignedIntegerElement((EbmlElementId)MatroskaElementId.Timecode, this.Timecode);
            // Without a block list, the Cluster header is written with an unknown size and
            // followed only by the timecode child. The cluster's length is therefore not fixed,
            // and its blocks must be written after these bytes separately.
            if (this.BlockElements == null)
            {
                return new DataSpan(
                    new[]
                        {
                            SerializeUnknownSizedElementHeader((EbmlElementId)MatroskaElementId.Cluster),
                            timecodeSpan
                        });
            }

            var elements = new List<DataSpan>() { timecodeSpan };
            elements.AddRange(
                this.BlockElements
                    .Select(
                        element =>
                            {
                                return element.Serialize();
                            })
                    .ToArray());

            return SerializeElement(
                (EbmlElementId)MatroskaElementId.Cluster,
                new DataSpan(elements));
        }
    }
}
