/*
 * Upper-case MIME type strings for JPEG images, MP4V-ES, H.264, H.265 and AV1 video, and MPEG
 * audio, kept as compile-time constants.
 */
namespace IxtaLin.Recordings.Private
{
    internal class MimeTypeString
    {
        internal const string ImageJpeg = "IMAGE/JPEG";
        internal const string VideoMp4VEs = "VIDEO/MP4V-ES";
        internal const string VideoXh264 = "VIDEO/X-H264";
        internal const string VideoXh265 = "VIDEO/X-H265";
        internal const string VideoXav1 = "VIDEO/X-AV1";
        internal const string AudioMpeg = "AUDIO/MPEG";
    }
}
