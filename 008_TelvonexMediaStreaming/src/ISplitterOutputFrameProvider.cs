/*
 * Lets a splitter output fetch frames by position and advance positions.
 */
using System.Threading;

namespace Telvonex.MediaStreaming
{
    internal interface ISplitterOutputFrameProvider
    {
        MediaFrame GetFrame(uint position, CancellationToken ct);

        uint GetNextPosition(uint previousPosition);
    }
}
