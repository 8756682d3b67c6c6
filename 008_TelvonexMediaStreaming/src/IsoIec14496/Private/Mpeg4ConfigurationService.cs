/*
 * Finds the first MPEG-4 video object layer header in configuration bytes and reads its
 * resolution, bit count and pixel aspect ratio. The bytes are turned into hex text and split at
 * each 000001 start code prefix. The first segment whose start code byte lies in 0x20–0x2F is
 * taken and turned back into bytes for BitSequenceReader. Fields are then read in bitstream order,
 * unused ones are skipped by bit count so later fields stay aligned, and marker bits are checked
 * along the way.
 */
using System;
using System.IO;
using System.Linq;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.IsoIec14496.Private
{
    internal class Mpeg4ConfigurationService : IMpeg4ConfigurationService
    {
        /// <summary>
        /// Values of the two-bit video_object_layer_shape and sprite_enable fields. BinaryOnly and
        /// SpriteGmc share the value 2 but are compared against different fields.
        /// </summary>
        private const byte BinaryOnly = 0b00000010;
        private const byte Rectangular = 0b00000000;
        private const byte SpriteStatic = 0b00000001;
        private const byte SpriteGmc = 0b00000010;

        public ImageProperties GetImageProperties(Mpeg4ConfigHeader configHeader)
        {
            var videoObjectLayer = GetVideoObjectLayer(HexConverter.ToHexString(configHeader.ConfigurationData.ToArray()));
            var bitSequenceReader = new BitSequenceReader(GetBitSequence(videoObjectLayer));

            // Only errors raised while reading fields are wrapped with the layer's hex; failures
            // in finding or converting the layer surface unwrapped.
            try
            {
                return GetImageProperties(bitSequenceReader);
            }
            catch (MediaException mediaException)
            {
                throw new MediaException(mediaException, "Failed to parse video object layer {0}", videoObjectLayer);
            }
        }

        private static ImageProperties GetImageProperties(BitSequenceReader bitSequenceReader)
        {
            // The layer text starts with the restored 000001 prefix. Its 24 prefix bits, the 8-bit
            // start code value and one flag bit make up the 33 skipped bits.
            bitSequenceReader.Step(33); // video_object_layer_start_code, random_accessible_vol

            // The default width of 8 bits reads video_object_type_indication; one value is
            // rejected.
            ThrowIfUnsupportedVideoObjectTypeIndication(bitSequenceReader.ReadByte());

            var videoObjectLayerIdentifier = bitSequenceReader.ReadBit(); // is_object_layer_identifier
            // Stays 0 when the identifier bit is clear. Later tests compare with 1, so 0 behaves
            // like any version other than 1.
            byte visualObjectLayerVerId = 0;
            if (videoObjectLayerIdentifier)
            {
                visualObjectLayerVerId = bitSequenceReader.ReadByte(4); // visual_object_layer_ver_id
                bitSequenceReader.Step(3); // visual_object_layer_priority
            }

            // For the extended code GetPixelAspectRatio reads two more bytes, so it must run here,
            // before vol_control_parameters.
            var pixelAspectRatio = GetPixelAspectRatio(bitSequenceReader.ReadByte(4), bitSequenceReader); // aspect_ratio_info
            var controlParametersFlag = bitSequenceReader.ReadBit(); // vol_control_parameters
            if (controlParametersFlag)
            {
                bitSequenceReader.Step(3); // chroma_format, low_delay
                var vbvParametersFlag = bitSequenceReader.ReadBit(); // vbv_parameters
                if (vbvParametersFlag)
                {
                    bitSequenceReader.Step(79); // first_half_bit_rate, latter_half_bit_rate, first_half_vbv_buffer_size, latter_half_vbv_buffer_size, first_half_vbv_occupancy, latter_half_vbv_occupancy
                }
            }
            var videoObjectLayerShape = bitSequenceReader.ReadByte(2); // video_object_layer_shape
            // Shape 3 carries a 4-bit extension unless the version is 1. With no identifier the
            // version is 0, so the extension is read.
            if (videoObjectLayerShape == 3 && visualObjectLayerVerId != 1)
            {
                bitSequenceReader.Step(4); // video_object_layer_shape_extension
            }

            ReadMarkerBit(bitSequenceReader);

            ParseVopInfo(bitSequenceReader);

            var resolution = new Resolution();
            int bitCount = 0;

            // A binary-only layer has no size or bit-count fields, which leaves an empty
            // resolution and a bit count of 0.
            if (videoObjectLayerShape != BinaryOnly)
            {
                resolution = ParseResolution(videoObjectLayerShape, bitSequenceReader);

                // interlaced, obmc_disable
                bitSequenceReader.Step(2);

                // sprite_enable is 1 bit for version 1 and 2 bits otherwise, including version 0.
                var spriteEnable = visualObjectLayerVerId == 1 ? bitSequenceReader.ReadByte(1) : bitSequenceReader.ReadByte(2); // sprite_enable
                // Static sprites carry 56 bits of size and position plus a brightness flag; GMC
                // carries only the 9 bits of warping points and precision.
                if ((spriteEnable == SpriteStatic) || (spriteEnable == SpriteGmc))
                {
                    if (spriteEnable != SpriteGmc)
                    {
                        bitSequenceReader.Step(56); // sprite_width, sprite_height, sprite_left_coordinate, sprite_top_coordinate
                    }
                    bitSequenceReader.Step(9); // no_of_sprite_warping_points, sprite_transform_precision

                    if (spriteEnable != SpriteGmc)
                    {
                        bitSequenceReader.ReadBit(); // sprite_brightness_change
                    }
                }

                // sadct_disable is read only for non-rectangular shapes when the version is not 1.
                if ((visualObjectLayerVerId != 1) && (videoObjectLayerShape != Rectangular))
                {
                    bitSequenceReader.ReadBit(); // sadct_disable
                }

                bitCount = ParseBitCount(videoObjectLayerIdentifier, bitSequenceReader);
            }

            return new ImageProperties(resolution, bitCount, pixelAspectRatio);
        }

        private static void ReadMarkerBit(BitSequenceReader bitSequenceReader)
        {
            var markerBit = bitSequenceReader.ReadBit() ? 1 : 0;

            if (markerBit != 1)
            {
                throw new MediaException("Expected marker bit.");
            }
        }

        private static void ThrowIfUnsupportedVideoObjectTypeIndication(byte videoObjectTypeIndication)
        {
            if (videoObjectTypeIndication == 0x12)
            {
                throw new MediaException("Unsupported video object type indication.");
            }
        }

        private static void ParseVopInfo(BitSequenceReader bitSequenceReader)
        {
            // This 16-bit resolution sets the width of fixed_vop_time_increment when the fixed
            // rate flag is set.
            var vopTimeIncrementResolution = (ushort)bitSequenceReader.ReadULong(16); // vop_time_increment_resolution
            ReadMarkerBit(bitSequenceReader);

            var fixedVopRate = bitSequenceReader.ReadBit();
            byte fixedVopTimeIncrementNumberOfBits = 0;
            if (fixedVopRate)
            {
                // Bit width is the bit length of the resolution minus one, at least 1; e.g. 30 needs 5 bits.
                for (var number = Math.Max(vopTimeIncrementResolution - 1, 1); number > 0; number >>= 1)
                {
                    fixedVopTimeIncrementNumberOfBits++;
                }
                // A resolution of 0, 1 or 2 still gives a 1-bit read because of the floor of 1.
                bitSequenceReader.ReadULong(fixedVopTimeIncrementNumberOfBits);
            }
        }

        private static int ParseBitCount(bool isObjectLayerIdentifier, BitSequenceReader bitSequenceReader)
        {
            // The color reproduction flag is always consumed; its value matters only when there is
            // an object layer identifier.
            var colorReproductionFlag = bitSequenceReader.ReadBit();
            if (isObjectLayerIdentifier)
            {
                if (colorReproductionFlag)
                {
                    bitSequenceReader.Step(4); //color_reproduction_class
                    // Returns three times the 4-bit value, so 8 gives 24 bits per pixel.
                    return 3 * bitSequenceReader.ReadByte(4); //color_reproduction_triple_properties
                }
                return 24;
            }
            // Without the identifier the flag is ignored and 24 is reported.
            return 24;
        }

        private static Resolution ParseResolution(int videoObjectLayerShape, BitSequenceReader bitSequenceReader)
        {
            // Rectangular layers hold a marker, a 13-bit width, a marker, a 13-bit height and a
            // marker; any marker bit that is 0 throws.
            if (videoObjectLayerShape == Rectangular)
            {
                ReadMarkerBit(bitSequenceReader);
                var width = (int)bitSequenceReader.ReadULong(13);
                ReadMarkerBit(bitSequenceReader);
                var height = (int)bitSequenceReader.ReadULong(13);
                ReadMarkerBit(bitSequenceReader);
                return new Resolution(width, height);
            }

            // Other shapes that reach here get a default Resolution.
            return new Resolution(); // empty
        }

        private static byte[] GetBitSequence(string videoObjectLayer)
        {
            try
            {
                return HexConverter.ToBinary(videoObjectLayer);
            }
            catch (InvalidDataException exception)
            {
                throw new MediaException(exception, "Video object layer contains invalid data: {0}", videoObjectLayer);
            }
        }

        private static AspectRatio GetPixelAspectRatio(byte aspectRatioInfoByte, BitSequenceReader bitSequenceReader)
        {
            // The forbidden code throws, and codes without a case fall back to square pixels.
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
                    // Arguments are evaluated left to right, so par_width is read before
                    // par_height, 8 bits each.
                    return new AspectRatio(bitSequenceReader.ReadByte(8), bitSequenceReader.ReadByte(8));

                default:
                    return new AspectRatio(1, 1);
            }
        }

        private static string GetVideoObjectLayer(string hexData)
        {
            var separator = new[] { "000001" };
            // RemoveEmptyEntries drops the empty piece before a leading prefix. ToList runs
            // IsVideoObjectLayer on every segment, so a segment shorter than two characters
            // anywhere throws, even after a match.
            var videoObjectLayerList = hexData.Split(separator, StringSplitOptions.RemoveEmptyEntries).Where(IsVideoObjectLayer).ToList();
            if (videoObjectLayerList.Any())
            {
                // Split removes the prefix, so it is put back for the 33-bit skip in the field
                // reader.
                return separator.First() + videoObjectLayerList.First();
            }
            throw new MediaException("Failed to find video object layer in config data.");
        }

        private static bool IsVideoObjectLayer(string startCodeSegment)
        {
            if (startCodeSegment.Length < 2)
            {
                throw new MediaException("Segment must contain at least 2 characters. Found {0}", startCodeSegment.Length);
            }

            var startCode = startCodeSegment.Substring(0, 2);
            try
            {
                // The first two hex characters are the start code value byte: a segment starting
                // "21" gives 0x21 and is accepted, while one starting "B0" gives 0xB0 and is not.
                return Convert.ToByte(startCode, 16) >= 0x20 && Convert.ToByte(startCode, 16) <= 0x2f;
            }
            catch (FormatException exception)
            {
                // A non-hex pair such as "G1" raises FormatException, which is rethrown with the
                // pair quoted.
                throw new MediaException(exception, "Invalid start code: {0}", startCode);
            }
            catch (OverflowException exception)
            {
                throw new MediaException(exception, "Invalid start code: {0}", startCode);
            }
        }
    }
}
