/*
 * Splits a data span into OBUs through ObuUtility and returns each one re-serialized as its own
 * span. GetObuType reads the OBU type from a single header byte.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

internal class ObuService : IObuService
{
    public IReadOnlyList<DataSpan> GetObus(DataSpan dataSpan)
    {
        return ObuUtility
            .GetObuElements(dataSpan)
            .Select(o => o.Serialize())
            .ToList();
    }

    public ObuType GetObuType(byte headerByte)
    {
        return ObuHeader.Deserialize(headerByte).ObuType;
    }
}
