
/*
 * Abstract source of a codec's configuration bytes in two serialized layouts.
 */
namespace Telvonex.MediaStreaming.IsoIec14496
{
    internal abstract class ConfigHeader
    {
        public abstract byte[] GetMediaFrameData();

        public abstract byte[] GetMpeg2VideoInfoData();
    }
}
