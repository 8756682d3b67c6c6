using System;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;

namespace Telvonex.MediaStreaming.Codecs.Av1.ToggleableOverlay
{
    internal class ToggleableOverlayService : IToggleableOverlayService
    {
        /// <summary>
        /// Returns false rather than throwing for any frame that is not video, or whose OBUs cannot
        /// be parsed.
        /// </summary>
        public bool ContainsToggleableOverlayMetadata(MediaFrame av1VideoKeyFrame)
        {
            // We will normally only try to check if stream is using toggle-able overlay when we see key frames.
            // P-frames probably also contain the TOVL metadata and will then return true.
            // This is necessary to set the filter to start filtering the P-frames.

            if (av1VideoKeyFrame.MajorFormat != MajorFormat.Video)
            {
                return false;
            }

            try
            {
                return ToggleableOverlayHelper.ContainsToggleableOverlayMetadata(av1VideoKeyFrame.Data.GetObuElements());
            }
            catch (System.Exception ex) when (ex.IsNotFatal())
            {
                // Note: We have a special scenario here where we deliberately handle an exception and swallow it.
                //
                // It is not a fatal exception we wish to report.
                // Instead it is commonly a normal scenario, because we wish to determine if the av1 media object has defined overlay metadata
                // which just won't exist in most cases of calling this method
                //
                // It is the caller's method implementation that needs to confirm what the
                // default case should be like - which is most cases of calling this method will return false
                return false;
            }
        }
    }
}
