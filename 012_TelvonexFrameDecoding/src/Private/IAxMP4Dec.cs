/*
 * Declares a managed COM view of a native decoder object for reading and writing 32-bit setting
 * words and for copying the current picture or user data into a buffer the caller supplies. The
 * runtime binds it when a COM object is cast to this interface, and each call returns its HRESULT
 * rather than throwing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Telvonex.FrameDecoding.Private
{
	/// <summary>
	/// Because the interface derives only from IUnknown, members map to vtable slots in declared
	/// order, so reordering, inserting or removing one makes calls land on the wrong native method.
	/// </summary>
	[ComImport]
	[SuppressUnmanagedCodeSecurity]
	[Guid("6ff6697e-507b-4753-9afb-7542ea0cd5bb")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[System.Reflection.Obfuscation(Exclude = true)]
	internal interface IAxMP4Dec
	{
		/// <summary>
		/// PreserveSig hands back the native HRESULT as an int instead of raising an exception, so
		/// callers must check for a negative result themselves.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetAllParameters(out uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetAllParameters(out uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDeinterlaceFlags(out uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDeinterlaceFlags(uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDeinterlaceFlagsProps(uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDecodeFlags(out uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDecodeFlags(uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDecodeFlagsProps(uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDeblockFlags(out uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDeblockFlags(uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDeblockFlagsProps(uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetQualitySettings(out uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetQualitySettings(uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetQualitySettingsProps(uint decParams);

		/// <summary>
		/// The caller owns buffer and must keep the memory valid for the whole call; size comes
		/// back through the out parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetCurrentPicture(IntPtr buffer, out uint size);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetUserData(IntPtr buffer, out uint size);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetCallback();

		/// <summary>
		/// This member is still bound by position, so it must remain last to keep its slot.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int RGBMirror(bool mirror);
	}
}
