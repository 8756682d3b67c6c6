using System;
using Telvonex.FrameDecoding.DirectXMediaObject.Flags;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.FrameDecoding.DirectXMediaObject
{
    /// <summary>
    /// The calls on a decoder media object that its users share: feeding a frame, and finding an output type.
    /// </summary>
    public static class MediaObjectUtility
    {
        private const int DMO_E_NO_MORE_ITEMS = unchecked((int)0x80040206);

        /// <summary>
        /// Hands the buffer (which holds the frame's data) to input stream 0, stamped with the frame's start time
        /// in ticks and marked as a sync point for key frames.
        /// </summary>
        public static void ProcessDmoInput(IMediaObject mediaObject, IMediaBuffer inputBuffer, MediaFrame mediaFrame)
        {
            var flags = DmoInputDataBuffers.Time;
            if (mediaFrame.IsSyncPoint)
            {
                flags |= DmoInputDataBuffers.SyncPoint;
            }

            Utility.ThrowExceptionForHResult(mediaObject.ProcessInput(0, inputBuffer, flags, mediaFrame.StartTime.Ticks, 0), "Failed processing input");
        }

        /// <summary>
        /// The first output type of stream 0 with the wanted subtype; it belongs to the caller.
        /// </summary>
        public static AmMediaType GetMatchingOutputMediaType(IMediaObject mediaObject, Guid desiredMediaSubType)
        {
            for (int typeIndex = 0; ; typeIndex++)
            {
                var mediaType = new AmMediaType();
                int hResult = mediaObject.GetOutputType(0, typeIndex, mediaType);
                if (hResult == DMO_E_NO_MORE_ITEMS)
                {
                    throw new GeneralMediaException($"The decoder has no output type {desiredMediaSubType}");
                }

                Utility.ThrowExceptionForHResult(hResult, "Failed getting output type");
                if (mediaType.subType == desiredMediaSubType)
                {
                    return mediaType;
                }

                mediaType.Dispose();
            }
        }
    }
}
