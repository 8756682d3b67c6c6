/*
 * An IMediaBuffer over CoTaskMem memory allocated once in the constructor. Callers write data
 * through the pointer from GetBufferAndLength and record how much is valid with SetLength.
 */
using System;
using System.Runtime.InteropServices;

namespace Telvonex.FrameDecoding.DirectXMediaObject
{
    /// <summary>
    /// An <see cref="IMediaBuffer"/> over a block of unmanaged memory of a fixed maximum length.
    /// </summary>
    public class MediaBuffer : IMediaBuffer, IDisposable
    {
        private const int E_INVALIDARG = unchecked((int)0x80070057);

        private readonly uint maxLength;
        private IntPtr buffer;
        /// <summary>
        /// The valid length; it starts at 0 and never exceeds maxLength.
        /// </summary>
        private uint length;

        public MediaBuffer(uint maxLength)
        {
            this.maxLength = maxLength;
            buffer = Marshal.AllocCoTaskMem((int)maxLength);
        }

        public int SetLength(uint newLength)
        {
            // A length over the maximum returns E_INVALIDARG and keeps the old length, so a media
            // object can't claim more data than was allocated.
            if (newLength > maxLength)
            {
                return E_INVALIDARG;
            }

            length = newLength;
            return Utility.S_Ok;
        }

        public int GetMaxLength(out uint maxLength)
        {
            maxLength = this.maxLength;
            return Utility.S_Ok;
        }

        public int GetBufferAndLength(out IntPtr buffer, out uint length)
        {
            buffer = this.buffer;
            length = this.length;
            return Utility.S_Ok;
        }

        public void Dispose()
        {
            // After Dispose, GetBufferAndLength returns a zero pointer; a second Dispose does
            // nothing.
            if (buffer != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(buffer);
                buffer = IntPtr.Zero;
            }
        }
    }
}
