/*
 * Builds and recognises the TOVL metadata OBUs that the two TOVL filters depend on. A payload is
 * TOVL metadata when its first byte is UnregisteredUserPrivate and, after one skipped byte, the
 * next 16 bytes equal OverlayUuid. CreateTovlMetadata writes that same prefix, then two TLV
 * entries holding serialized frame headers, which SetTovlOverlayFilter reads back by tag.
 * IsShowingLayer0 tells which layer a key frame shows by counting its frame header OBUs.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.Serialization;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Codecs.Av1.ToggleableOverlay
{
    internal static class ToggleableOverlayHelper
    {
        /// <summary>
        /// UUID identifying TOVL metadata in an unregistered user private metadata OBU.
        /// </summary>
        internal static readonly byte[] OverlayUuid =
        {
            0xaa, 0xaa, 0xaa, 0xaa, 0xaa, 0xaa, 0xaa, 0xaa, 0xaa, 0xaa, 0x70, 0x66, 0x1e, 0xab, 0x1e, 0x01,
        };

        internal const int KeyFrameReplacementFrameHeaderTlvTag = 1;
        internal const int NonKeyFrameReplacementFrameHeaderTlvTag = 11;

        /// <summary>
        /// Builds a metadata OBU in the layout that IsTovlMetaData accepts: type byte, one byte,
        /// OverlayUuid, then tag 1 holding the key frame header and tag 11 holding the non-key
        /// frame header, each serialized as a whole OBU.
        /// </summary>
        public static ObuElement CreateTovlMetadata([NotNull] ObuElement keyFrameFrameHeader, [NotNull] ObuElement nonKeyFrameFrameHeader)
        {
            var writer = new List<byte>();

            writer.Add(FrameTypeService.UnregisteredUserPrivate);
            writer.Add(0x80);
            writer.AddRange(OverlayUuid);

            writer.AddTlv(KeyFrameReplacementFrameHeaderTlvTag,
                keyFrameFrameHeader.SerializeObuElement().ToByteArray());
            writer.AddTlv(NonKeyFrameReplacementFrameHeaderTlvTag,
                nonKeyFrameFrameHeader.SerializeObuElement().ToByteArray());

            writer.Add(0x80);

            return new ObuElement(new ObuHeader { ObuType = ObuType.MetaData, HasSizeField = true },
                new DataSpan(writer));
        }

        public static void AddTlv([NotNull] this List<byte> writer, int tag, IReadOnlyList<byte> payload)
        {
            // Tag and length are LEB128-encoded to match the ReadLeb128 calls on the reading side,
            // so a 200-byte payload gets a two-byte length.
            writer.AddRange(Leb128Helper.GetLeb128Bytes((uint)tag));
            writer.AddRange(Leb128Helper.GetLeb128Bytes((uint)payload.Count));
            writer.AddRange(payload);
        }

        public static bool IsTovlMetaData([NotNull] ObuElement obuElement)
        {
            return IsTovlMetaData(obuElement, out _);
        }

        public static bool IsTovlMetaData([NotNull] ObuElement obuElement, out ByteSequenceReader reader)
        {
            // The reader is assigned before any check, so callers get it even when the result is
            // false; on true it sits just past the UUID, where the TLV entries begin.
            reader = new ByteSequenceReader(obuElement.Payload.ToByteArraySpan());

            var size = obuElement.Payload.Length;
            // 18 is the shortest payload that can hold the type byte, the skipped byte and the
            // 16-byte UUID; shorter payloads return false before anything is read.
            if (size < 18)
            {
                return false;
            }

            var metaDataType = reader.Read();
            if (metaDataType == FrameTypeService.UnregisteredUserPrivate)
            {
                reader.Step(1);
                var uuid = reader.Read(16).ToByteArray();
                if (uuid.SequenceEqual(OverlayUuid))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool ContainsToggleableOverlayMetadata([NotNull] IReadOnlyList<ObuElement> obuElements)
        {
            // Only metadata OBUs are tested, so frame OBUs whose payload happens to match the UUID
            // are ignored.
            return obuElements
                .Where(obu => obu.ObuHeader.ObuType == ObuType.MetaData)
                .Any(IsTovlMetaData);
        }

        internal static bool IsShowingLayer0([NotNull] IReadOnlyList<ObuElement> obuElements)
        {
            // One frame header gives true; two headers give false, and so does a frame with none.
            var count = obuElements.Count(o => o.ObuHeader.ObuType == ObuType.FrameHeader);

            // With TOVL, there is two frame headers for one layer. One frame header for TOVL layer 0 and one for layer 1.
            return count == 1;
        }
    }
}
