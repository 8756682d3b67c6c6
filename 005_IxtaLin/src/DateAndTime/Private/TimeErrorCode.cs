/*
 * Error codes grouped by thousands: 1000 internal, 2000s malformed or oversized requests, 3000
 * JSON, 4000s method, version, authorization and parameters, 5000s device lookup.
 */
namespace IxtaLin.DateAndTime.Private
{
    internal enum TimeErrorCode
    {
        InternalError = 1000,
        InvalidRequest = 2000,
        RequestBodyTooLarge = 2001,
        InvalidJsonData = 3000,
        MethodDoesNotExist = 4000,
        TheSpecifiedVersionIsNotSupported = 4001,
        AuthorizationFailed = 4002,
        MissingParameters = 4003,
        InvalidParameters = 4004,
        NoDeviceFoundForTheGivenDeviceName = 5000,
        InvalidDeviceSupplied = 5001
    }
}
