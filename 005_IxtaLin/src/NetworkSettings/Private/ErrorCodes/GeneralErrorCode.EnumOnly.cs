/*
 * Names the shared network-settings error codes, grouped by thousands: 1000 internal, 2000s
 * request, 3000 JSON, 4000s method, version, authorization and parameters.
 */
namespace IxtaLin.NetworkSettings.Private.ErrorCodes
{
    internal enum GeneralErrorCode
    {
        InvalidErrorCode = -1,
        InternalError = 1000,
        InvalidRequest = 2000,
        RequestBodyTooLarge = 2001,
        InvalidJsonData = 3000,
        MethodDoesNotExist = 4000,
        UnsupportedVersion = 4001,
        AuthorizationFailed = 4002,
        MissingParameters = 4003,
        InvalidParameters = 4004
    }
}
