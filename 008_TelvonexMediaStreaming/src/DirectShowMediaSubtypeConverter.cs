/*
 * Extension methods that map DirectShowMediaSubtype values to a text code and to a FourCC; a value
 * without a case throws the exception from Asserter.FailException instead of returning a default.
 */
using System;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming;

/// <summary>
/// Class for converting DirectShow media subtypes.
/// </summary>
public static class DirectShowMediaSubtypeConverter
{
    /// <summary>
    ///     Get string representation of video encoding.
    /// </summary>
    /// <param name="subtype">Subtype to convert.</param>
    /// <exception cref="AssertionFailedException">Thrown if not able to convert.</exception>
    /// <returns>String representation.</returns>
    public static string ToText(this DirectShowMediaSubtype subtype)
    {
        switch (subtype)
        {
            case DirectShowMediaSubtype.Avc1: return "AVC1";
            case DirectShowMediaSubtype.H264: return "H264";
            case DirectShowMediaSubtype.Hevc: return "HEVC";
            case DirectShowMediaSubtype.Hvc1: return "HVC1";
            case DirectShowMediaSubtype.Dx50: return "DX50";
            case DirectShowMediaSubtype.Mjpg: return "MJPG";
            // Av1 has a text form here but no case in ToFourCC below, so converting it to FourCC
            // throws.
            case DirectShowMediaSubtype.Av1: return "AV1";
            default:
                // FailException returns the exception and it is thrown here, so every path either
                // returns or throws.
                throw Asserter.FailException("Unknown video encoding: {0}", subtype);
        }
    }

    /// <summary>
    /// Same mapping as ToText, but to FourCC values, for six of the seven subtypes ToText accepts.
    /// </summary>
    internal static FourCC ToFourCC(this DirectShowMediaSubtype subtype)
    {
        switch (subtype)
        {
            case DirectShowMediaSubtype.Avc1: return FourCC.Avc1;
            case DirectShowMediaSubtype.H264: return FourCC.H264;
            case DirectShowMediaSubtype.Hevc: return FourCC.Hevc;
            case DirectShowMediaSubtype.Hvc1: return FourCC.Hvc1;
            case DirectShowMediaSubtype.Dx50: return FourCC.Dx50;
            case DirectShowMediaSubtype.Mjpg: return FourCC.Mjpg;
            default:
                throw Asserter.FailException("Unknown video encoding: {0}", subtype);
        }
    }
}
