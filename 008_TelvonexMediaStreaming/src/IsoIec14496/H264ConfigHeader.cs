/*
 * Holds H.264 parameter sets, each a raw NAL unit, and writes them out in two layouts. Parse
 * decodes a comma-separated Base64 list, requires at least one sequence and one picture parameter
 * set, and uses the three-byte start code prefix. GetMpeg2VideoInfoData writes each set behind a
 * 2-byte big-endian length, and GetMediaFrameData writes each set behind the start code prefix.
 * Both outputs keep the sets in their input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.IsoIec14496
{
    internal class H264ConfigHeader : ConfigHeader
    {
        private readonly IReadOnlyList<IReadOnlyList<byte>> parameterSets;
        private readonly byte[] startCodePrefixData;

        public H264ConfigHeader(IReadOnlyList<IReadOnlyList<byte>> parameterSets, H264StartCodePrefix startCodePrefix)
        {
            Parameter.RequiresNotNull(parameterSets);
            // The constructor checks only that the list is not empty; Parse alone checks that both
            // parameter set types are present.
            Parameter.Requires(parameterSets.Any());
            Parameter.Requires(parameterSets.All(set => set != null));
            Parameter.RequiresNotNull(startCodePrefix);

            this.parameterSets = parameterSets;
            // ToArray copies the prefix bytes once, so each GetMediaFrameData call reuses that
            // array.
            startCodePrefixData = startCodePrefix.Data.ToArray();
        }

        public IReadOnlyList<byte> SequenceParameterSet
        {
            get
            {
                // Returns the first sequence parameter set in list order. A header built directly
                // through the constructor may lack one, so the exception is still needed.
                var sequenceParameterSets = parameterSets.Where(IsSequenceParameterSet).ToArray();
                if (sequenceParameterSets.Any())
                {
                    return sequenceParameterSets.First();
                }

                throw new MediaException("Missing sequence parameter set.");
            }
        }

        private static readonly IByteSerializerProvider ByteSerializerProvider = TypeResolver.Resolve<IByteSerializerProvider>();

        public static H264ConfigHeader Parse(string spropParameterSetsText)
        {
            Parameter.RequiresNotNull(spropParameterSetsText);

            // Every entry is decoded before the checks below, so a bad Base64 entry fails first
            // with its own message.
            var parameterSets = spropParameterSetsText.Split(',').Select(GetBinaryParameterSet).ToArray();

            if (!parameterSets.Any(IsSequenceParameterSet))
            {
                throw new MediaException("Missing sequence parameter set.");
            }

            if (!parameterSets.Any(IsPictureParameterSet))
            {
                throw new MediaException("Missing picture parameter set.");
            }

            return new H264ConfigHeader(parameterSets, H264StartCodePrefix.ThreeByte);
        }

        public override byte[] GetMpeg2VideoInfoData()
        {
            // Each set needs 2 length bytes plus its payload, so sets of 10 and 4 bytes give 12 +
            // 6 = 18 bytes.
            var buffer = new byte[parameterSets.Select(set => 2 + set.Count).Sum()];
            var serializer = ByteSerializerProvider.ProvideByteSerializer(buffer);

            foreach (var set in parameterSets)
            {
                var length = (ushort)set.Count;
                serializer.Write(BitManipulator.UInt16ToBigEndian(length));
                serializer.Write(set.ToArray());
            }

            return buffer;
        }

        public override byte[] GetMediaFrameData()
        {
            // With the three-byte prefix, sets of 10 and 4 bytes need 13 + 7 = 20 bytes.
            var buffer = new byte[parameterSets.Select(set => startCodePrefixData.Length + set.Count).Sum()];
            var serializer = ByteSerializerProvider.ProvideByteSerializer(buffer);

            foreach (var set in parameterSets)
            {
                serializer.Write(startCodePrefixData);
                serializer.Write(set.ToArray());
            }

            return buffer;
        }

        private static bool IsSequenceParameterSet(IReadOnlyList<byte> set) => GetNalUnitType(set) == H264NalUnitType.SequenceParameterSet;

        private static bool IsPictureParameterSet(IReadOnlyList<byte> set) => GetNalUnitType(set) == H264NalUnitType.PictureParameterSet;

        private static H264NalUnitType GetNalUnitType(IReadOnlyList<byte> parameterSet)
        {
            // nal_unit_type is the low five bits of the NAL header byte: 0x67 & 0x1F = 7
            // (sequence) and 0x68 & 0x1F = 8 (picture).
            const byte typeMask = 0b00011111;
            return (H264NalUnitType)(parameterSet[0] & typeMask);
        }

        private static byte[] GetBinaryParameterSet(string parameterSet)
        {
            try
            {
                return Convert.FromBase64String(parameterSet);
            }
            catch (FormatException exception)
            {
                // Format errors are rethrown as MediaException carrying the offending entry text.
                throw new MediaException(exception, "Invalid parameter set: {0}", parameterSet);
            }
        }
    }
}
