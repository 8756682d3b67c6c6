/*
 * Lists error codes with explicit values; Unknown is zero, the default.
 */
namespace IxtaLin.Oak;

public enum OakErrorCode
{
    Unknown = 0,
    InternalError = 1100,
    InvalidRequest = 2000,
    ApiVersionNotSupported = 2100,
    InvalidJsonData = 2101,
    MethodDoesNotExist = 2102,
    MissingParameterMethod = 2103
}
