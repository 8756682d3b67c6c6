/*
 * Contract that builds DirectShow sequence header data from H.264 parameter sets or from H.265
 * VPS, SPS and PPS lists. It also reads H.264 or H.265 configuration data back from such a header.
 */
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Private.DirectShow
{
    internal interface ISequenceHeaderService
    {
        DataSpan GetH264SequenceHeaderData(IReadOnlyList<DataSpan> parameterSets);

        DataSpan GetH265SequenceHeaderData(IReadOnlyList<DataSpan> vpsList, IReadOnlyList<DataSpan> spsList, IReadOnlyList<DataSpan> ppsList);

        H264ConfigurationData GetH264ConfigurationData(ByteArraySpan sequenceHeader);

        H265ConfigurationData GetH265ConfigurationData(ByteArraySpan sequenceHeader);
    }
}
