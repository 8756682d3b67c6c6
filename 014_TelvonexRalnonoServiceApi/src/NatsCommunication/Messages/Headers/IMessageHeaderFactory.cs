/*
 * Builds NATS.Client.Core NatsHeaders from string values for messages and replies, reads single
 * header values from a received NatsMsg, and renders headers as text. Reply headers carry an int
 * status code, with an optional status message, message id and version.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages.Headers;

internal interface IMessageHeaderFactory
{
    NatsHeaders CreateHeader(string applicationInstanceId,
        string messageVersion,
        string messageId,
        string headerVersion,
        string correlationId);

    NatsHeaders CreateReplyHeader(string applicationInstanceId,
        string headerVersion, string correlationId,
        int statusCode, string? statusMessage = null,
        string? messageId = null, string? messageVersion = null);

    NatsHeaders CreateReplyHeaderForV1(
        string applicationInstanceId,
        string correlationId,
        string messageVersion);

    /// <summary>
    /// NotNullWhen(true) lets callers use value without a null check after a true result.
    /// </summary>
    bool TryGetValue(NatsMsg<byte[]> message, string headerKey, [NotNullWhen(true)] out string? value);

    int GetMaxSupportedMajorHeaderVersion();

    string ConvertHeadersToText(NatsHeaders messageHeader);
}
