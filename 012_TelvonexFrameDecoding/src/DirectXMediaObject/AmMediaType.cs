using System;
using System.Runtime.InteropServices;

namespace Telvonex.FrameDecoding.DirectXMediaObject
{
    /// <summary>
    /// The DirectShow AM_MEDIA_TYPE, passed to and filled by a DirectX Media Object. Disposing frees the format
    /// block (CoTaskMem) and releases the unknown pointer it holds.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class AmMediaType : IDisposable
    {
        public Guid majorType;
        public Guid subType;
        [MarshalAs(UnmanagedType.Bool)]
        public bool fixedSizeSamples;
        [MarshalAs(UnmanagedType.Bool)]
        public bool temporalCompression;
        public int sampleSize;
        public Guid formatType;
        public IntPtr unknownPointer;
        public int formatSize;
        public IntPtr formatPointer;

        public void Dispose()
        {
            if (formatPointer != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(formatPointer);
                formatPointer = IntPtr.Zero;
                formatSize = 0;
            }

            if (unknownPointer != IntPtr.Zero)
            {
                Marshal.Release(unknownPointer);
                unknownPointer = IntPtr.Zero;
            }
        }
    }
}
