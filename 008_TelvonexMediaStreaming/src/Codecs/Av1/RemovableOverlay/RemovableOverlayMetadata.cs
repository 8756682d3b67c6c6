/*
 * Parses removable overlay (ROVL) metadata from a metadata OBU into the shown layer, one content
 * byte per layer and two replacement frame header OBUs. TryCreate gets the version from
 * RemovableOverlayHelper and dispatches to a version 1 or version 2 parser; each reads
 * type-length-value entries whose type and length are LEB128 values. Every instance passes the
 * private constructor's checks, which throw GeneralMediaException, so holders can index layer 0
 * and use both headers without further checks.
 */
using System;
using System.Linq;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Codecs.Av1.RemovableOverlay;

/*
 * This represents the Removable Overlay MetaData defined by AOM.
 */
internal class RemovableOverlayMetadata
{
    /// <summary>
    /// Index of the displayed layer; the constructor guarantees it is below the number of layer
    /// content entries.
    /// </summary>
    private readonly int layerShown;
    private readonly ByteArraySpan layerContents;

    private RemovableOverlayMetadata(
        int layerShown,
        ObuElement keyFrameReplacementFrameHeader,
        ObuElement interFrameReplacementFrameHeader,
        ByteArraySpan layerContents)
    {
        ThrowMediaExceptionOnInvalidParameters(
            layerShown,
            layerContents,
            keyFrameReplacementFrameHeader,
            interFrameReplacementFrameHeader);

        KeyFrameReplacementFrameHeader = keyFrameReplacementFrameHeader;
        InterFrameReplacementFrameHeader = interFrameReplacementFrameHeader;

        this.layerShown = layerShown;
        this.layerContents = layerContents;
    }

    public ObuElement KeyFrameReplacementFrameHeader { get; }
    public ObuElement InterFrameReplacementFrameHeader { get; }
    public bool IsShowingLayer0 => layerShown == 0;
    public bool Layer0HasOverlay => layerContents[0] == LayerContent.Overlay;

    public static bool TryCreate(
        ObuElement metaData,
        out RemovableOverlayMetadata? removableOverlayMetadata)
    {
        removableOverlayMetadata = null;
        var metaDataSpan = new ByteSequenceReader(metaData.Payload.ToByteArraySpan());
        // Version 0 and unknown versions yield false. Versions 1 and 2 yield true or throw,
        // because their parsers report bad input with exceptions rather than null.
        return RemovableOverlayHelper.GetRovlMetaDataVersion(metaData, metaDataSpan) switch
        {
            0 => false,
            1 => (removableOverlayMetadata = CreateFromVersion1(metaDataSpan)) is not null,
            2 => (removableOverlayMetadata = CreateFromVersion2(metaDataSpan)) is not null,
            _ => false
        };
    }

    private static RemovableOverlayMetadata? CreateFromVersion1(ByteSequenceReader reader)
    {
        ObuElement? keyFrameReplacementFrameHeader = null;
        ObuElement? interFrameReplacementFrameHeader = null;

        try
        {
            // The loop stops once one byte or fewer remains, so a lone trailing byte is never
            // parsed as a type.
            while (reader.RemainingBytes > 1)
            {
                var type = reader.ReadLeb128();
                var length = reader.ReadLeb128();

                // Unknown TLV types are consumed here: their payload bytes are read past so the
                // next loop pass reads the following type and length.
                switch ((RemovableOverlayMetadataType)type)
                {
                    case RemovableOverlayMetadataType.KeyFrameReplacementFrameHeader:
                        // The value bytes are parsed as OBUs and only the first is kept. An empty
                        // value leaves the header null, and a later entry of the same type
                        // overwrites an earlier one.
                        keyFrameReplacementFrameHeader =
                            ObuUtility.GetObuElements((DataSpan)reader.Read(length)).FirstOrDefault();
                        break;
                    case RemovableOverlayMetadataType.InterFrameReplacementFrameHeader:
                        interFrameReplacementFrameHeader =
                            ObuUtility.GetObuElements((DataSpan)reader.Read(length)).FirstOrDefault();
                        break;
                    default:
                        reader.Read(length);
                        break;
                }
            }
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            // Any non-fatal exception from the reader or from OBU parsing is rewrapped as
            // GeneralMediaException, with the original kept as the inner exception.
            throw new GeneralMediaException("Failed to parse ROVL metadata OBU", e);
        }

        if (keyFrameReplacementFrameHeader is null || interFrameReplacementFrameHeader is null)
        {
            throw new GeneralMediaException("Failed to parse ROVL metadata OBU");
        }

        // Set always layer 0 shown and layer 0 as overlay layer
        return new RemovableOverlayMetadata(
            0,
            keyFrameReplacementFrameHeader,
            interFrameReplacementFrameHeader,
            new ByteArraySpan(new byte[] { 1, 0 }));
    }

