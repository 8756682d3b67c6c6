/*
 * Writes and reads the Matroska Tracks element, a list of TrackEntry children. Serialize
 * concatenates each entry's serialized bytes, in list order, inside one Tracks element.
 * Deserialize reads children from a data provider and parses each TrackEntry through
 * TrackEntryElement.Deserialize, logging and skipping any other child.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    using System.Collections.Generic;
    using System.Linq;

    using Core.Logging;

    using Ebml;

    using static Core.Contracts.Parameter;

    internal class TracksElement : MasterElement
    {
        public TracksElement(IReadOnlyList<TrackEntryElement> trackEntries)
        {
            RequiresNotNull(trackEntries);

            this.TrackEntries = trackEntries;
        }

        public IReadOnlyList<TrackEntryElement> TrackEntries { get; }

        public DataSpan Serialize()
        {
            var trackEntrySpans = this.TrackEntries.Select(element =>
            {
                return element.Serialize();
            }).ToArray();

            return SerializeElement(
                (EbmlElementId)MatroskaElementId.Tracks,
                new DataSpan(trackEntrySpans));
        }

        public static TracksElement Deserialize(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            // An element with no content yields an empty list rather than an error.
            IList<TrackEntryElement> trackEntryElements = new List<TrackEntryElement>();
            for (ulong byteOffset = 0; byteOffset < elementDataSize;)
            {
                var element = BaseElementContent.Deserialize(dataProvider);
                byteOffset += element.Size;

                if (element.ElementId == (EbmlElementId)MatroskaElementId.TrackEntry)
                {
                    trackEntryElements.Add(TrackEntryElement.Deserialize(element.ElementDataSize, dataProvider));
                }
                else
                {
                    // Unexpected children are logged at debug level and their data is read and
                    // dropped, which keeps the provider aligned with the byte count.
                    Log.Debug(
                        $"Element ID '{element.ElementId}' not expected. Expected: {MatroskaElementId.TrackEntry}");
                    dataProvider(element.ElementDataSize);
                }

                byteOffset += element.ElementDataSize;
            }

            // The collected entries are copied into a List, which satisfies the IReadOnlyList the
            // constructor requires.
            return new TracksElement(trackEntryElements.ToList());
        }
    }
}
