/*
 * Names the BasicDeviceInformation API's numeric error codes.
 */
namespace IxtaLin.BasicDeviceInformation.Private
{
    internal enum BasicDeviceInformationErrorCode
    {
        // Branenor error codes
        InvalidParameterValue = 1000,
        AccessForbidden = 2001,
        /// <summary>
        /// This has no explicit value, so it follows AccessForbidden as 2002.
        /// ApiVersionNotSupported is then 2003 and MethodNotSupported 2004.
        /// </summary>
        HttpRequestTypeNotSupported,
        ApiVersionNotSupported,
        MethodNotSupported,
        InvalidJsonFormat = 4000,
        RequiredParameterMissingOrInvalid = 4002,
        InternalError = 8000,
    }
}
