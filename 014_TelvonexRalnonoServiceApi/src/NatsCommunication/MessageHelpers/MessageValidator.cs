/*
 * Checks a received message's version header against the MessageVersionAttribute of the type it
 * should deserialize to. A missing or blank header, an unparsable version or a different major
 * version throws NotSupportedException, which the public methods wrap in HandlerException. Only a
 * minor or patch difference is let through, with a warning. For example, with 2.1.0 expected, a
 * header of 2.3.1 warns, while 3.0.0 or no header throws.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.MessageHelpers
{
  using System;
  using AsyncApi;
  using AsyncApi.Exceptions;
  using global::NATS.Client;
  using Microsoft.Extensions.Logging;

  internal class MessageValidator
  {
    private readonly ILogger logger;

    private const string MessageVersionHeaderKey = "messageVersion";

    public MessageValidator(ILogger logger)
    {
      this.logger = logger;
    }

    public void ValidateRequestMessage(Msg requestMsg, Type requestMessageType)
    {
      try
      {
        ValidateMessageVersion(requestMsg, requestMessageType);
      }
      catch (Exception e)
      {
        // This also wraps the NotSupportedException from SemVerHelper when the type lacks a
        // version attribute.
        throw new HandlerException("Failed to validate publish/request message", e);
      }
    }

    public void ValidateReplyMessage(Msg replyMsg, Type replyMessageType)
    {
      try
      {
        ValidateMessageVersion(replyMsg, replyMessageType);
      }
      catch (Exception e)
      {
        throw new HandlerException("Failed to validate reply message", e);
      }
    }

    private void ValidateMessageVersion(Msg msg, Type messageType)
    {
      var expectedVersion = SemVerHelper.GetMessageVersion(messageType);

      // A 0.x expected version accepts any message, even one without headers or with a garbage
      // version.
      if (expectedVersion.Major == 0)
      {
        //ignore validation
        return;
      }

      if (!TryGetHeaderValue(msg, MessageVersionHeaderKey, out var messageVersionText))
      {
        throw new NotSupportedException(
          $"Missing message version header '{MessageVersionHeaderKey}' for message. Expected version '{expectedVersion}'"
        );
      }

      if (!SemVer.TryParse(messageVersionText, out var messageVersion))
      {
        throw new NotSupportedException(
          $"Invalid message version format '{messageVersionText}' in header. " +
          $"Expected version '{expectedVersion}'"
        );
      }

      if (expectedVersion.Major != messageVersion.Major)
      {
        throw new NotSupportedException(
          $"Incompatible major version number for message version '{messageVersion}'. " +
          $"Expected version '{expectedVersion}'"
        );
      }

      // By this point only minor, patch or other non-major differences remain, and these are
      // logged but accepted.
      if (expectedVersion != messageVersion)
      {
        logger.LogWarning(
          "Message version {Version} differ in minor and/or patch version number for expected version {ExpectedVersion}",
          messageVersion,
          expectedVersion
        );
      }
    }

    /// <summary>
    /// Whitespace-only header values count as missing, and a warning is logged before returning
    /// false.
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
  }
}
