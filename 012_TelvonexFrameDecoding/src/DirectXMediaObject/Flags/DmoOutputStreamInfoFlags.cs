using System;

namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
	/// <summary>
	/// Output stream information flags for IMediaObject::GetOutputStreamInfo.
	/// </summary>
	[Flags()]
	public enum DmoOutputStreamInfoFlags : int
	{
		None = 0x00,
		WholeSamples = 0x00000001,
		SingleSamplePerBuffer = 0x00000002,
		FixedSampleSize = 0x00000004,
		/// <summary>
		/// Bits must equal the native DMO_OUTPUT_STREAMF values; the int base matches the native
		/// DWORD width.
		/// </summary>
		Discardable	 = 0x00000008,
		Optional  = 0x00000010,
	}
}
