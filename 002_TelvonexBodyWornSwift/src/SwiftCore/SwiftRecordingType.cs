/*
 * Recording containers, each tagged by a Description attribute with its lower-case name, mkv or
 * mp4.
 */
using System.ComponentModel;

namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    public enum SwiftRecordingType
    {
        [Description("mkv")]
        Mkv,
        [Description("mp4")]
        Mp4
    }
}
