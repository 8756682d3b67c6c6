/*
 * Maps each NAL unit prefix format to its prefix size in bytes: 4, 3, 2 or 1.
 * NalUnitPrefixFormat.None and any other value fail through Asserter.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming;

internal static class NalUnitPrefixFormatExtensions {
    public static uint GetPrefixLength(
        this NalUnitPrefixFormat format) =>
            format switch {
                NalUnitPrefixFormat.FourByteLengthField => 4,
                NalUnitPrefixFormat.FourByteStartCode => 4,
                NalUnitPrefixFormat.ThreeByteStartCode => 3,
                NalUnitPrefixFormat.TwoByteLengthField => 2,
                NalUnitPrefixFormat.OneByteLengthField => 1,
                _ => throw Asserter.FailException("Invalid NAL unit prefix format: {0}", format)
            };
}
