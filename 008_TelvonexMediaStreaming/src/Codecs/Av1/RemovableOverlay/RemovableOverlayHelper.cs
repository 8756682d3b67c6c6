using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Codecs.Av1.RemovableOverlay;
/// <summary>
/// Contains methods for working with an AV1 Removable Overlay stream.
/// </summary>
internal static class RemovableOverlayHelper
{
    /// <summary>
    /// The UUID prefix of removable overlay video stream.
    /// </summary>
    private static readonly byte[] RemovableOverlaysStreamUuidPrefix = new byte[]
    {
        0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0x70, 0x66, 0x1E, 0xAB, 0x1E
    };

    /// <summary>Highest RovlMetadaData version currently supported in the SDK.</summary>
    private const byte MaxSupportedVersion = 2;

    /// <summary>
    /// Full 16-byte metadata id: 15-byte prefix followed by version 2.
    /// </summary>
    public static byte[] OverlayUuidVersion2 => RemovableOverlaysStreamUuidPrefix.Concat(new byte[] { 0x2 }).ToArray();

    public static ObuElement CreateRovlVersion2Metadata(
        ObuElement keyFrameFrameHeader,
        ObuElement pFrameFrameHeader,
        byte layerShown,
        bool layer0HasOverlay)
    {
        var metaData = new List<byte>();

        // ITU-T T.35 Defines that this frame type is used for user private information.
        // '1' is reserved for 'Country code 1' which indicates user information defined according to T.35.
        metaData.Add(FrameTypeService.UnregisteredUserPrivate);
        // Country code 2 (currently not in use) = '1000000'b. Indicates 128 extension byte sizes.
        // The first bit signals the end of the itu-t T.35 type. Because msb is sent first the order of the bits is inverted.
        // then apply the termination bit to the itu-t t.35 and the start overlay uuid byte.
        metaData.Add((byte)(0 << 6 | (1 << 7)));
        // country code 2 extension byte currently not in use
        // add the overlay uuid

        metaData.AddRange(OverlayUuidVersion2);

        // High nibble holds the shown layer, low nibble the version. For example layer 1 gives
        // 0x12.
        var rovlMetadaData = (byte)((layerShown << 4) | MaxSupportedVersion);
        // Exactly one layer is marked as holding the overlay.
        var layerContent0 = layer0HasOverlay ? LayerContent.Overlay : LayerContent.Plain;
        var layerContent1 = layer0HasOverlay ? LayerContent.Plain : LayerContent.Overlay;

        // Add layer configurations.
        metaData.AddTlv(tag: 0, new byte[] { rovlMetadaData, layerContent0, layerContent1 });

        // Contains the ref frame header.
        metaData.AddTlv(
            tag: layerShown == 0 ? 1 : 2,
            payload: ObuUtility.SerializeObuElement(keyFrameFrameHeader).ToByteArray());

        metaData.AddTlv(
            tag: layerShown == 0 ? 11 : 10,
            payload: ObuUtility.SerializeObuElement(pFrameFrameHeader).ToByteArray());

        metaData.Add(0x80); // Terminating byte of stream, according to conformance section and details are abstracted away from user.

        return new ObuElement(
            new ObuHeader
            {
                ObuType = ObuType.MetaData,
                HasSizeField = true
            },
            new DataSpan(metaData));
    }

    /// <summary>
    /// Adds a TLV entry to the given byte array.
    /// </summary>
    /// <param name="writer">Target Writer.</param>
    /// <param name="tag">Tag of the TLV entry.</param>
    /// <param name="payload">The payload of the TLV entry.</param>
    public static void AddTlv(this List<byte> writer, int tag, IReadOnlyList<byte> payload)
    {
        // Tag and length are LEB128-encoded, so a payload of 200 bytes gets a two-byte length.
        writer.AddRange(Leb128Helper.GetLeb128Bytes((uint)tag));
        writer.AddRange(Leb128Helper.GetLeb128Bytes((uint)payload.Count));
        writer.AddRange(payload);
    }

    /// <summary>
    /// Get RovlMetadata version.
    /// Possible return values:
    /// 255             - Max allowed version.
    /// Default(0)      - Not a RovlMetadata package or lesser than 18 bytes.
    /// </summary>
    public static byte GetRovlMetaDataVersion(ObuElement obuElement, ByteSequenceReader reader)
    {
        // 18 bytes cover the type byte, the country code byte and the 16-byte id.
        if (obuElement.Payload.Length < 18)
        {
            return default;
        }

        if (reader.Read() == FrameTypeService.UnregisteredUserPrivate)
        {
            // Skips the country code byte before reading the id.
            reader.Step(1);
            var metadataId = reader.Read(16).ToByteArray();

            if (!metadataId.Take(15).SequenceEqual(RemovableOverlaysStreamUuidPrefix))
            {
                return default;
            }

            // The last id byte is the version, so any byte value can come back; callers must
            // range-check it.
            return metadataId[15];
        }

        return default;
    }

    /// <summary>
    /// Get RovlMetadata version.
    /// Possible return values:
    /// 255             - Max allowed version.
    /// Default(0)      - Not a RovlMetadata package or lesser than 18 bytes.
    /// </summary>
    public static byte GetRovlMetaDataVersion(ObuElement obuElement)
    {
        var reader = new ByteSequenceReader(obuElement.Payload.ToByteArraySpan());
        return GetRovlMetaDataVersion(obuElement, reader);
    }

    /// <summary>
    /// Returns true if obu is ROVL metadata.
    /// </summary>
    /// <param name="obuElement">Obu to check.</param>
    public static bool IsRovlMetaData([NotNull] ObuElement obuElement)
    {
        if (obuElement.ObuHeader.ObuType != ObuType.MetaData)
        {
            return false;
        }

        var rovlMetadaVersion = GetRovlMetaDataVersion(obuElement);

        // Version 0 means not ROVL; versions above 2 are treated as not ROVL as well.
        return rovlMetadaVersion > 0 && rovlMetadaVersion <= MaxSupportedVersion;
    }

    /// <summary>
    /// Returns true if any of the given <see cref="ObuElement"/> containes removable overlay metadata.
    /// </summary>
    /// <param name="obuElements"><see cref="ObuElement"/>s to check.</param>
    public static bool ContainsRemovableOverlayMetadata(IReadOnlyList<ObuElement> obuElements)
    {
        return obuElements.Where(obu => obu.ObuHeader.ObuType == ObuType.MetaData).Any(IsRovlMetaData);
    }

    /// <summary>Tries to parse metadata from the given element.</summary>
    /// <param name="keyFrameObuElements">The <see cref="ObuElement"/>s that is parsed to get rovl metadata from.</param>
    /// <param name="removableOverlayMetadata"><see cref="RemovableOverlayMetadata"/> for the given Metadata.</param>
    public static bool TryParseMetadata(
        IReadOnlyList<ObuElement> keyFrameObuElements,
        out RemovableOverlayMetadata removableOverlayMetadata)
    {
        removableOverlayMetadata = null;

        // Only the first matching metadata OBU is used; any later ones are ignored.
        var rovlMetadaObuElement = keyFrameObuElements
            .Where(obu => obu.ObuHeader.ObuType == ObuType.MetaData)
            .FirstOrDefault(IsRovlMetaData);

        if (rovlMetadaObuElement == null)
        {
            return false;
        }

        return RemovableOverlayMetadata.TryCreate(
            rovlMetadaObuElement,
            out removableOverlayMetadata);
    }
}
