using System;
namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
	/// <summary>
	/// Flag values for IMediaObject::SetInputType and IMediaObject::SetOutputType.
	/// </summary>
	[Flags()]
	public enum DmoSetTypeFlags
	{
		None = 0x00,
		/// <summary>
		/// TestOnly checks a type without setting it; Clear removes the current type.
		/// </summary>
		TestOnly = 0x00000001,
		Clear = 0x00000002,
	}
}
