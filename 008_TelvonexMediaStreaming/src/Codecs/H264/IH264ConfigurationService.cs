/*
 * Contract for turning a list of H.264 parameter sets into a configuration.
 */
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Codecs.H264
{
    internal interface IH264ConfigurationService
    {
        H264Configuration GetH264Configuration(IReadOnlyList<DataSpan> parameterSets);
    }
}
