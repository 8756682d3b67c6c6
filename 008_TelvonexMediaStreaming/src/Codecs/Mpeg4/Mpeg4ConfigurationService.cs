/*
 * Extracts resolution, bit count and picture aspect ratio from MPEG-4 Part 2 decoder configuration
 * data. The data is searched as hex text for the first video object layer start code, and that
 * layer is converted back to bytes. Its header fields are then walked in order by one
 * BitSequenceReader shared by every private helper, so each helper must consume exactly its own
 * fields before the next one runs. A MediaException raised during field parsing is rewrapped with
 * the layer's hex text.
 */
using System;
using System.Linq;
using System.Globalization;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Codecs.Mpeg4
{
    internal static class Mpeg4ConfigurationService
    {
        /// <summary>
        /// Values of the two-bit shape field: BinaryOnly skips resolution and bit count parsing,
        /// and only a Rectangular shape has its width and height read.
        /// </summary>
        private const byte BinaryOnly = 2;
        private const byte Rectangular = 0;
        private const byte SpriteStatic = 1;
        private const byte SpriteGmc = 2;

        /// <summary>
        /// Get image properties from decoder configuration data.
        /// </summary>
        /// <remarks>
        /// Some VOL headers, specified in Amendment 7: H.263, does not contain
        /// the aspect_ratio_info block while the fixed aspect ratio is 1.
        /// In that case, the sample aspect ratio must be explicitly set.
        /// </remarks>
        public static ImageProperties GetImageProperties(DataSpan configurationData)
        {
            // Start codes are found by text search on the hex form, and the chosen layer is then
            // turned back into bytes; both steps run outside the try and throw their own
            // exceptions.
            var hex = HexConverter.ToHexString(configurationData.ToByteArray());
            var videoObjectLayer = GetVideoObjectLayer(hex);
            var bitSequenceReader = new BitSequenceReader(GetBitSequence(videoObjectLayer));

            try
            {
                return GetImageProperties(bitSequenceReader);
            }
            catch (MediaException e)
            {
                throw new GeneralMediaException(
                    $"Failed to parse video object layer {videoObjectLayer}", e);
            }
        }

        /// <summary>
        /// Every Step or read advances the shared reader, so changing any field width shifts every
        /// field read after it.
        /// </summary>
        private static ImageProperties GetImageProperties(BitSequenceReader bitSequenceReader)
        {
            // VO start code already parsed in VOL
            bitSequenceReader.Step(33); //skip vol start code and random_accessible_vol

            // The start code and a one-bit flag were skipped above, so these eight bits are the
            // type indication; the value 18 is rejected.
            var videoObjectTypeIndication = bitSequenceReader.ReadByte(8);
            ThrowIfUnsupportedVideoObjectTypeIndication(videoObjectTypeIndication);

            var isObjectLayerIdentifier = bitSequenceReader.ReadBit();
            // Stays 0 when no identifier is present, so each later check for a version id other
            // than 1 then takes its non-version-1 path.
            byte videoObjectLayerVerId = 0;

            if (isObjectLayerIdentifier)
            {
                videoObjectLayerVerId = bitSequenceReader.ReadByte(4);

                // Skip video object layer priority (3 bits)
                bitSequenceReader.Step(3);
            }

            // For the extended code the two ratio bytes are read here, before the control
            // parameter bit.
            var pixelAspectRatio = GetPixelAspectRatio(
                bitSequenceReader.ReadByte(4), bitSequenceReader);

            if (bitSequenceReader.ReadBit()) //vol_control_parameters indicator
            {
                bitSequenceReader.Step(3); //skip layer info, chroma format and low_delay to seek further
                // When this inner bit is set, a fixed 79-bit block is skipped.
                if (bitSequenceReader.ReadBit())
                {
                    bitSequenceReader.Step(79);
                }
            }

            // Shape 3 with a version id other than 1 carries four extension bits, which are
            // skipped before the marker bit.
            var videoObjectLayerShape = bitSequenceReader.ReadByte(2);

            // Skip video object layer shape extension
            if (videoObjectLayerShape == 3 && videoObjectLayerVerId != 1)
            {
                bitSequenceReader.Step(4);
            }

            ReadMarkerBit(bitSequenceReader);

            ParseVopInfo(bitSequenceReader);

            Resolution resolution = default;
            var bitCount = 0;
            // only parse the rest of the VOL if it has relevant shape info
            if (videoObjectLayerShape != BinaryOnly)
            {
                resolution = ParseResolution(videoObjectLayerShape, bitSequenceReader);

                // quant, bitCount, resync, datapart, reversible etc can go here, but is not needed
                bitSequenceReader.Step(2);

                // This field is one bit wide for version id 1 and two bits wide otherwise; its
                // values 1 and 2 equal the SpriteStatic and SpriteGmc constants.
                var interlacing = videoObjectLayerVerId == 1 ? bitSequenceReader.ReadByte(1) : bitSequenceReader.ReadByte(2);

                // Value 1 skips 56 + 9 bits and reads one more bit, value 2 skips only 9 bits, and
                // values 0 and 3 skip nothing.
                if (interlacing is 1 or 2)
                {
                    if (interlacing != 2)
                    {
                        bitSequenceReader.Step(7 * 8); // skips _H.263_ structures vop_width, hor_spat_ref, vop_height, ver_spat_ref respectively.
                    }

                    bitSequenceReader.Step(9);

                    if (interlacing != 2)
                    {
                        bitSequenceReader.ReadBit(); //obss msg type
                    }
                }

                // One extra bit is consumed for non-rectangular shapes when the version id is not
                // 1.
                if (videoObjectLayerVerId != 1 && videoObjectLayerShape != Rectangular)
                {
                    bitSequenceReader.ReadBit();
                }

                bitCount = ParseBitCount(isObjectLayerIdentifier, bitSequenceReader);
            }

            // Pixel aspect ratio must be multiplied with the VOP dimensions to get the Sample Aspect Ratio (SAR),
            // aka display aspect ratio (DAR).
            var pictureAspectRatio = new AspectRatio(
                pixelAspectRatio.Horizontal * resolution.Width, 
                pixelAspectRatio.Vertical * resolution.Height);
            
            // Use a common format, i.e. no 1280/720, but 16/9
            var abbreviatedPictureAspectRatio =
                pictureAspectRatio.Abbreviate();

            return new ImageProperties(resolution, bitCount, abbreviatedPictureAspectRatio);
        }

        private static void ReadMarkerBit(BitSequenceReader bitSequenceReader)
        {
            if (!bitSequenceReader.ReadBit()) //marker bit
            {
                throw new GeneralMediaException("Expected marker bit.");
            }
        }

        private static void ThrowIfUnsupportedVideoObjectTypeIndication(
            byte videoObjectTypeIndication)
        {
            if (videoObjectTypeIndication == 18) //fine granular scaleable
            {
                throw new GeneralMediaException("Unsupported video object type indication.");
            }
        }

        private static void ParseVopInfo(BitSequenceReader bitSequenceReader)
        {
            var vopTimeIncResolution = (ushort)bitSequenceReader.ReadULong(16);
            ReadMarkerBit(bitSequenceReader);

            var isFixedVopRate = bitSequenceReader.ReadBit();

            // which fixed rate stuff exists?
            if (isFixedVopRate)
            {
                // Example: a resolution of 30 gives tmp 29, then 14, 7, 3 and 1, so 5 bits;
                // resolutions 0, 1 and 2 all give 1 bit.
                byte bitCount = 0;
                // Figure out how many bits a time increment below vopTimeIncResolution takes (at least one)
                for (var tmp = Math.Max(vopTimeIncResolution - 1, 1); tmp > 0; tmp >>= 1)
                {
                    bitCount++;
                }

                // The increment value is discarded; the read only advances the reader past it.
                bitSequenceReader.ReadULong(bitCount); //fixedVopTimeIncrement
            }
        }

        private static int ParseBitCount(
            bool isObjectLayerIdentifier, BitSequenceReader bitSequenceReader)
        {
            var useOriginalYuvFormat = bitSequenceReader.ReadBit();

            // The depth is read only when the layer identifier and this flag are both set: four
            // bits are skipped, then a 4-bit depth is multiplied by three channels, so 10 gives
            // 30.
            if (isObjectLayerIdentifier && useOriginalYuvFormat)
            {
                bitSequenceReader.Step(4); //yCbCr type & horizontal subsampled

                return 3 * bitSequenceReader.ReadByte(4);
            }

            return 8 * 3; //always use 8-bit 3 channel output (YUV)
        }

        private static Resolution ParseResolution(
            int videoObjectLayerShape,
            BitSequenceReader bitSequenceReader)
        {
            if (videoObjectLayerShape == Rectangular)
            {
                ReadMarkerBit(bitSequenceReader);
                // Each dimension is a 13-bit field, so at most 8191, and the marker bits around it
                // must all be 1 or parsing throws.
                var width = (uint)bitSequenceReader.ReadULong(13);

                ReadMarkerBit(bitSequenceReader);
                var height = (uint)bitSequenceReader.ReadULong(13);

                ReadMarkerBit(bitSequenceReader);

                return new Resolution(width, height);
            }

            // Non-rectangular shapes return the default resolution without reading any bits.
            return default;
        }

        private static byte[] GetBitSequence(string videoObjectLayer)
        {
            try
            {
                return HexConverter.ToBinary(videoObjectLayer);
            }
            catch (System.IO.InvalidDataException e)
            {
                throw new GeneralMediaException(
                    "Video object layer contains invalid data: " + videoObjectLayer, e);
            }
        }

        private static AspectRatio GetPixelAspectRatio(
            byte aspectRatioInfoByte, BitSequenceReader bitSequenceReader)
        {
            // The 4-bit code is cast to Mpeg4AspectRatio: the forbidden value throws, listed
            // values map to fixed ratios, and the extended value reads an 8-bit horizontal term
            // and then an 8-bit vertical term.
            switch ((Mpeg4AspectRatio)aspectRatioInfoByte)
            {
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_FORBIDDEN:
                {
                    throw new GeneralMediaException("Invalid aspect_rate_info!");
                }

                // Table 6-12 -- Defined values for pixel aspect ratio (...) in ISO/IEC 14496-2:2004
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_1_1:
                {
                    return new AspectRatio(1, 1);
                }

                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_12_11:
                {
                    return new AspectRatio(12, 11);
                }

                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_10_11:
                {
                    return new AspectRatio(10, 11);
                }

                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_16_11:
                {
                    return new AspectRatio(16, 11);
                }

                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_40_33:
                {
                    return new AspectRatio(40, 33);
                }

                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_EXTPAR:
                {
                    return new AspectRatio(
                        bitSequenceReader.ReadByte(8), bitSequenceReader.ReadByte(8));
                }
                // Codes not listed fall back to 1:1 instead of throwing.
                default:
                {
                    // Not explicitly specified but still defined: 1:1
                    return new AspectRatio(1, 1);
                }
            }
        }

        private static string GetVideoObjectLayer(string hexData)
        {
            // Example: the text 000001B0F5000001200086 splits into B0F5 and 200086, and only the
            // second starts with a value from 0x20 to 0x2F.
            var separator = new[] { "000001" };
            var videoObjectLayerStartCodes =
                hexData
                    .Split(separator, StringSplitOptions.RemoveEmptyEntries)
                    .Where(IsVideoObjectLayer)
                    .ToList();
            if (videoObjectLayerStartCodes.Any())
            {
                // Always return the first one.
                return "000001" + videoObjectLayerStartCodes.First();
            }

            throw new GeneralMediaException("Failed to find video object layer in config data.");
        }

        private static bool IsVideoObjectLayer(string startCodeSegment)
        {
            // ToList evaluates every segment, so one short or non-hex segment anywhere in the data
            // fails the whole search, even when it comes after a matching layer.
            if (startCodeSegment.Length < 2)
            {
                throw new GeneralMediaException(
                    $"Segment must contain at least 2 characters. Found {startCodeSegment.Length}");
            }

            var startCodeValue = startCodeSegment.Substring(0, 2);

            if (byte.TryParse(startCodeValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
            {
                const byte videoObjectLayerStartCodeMin = 0x20;
                const byte videoObjectLayerStartCodeMax = 0x2F;
                return
                    value >= videoObjectLayerStartCodeMin && value <= videoObjectLayerStartCodeMax;
            }

            throw new GeneralMediaException(
                "Invalid start code: " + startCodeValue);
        }
    }
}
