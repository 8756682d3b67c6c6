using System;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;

/// <summary>
/// An attribute to specify the <see cref="MessageId"/> on a message header.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class MessageIdAttribute(string id) : Attribute
{
    /// <summary>
    /// A null id throws from MessageId when the attribute is instantiated.
    /// </summary>
    public MessageId Id { get; private set; } = new(id);
}
