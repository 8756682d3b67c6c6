/*
 * Maps the numeric error codes shared by all network settings methods onto an enum, with a
 * sentinel value for any number outside that set.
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

    internal static class GeneralErrorCodeExtensions
    {
        public static GeneralErrorCode ToErrorCode(int errorCode)
        {
            // Only the nine listed numbers map to members. Any other value, including negatives
            // and method-specific codes, returns InvalidErrorCode, which the error handler reads
            // as "not a general code".
            return errorCode switch
            {
                1000 => GeneralErrorCode.InternalError,
                2000 => GeneralErrorCode.InvalidRequest,
                2001 => GeneralErrorCode.RequestBodyTooLarge,
                3000 => GeneralErrorCode.InvalidJsonData,
                4000 => GeneralErrorCode.MethodDoesNotExist,
                4001 => GeneralErrorCode.UnsupportedVersion,
                4002 => GeneralErrorCode.AuthorizationFailed,
                4003 => GeneralErrorCode.MissingParameters,
                4004 => GeneralErrorCode.InvalidParameters,
                _ => GeneralErrorCode.InvalidErrorCode,
            };
        }
    }
}
