/*
 * Payload exception that also carries a reply status code. The code is InternalError when built
 * from a message alone, the caller's code when one is given, and InvalidReplyPayloadJson when
 * built from validation results.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;

public class InvalidReplyPayloadException : InvalidMessagePayloadException
{
    public HeaderReplyStatusCode StatusCode { get; }

    public InvalidReplyPayloadException(string message) : base(message)
    {
        StatusCode = HeaderReplyStatusCode.InternalError;
    }

    public InvalidReplyPayloadException(HeaderReplyStatusCode statusCode, string message) : base(message)
    {
        StatusCode = statusCode;
    }
        
    public InvalidReplyPayloadException(IList<ValidationResult> validationResults) : base(validationResults)
    {
        StatusCode = HeaderReplyStatusCode.InvalidReplyPayloadJson;
    }
}
