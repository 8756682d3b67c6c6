/*
 * Declares a COM view of deinterlace, deblock and quality settings as signed 32-bit values, each
 * with a getter, a setter and a Props setter, but no picture access.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Telvonex.FrameDecoding.Private
{
	[ComImport]
	[SuppressUnmanagedCodeSecurity]
	[Guid("ad61a4b9-b878-47c8-a2fa-ff18786dc520")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[System.Reflection.Obfuscation(Exclude = true)]
	internal interface IAxMpegDecoder2
	{
		/// <summary>
		/// Using int rather than the other interfaces' uint changes only the sign seen in managed
		/// code, because the same 32 bits cross the boundary.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDeinterlaceFlags(out int value);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDeinterlaceFlags(int value);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDeinterlaceFlagsProps(int value);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDeblock(out int value);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDeblock(int value);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDeblockProps(int value);

		/// <summary>
		/// The HRESULT is the return value, so check it before trusting setting.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetQualitySettings(out int setting);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetQualitySettings(int setting);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetQualitySettingsProps(int setting);
	}
}
