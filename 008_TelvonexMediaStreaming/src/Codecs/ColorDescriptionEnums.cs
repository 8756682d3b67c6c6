/*
 * Color description enums whose values are the ITU-T H.273 code points, the same numbers the AV1
 * color configuration carries. Each named value equals its signalled code.
 */
namespace Telvonex.MediaStreaming.Codecs;

public enum ColorRange
{
    /// <summary>
    /// Matches the single color range bit: 0 for limited, 1 for full.
    /// </summary>
    Limited = 0,
    Full = 1
}

public enum MatrixCoefficient
{
    Identity = 0,
    Bt709 = 1,
    Unspecified = 2,
    Reserved = 3,
    Fcc = 4,
    Bt470Bg = 5,
    Bt601 = 6,
    Smpte240 = 7,
    SmpteYcgco = 8,
    Bt2020Ncl = 9,
    Bt2020Cl = 10,
    Smpte2085 = 11,
    ChromatNcl = 12,
    ChromatCl = 13,
    Bt2100Ictcp = 14
}

/// <summary>
/// There is no member for 0, and codes 13 to 21 are also absent, so casting such a code gives an
/// unnamed enum value.
/// </summary>
public enum ColorPrimaries
{
    Bt709 = 1,
    Unspecified = 2,
    Reserved = 3,
    Bt470M = 4,
    Bt470Bg = 5,
    Bt601 = 6,
    Smpte240 = 7,
    Generic = 8,
    Bt2020 = 9,
    Smpte428 = 10,
    Smpte431 = 11,
    Smpte432 = 12,
    Ebu3213 = 22
}

public enum TransferCharacteristics
{
    Bt709 = 1,
    Unspecified = 2,
    Reserved = 3,
    Bt470M = 4,
    Bt470Bg = 5,
    Bt601 = 6,
    Smpte240 = 7,
    Generic = 8,
    Log100 = 9,
    Log100Sqrt10 = 10,
    Iec61966 = 11,
    Bt1361 = 12,
    Srgb = 13,
    Bt202010Bit = 14,
    Bt202012Bit = 15,
    Smpte2084 = 16,
    Smpte428 = 17,
    Bt2100Hlg = 18
}
