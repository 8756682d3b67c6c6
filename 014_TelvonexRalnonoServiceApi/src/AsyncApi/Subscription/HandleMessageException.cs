using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Subscription;

/// <summary>
/// Exception when handling received messages fail.
/// Will be caught by the message handler to propagate specific status code to the caller.
/// </summary>
internal class HandleMessageException : Exception
{
    public InvalidPayloadStatus Status { get; }

    /// <summary>
    /// The exception message is taken from the status, and Status carries the reply code for the
    /// caller.
    /// </summary>
    public HandleMessageException(InvalidPayloadStatus status)
        : base(status.Message)
    {
        Status = status;
    }

    public HandleMessageException(InvalidPayloadStatus status, Exception innerException)
        : base(status.Message, innerException)
    {
        Status = status;
    }
}

/// <summary>
/// The constructor is private, so every instance is either one of the predefined statics or derived
/// from one. Each code therefore always has a base message.
/// </summary>
internal class InvalidPayloadStatus
{
    public static InvalidPayloadStatus InternalServerError { get; } = new(HeaderReplyStatusCode.InternalError, "Internal error handling message.");
    public static InvalidPayloadStatus InvalidHeaders { get; } = new(HeaderReplyStatusCode.InvalidHeaders, "Invalid message headers.");
    public static InvalidPayloadStatus HandlerProcessingError { get; } = new(HeaderReplyStatusCode.ProcessingRequestError, "Error processing request.");
    public static InvalidPayloadStatus UnsupportedRequest { get; } = new(HeaderReplyStatusCode.UnsupportedRequest, "No handler found supporting the received request message id and/or version.");
    /// <summary>
    /// This shares the UnsupportedRequest code with the entry above, so only the message tells the
    /// two cases apart.
    /// </summary>
    public static InvalidPayloadStatus UnsupportedHeaderVersion { get; } = new(HeaderReplyStatusCode.UnsupportedRequest, "Header version is not supported.");
    public static InvalidPayloadStatus InvalidRequestPayload { get; } = new(HeaderReplyStatusCode.InvalidRequestPayloadJson, "Request payload deserialization failed.");
    public static InvalidPayloadStatus InvalidReplyPayload { get; } = new(HeaderReplyStatusCode.InvalidReplyPayloadJson, "Reply payload validation failed.");

    public HeaderReplyStatusCode Code { get; }
    public string Message { get; }

    private InvalidPayloadStatus(HeaderReplyStatusCode code, string message)
    {
        Code = code;
        Message = message;
    }

    /// <summary>
    /// Creates an invalid payload status by appending a message to the given predefined invalid payload status.
    /// </summary>
    /// <param name="predefinedStatus">A predefined invalid payload status.</param>
    /// <param name="extendedMessage">The extended message to append to the status message.</param>
    /// <returns>The created status.</returns>
    public static InvalidPayloadStatus CreateStatusWithAppendedMessage(InvalidPayloadStatus predefinedStatus, string extendedMessage)
    {
        // The code is kept and the messages are joined with a space. For example,
        // InvalidRequestPayload plus "Missing id." gives "Request payload deserialization failed.
        // Missing id."
        return new InvalidPayloadStatus(predefinedStatus.Code, $@"{predefinedStatus.Message} {extendedMessage}");
    }

    public override string ToString()
    {
        return $@"(Code: {Code}, Message: {Message})";
    }
}
