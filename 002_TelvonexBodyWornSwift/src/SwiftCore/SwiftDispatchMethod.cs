/*
 * Names the handling a Swift request can be routed to. Most values have a similarly named callback
 * on ISwiftCallBackHandler, while Ignored and NotSupported have none.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    public enum SwiftDispatchMethod
    {
        Ignored,
        TreeDone,
        NotSupported,
        UserManagement,
        CreateContainer,
        DevicesManagement,
        CapabilitiesManagement,
        ReadCategories,
        ImportOrUpdateObject,
        ImportOrUpdateBookmarks,
        ImportRecordingEvents,
        ImportOrUpdateRecording,
        StoreUploadedRecording,
        StoreCorruptRecording,
        StoreRalnonoBookmark
    }
}
