using System;
using System.Runtime.InteropServices;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.FrameDecoding.DirectXMediaObject
{
    /// <summary>
    /// HRESULT checks and the class id of the decoder DMO for a video.
    /// </summary>
    public static class Utility
    {
        public const int S_Ok = 0;

        // Windows' own decoder media objects (wmcodecdsp.h): the H.264 and MPEG-4 part 2 decoders.
        private static readonly Guid H264DecoderClsId = new Guid("62CE7E72-4C71-4D20-B15D-452831A87D9D");
        private static readonly Guid Mpeg4DecoderClsId = new Guid("2A11BAE2-FE6E-4249-864B-9E9ED6E8DBC2");

        /// <summary>
        /// Throws a <see cref="COMException"/> with the message for a failure code; success codes pass.
        /// </summary>
        public static void ThrowExceptionForHResult(int hResult, string message)
        {
            if (hResult < 0)
            {
                throw new COMException(message, hResult);
            }
        }

        public static Guid GetClsIdForMediaType(VideoInformation videoInformation)
        {
            switch (videoInformation.VideoEncoding)
            {
                case VideoEncoding.H264:
                    return H264DecoderClsId;
                case VideoEncoding.Mpeg4:
                    return Mpeg4DecoderClsId;
                default:
                    throw new GeneralMediaException($"No decoder media object for {videoInformation.VideoEncoding}");
            }
        }
    }
}
