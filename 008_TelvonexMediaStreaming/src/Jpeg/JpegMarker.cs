/*
 * Second byte of a JPEG marker, following its 0xFF prefix; apart from Unknown (0x00) and NoMarker
 * (0x01), every value has its top two bits set.
 */
namespace Telvonex.MediaStreaming.Jpeg;

/// <see cref="https://www.digicamsoft.com/exif22/jpeg_marker.html" />
internal enum JpegMarker : byte
{
    Unknown = 0x00,

    NoMarker = 0x01,

    /// <summary>
    /// JPEG/JFIF APP0
    /// </summary>
    App0 = 0b11100000,

    /// <summary>
    /// App1 through App15 follow App0 in sequence and differ only in the low four bits, so AppN is
    /// 0b11100000 | N.
    /// </summary>
    App1 = 0b11100001,
    App2 = 0b11100010,
    App3 = 0b11100011,
    App4 = 0b11100100,
    App5 = 0b11100101,
    App6 = 0b11100110,
    App7 = 0b11100111,
    App8 = 0b11101000,
    App9 = 0b11101001,
    App10 = 0b11101010,
    App11 = 0b11101011,
    App12 = 0b11101100,
    App13 = 0b11101101,
    App14 = 0b11101110,
    App15 = 0b11101111,

    /// <summary>
    /// JPEG Comment
    /// </summary>
    Com = 0b11111110,

    Dhp = 0b11011110,
    Dht = 0b11000100,
    Dqt = 0b11011011,
    Dri = 0b11011101,
    Eoi = 0b11011001,
    Soi = 0b11011000,
    Sos = 0b11011010,

    /// <summary>
    /// Start of Frame - Baseline
    /// </summary>
    Sof0 = 0b11000000,

    /// <summary>
    /// The eight restart markers differ only in their low three bits, so restart marker n is
    /// 0b11010000 | (n % 8); under the standard, they, Soi and Eoi carry no length field.
    /// </summary>
    RestartIntervalTermination0 = 0b11010000,
    RestartIntervalTermination1 = 0b11010001,
    RestartIntervalTermination2 = 0b11010010,
    RestartIntervalTermination3 = 0b11010011,
    RestartIntervalTermination4 = 0b11010100,
    RestartIntervalTermination5 = 0b11010101,
    RestartIntervalTermination6 = 0b11010110,
    RestartIntervalTermination7 = 0b11010111
}
