using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message;

/// <summary>
/// Reads message id, message version, header version and description from attributes on message
/// types.
/// </summary>
internal interface IMessageTypeAttributeService
{
    /// <summary>
    ///     Gets the API-version in which the type was added or changed the last time.
    /// </summary>
    /// <returns>A version defined by <see cref="MessageTypeVersionAttribute" />.</returns>
    /// <exception cref="InvalidMessageTypeException">If the message type is not valid.</exception>
    /// <exception cref="NotSupportedException"><see cref="MessageTypeVersionAttribute" /> has not been defined.</exception>
    SemVer GetMessageVersion<TMessage>();

    /// <summary>
    ///     Gets the API-version in which the type was added or changed the last time.
    /// </summary>
    /// <returns>A version defined by <see cref="MessageTypeVersionAttribute" />.</returns>
    /// <exception cref="InvalidMessageTypeException">If <paramref name="messageType" /> is not valid.</exception>
    /// <exception cref="NotSupportedException"><see cref="MessageTypeVersionAttribute" /> has not been defined.</exception>
    SemVer GetMessageVersion(Type messageType);

    /// <summary>
    /// The non-throwing version of GetMessageVersion. It returns false instead of throwing when the
    /// attribute is missing or the type is not valid.
    /// </summary>
    bool TryGetMessageVersion(Type messageType, out SemVer messageVersion);

    /// <summary>
    ///     Gets the id of the message.
    /// </summary>
    /// <returns>An id defined by <see cref="MessageTypeIdAttribute" />.</returns>
    /// <exception cref="InvalidMessageTypeException">If the message type is not valid.</exception>
    /// <exception cref="NotSupportedException"><see cref="MessageTypeIdAttribute" /> has not been defined.</exception>
    MessageId GetMessageId<TMessage>();

    /// <summary>
    ///     Gets the id of the message.
    /// </summary>
    /// <returns>An id defined by <see cref="MessageTypeIdAttribute" />.</returns>
    /// <exception cref="InvalidMessageTypeException">If <paramref name="messageType" /> is not valid.</exception>
    /// <exception cref="NotSupportedException"><see cref="MessageTypeIdAttribute" /> has not been defined.</exception>
    MessageId GetMessageId(Type messageType);

    /// <summary>
    /// The non-throwing version of GetMessageId. When it returns false, messageId may be null.
    /// </summary>
    bool TryGetMessageId(Type messageType, out MessageId? messageId);

    /// <summary>
    ///     Gets the API-version of the MessageHeaderV&lt;major&gt;_&lt;minor&gt; in which the type was added or changed the
    ///     last time.
    /// </summary>
    /// <returns>A version defined by <see cref="MessageTypeHeaderVersionAttribute" />.</returns>
    /// <exception cref="InvalidMessageTypeException">If the message type is not valid.</exception>
    /// <exception cref="NotSupportedException"><see cref="MessageTypeHeaderVersionAttribute" /> has not been defined.</exception>
    SemVer GetHeaderVersion<TMessage>();

    /// <summary>
    ///     Gets the API-version of the MessageHeaderV&lt;major&gt;_&lt;minor&gt; in which the type was added or changed the
    ///     last time.
    /// </summary>
    /// <returns>A version defined by <see cref="MessageTypeHeaderVersionAttribute" />.</returns>
    /// <exception cref="InvalidMessageTypeException">If <paramref name="messageType" /> is not valid.</exception>
    /// <exception cref="NotSupportedException"><see cref="MessageTypeHeaderVersionAttribute" /> has not been defined.</exception>
    SemVer GetHeaderVersion(Type messageType);


    /// <summary>
    /// The non-throwing version of GetHeaderVersion. It returns false instead of throwing.
    /// </summary>
    bool TryGetHeaderVersion(Type messageType, out SemVer headerVersion);

    /// <summary>
    ///     Gets the defined description to a type.
    /// </summary>
    /// <returns>The description defined by <see cref="MessageTypeInfoAttribute" />.</returns>
    string GetMessageTypeInfo<TMessage>();

    /// <summary>
    ///     Gets the defined description to a type.
    /// </summary>
    /// <returns>The description defined by <see cref="MessageTypeInfoAttribute" />.</returns>
    string GetMessageTypeInfo(Type messageType);

    /// <summary>
    /// Looks up a description by id and version instead of by type.
    /// </summary>
    string GetMessageTypeInfo(MessageId messageId, SemVer messageVersion);

    /// <summary>
    /// The same lookup as the overload above, taking id and version as strings.
    /// </summary>
    string GetMessageTypeInfo(
        string messageId,
        string messageVersion);
}
