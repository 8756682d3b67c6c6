/*
 * Reads a BlockGroup body from a data provider, keeping its single Block and the optional
 * ReferenceBlock and reading past every other child. A group is produced only when exactly one
 * Block is found; a second Block, or no Block at all, throws GeneralMediaException.
 */
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
using Telvonex.MediaStreaming.MediaExceptions;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class BlockGroupElement
    {
        public BlockGroupElement([NotNull] BlockElement blockElement, long? referenceBlock)
        {
            BlockElement = blockElement;
            ReferenceBlock = referenceBlock;
        }

        [NotNull]
        public BlockElement BlockElement { get; }
        
        /// <summary>
        /// Relative time (negative) to the closest past other block.
        /// </summary>
        [CanBeNull]
        public long? ReferenceBlock { get; }

        public static BlockGroupElement Deserialize(ProvideDataSpan dataProvider, ulong elementDataSize)
        {
            BlockElement blockElement = null;
            long? referenceBlock = null;

            BaseElementContent elementHeader;
            // Header bytes are added in the body and payload bytes in the increment. Each branch
            // must consume exactly ElementDataSize bytes for this count to stay aligned with the
            // provider.
            for (ulong currentElementOffset = 0; currentElementOffset < elementDataSize; currentElementOffset += elementHeader.ElementDataSize)
            {
                elementHeader = BaseElementContent.Deserialize(dataProvider);
                currentElementOffset += elementHeader.Size;
                
                switch ((MatroskaElementId) elementHeader.ElementId)
                {
                    case MatroskaElementId.Block:
                        if (blockElement != null)
                        {
                            throw new GeneralMediaException("Expected only one block inside block group");
                        }

                        // BlockElement.Deserialize receives the payload length and reads the block
                        // body itself, instead of this loop reading it.
                        blockElement = BlockElement.Deserialize(dataProvider, elementHeader.ElementDataSize);
                        break;
                    case MatroskaElementId.ReferenceBlock:
                        // If several ReferenceBlock children appear, the last one read wins, and
                        // it is decoded as a signed integer.
                        referenceBlock = EbmlTypeDeserializer.DeserializeSignedInteger(dataProvider.Invoke(elementHeader.ElementDataSize));
                        break;
                    default:
                        // Skip other unimportant elements
                        dataProvider.Invoke(elementHeader.ElementDataSize);
                        break;
                }
            }

            if (blockElement == null)
            {
                throw new GeneralMediaException("Expected block group to contain one block.");
            }

            return new BlockGroupElement(blockElement, referenceBlock);
        }
    }
}
