/*
 * Holds a video track's pixel width and height and converts them to and from a Video element.
 * Serialize writes the two children, each as the shortest big-endian form of a uint, inside one
 * Video element. Deserialize walks children until the given data size is used, reads the two it
 * knows, skips others, then requires both and checks each fits in a uint.
 */
using Telvonex.MediaStreaming.Containers.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska
{
    internal class VideoElement : MediaElement
    {
        public VideoElement(uint width, uint height)
        {
            Width = width;
            Height = height;
        }

        public uint Width { get; }
        public uint Height { get; }

        public override DataSpan Serialize()
        {
            DataSpan[] content =
            {
                MasterElement.SerializeUnsignedIntegerElement((EbmlElementId)MatroskaElementId.PixelWidth, Width),
                MasterElement.SerializeUnsignedIntegerElement((EbmlElementId)MatroskaElementId.PixelHeight, Height)
            };

            // The children are joined first so SerializeElement can write their total length as
            // the size.
            return EbmlElement.SerializeElement((EbmlElementId)MatroskaElementId.Video, new DataSpan(content));
        }

        public static VideoElement Deserialize(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            ulong? width = null;
            ulong? height = null;

            for (ulong parsedSize = 0; parsedSize < elementDataSize; )
            {
                BaseElementContent element = BaseElementContent.Deserialize(dataProvider);
                // The header size is counted before the check, so header and data must both fit in
                // what remains, and subtracting avoids overflow. Every ElementDataSize read throws
                // for an unknown-size child.
                parsedSize += element.Size;

                if (parsedSize > elementDataSize || element.ElementDataSize > elementDataSize - parsedSize)
                    throw new MediaException("Element data size {0} exceeds the size of the video element ({1}).", element.ElementDataSize, elementDataSize);

                switch ((MatroskaElementId)element.ElementId)
                {
                    case MatroskaElementId.PixelWidth:
                        width = EbmlTypeDeserializer.DeserializeUnsignedInteger(dataProvider(element.ElementDataSize));
                        break;
                    case MatroskaElementId.PixelHeight:
                        height = EbmlTypeDeserializer.DeserializeUnsignedInteger(dataProvider(element.ElementDataSize));
                        break;
                    default:
                        // Unhandled children are read and dropped to keep the provider aligned.
                        dataProvider(element.ElementDataSize);
                        break;
                }

                parsedSize += element.ElementDataSize;
            }

            // Duplicates are not rejected: a later width or height child overwrites the earlier
            // value.
            ThrowIfMissingElement(width, height);

            // Values arrive as ulong, so anything above uint.MaxValue throws rather than being
            // truncated.
            return new VideoElement(GetWidth(width.Value), GetHeight(height.Value));
        }

        [JetBrains.Annotations.AssertionMethod]
        [JetBrains.Annotations.ContractAnnotation("width:null => halt; height:null => halt")]
        private static void ThrowIfMissingElement(ulong? width, ulong? height)
        {
            if (!width.HasValue)
                throw new MediaException("Width element missing in video element.");

            if (!height.HasValue)
                throw new MediaException("Height element missing in video element.");
        }

        private static uint GetHeight(ulong height)
        {
            if (height > uint.MaxValue)
                throw new MediaException("Height larger than {0}. Height: {1}", uint.MaxValue, height);

            return (uint)height;
        }

        private static uint GetWidth(ulong width)
        {
            if (width > uint.MaxValue)
                throw new MediaException("Width larger than {0}. Width: {1}", uint.MaxValue, width);

            return (uint)width;
        }
    }
}
