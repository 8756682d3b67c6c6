/*
 * Builds outgoing NATS messages carrying three headers: the application instance id, a correlation
 * id and the message version. A reply targets the request's reply subject and copies the request's
 * correlation id. When no correlation id is available, a new GUID in "N" format (32 hex digits, no
 * hyphens) is generated. A supplied id in any other format is still used, after logging a warning.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.MessageHelpers
{
  using System;
  using AsyncApi;
  using global::NATS.Client;
  using Microsoft.Extensions.Logging;

  internal class MessageFactory
  {
    private const string ApplicationInstanceIdHeaderKey = "applicationInstanceId";
    private const string CorrelationIdHeaderKey = "correlationId";
    public const string MessageVersionHeaderKey = "messageVersion";
    private const string CorrelationIdGuidFormat = "N";

    private readonly ILogger logger;
    private readonly ApplicationInstanceId applicationInstanceId;

    public MessageFactory(ILogger logger, ApplicationInstanceId applicationInstanceId)
    {
      this.logger = logger;
      this.applicationInstanceId = applicationInstanceId;
    }

    public Msg CreateReplyMessageFromRequestMessage(
      Msg requestMessage, byte[] replyBytes, Type replyMessageType)
    {
      var replySubject = new Subject(requestMessage.Reply);
      // The version comes from the reply type's attribute, so a reply type without
      // MessageVersionAttribute throws NotSupportedException here.
      var replyMessageVersion = SemVerHelper.GetMessageVersion(replyMessageType).VersionText;
      var correlationId = GetRequestCorrelationIdOrDefault(requestMessage);

      return CreateMessage(replySubject, replyBytes, replyMessageVersion, correlationId);
    }

    public Msg CreateMessage(
      Subject subject, byte[] data, string messageVersion, string? correlationId = null)
    {
      var messageHeaders = CreateMessageHeaders(messageVersion, correlationId);

      return new Msg(subject.InternalValue, messageHeaders, data);
    }

    /// <summary>
    /// Returns null when the request has no headers or a blank correlation id, which makes
    /// CreateMessageHeaders generate a fresh one.
    /// </summary>
    private string? GetRequestCorrelationIdOrDefault(Msg requestMessage)
    {
      string? correlationId = null;

      if (TryGetHeaderValue(requestMessage, CorrelationIdHeaderKey, out var headerValue))
      {
        correlationId = headerValue;
      }

      return correlationId;
    }

    /// <summary>
    /// Whitespace-only values count as missing, and both failure paths log a warning before
    /// returning false.
    /// </summary>
    private bool TryGetHeaderValue(Msg requestMsg, string headerKey, out string? value)
    {
      value = null;

      if (!requestMsg.HasHeaders)
      {
        logger.LogWarning("Missing headers for request message.");
        return false;
      }

      var headerValue = requestMsg.Header[headerKey];
      if (string.IsNullOrWhiteSpace(headerValue))
      {
        logger.LogWarning(
          "Missing header value for {HeaderKey}",
          headerKey
        );

        return false;
      }

      value = headerValue;
      return true;
    }

    /// <summary>
    /// The id is validated but never replaced. For example, "abc" is sent unchanged with a warning,
    /// while a null id becomes a new value like "3f2a…" with 32 hex digits.
    /// </summary>
    private MsgHeader CreateMessageHeaders(string messageVersion, string? correlationId = null)
    {
      if (correlationId == null)
      {
        //set new
        correlationId = Guid.NewGuid().ToString(CorrelationIdGuidFormat);
      }
      else if (!Guid.TryParseExact(correlationId, CorrelationIdGuidFormat, out _))
      {
        logger.LogWarning(
          "Header value '{Value}' for header '{HeaderKey}' was not in the correct format.",
          correlationId,
          CorrelationIdHeaderKey
        );
      }

      return new MsgHeader
      {
        [ApplicationInstanceIdHeaderKey] = applicationInstanceId.InternalValue,
        [CorrelationIdHeaderKey] = correlationId,
        [MessageVersionHeaderKey] = messageVersion
      };
    }
  }
}
