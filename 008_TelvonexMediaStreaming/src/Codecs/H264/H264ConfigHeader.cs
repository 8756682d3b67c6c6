/*
 * Holds the H.264 parameter sets that configure a decoder and writes them out as one byte stream
 * in which a start code precedes each set. Parse builds an instance from comma-separated base64
 * text, insists on at least one sequence and one picture parameter set, and uses the three-byte
 * start code. ToByteArray sizes a single buffer up front, then writes prefix and set for each
 * entry in list order.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Codecs.H264
{
    internal class H264ConfigHeader : ConfigHeader
    {
        private static readonly IByteSerializerProvider ByteSerializerProvider = TypeResolver.Resolve<IByteSerializerProvider>();

        private readonly IReadOnlyList<IReadOnlyList<byte>> parameterSets;
        private readonly byte[] startCodePrefixData;

        public H264ConfigHeader(IReadOnlyList<IReadOnlyList<byte>> parameterSets, H264StartCodePrefix startCodePrefix)
        {
            Parameter.RequiresNotNull(parameterSets, nameof(parameterSets));
            Parameter.Requires(parameterSets.Any(), nameof(parameterSets));
            Parameter.Requires(parameterSets.All(@set => @set != null), nameof(parameterSets));
            Parameter.RequiresNotNull(startCodePrefix, nameof(startCodePrefix));

            this.parameterSets = parameterSets;
            // The prefix is copied to an array once here, so ToByteArray can write it before every
            // set without converting it again.
            this.startCodePrefixData = startCodePrefix.Data.ToArray();
        }

        public IReadOnlyList<byte> SequenceParameterSet
        {
            get
            {
                // Only Parse checks that a sequence parameter set is present, not the constructor,
                // so this getter can still throw. When there are several, the first one in list
                // order wins.
                var sequenceParameterSets = parameterSets.Where(IsSequenceParameterSet).ToArray();
                if (sequenceParameterSets.Any())
                {
                    return sequenceParameterSets.First();
                }

                throw new MediaException("Missing sequence parameter set.");
            }
        }

        public static H264ConfigHeader Parse(string spropParameterSetsText)
        {
            Parameter.RequiresNotNull(spropParameterSetsText, nameof(spropParameterSetsText));

            // Each comma-separated piece is decoded on its own, so "A,B" gives two sets.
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

        public override byte[] ToByteArray()
        {
            // For example, sets of 10 and 4 bytes with a 3-byte prefix give (3+10)+(3+4) = 20
            // bytes.
            var configHeaderData = new byte[parameterSets.Sum(@set => startCodePrefixData.Length + @set.Count)];
            var writer = ByteSerializerProvider.ProvideByteSerializer(configHeaderData);
            foreach (var parameterSet in parameterSets)
            {
                writer.Write(startCodePrefixData);
                writer.Write(parameterSet.ToArray());
            }
            return configHeaderData;
        }

        private static bool IsSequenceParameterSet(IReadOnlyList<byte> set)
        {
            return GetNalUnitType(set) == H264NalUnitType.SequenceParameterSet;
        }

        private static bool IsPictureParameterSet(IReadOnlyList<byte> set)
        {
            return GetNalUnitType(set) == H264NalUnitType.PictureParameterSet;
        }

        private static H264NalUnitType GetNalUnitType(IReadOnlyList<byte> parameterSet)
        {
            const byte mask = 31;
            // The mask keeps the low five bits of the first byte, which hold the NAL unit type.
            // For example, 0x67 & 31 = 7.
            return (H264NalUnitType)(parameterSet[0] & mask);
        }

        private static byte[] GetBinaryParameterSet(string parameterSet)
        {
            try
            {
                return System.Convert.FromBase64String(parameterSet);
            }
            catch (System.FormatException exception)
            {
                // The bad base64 text is added to the message so it can be traced.
                throw new MediaException(exception, "Invalid parameter set: {0}", parameterSet);
            }
        }
    }
}
