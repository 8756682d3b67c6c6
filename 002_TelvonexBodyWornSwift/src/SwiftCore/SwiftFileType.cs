/*
 * Kinds of uploaded object file: recording, JSON, GPX, plain text, or NaN.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    public enum SwiftFileType
    {
        Recording,
        Json,
        Gpx,
        Txt,
        NaN
    }
}
