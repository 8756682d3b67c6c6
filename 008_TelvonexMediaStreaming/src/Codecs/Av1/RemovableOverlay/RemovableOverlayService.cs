/*
 * Reports whether a video frame's OBUs contain removable overlay metadata. A non-video frame, or
 * any non-fatal exception from parsing or detection, gives false, so malformed data reads as
 * having no metadata.
 */
using System;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;

namespace Telvonex.MediaStreaming.Codecs.Av1.RemovableOverlay;

internal class RemovableOverlayService : IRemovableOverlayService
{
    public bool ContainsRemovableOverlayMetadata(MediaFrame av1VideoKeyFrame)
    {
        if (av1VideoKeyFrame.MajorFormat != MajorFormat.Video)
        {
            return false;
        }

        try
        {
            return RemovableOverlayHelper.ContainsRemovableOverlayMetadata(
                ObuUtility.GetObuElements(av1VideoKeyFrame.Data));
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            return false;
        }
    }
}
