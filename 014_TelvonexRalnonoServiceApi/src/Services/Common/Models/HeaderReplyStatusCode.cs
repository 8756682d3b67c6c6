/*
 * Numeric reply status codes; zero carries four aliases, so Ok, Success and None all equal
 * ValidReplyPayload, and ToString of zero may print any of them.
 */
namespace Telvonex.Ralnono.ServiceApi.Services.Common.Models;

public enum HeaderReplyStatusCode
{
    ValidReplyPayload = 0,
    Ok = ValidReplyPayload,
    Success = ValidReplyPayload,
    None = ValidReplyPayload,
    InternalError = 1100,
    InvalidReplyPayloadJson = 1210,
    ProcessingRequestError = 1220,
    InvalidRequestPayloadJson = 2101,
    UnsupportedRequest = 2200,
    InvalidHeaders = 2201,
}
