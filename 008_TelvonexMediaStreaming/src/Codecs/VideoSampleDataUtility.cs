/*
 * Converts a frame's NAL unit prefixes for H.264 and H.265 by passing its data and both prefix
 * formats to that codec's utility; any other encoding returns the frame data unchanged.
 */
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;

namespace Telvonex.MediaStreaming.Codecs
{
    internal static class VideoSampleDataUtility
    {
        public static DataSpan GetVideoSampleData(MediaFrame mediaFrame, VideoEncoding videoEncoding,
            NalUnitPrefixFormat sourceNalUnitPrefixFormat, NalUnitPrefixFormat targetNalUnitPrefixFormat)
        {
            return videoEncoding switch
            {
                VideoEncoding.H264 => H264NalUnitUtility.GetH264VideoSampleData(mediaFrame.Data, sourceNalUnitPrefixFormat, targetNalUnitPrefixFormat),
                VideoEncoding.H265 => H265NalUnitUtility.GetH265VideoSampleData(mediaFrame.Data, sourceNalUnitPrefixFormat, targetNalUnitPrefixFormat),
                _ => mediaFrame.Data
            };
        }
    }
}
