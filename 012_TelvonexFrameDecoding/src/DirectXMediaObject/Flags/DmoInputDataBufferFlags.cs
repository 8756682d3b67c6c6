using System;
namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
	/// <summary>
	/// Input buffer flag values for IMediaObject::ProcessInput.
	/// </summary>
	[Flags()]
	public enum DmoInputDataBufferFlags
	{
		None = 0x00,
		/// <summary>
		/// Values must match the native DMO_INPUT_DATA_BUFFER flags bit for bit.
		/// </summary>
		SyncPoint= 0x00000001,
		Time = 0x00000002,
		TimeLength = 0x00000004,
	}
}
