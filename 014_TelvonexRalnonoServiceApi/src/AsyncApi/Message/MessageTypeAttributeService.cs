/*
 * Reads the message id, message version and header version of a message type from attributes on
 * that type, and caches each answer per type in its own concurrent dictionary. A type without the
 * attribute is cached as null, so later lookups for it skip reflection too. Get methods throw
 * NotSupportedException when the attribute is missing, while Try methods return false with a null
 * out value. GetMessageTypeInfo joins an id and a version into one display string.
 */
using System.Collections.Concurrent;
using System.Reflection;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message;

internal class MessageTypeAttributeService : IMessageTypeAttributeService
{
    /// <summary>
    /// Values come only from the attribute readers below; a null entry means the type was checked
    /// and has no such attribute.
    /// </summary>
    private readonly ConcurrentDictionary<Type, SemVer?> messageVersionForTypeLookup = new();
    private readonly ConcurrentDictionary<Type, MessageId?> messageIdForTypeLookup = new();
    private readonly ConcurrentDictionary<Type, SemVer?> headerVersionForTypeLookup = new();

    /// <summary>
    /// Snapshots hold only the types looked up so far, not every message type in the program.
    /// </summary>
    internal KeyValuePair<Type, SemVer?>[] TypesAndMessageVersions => messageVersionForTypeLookup.ToArray();
    internal KeyValuePair<Type, MessageId?>[] TypesAndMessageIds => messageIdForTypeLookup.ToArray();
    internal KeyValuePair<Type, SemVer?>[] TypesAndHeaderVersions => headerVersionForTypeLookup.ToArray();

    public SemVer GetMessageVersion<TMessageType>()
    {
        return GetMessageVersion(typeof(TMessageType));
    }

    public SemVer GetMessageVersion(Type messageType)
    {
        // A cached null reaches the throw on every call, not only the first.
        return GetMessageVersionForMessageType(messageType)
               ?? throw new NotSupportedException($"Missing attribute {nameof(MessageVersionAttribute)} for message type '{messageType.FullName}'.");
    }

    /// <summary>
    /// Never throws for a missing attribute; the out value is null exactly when the method returns
    /// false.
    /// </summary>
    public bool TryGetMessageVersion(Type messageType, out SemVer? messageVersion)
    {
        messageVersion = GetMessageVersionForMessageType(messageType);
        return messageVersion is not null;
    }
    
    public MessageId GetMessageId<TMessageType>()
    {
        return GetMessageId(typeof(TMessageType));
    }

    public MessageId GetMessageId(Type messageType)
    {
        var messageId = GetMessageIdForMessageType(messageType);

        if (messageId is null)
            throw new NotSupportedException($"Missing attribute {nameof(MessageIdAttribute)} for message type '{messageType.FullName}'.");

        return messageId.Value;
    }

    public bool TryGetMessageId(Type messageType, out MessageId? messageId)
    {
        messageId = GetMessageIdForMessageType(messageType);
        return messageId is not null;
    }

    public SemVer GetHeaderVersion<TMessageType>()
    {
        return GetHeaderVersion(typeof(TMessageType));
    }

    public SemVer GetHeaderVersion(Type messageType)
    {
        return GetHeaderVersionForMessageType(messageType)
               ?? throw new NotSupportedException($"Missing attribute {nameof(HeaderVersionAttribute)} for message type '{messageType.FullName}'.");
    }

    public bool TryGetHeaderVersion(Type messageType, out SemVer? headerVersion)
    {
        headerVersion = GetHeaderVersionForMessageType(messageType);
        return headerVersion is not null;
    }

    public string GetMessageTypeInfo<TMessage>()
    {
        return GetMessageTypeInfo(typeof(TMessage));
    }

    /// <summary>
    /// Because the id is read first, a type missing both attributes reports the missing
    /// MessageIdAttribute.
    /// </summary>
    public string GetMessageTypeInfo(Type messageType)
    {
        // Obtains id and version in a single step to get an exception if anything is missing.
        return GetMessageTypeInfo(GetMessageId(messageType), GetMessageVersion(messageType));
    }

    public string GetMessageTypeInfo(MessageId messageId, SemVer messageVersion)
    {
        return GetMessageTypeInfo(messageId.InternalValue, messageVersion.VersionText);
    }

    /// <summary>
    /// Example: id "abc" and version "1.2.0" give "&lt;id='abc'&gt;:&lt;ver='1.2.0'&gt;".
    /// </summary>
    public string GetMessageTypeInfo(string messageId, string messageVersion)
    {
        return $"<id='{messageId}'>:<ver='{messageVersion}'>";
    }

    [CanBeNull]
    private SemVer? GetMessageVersionForMessageType(Type messageType)
    {
        // Under a race, GetOrAdd may call the factory more than once for the same type, but every
        // call reads the same attribute, so the stored value is the same.
        return messageVersionForTypeLookup.GetOrAdd(messageType, GetMessageVersionFromAttributeOnType);
    }

    [CanBeNull]
    private static SemVer? GetMessageVersionFromAttributeOnType(Type messageType)
    {
        // This overload also searches inherited attributes, returns null when none is found, and
        // throws AmbiguousMatchException if more than one is found.
        var attribute = (MessageVersionAttribute?)Attribute.GetCustomAttribute(messageType, typeof(MessageVersionAttribute));
        return attribute?.Version;
    }

    private MessageId? GetMessageIdForMessageType(Type messageType)
    {
        return messageIdForTypeLookup.GetOrAdd(messageType, GetMessageIdFromAttributeOnType);
    }

    private static MessageId? GetMessageIdFromAttributeOnType(Type messageType)
    {
        var attribute = (MessageIdAttribute?)Attribute.GetCustomAttribute(messageType, typeof(MessageIdAttribute));
        return attribute?.Id;
    }

    [CanBeNull]
    private SemVer? GetHeaderVersionForMessageType(Type messageType)
    {
        return headerVersionForTypeLookup.GetOrAdd(messageType, GetHeaderVersionFromAttributeOnType);
    }

    [CanBeNull]
    private static SemVer? GetHeaderVersionFromAttributeOnType(Type messageType)
    {
        var attribute = (HeaderVersionAttribute?)Attribute.GetCustomAttribute(messageType, typeof(HeaderVersionAttribute));
        return attribute?.Version;
    }
}
