using System;

namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
	/// <summary>
	/// Flag values for the dwStatus member of the DMO_OUTPUT_DATA_BUFFER structure.
	/// </summary>
	[Flags()]
	public enum DmoOutputDataBufferFlags
	{
		None = 0x00,
		SyncPoint= 0x00000001,
		Time = 0x00000002,
		TimeLength = 0x00000004,
		/// <summary>
		/// InComplete sits at bit 24, apart from the low timing bits, so more output remains.
		/// </summary>
		InComplete = 0x01000000,
	}
}
