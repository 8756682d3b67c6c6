using System;
namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
	/// <summary>
	/// Input stream information flags for IMediaObject::GetInputStreamInfo.
	/// </summary>
	[Flags()]
	public enum DmoInputStreamInfoFlags 
	{
		None = 0x00,
		/// <summary>
		/// Values mirror native DMO_INPUT_STREAMF bits; any other bit breaks the native contract.
		/// </summary>
		WholeSamples = 0x00000001,
		SingleSamplePerBuffer = 0x00000002,
		FixedSampleSize = 0x00000004,
		HoldsBuffers = 0x00000008
	}
}
