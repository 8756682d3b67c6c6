namespace Telvonex.MediaStreaming;

/// <summary>
/// The DirectShow GUIDs that media types carry. The standard ones are the values DirectShow
/// defines (wave formats map to {format tag}-0000-0010-8000-00AA00389B71); the part's own
/// subtypes (the 128 kbit/s mu-law and the ONVIF metadata type) have no published value, so
/// fixed GUIDs of this part's own stand for them.
/// </summary>
internal static class DirectShowDefinitions
{
    public static readonly Guid MediaTypeVideo = new Guid("73646976-0000-0010-8000-00AA00389B71");
    public static readonly Guid MediaTypeAudio = new Guid("73647561-0000-0010-8000-00AA00389B71");
    public static readonly Guid MediaTypeOnvifMetadata = new Guid("8d5e0b6a-1f7c-4c55-9a57-3e1f2b6c0a01");

    public static readonly Guid FormatWaveFormatExtended = new Guid("05589f81-c356-11ce-bf01-00aa0055595a");
    public static readonly Guid FormatVideoInfo2 = new Guid("f72a76a0-eb0a-11d0-ace4-0000c0cc16ba");
    public static readonly Guid FormatMpeg2Video = new Guid("e06d80e3-db46-11cf-b4d1-00805f6cbbea");

    public static readonly Guid MediaSubtypeG711 = WaveFormatSubtype(0x0007);
    public static readonly Guid MediaSubtypeG711Obsolete = WaveFormatSubtype(0x0006);
    public static readonly Guid MediaSubtypeG721Obsolete = WaveFormatSubtype(0x0040);
    public static readonly Guid MediaSubtypeG723Obsolete = WaveFormatSubtype(0x0014);
    public static readonly Guid MediaSubtypeG726Rate24 = WaveFormatSubtype(0x0064);
    public static readonly Guid MediaSubtypeG726Rate32 = WaveFormatSubtype(0x0045);
    public static readonly Guid MediaSubtypeAac = WaveFormatSubtype(0x00FF);
    public static readonly Guid MediaSubtypeTelvonexMulaw128 = new Guid("8d5e0b6a-1f7c-4c55-9a57-3e1f2b6c0a02");

    /// <summary>
    /// The video subtype of a FourCC: its four characters, little-endian, as the first field.
    /// </summary>
    public static Guid FourCCSubtype(string fourCC)
    {
        var value = (uint)(fourCC[0] | fourCC[1] << 8 | fourCC[2] << 16 | fourCC[3] << 24);
        return new Guid(value, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);
    }

    private static Guid WaveFormatSubtype(ushort formatTag) =>
        new Guid(formatTag, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);
}
