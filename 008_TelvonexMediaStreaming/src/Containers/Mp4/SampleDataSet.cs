/*
 * Keeps a frame provider together with where the video timing and the optional audio timing ended,
 * so that a later fragment's timing can pick up from these values.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
	internal class SampleDataSet
	{
		public NextMediaFrameProvider NextMediaFrameProvider { get; }

		public SampleDataSet(NextMediaFrameProvider nextMediaFrameProvider, uint videoEndTicksOffset, uint? audioEndTicksOffset = null)
		{
			NextMediaFrameProvider = nextMediaFrameProvider;
			VideoEndTicksOffset = videoEndTicksOffset;
			AudioEndTicksOffset = audioEndTicksOffset;
		}

		public uint VideoEndTicksOffset { get; }

		/// <summary>
		/// Stays null when the movie has no audio track.
		/// </summary>
		public uint? AudioEndTicksOffset { get; }
	}
}