    /// <summary>
    /// Unlike version 1, reader failures here are not rewrapped. The layer filter entry supplies
    /// the shown layer and layer contents instead of fixed values.
    /// </summary>
    private static RemovableOverlayMetadata CreateFromVersion2(ByteSequenceReader reader)
    {
        ObuElement? keyFrameReplacementFrameHeader = null;
        ObuElement? interFrameReplacementFrameHeader = null;
        var layerShown = 0;
        var layerContents = new ByteArraySpan();

        while (reader.RemainingBytes > 1)
        {
            var type = (RemovableOverlayMetadataType)reader.ReadLeb128();
            var length = reader.ReadLeb128();
            switch (type)
            {
                case RemovableOverlayMetadataType.LayerFilter:
                    var layerFilter = reader.Read(1);
                    // The filter is one byte: the high nibble is the shown layer and the low
                    // nibble is the layer count, and the entry length must cover that byte plus
                    // one byte per layer. Example: 0x13 means layer 1 shown of 3, so the length
                    // must be 4 and three content bytes follow.
                    layerShown = (layerFilter[0] & 0xf0) >> 4;
                    var layerCount = layerFilter[0] & 0x0f;
                    // A count of 1 passes this range check but is still rejected by the
                    // constructor, which needs at least two layers.
                    if ((layerCount <= 0) || (layerCount >= 7))
                    {
                        throw new GeneralMediaException(
                            $"Expected number of layers {layerCount} to be in range [1,6]");
                    }

                    if (layerCount != length - 1)
                    {
                        throw new GeneralMediaException(
                            $"Expected {layerCount} and remaining TLV length {length - 1} to match.");
                    }

                    if (layerShown >= layerCount)
                    {
                        throw new GeneralMediaException($"Expected layer shown {layerShown} to not match or exceed {layerCount}");
                    }

                    layerContents = reader.Read((uint)layerCount);
                    break;
                case RemovableOverlayMetadataType.KeyFrameReplacementFrameHeader:
                // Both the original and V2 type codes fill the same field, keeping the value's
                // first OBU as in version 1.
                case RemovableOverlayMetadataType.KeyFrameReplacementFrameHeaderV2:
                    keyFrameReplacementFrameHeader =
                        ObuUtility.GetObuElements((DataSpan)reader.Read(length)).FirstOrDefault();
                    break;
                case RemovableOverlayMetadataType.InterFrameReplacementFrameHeaderV2:
                case RemovableOverlayMetadataType.InterFrameReplacementFrameHeader:
                    interFrameReplacementFrameHeader =
                        ObuUtility.GetObuElements((DataSpan)reader.Read(length)).FirstOrDefault();
                    break;
                default:
                    reader.Read(length);
                    break;
            }
        }

        // If no layer filter entry was seen, layerShown is 0 and layerContents keeps its initial
        // value, so the constructor's checks decide whether that is accepted.
        return new RemovableOverlayMetadata(
            layerShown,
            keyFrameReplacementFrameHeader,
            interFrameReplacementFrameHeader,
            layerContents);
    }

    private static void ThrowMediaExceptionOnInvalidParameters(
        int layerShown,
        ByteArraySpan layerContents, 
        ObuElement? keyFrameReplacementFrameHeader,
        ObuElement? interFrameReplacementFrameHeader)
    {
        void Ensure(bool cond, string failMessage)
        {
            if (cond == false)
            {
                throw new GeneralMediaException(failMessage);
            }
        }

        // The checks run in this order, so with layerShown 2 and a single layer entry the
        // shown-layer message is reported, not the length one.
        Ensure(layerShown < layerContents.Length, $"Expected {layerShown}<{layerContents.Length}");
        Ensure(layerContents.Length >= 2, $"Expected {layerContents.Length} >= 2");
        // A null header here comes from a version 2 stream that lacks the entry, or from an entry
        // whose value held no OBU.
        Ensure(keyFrameReplacementFrameHeader is not null, "Expected keyFrameReplacementFrameHeader to not be null");
        Ensure(interFrameReplacementFrameHeader is not null, "Expected interFrameReplacementFrameHeader to not be null");
    }
}
