/*
 * Extracts H.264 configuration from a sequence parameter set's raw bytes, NAL header included.
 */
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.IsoIec14496
{
    internal interface IH264ConfigurationService
    {
        H264Configuration GetH264Configuration(IReadOnlyList<byte> sequenceParameterSet);
    }
}
