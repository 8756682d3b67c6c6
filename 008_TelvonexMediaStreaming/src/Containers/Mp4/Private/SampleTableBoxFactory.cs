/*
 * Builds a sample table box whose description box holds the given entries. The timing, chunk and
 * chunk offset tables are created with no entries given, the default sample size is zero and the
 * size list is empty.
 */
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal static class SampleTableBoxFactory
{
    /// <summary>
    /// A shared empty size list, used by every table this factory creates.
    /// </summary>
    internal static readonly uint[] EntrySizes = new uint[0];

    public static SampleTableBox CreateSampleTableBox(IReadOnlyList<SampleEntry> sampleEntries)
    {
        return new SampleTableBox(new SampleDescriptionBox(sampleEntries),
                                  new TimeToSampleBox(),
                                  new SampleToChunkBox(null),
                                  new ChunkSmallOffsetBox(null),
                                  new SampleSizeBox(0, EntrySizes),
                                  null,
                                  null,
                                  null);
    }
}
