/*
 * Shares codes 1 to 6, but here IndexOutOfBounds is 9, not 7 as in PastEventPullErrorCode.
 */
namespace IxtaLin.NetworkStorage.Private
{
    internal enum PastMediaPullErrorCode
    {
        InvalidContentType = 1,
        InvalidJsonFormat = 2,
        InvalidJsonValue = 3,
        InternalError = 4,
        InvalidApiVersion = 5,
        MethodNotFound = 6,
        MediaIdNotFound = 7,
        MediaNotStreamable = 8,
        IndexOutOfBounds = 9,
    }
}
