/*
 * Shares codes 1 to 6 with the other storage enums; here IndexOutOfBounds is 7.
 */
namespace IxtaLin.NetworkStorage.Private
{
    internal enum PastEventPullErrorCode
    {
        InvalidContentType = 1,
        InvalidJsonFormat = 2,
        InvalidJsonValue = 3,
        InternalError = 4,
        InvalidApiVersion = 5,
        MethodNotFound = 6,
        IndexOutOfBounds = 7
    }
}
