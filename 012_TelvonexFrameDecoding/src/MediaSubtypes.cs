/*
 * Holds fixed GUID identifiers that are read by name. FrameDecoder matches Rgb32 and Rgb24 against
 * a requested subtype and writes Video and VideoInfoHeader2 into the media type it builds.
 */
namespace Telvonex.FrameDecoding;

public static class MediaSubtypes
{
    public static readonly Guid Rgb32 = new("E436EB7E-524F-11CE-9F53-0020AF0BA770");
    public static readonly Guid Video = new("73646976-0000-0010-8000-00aa00389b71");
    public static readonly Guid Rgb24 = new("E436EB7D-524F-11CE-9F53-0020AF0BA770");
    public static readonly Guid VideoInfoHeader2 = new("F72A76A0-EB0A-11D0-ACE4-0000C0CC16BA");
    
    public static readonly Guid MJPEG = new("47504A4D-0000-0010-8000-00AA00389B71");
    public static readonly Guid H264 = new("34363248-0000-0010-8000-00AA00389B71");
    public static readonly Guid AVC1 = new("31435641-0000-0010-8000-00AA00389B71");
}
