/*
 * Immutable composite key that identifies a message handler by message id, message version and
 * whether it serves request-reply or plain messages. Equality and hashing both use all three
 * values, so the key can be used in dictionaries and hash sets.
 */
using System;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

internal sealed class MessageHandlerRegistrationKey : IEquatable<MessageHandlerRegistrationKey>
{
    public MessageHandlerRegistrationKey(MessageId messageId, SemVer messageVersion, bool isRequestReply)
    {
        MessageId = messageId;
        MessageVersion = messageVersion;
        IsRequestReply = isRequestReply;
    }

    private MessageId MessageId { get; }

    private SemVer MessageVersion { get; }

    private bool IsRequestReply { get; }

    public bool Equals(MessageHandlerRegistrationKey other)
    {
        if (other is null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // Id and version are compared with their own == operators, so their equality rules decide
        // whether two keys match.
        return MessageId == other.MessageId &&
               MessageVersion == other.MessageVersion &&
               IsRequestReply == other.IsRequestReply;
    }

    public override bool Equals(object obj)
    {
        return obj is MessageHandlerRegistrationKey messageHandlerRegistrationKey &&
               Equals(messageHandlerRegistrationKey);
    }

    public override int GetHashCode()
    {
        // A null version hashes as 0. The other two parts are combined using the usual
        // multiply-by-397 and XOR mix, so keys that differ only in the request-reply flag still
        // get different hashes.
        return ((MessageId.GetHashCode() * 397 ^ (MessageVersion != null ? MessageVersion.GetHashCode() : 0)) * 397) ^
               IsRequestReply.GetHashCode();
    }

    public static bool operator ==(MessageHandlerRegistrationKey left, MessageHandlerRegistrationKey right)
    {
        // The static object.Equals treats two null keys as equal and a single null as unequal;
        // otherwise it reaches the typed Equals.
        return Equals(left, right);
    }

    public static bool operator !=(MessageHandlerRegistrationKey left, MessageHandlerRegistrationKey right)
    {
        return !Equals(left, right);
    }

    public override string ToString()
    {
        var kind = IsRequestReply ? "Request" : "Message";
        // Gives a readable form, for example "Request", a space, then the id and version joined by
        // a colon.
        return $"{kind} {MessageId}:{MessageVersion}";
    }
}
