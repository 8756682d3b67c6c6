/*
 * Declares a narrower COM view of a native MPEG decoder with uint setting words, picture and
 * user-data retrieval and a mirror switch.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Telvonex.FrameDecoding.Private
{
	/// <summary>
	/// This GUID differs from the MP4 interface's, so the object must answer QueryInterface for it
	/// separately, and a cast fails with InvalidCastException when it does not.
	/// </summary>
	[ComImport]
	[SuppressUnmanagedCodeSecurity]
	[Guid("e8f81ea3-4c67-4f85-ba08-490e67509d10")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[System.Reflection.Obfuscation(Exclude = true)]
	internal interface IAxMPEGDecoder
	{
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetAllParameters(out uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetAllParameters(out uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDecodeFlags(out uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDecodeFlags(uint decParams);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDecodeFlagsProps(uint decParams);

		/// <summary>
		/// Its slot position differs from the same-named MP4 member, so the two interfaces are not
		/// interchangeable.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetCurrentPicture(IntPtr buffer, out uint size);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetUserData(IntPtr buffer, out uint size);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetCallback();

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int RGBMirror(bool mirror);
	}
}
