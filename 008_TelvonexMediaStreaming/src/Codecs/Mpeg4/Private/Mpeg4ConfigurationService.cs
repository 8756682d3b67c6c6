/*
 * Extracts resolution, a bits-per-pixel count and the pixel aspect ratio from MPEG-4 configuration
 * bytes. The public GetImageProperties renders the bytes as a hex string and splits it on the
 * "000001" start-code prefix. It keeps the first segment whose code byte lies in 0x20–0x2F,
 * converts that segment back to bytes and walks it with a BitSequenceReader. The private overload
 * reads fields strictly in stream order, and each helper consumes exactly the bits it parses, so
 * changing one helper's bit count shifts every later field. Failures surface as MediaException.
 */
namespace Telvonex.MediaStreaming.Codecs.Mpeg4.Private
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// A service that provides information about MPEG-4 video.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class Mpeg4ConfigurationService : IMpeg4ConfigurationService
    {
        // Reference material: http://standards.iso.org/ittf/PubliclyAvailableStandards/
        private const byte BinaryOnly = 0b10;
        private const byte Rectangular = 0b00;
        private const byte SpriteStatic = 0b01;
        private const byte SpriteGmc = 0b10;

        /// <summary>
        /// Get image properties for the given MPEG-4 configuartion data.
        /// </summary>
        public ImageProperties GetImageProperties(DataSpan configurationData)
        {
            // The hex round-trip lets start codes be found by plain string splitting;
            // GetVideoObjectLayer re-adds the prefix, so the reader begins at the prefix bytes.
            string videoObjectLayer = GetVideoObjectLayer(HexConverter.ToHexString(configurationData.ToByteArray()));
            var bitSequenceReader = new BitSequenceReader(GetBitSequence(videoObjectLayer));
            // Only errors raised while reading bits are wrapped with the layer's hex; errors from
            // locating or converting the layer escape unwrapped because they occur before the try.
            try
            {
                return GetImageProperties(bitSequenceReader);
            }
            catch (MediaException exception)
            {
                throw new MediaException(exception, "Failed to parse video object layer {0}", videoObjectLayer);
            }
        }

        private static ImageProperties GetImageProperties(BitSequenceReader bitSequenceReader)
        {
            // Skips the 24-bit prefix, the 8-bit start-code byte and one further bit, so the next
            // 8 bits read are the object type indication.
            bitSequenceReader.Step(33); // Start code and video object layer id.
            ThrowIfUnsupportedVideoObjectTypeIndication(bitSequenceReader.ReadByte(8));
            var isObjectLayerIdentifier = bitSequenceReader.ReadBit();

            // verId stays 0 when no identifier is present, so the later checks against 0x01 treat
            // a missing identifier like any version other than 1.
            byte verId = 0;
            if (isObjectLayerIdentifier)
            {
                verId = bitSequenceReader.ReadByte(4);
                bitSequenceReader.Step(3); // video_object_layer_priority
            }

            // Reads a 4-bit code; for the extended code, GetPixelAspectRatio consumes two more
            // bytes, so this call must precede the vop-parameter bits.
            AspectRatio pixelAspectRatio = GetPixelAspectRatio(bitSequenceReader.ReadByte(4), bitSequenceReader);

            // When this flag is set, three bits are skipped, and a further fixed 79 bits are
            // skipped if the next flag is also set.
            if (bitSequenceReader.ReadBit()) // vop_parameters_present
            {
                bitSequenceReader.Step(3);
                if (bitSequenceReader.ReadBit())
                {
                    bitSequenceReader.Step(79); // Fixed size (15 bit) and rate (tons of bits), (varying up to 79 bits!)
                }
            }

            var videoObjectLayerShape = bitSequenceReader.ReadByte(2);
            // Shape 0b11 carries 4 extra bits unless the version is 1.
            if (videoObjectLayerShape == 0b11 && verId != 0x01)
            {
                // Grayscale
                bitSequenceReader.Step(4);
            }
            ReadMarkerBit(bitSequenceReader);

            ParseVopInfo(bitSequenceReader);

            // For the binary-only shape, the resolution stays default-constructed and bitCount
            // stays 0.
            Resolution resolution = new Resolution();
            var bitCount = 0;
            if (videoObjectLayerShape != BinaryOnly)
            {
                resolution = ParseResolution(videoObjectLayerShape, bitSequenceReader);
                bitSequenceReader.Step(2);
                // Version 1 uses a one-bit sprite field, so only 0 or 1 can be read and SpriteGmc
                // (0b10) is reachable only for other versions.
                var spriteEnable = verId == 0x01 ? bitSequenceReader.ReadByte(1) : bitSequenceReader.ReadByte(2);
                // A static sprite skips 56 + 9 bits plus one more bit, while GMC skips only the 9
                // bits.
                if (spriteEnable == SpriteStatic || spriteEnable == SpriteGmc)
                {
                    if (spriteEnable != SpriteGmc)
                    {
                        bitSequenceReader.Step(56);
                    }
                    bitSequenceReader.Step(9);
                    if (spriteEnable != SpriteGmc)
                    {
                        bitSequenceReader.ReadBit();
                    }
                }
                if (verId != 0x01 && videoObjectLayerShape != Rectangular)
                {
                    bitSequenceReader.ReadBit(); // not_8_bit
                }
                bitCount = ParseBitCount(isObjectLayerIdentifier, bitSequenceReader);
            }

            return new ImageProperties(resolution, bitCount, pixelAspectRatio);
        }

        private static void ReadMarkerBit(BitSequenceReader bitSequenceReader)
        {
            if (!bitSequenceReader.ReadBit())
            {
                throw new MediaException("Expected marker bit.");
            }
        }

        private static void ThrowIfUnsupportedVideoObjectTypeIndication(byte videoObjectTypeIndication)
        {
            if (videoObjectTypeIndication == 0x12)
            {
                // We don't support fine granularity scalability in object indication until we run into a stream that uses it.
                // Most cameras will say "advanced simple profile" without scalability (0x11).
                throw new MediaException("Unsupported video object type indication.");
            }
        }

        /// <summary>
        /// Consumes the 16-bit resolution, a marker bit and the fixed-rate flag; the resolution is
        /// kept only to size the increment field that follows.
        /// </summary>
        private static void ParseVopInfo(BitSequenceReader bitSequenceReader)
        {
            // The vop_time_increment_resolution parsed earlier is not used for the vop_info, neat, eh? Not even for
            // detecting bad streams. Since we don't need the vop_info data we return it in an non-parsed state.
            ushort vopTimeIncrementResolution = (ushort)bitSequenceReader.ReadULong(16);
            ReadMarkerBit(bitSequenceReader);
            var fixedVopRate = bitSequenceReader.ReadBit();
            byte nrOfBits = 0;
            // The field width is the bit length of resolution − 1, with a minimum of 1. For
            // example, 30 gives x = 29, 14, 7, 3, 1, which is 5 bits; a resolution of 1 gives x =
            // 0, so the loop does not run and Math.Max yields 1.
            if (fixedVopRate)
            {
                // Find number of bits to read for the fixed_vop_time_increment (see modular256 in ISO/IEC 14496-2:2004)
                for (ushort x = (ushort)(vopTimeIncrementResolution - 1); x > 0; x >>= 1)
                {
                    nrOfBits += 1;
                }
                bitSequenceReader.ReadULong(Math.Max((byte)1, nrOfBits)); // fixed_vop_time_increment
            }
        }

        /// <summary>
        /// Returns 24 unless an identifier was present and the first read bit is set; in that case
        /// it returns three times a 4-bit value, e.g. 8 gives 24.
        /// </summary>
        private static int ParseBitCount(bool isObjectLayerIdentifier, BitSequenceReader bitSequenceReader)
        {
            var baseLayerProc = bitSequenceReader.ReadBit();

            if (isObjectLayerIdentifier)
            {
                if (baseLayerProc)
                {
                    bitSequenceReader.Step(4); 		// video_object_layer_id
                    var t = bitSequenceReader.ReadByte(4);
                    return 3 * t; // YUV 4:4:4 1-5 bits are 0 using I-frames.
                }
            }

            return 24;
        }

        private static Resolution ParseResolution(int videoObjectLayerShape, BitSequenceReader bitSequenceReader)
        {
            // Rectangular layers put marker bits before, between and after two 13-bit fields, so
            // width and height range from 0 to 8191. Other shapes read no bits here and get a
            // default resolution.
            if (videoObjectLayerShape == Rectangular)											
            {
                // It's not complicated at all. Simple dimension representation.
                ReadMarkerBit(bitSequenceReader);
                var width = (uint)bitSequenceReader.ReadULong(13);
                ReadMarkerBit(bitSequenceReader);
                var height = (uint)bitSequenceReader.ReadULong(13);
                ReadMarkerBit(bitSequenceReader);

                return new Resolution(width, height);
            }

            return new Resolution();
        }

        private static byte[] GetBitSequence(string videoObjectLayer)
        {
            try
            {
                // Conversion errors are rethrown as MediaException carrying the hex text, so
                // callers only need to handle one exception type.
                return HexConverter.ToBinary(videoObjectLayer);
            }
            catch (InvalidDataException exception)
            {
                throw new MediaException(exception, "Video object layer contains invalid data: {0}", videoObjectLayer);
            }
        }

        private static AspectRatio GetPixelAspectRatio(byte aspectRatioInfoByte, BitSequenceReader bitSequenceReader)
        {
            // Codes without a case fall back to 1:1; only the forbidden code throws.
            switch ((Mpeg4AspectRatio)aspectRatioInfoByte)
            {
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_FORBIDDEN:
                    throw new MediaException("Invalid aspect_rate_info!");
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_1_1:
                    return new AspectRatio(1, 1);
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_12_11:
                    return new AspectRatio(12, 11);
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_10_11:
                    return new AspectRatio(10, 11);
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_16_11:
                    return new AspectRatio(16, 11);
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_40_33:
                    return new AspectRatio(40, 33);
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_EXTPAR:
                    // Numerator and denominator are each read as one raw byte in that order, so
                    // neither is checked for zero.
                    return new AspectRatio(
                        numerator: bitSequenceReader.ReadByte(8),
                        denominator: bitSequenceReader.ReadByte(8));
                default:
                    return new AspectRatio(1, 1);
            }
        }

        private static string GetVideoObjectLayer(string hexData)
        {
            // Look through the _data segments.
            const string startCodePrefix = "000001";
            // RemoveEmptyEntries drops the empty piece that precedes a leading prefix. ToList
            // evaluates IsVideoObjectLayer on every segment, so a later segment that is too short
            // or has a non-hex code byte throws even if an earlier segment matched.
            var startCodeSegments = hexData.Split(new[] { startCodePrefix }, StringSplitOptions.RemoveEmptyEntries)
                .Where(IsVideoObjectLayer)
                .ToList();
            if (startCodeSegments.Any())
            {
                // Only the first matching segment is used; the prefix is put back so bit offsets
                // in GetImageProperties count from the start code.
                return startCodePrefix + startCodeSegments.First();
            }

            throw new MediaException("Failed to find video object layer in config data.");
        }

        private static bool IsVideoObjectLayer(string startCodeSegment)
        {
            // Two hex characters are needed to read the start-code byte that follows the prefix.
            if (startCodeSegment.Length < 2)
            {
                throw new MediaException("Segment must contain at least 2 characters. Found {0}", startCodeSegment.Length);
            }
            const NumberStyles hexadecimalNumberStyle = NumberStyles.HexNumber;
            var t = startCodeSegment.Substring(0, 2);
            byte startCode;
            // For example, a segment beginning "25" parses to 0x25 and matches, while one
            // beginning "B0" parses to 0xB0 and is skipped.
            if (byte.TryParse(t, hexadecimalNumberStyle, CultureInfo.InvariantCulture, out startCode))
            {
                // http://rain.ifmo.ru/cat/data/theory/unitsofinf/video/MPEG-4/MPEG4_ENG/Introduction_from_Cycle_program/1-10.HTM/
                // VOL start codes are 0x20 to 0x2F
                const byte minVolStartCode = 0x20;
                const byte maxVolStartCode = 0x2F;
                return startCode >= minVolStartCode && startCode <= maxVolStartCode;
            }
            throw new MediaException("Invalid start code: {0}", t);
        }
    }
}
