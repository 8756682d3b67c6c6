/*
 * Holds a track's video settings, limited to pixel width and height. Serialize writes the two
 * values as children of a Video element. Deserialize walks the video body with the shared bounds
 * check and reads both values as 64-bit integers, skipping any other child. It then requires both
 * values and narrows each one to uint.
 */
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
using Telvonex.MediaStreaming.MediaExceptions;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class VideoElement : MediaElement
    {
        /// <summary>
        /// No range check is made here, so zero is accepted.
        /// </summary>
        public VideoElement(uint width, uint height)
        {
            Width = width;
            Height = height;
        }

        public uint Width { get; }
        public uint Height { get; }

        public override DataSpan Serialize()
        {
            DataSpan[] elements =
            {
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.PixelWidth, Width),
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.PixelHeight, Height)
            };
            return EbmlElementSerializer.SerializeElement(EbmlElementId.Video, new DataSpan(elements));
        }

        public static VideoElement Deserialize(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            ulong? width = null;
            ulong? height = null;

            // elementDataSize is the video body length passed in by TrackEntryElement, and the
            // loop stops once that many bytes are accounted for.
            for (ulong bytesRead = 0; bytesRead < elementDataSize;)
            {
                BaseElementContent elementContent = BaseElementContent.Deserialize(dataProvider);
                bytesRead += elementContent.Size;

                // The first test keeps the subtraction from wrapping. Example: with a 10-byte
                // body, 8 bytes read and a 2-byte child header, any declared child size above 0
                // throws.
                if (bytesRead > elementDataSize || elementContent.ElementDataSize > elementDataSize - bytesRead)
                {
                    throw new GeneralMediaException(
                        $"Element size {elementContent.ElementDataSize} exceeds the size of the video element.");
                }

                // A repeated width or height replaces the earlier value.
                switch ((MatroskaElementId) elementContent.ElementId)
                {
                    case MatroskaElementId.PixelWidth:
                        width = EbmlTypeDeserializer.DeserializeUnsignedInteger(
                            dataProvider(elementContent.ElementDataSize));

                        break;
                    case MatroskaElementId.PixelHeight:
                        height = EbmlTypeDeserializer.DeserializeUnsignedInteger(
                            dataProvider(elementContent.ElementDataSize));

                        break;
                    default:
                        // Other children are skipped by requesting and discarding their bodies.
                        dataProvider(elementContent.ElementDataSize);
                        break;
                }

                bytesRead += elementContent.ElementDataSize;
            }

            // Both values must be present before the .Value reads below.
            ThrowIfMissingElement(width, height);

            // Width is narrowed before height, so when both are too large the width error is the
            // one raised.
            return new VideoElement(GetWidth(width.Value), GetHeight(height.Value));
        }

        [AssertionMethod]
        [ContractAnnotation("width:null => halt; height:null => halt")]
        private static void ThrowIfMissingElement(ulong? width, ulong? height)
        {
            if (width == null)
                throw new GeneralMediaException("Width element missing in video element.");

            if (height == null)
                throw new GeneralMediaException("Height element missing in video element.");
        }

        private static uint GetHeight(ulong height)
        {
            // Values above 4,294,967,295 are refused instead of being cut short by the cast;
            // GetWidth applies the same rule.
            if (height > uint.MaxValue)
                throw new GeneralMediaException($"Height larger than {uint.MaxValue}. Height: {height}");

            return (uint) height;
        }

        private static uint GetWidth(ulong width)
        {
            if (width > uint.MaxValue)
                throw new GeneralMediaException($"Width larger than {uint.MaxValue}. Width: {width}");

            return (uint) width;
        }
    }
}
