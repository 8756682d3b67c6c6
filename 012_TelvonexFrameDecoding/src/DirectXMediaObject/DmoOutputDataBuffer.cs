using System.Reflection;
using System.Runtime.InteropServices;
using Telvonex.FrameDecoding.DirectXMediaObject.Flags;

namespace Telvonex.FrameDecoding.DirectXMediaObject
{
    /// <summary>
    /// Represents a Media Object's Outupt Data Buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [Obfuscation(Exclude = true)]
    public struct DmoOutputDataBuffer
    {
        /// <summary>
        /// Object that implements the IMediaBuffer interface and is valid
        //  // if dwStatus does not contain DMO_OUTPUT_DATA_BUFFERF_INCOMPLETE 
        /// </summary>
        [MarshalAs(UnmanagedType.Interface)]
        public IMediaBuffer buffer;

        /// <summary>
        ///  Bitwise combination of DMO_OUTPUT_DATA_BUFFER_FLAGS  could be 0.
        /// </summary>
        public DmoOutputDataBuffers status;

        /// <summary>
        ///     Reference time of the buffer. Valid if dwStatus contains DMO_OUTPUT_DATA_BUFFERF_TIME; otherwise ignored.
        /// </summary>
        public long timestamp;

        /// <summary>
        /// Reference time length of the buffer. Valid if dwStatus
        /// // contains DMO_OUTPUT_DATA_BUFFERF_TIMELENGTH; otherwise ignored.
        /// </summary>
        public long timelength;
    }
}
