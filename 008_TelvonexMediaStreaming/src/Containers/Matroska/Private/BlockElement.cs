/*
 * Parses a Block as a simple block, then copies its track number, time code, invisible flag,
 * discardable flag and data into a BlockElement. The third base constructor argument is always
 * fixed to true rather than taken from the parsed block.
 */
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class BlockElement : SimpleBlockElement
    {
        public BlockElement(uint trackNumber, short timeCode, bool isInvisible, bool isDiscardable, DataSpan data)
            : base(trackNumber, timeCode, true, isInvisible, isDiscardable, data)
        {
        }

        public static BlockElement Deserialize(ProvideDataSpan dataProvider, ulong dataLength)
        {
            var simpleBlockElement = SimpleBlockElement.Deserialize(dataProvider, dataLength);

            return new BlockElement(simpleBlockElement.TrackNumber, simpleBlockElement.TimeCode, simpleBlockElement.IsInvisible, simpleBlockElement.IsDiscardable, simpleBlockElement.Data);
        }
    }
}
