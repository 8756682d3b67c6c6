/*
 * Uses the same values as GeneralErrorCode from 1000 to 4004, but has no -1 member, and 4001
 * carries a different name.
 */
namespace IxtaLin.Ntp.Private
{
    internal enum NtpErrorCode
    {
        InternalError = 1000,
        InvalidRequest = 2000,
        RequestBodyTooLarge = 2001,
        InvalidJsonData = 3000,
        MethodDoesNotExist = 4000,
        TheSpecifiedVersionIsNotSupported = 4001,
        AuthorizationFailed = 4002,
        MissingParameters = 4003,
        InvalidParameters = 4004
    }
}
