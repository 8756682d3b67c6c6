/*
 * The values are explicit, so a numeric error code casts directly to its named member.
 */
namespace IxtaLin.ApiDiscovery.Private;

enum ApiDiscoveryErrorCode
{
    InvalidParameterValue = 1000,
    HttpRequestTypeNotSupported = 2002,
    ApiVersionNotSupported = 2003,
    MethodNotSupported = 2004,
    InvalidJsonFormat = 4000,
    RequiredParameterMissingOrInvalid = 4002,
    InternalError = 8000,
}
