/*
 * Kinds of metadata object: bookmark, Ralnono bookmark, recording events, or NaN.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    public enum SwiftObjectType
    {
        Bookmark,
        RalnonoBookmark,
        RecordingEvents,
        NaN
    }
}
