/*
 * Extracts width, height, pixel aspect ratio and BitCount from MPEG-4 visual config bytes, which
 * are given raw to the constructor or as hex text to Parse. The constructor keeps the bytes and
 * parses at once. ParseHeader picks the first video object layer segment from the hex form with
 * GetVideoObjectLayer and turns it back into bytes. It then walks those bytes with one
 * BitSequenceReader, which SetAspectRatioInfo, ParseVopInfo and ParseDimensions advance in turn.
 * The reader only moves forward, so these calls must keep their bitstream order. Parse failures
 * surface as MediaException.
 */
namespace Telvonex.MediaStreaming
{
    using System;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    internal class Mpeg4ConfigHeader : ConfigHeader
    {
        /// <summary>
        /// These are values of the 2-bit shape field read in ParseHeader; the fourth possible
        /// value, 3, has no constant.
        /// </summary>
        private const byte BinaryOnly = 2;
        private const byte Rectangular = 0;
        private const byte SpriteStatic = 1;
        private const byte SpriteGmc = 2;
        /// <summary>
        /// The array is held by reference as passed, and both data getters return this same array,
        /// so a caller's change to it shows up everywhere.
        /// </summary>
        private readonly byte[] configHeader;

        /// <summary>
        /// Initializes a new instance of the <b>Mpeg4ConfigHeader</b> class.
        /// </summary>
        /// <param name="configHeader">Config header data in bytes, i.e. everything after the full visual object 
        /// start code (0x000001b6). Should not include user data (0x000001b2).</param>
        public Mpeg4ConfigHeader(byte[] configHeader)
        {
            Parameter.RequiresNotNull(configHeader, "configHeader");
            this.configHeader = configHeader;
            // Parsing runs inside the constructor, so a header that cannot be parsed makes
            // construction fail.
            this.ParseHeader();
        }

        /// <summary>
        /// Parses a media format configuration header from a hex string.
        /// </summary>
        /// <param name="text">Text containing the hex encoded config header.</param>
        /// <returns>Mpeg4ConfigHeader object</returns>
        /// <exception cref="MediaException">Could not parse media format configuration</exception>
        public static Mpeg4ConfigHeader Parse(string text)
        {
            Parameter.RequiresNotNull(text, "text");
            byte[] configHeader;
            try
            {
                // Only InvalidDataException from the hex conversion is wrapped here; exceptions
                // thrown by the constructor propagate unchanged.
                configHeader = HexConverter.ToBinary(text);
            }
            catch (System.IO.InvalidDataException ex)
            {
                throw new MediaException(ex, "Could not parse MPEG-4 config header from: {0}", text);
            }

            return new Mpeg4ConfigHeader(configHeader);
        }

        public override byte[] GetMediaFrameData()
        {
            return this.configHeader;
        }

        public override byte[] GetMpeg2VideoInfoData()
        {
            return this.configHeader;
        }

        /// <summary>
        /// Parses the header and populates this instance with width, height and 
        /// decode time information. Any existing information will be overwritten.
        /// </summary>
        private void ParseHeader()
        {
            // The bytes go to hex and back so the start-code search can work on strings; the bit
            // reader then sees only the chosen layer, starting at its 000001 prefix.
            var configHeaderHexString = HexConverter.ToHexString(this.configHeader);
            var videoObjectLayer = GetVideoObjectLayer(configHeaderHexString);
            var vol = new BitSequenceReader(GetBitSequence(videoObjectLayer));

            // Skips the 24-bit 000001 prefix, the 8-bit start-code byte and one more bit.
            vol.Step(33);
            // videoObjectLayerVerid stays 0 unless the flag below is set, so later tests against 1
            // treat a version that was never read as not 1.
            byte videoObjectLayerVerid = 0, isObjectLayerIdentifierByte = vol.ReadByte(8);
            if (isObjectLayerIdentifierByte == 0x12)
            {
                throw new MediaException("Unsupported video object type indication.");
            }

            var isObjectLayerIdentifier = vol.ReadBit();
            if (isObjectLayerIdentifier)
            {
                videoObjectLayerVerid = vol.ReadByte(4);
                vol.Step(3);
            }

            var videoPixelAspectRatio = vol.ReadByte(4);
            // This must run before the control-parameter flag is read, because the extended ratio
            // code takes two more bytes from the reader.
            this.SetAspectRatioInfo(videoPixelAspectRatio, vol);

            var isVolControlParameters = vol.ReadBit();
            if (isVolControlParameters)
            {
                vol.Step(3);
                var verLookupVolRestrictedInterlace = vol.ReadBit();
                // When set, 79 bits are skipped in one step, and the reader must land exactly
                // after them for the shape field to line up.
                if (verLookupVolRestrictedInterlace)
                {
                    vol.Step(79);
                }
            }

            // This 2-bit value is passed to ParseDimensions as the layer shape and is compared
            // with Rectangular and BinaryOnly there.
            var frameInformation = vol.ReadByte(2);
            // Shape 3 skips 4 extra bits unless the version is exactly 1, and that includes the
            // case where no version was read and it is still 0.
            if (3 == frameInformation && 1 != videoObjectLayerVerid)
            {
                vol.Step(4);
            }

            // Discards one bit between the shape field and the VOP time fields.
            vol.ReadBit();
            ParseVopInfo(vol);
            this.ParseDimensions(
                videoObjectLayerVerid, frameInformation, isObjectLayerIdentifier, vol);
        }

        private static byte[] GetBitSequence(string videoObjectLayer)
        {
            try
            {
                return HexConverter.ToBinary(videoObjectLayer);
            }
            catch (System.IO.InvalidDataException ex)
            {
                throw new MediaException(ex, "Video object layer contains invalid data: {0}", videoObjectLayer);
            }
        }

        private static void ParseVopInfo(BitSequenceReader bitSequenceReader)
        {
            // The 16-bit value only sizes the skip below and is then dropped.
            ushort vopTimeIncrementResolution = (ushort)bitSequenceReader.ReadULong(16);
            bitSequenceReader.ReadBit();
            var vopTimeIncrementInfo = bitSequenceReader.ReadBit();
            // When the flag is clear, no bits follow for this field and nothing is skipped.
            if (vopTimeIncrementInfo)
            {
                byte bitCount = 0;
                // Counts the bits needed to hold the resolution minus one, at least one, e.g.
                // 30000 gives 15 and 1 gives 1; a resolution of 0 skips nothing.
                if (0 < vopTimeIncrementResolution)
                {
                    vopTimeIncrementResolution = (ushort)Math.Max(vopTimeIncrementResolution - 1, 1);
                }

                while (0 < vopTimeIncrementResolution)
                {
                    ++bitCount;
                    vopTimeIncrementResolution = (ushort)(vopTimeIncrementResolution >> 1);
                }

                bitSequenceReader.Step(bitCount);
            }
        }

        private void ParseDimensions(
            int videoObjectLayerVerid,
            int videoObjectLayerShape,
            bool isObjectLayerIdentifier,
            BitSequenceReader bitSequenceReader)
        {
            // For BinaryOnly nothing is read or set, so Width, Height and BitCount keep whatever
            // values they already had.
            if (BinaryOnly != videoObjectLayerShape)
            {
                // Only rectangular layers carry a size. Each 13-bit value is framed by single bits
                // that are read and discarded, so width and height range from 0 to 8191.
                if (Rectangular == videoObjectLayerShape)
                {
                    bitSequenceReader.ReadBit();
                    this.Width = (int)bitSequenceReader.ReadULong(13);
                    bitSequenceReader.ReadBit();
                    this.Height = (int)bitSequenceReader.ReadULong(13);
                    bitSequenceReader.ReadBit();
                }

                // Without the identifier flag, the remaining fields are not read and 24 bits is
                // assumed.
                if (!isObjectLayerIdentifier)
                {
                    this.BitCount = 24;
                    return;
                }

                bitSequenceReader.Step(2);
                // Version 1 reads a 1-bit usage, which can only be 0 or 1, so SpriteGmc can be
                // reached only with other versions.
                var spriteUsage = 1 == videoObjectLayerVerid ?
                    bitSequenceReader.ReadByte(1) : bitSequenceReader.ReadByte(2);
                // Static usage skips 56 plus 9 bits and reads one more, 66 bits in all. GMC skips
                // only 9 bits, and a usage of 0 or 3 skips nothing.
                if (SpriteStatic == spriteUsage || SpriteGmc == spriteUsage)
                {
                    // static usage
                    if (SpriteGmc != spriteUsage)
                    {
                        bitSequenceReader.Step(56);
                    }

                    // SpriteStatic or SpriteGmc usage
                    bitSequenceReader.Step(9);
                    if (SpriteGmc != spriteUsage)
                    {
                        bitSequenceReader.ReadBit();
                    }
                }

                // Non-rectangular shapes read one extra bit here unless the version is 1.
                if (1 != videoObjectLayerVerid && Rectangular != videoObjectLayerShape)
                {
                    bitSequenceReader.ReadBit();
                }

                // When set, 4 bits are skipped and the next 4-bit value is tripled, so 10 gives a
                // BitCount of 30; otherwise 24 is used.
                bool notEightBitDepth = bitSequenceReader.ReadBit();
                if (notEightBitDepth)
                {
                    bitSequenceReader.Step(4);
                    this.BitCount = 3 * bitSequenceReader.ReadByte(4);
                    return;
                }

                this.BitCount = 24;
            }
        }

        private void SetAspectRatioInfo(byte aspectRatioInfoByte, BitSequenceReader bitSequenceReader)
        {
            // The value comes from a 4-bit read, so only 0 to 15 reach this switch, and 6 to 14
            // fall to the default of 1:1.
            switch ((Mpeg4AspectRatio)aspectRatioInfoByte)
            {
                // A zero code is only logged, and the ratio fields keep their previous values.
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_FORBIDDEN:
                    Log.Error("Invalid aspect_rate_info!");
                    break;
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_1_1:
                    this.PixelAspectRatioX = 1;
                    this.PixelAspectRatioY = 1;
                    break;
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_12_11:
                    this.PixelAspectRatioX = 12;
                    this.PixelAspectRatioY = 11;
                    break;
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_10_11:
                    this.PixelAspectRatioX = 10;
                    this.PixelAspectRatioY = 11;
                    break;
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_16_11:
                    this.PixelAspectRatioX = 16;
                    this.PixelAspectRatioY = 11;
                    break;
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_40_33:
                    this.PixelAspectRatioX = 40;
                    this.PixelAspectRatioY = 33;
                    break;
                case Mpeg4AspectRatio.MP4_ASPECT_RATIO_EXTPAR:
                    // The extended ratio reads an 8-bit numerator and an 8-bit denominator, so
                    // bytes 64 and 45 give 64:45. These 16 bits shift every later field.
                    this.PixelAspectRatioX = bitSequenceReader.ReadByte(8);
                    this.PixelAspectRatioY = bitSequenceReader.ReadByte(8);
                    break;
                default:
                    this.PixelAspectRatioX = 1;
                    this.PixelAspectRatioY = 1;
                    break;
            }
        }

        // Video object layer start code is 0x20 thru 0x2f
        private static string GetVideoObjectLayer(string hexData)
        {
            // Splitting on the hex prefix yields the text after each 000001 up to the next one, so
            // each segment starts with its two start-code digits. For example, a segment 2008...
            // qualifies because 0x20 is in range.
            var videoObjectLayers =
                from s in hexData.Split(new[] { "000001" }, StringSplitOptions.RemoveEmptyEntries)
                where IsVideoObjectLayer(s)
                select s;
            // ToList runs IsVideoObjectLayer on every segment, so a bad segment anywhere throws
            // even when a layer appears earlier.
            var videoObjectLayer = videoObjectLayers.ToList();
            if (videoObjectLayer.Any())
            {
                // Prefix the start code
                return "000001" + videoObjectLayer.First();
            }

            throw new MediaException("Failed to find video object layer in config data.");
        }

        private static bool IsVideoObjectLayer(string startCodeSegment)
        {
            // Segments shorter than two characters throw instead of being skipped.
            if (startCodeSegment.Length < 2)
            {
                throw new MediaException(
                    "Segment must contain at least 2 characters. Found {0}", startCodeSegment.Length);
            }

            var startCode = startCodeSegment.Substring(0, 2);
            try
            {
                // Convert.ToByte with base 16 accepts upper- or lower-case digits, and the range
                // check includes both ends.
                return Convert.ToByte(startCode, 16) >= 0x20 && Convert.ToByte(startCode, 16) <= 0x2f;
            }
            catch (FormatException ex)
            {
                throw new MediaException(ex, "Invalid start code: {0}", startCode);
            }
            catch (OverflowException ex)
            {
                throw new MediaException(ex, "Invalid start code: {0}", startCode);
            }
        }
    }
}
