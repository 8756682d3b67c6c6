using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Telvonex.FrameDecoding.DirectXMediaObject
{
    /// <summary>
    /// Interface for a buffer; each DMO creates its own buffers.
    /// Buffers are allocated asynchronously by the DMO and are given to the application on the ProcessOutput() method.
    /// </summary>
    [ComImport]
    [SuppressUnmanagedCodeSecurity]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("59EFF8B9-938C-4A26-82F2-95CB84CDC837")]
    [Obfuscation(Exclude = true)]
    public interface IMediaBuffer
    {
        /// <summary>
        /// Adjusts the length of the valid in a buffer; the length cannot exceed the buffer's maximum length. By default, the length is set to zero.
        /// </summary>
        /// <param name="length">Length of valid data in the buffer.</param>
        /// <returns>If successful, returns S_OK; otherwise, returns an E_* error code.</returns>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetLength(uint length);

        /// <summary>
        /// Retrieves the maximum length of the buffer.
        /// </summary>
        /// <param name="maxLength">Receives the maximum amount of data (in bytes) that the buffer can contain.</param>
        /// <returns>If successful, returns S_OK; otherwise, returns an E_* error code.</returns>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetMaxLength(out uint maxLength);

        /// <summary>
        /// Retrieves the buffer and the length of the valid data in the buffer.
        /// </summary>
        /// <param name="buffer">Receives an IntPtr pointer to the buffer.</param>
        /// <param name="length">Receives the length of the valid data in bytes.</param>
        /// <returns>If successful, returns S_OK; otherwise, returns an E_* error code.</returns>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetBufferAndLength(out IntPtr buffer, out uint length);
    }
}
