/*
 * Represents a Matroska Block by reusing the SimpleBlock layout and parsing, always passing true
 * as the key frame flag to the base constructor.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    internal class BlockElement : SimpleBlockElement
    {
        public BlockElement(
            uint trackNumber,
            ushort timeCode,
            bool isInvisible,
            bool isDiscardable,
            DataSpan data)
            : base(
                trackNumber,
                timeCode,
                true,
                isInvisible,
                isDiscardable,
                data)
        {
        }

        /// <summary>
        /// Parses the content as a simple block and copies its fields into a new BlockElement, so
        /// the key frame bit read from the flags byte is not kept.
        /// </summary>
        public static new BlockElement Deserialize(ProvideDataSpan dataProvider, ulong dataLength)
        {
            var element = SimpleBlockElement.Deserialize(dataProvider, dataLength);
            return new BlockElement(
                element.TrackNumber,
                element.TimeCode,
                element.IsInvisible,
                element.IsDiscardable,
                element.Data);
        }
    }
}
