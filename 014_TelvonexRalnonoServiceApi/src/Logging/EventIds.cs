using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.Logging;

/// <summary>
///     Defines the event identifiers for service api.
/// </summary>
public static class EventIds
{
    // Connection 100-199

    /// <summary>
    ///     Event identifier for a connection that is not initialized.
    /// </summary>
    public static readonly EventId ConnectionNotInitialized = new(100, nameof(ConnectionNotInitialized));

    /// <summary>
    ///     Event identifier for a failed connection creation.
    /// </summary>
    public static readonly EventId ConnectionCreationFailed = new(101, nameof(ConnectionCreationFailed));

    /// <summary>
    ///     Event identifier for certificate validation failed.
    /// </summary>
    public static readonly EventId CertValidationFailed = new(102, nameof(CertValidationFailed));

    /// <summary>
    ///     Event identifier for malformed client certificate.
    /// </summary>
    public static readonly EventId MalformedClientCertificate = new(103, nameof(MalformedClientCertificate));

    /// <summary>
    ///     Event identifier for missing client certificate.
    /// </summary>
    public static readonly EventId MissingClientCertificate = new(104, nameof(MissingClientCertificate));

    /// <summary>
    ///     Event identifier for missing certificate authority.
    /// </summary>
    public static readonly EventId MissingCertificateAuthority = new(105, nameof(MissingCertificateAuthority));

    //Subscribe 200-299

    /// <summary>
    ///     Event identifier for a failed subscribe.
    /// </summary>
    public static readonly EventId SubscribeFailed = new(200, nameof(SubscribeFailed));

    /// <summary>
    ///     Event identifier for subscription message handling failed.
    /// </summary>
    public static readonly EventId SubscriptionMessageHandlingFailed = new(201, nameof(SubscriptionMessageHandlingFailed));

    /// <summary>
    ///     Event identifier for the failure of a subscription error handler.
    /// </summary>
    public static readonly EventId SubscriptionErrorHandlerFailed = new(202, nameof(SubscriptionErrorHandlerFailed));

    /// <summary>
    ///     Event identifier for unsubscribe failed.
    /// </summary>
    public static readonly EventId UnsubscribeFailed = new(203, nameof(UnsubscribeFailed));

    //Publish 300-399

    /// <summary>
    ///     Event identifier for a failed publish.
    /// </summary>
    public static readonly EventId PublishingMessageFailed = new(300, nameof(PublishingMessageFailed));

    //RequestReply 400-499

    /// <summary>
    ///     Event identifier for request/reply message failed.
    /// </summary>
    public static readonly EventId RequestReplyFailed = new(400, nameof(RequestReplyFailed));

    //Draining 500-599

    /// <summary>
    ///     Event identifier for draining messaging connection failure.
    /// </summary>
    public static readonly EventId DrainingFailed = new(500, nameof(DrainingFailed));

    //Message Headers 600-699

    /// <summary>
    ///     Event identifier for validation of invalid headers.
    /// </summary>
    public static readonly EventId InvalidHeaders = new(600, nameof(InvalidHeaders));

    /// <summary>
    ///     Event identifier for not having any header values.
    /// </summary>
    public static readonly EventId MissingHeaderValue = new(601, nameof(MissingHeaderValue));

    /// <summary>
    ///     Event identifier for a failed correlation id validation in a message header.
    /// </summary>
    public static readonly EventId MessageHeaderCorrelationIdValidation = new(602, nameof(MessageHeaderCorrelationIdValidation));

    /// <summary>
    ///     Event identifier for when a header version isn't supported.
    /// </summary>
    public static readonly EventId UnexpectedMessageVersionInHeader = new(603, nameof(UnexpectedMessageVersionInHeader));

    /// <summary>
    ///     Event identifier for an invalid header value.
    /// </summary>
    public static readonly EventId InvalidHeaderValue = new(604, nameof(InvalidHeaderValue));

    //Message Payload 605-609

    /// <summary>
    ///     Event identifier for validating the payload failed.
    /// </summary>
    public static readonly EventId ReceivedInvalidMessagePayload = new(605, nameof(ReceivedInvalidMessagePayload));

    /// <summary>
    ///     Event identifier for when the handler of a requested message created a response with an invalid payload.
    /// </summary>
    public static readonly EventId HandlerCreatedInvalidReplyPayload = new(606, nameof(HandlerCreatedInvalidReplyPayload));

    //Server 700-799

    /// <summary>
    ///     Event identifier for asynchronous connection errors.
    /// </summary>
    public static readonly EventId AsyncConnectionError = new(700, nameof(AsyncConnectionError));

    /// <summary>
    ///     Event identifier for a dropped message.
    /// </summary>
    public static readonly EventId MessageDropped = new(701, nameof(MessageDropped));

    //Server Console Errors

    /// <summary>
    ///     Event identifier for errors that shouldn't end up on the user side.
    /// </summary>
    public static readonly EventId InternalServerError = new(800, nameof(InternalServerError));

    /// <summary>
    ///     Event identifier for receiving a header version that is not supported.
    /// </summary>
    public static readonly EventId ReceivedNotSupportedHeaderVersion = new(801, nameof(ReceivedNotSupportedHeaderVersion));

    /// <summary>
    ///     Event identifier for when a single message channel doesn't have a single handler.
    /// </summary>
    public static readonly EventId MissingSingleMessageChannelHandler = new(802, nameof(MissingSingleMessageChannelHandler));

    /// <summary>
    ///     Event identifier for an exception encountered while processing a message on the server side.
    /// </summary>
    public static readonly EventId HandlerProcessingError = new(803, nameof(HandlerProcessingError));

    /// <summary>
    ///     Event identifier for problems serializing a message.
    /// </summary>
    public static readonly EventId SerializingMessageError = new(804, nameof(SerializingMessageError));

    /// <summary>
    ///     Event identifier for problems deserializing a message.
    /// </summary>
    public static readonly EventId DeserializingMessageError = new(805, nameof(DeserializingMessageError));

    /// <summary>
    ///     Event identifier for sending a reply with a valid payload status.
    /// </summary>
    public static readonly EventId SendingReplyWithValidPayloadStatusFailed = new(806, nameof(SendingReplyWithValidPayloadStatusFailed));

    /// <summary>
    ///     Event identifier for creating a reply with an invalid payload status.
    /// </summary>
    public static readonly EventId CreatingReplyWithInvalidPayloadStatusFailed = new(807, nameof(CreatingReplyWithInvalidPayloadStatusFailed));

    /// <summary>
    ///     Event identifier for sending a reply with an invalid payload status.
    /// </summary>
    public static readonly EventId SendingReplyWithInvalidPayloadStatusFailed = new(808, nameof(SendingReplyWithInvalidPayloadStatusFailed));

    //Development Test Features 900-999

    /// <summary>
    ///     Event identifier for using the nats client library.
    /// </summary>
    public static readonly EventId UsingNatsClientLibrary = new(900, nameof(UsingNatsClientLibrary));

    /// <summary>
    ///     Event identifier for using the nats net library.
    /// </summary>
    public static readonly EventId UsingNatsNetLibrary = new(901, nameof(UsingNatsNetLibrary));
}
