/*
 * Carries the result of reading a fragment's samples: the provider that hands out its media
 * frames, and the end tick offsets of the video and, when there is one, the audio sample
 * collection.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    internal class SampleDataSet
    {
        public SampleDataSet(NextMediaFrameProvider nextMediaFrameProvider,
                             uint videoEndTicksOffset,
                             uint? audioEndTicksOffset = null)
        {
            NextMediaFrameProvider = nextMediaFrameProvider;
            VideoEndTicksOffset = videoEndTicksOffset;
            AudioEndTicksOffset = audioEndTicksOffset;
        }

        public NextMediaFrameProvider NextMediaFrameProvider { get; }

        public uint VideoEndTicksOffset { get; }

        /// <summary>
        /// Null when the movie has no audio track.
        /// </summary>
        public uint? AudioEndTicksOffset { get; }
    }
}
