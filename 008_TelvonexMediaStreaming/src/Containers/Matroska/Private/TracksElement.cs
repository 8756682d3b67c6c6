/*
 * Holds the list of track entries and converts it to and from a Tracks element. Serialize encodes
 * each entry in list order inside one Tracks element. Deserialize walks the body and passes each
 * TrackEntry child to TrackEntryElement.Deserialize. It skips any other child after writing a
 * debug log line.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class TracksElement
    {
        public TracksElement(IReadOnlyList<TrackEntryElement> trackEntries)
        {
            // A null list is refused; an empty one is allowed and serializes as a Tracks element
            // with an empty body.
            Parameter.RequiresNotNull(trackEntries);
            TrackEntries = trackEntries;
        }

        public IReadOnlyList<TrackEntryElement> TrackEntries { get; }

        public DataSpan Serialize()
        {
            IReadOnlyList<DataSpan> elements = TrackEntries.Select(element => element.Serialize()).ToArray();
            return EbmlElementSerializer.SerializeElement(EbmlElementId.Tracks, new DataSpan(elements));
        }

        public static TracksElement Deserialize(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            List<TrackEntryElement> trackEntries = new List<TrackEntryElement>();

            ulong bytesRead = 0;
            while (bytesRead < elementDataSize)
            {
                BaseElementContent elementContent = BaseElementContent.Deserialize(dataProvider);
                bytesRead += elementContent.Size;

                // This is the same bounds test as the other parsers use: the first comparison
                // keeps the unsigned subtraction from wrapping, and a child with unknown size
                // throws from ElementDataSize.
                if (bytesRead > elementDataSize || elementContent.ElementDataSize > elementDataSize - bytesRead)
                {
                    throw new GeneralMediaException(
                        $"Element size {elementContent.ElementDataSize} exceeds the size of the tracks element.");
                }

                // Matching uses EbmlElementId. Unexpected children are not errors: they are logged
                // at debug level and their bodies are skipped.
                if (elementContent.ElementId == EbmlElementId.TrackEntry)
                    trackEntries.Add(TrackEntryElement.Deserialize(elementContent.ElementDataSize, dataProvider));
                else
                {
                    Log.Debug(
                        $"Element ID '{elementContent.ElementId}' not expected. Expected: {MatroskaElementId.TrackEntry}");
                    dataProvider(elementContent.ElementDataSize);
                }

                bytesRead += elementContent.ElementDataSize;
            }

            // Returns a new list, and an empty body gives no entries.
            return new TracksElement(trackEntries.ToList());
        }
    }
}
