using System;
namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
	/// <summary>
	/// Flag values for IMediaObject::GetInputStatus
	/// </summary>
	[Flags()]
	public enum DmoInputStatusFlags
	{
		/// <summary>
		/// Zero means the object cannot take input until output is drained.
		/// </summary>
		None = 0x00,
		AcceptData = 0x00000001,
	}
	
}
