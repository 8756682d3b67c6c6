using System;
namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
	/// <summary>
	/// Flag values for IMediaObject::ProcessOutput
	/// </summary>
	[Flags()]
	public enum DmoProcessOutputFlags : int
	{
		None = 0x00,
		/// <summary>
		/// Passed to ProcessOutput; the value must stay 1 to match the native flag.
		/// </summary>
		DiscardWhenNoBuffer = 0x00000001,
	}
	
}
