/*
 * Declares the buffer contract only. Positions are uint values, and removal is done in two steps:
 * first get a count from a set of next read positions, then pass that count to RemoveFrames.
 */
namespace Telvonex.MediaStreaming;

/// <summary>
/// The splitter's buffer of frames, addressed by increasing positions.
/// </summary>
internal interface IFrameBuffer
{
    uint FrameCount { get; }

    uint GetNextAddPosition();

    void AddFrame(MediaFrame frame);

    uint GetNumberOfFramesFromPosition(uint position);

    ulong GetBufferSize(uint position);

    uint? GetPositionOfLastVideoFrame();

    uint GetNextPosition(uint previousPosition);

    uint GetStartPositionOfLastGop();

    MediaFrame TryGetFrame(uint position);

    uint GetNumberOfFramesToRemove(IEnumerable<uint> nextReadPositions);

    void RemoveFrames(uint numberOfFramesToRemove);
}
