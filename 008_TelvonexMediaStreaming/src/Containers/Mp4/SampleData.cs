/*
 * Holds one sample: whether it is a sync point, its offset in timescale ticks, and its data bytes.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class SampleData
    {
        public SampleData(bool isSyncPoint, uint ticksOffset, DataSpan data)
        {
            this.IsSyncPoint = isSyncPoint;
            this.TicksOffset = ticksOffset;
            this.Data = data;
        }

        public bool IsSyncPoint { get; }

        public uint TicksOffset { get; }

        public DataSpan Data { get; }
    }
}
