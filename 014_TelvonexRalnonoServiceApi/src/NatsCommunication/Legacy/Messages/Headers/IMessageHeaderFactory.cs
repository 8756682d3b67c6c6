/*
 * Builds NATS.Client MsgHeader instances from string values for messages and replies, reads single
 * header values from a received Msg, and renders headers as text. Reply headers carry an int
 * status code, with an optional status message, message id and version.
 */
using System.Diagnostics.CodeAnalysis;
using NATS.Client;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages.Headers;

internal interface IMessageHeaderFactory
{
    MsgHeader CreateHeader(string applicationInstanceId,
        string messageVersion,
        string messageId,
        string headerVersion,
        string correlationId);

    MsgHeader CreateReplyHeader(string applicationInstanceId,
        string headerVersion,
        string correlationId,
        int statusCode, string? statusMessage = null,
        string? messageId = null, string? messageVersion = null);

    MsgHeader CreateReplyHeaderForV1(
        string applicationInstanceId,
        string correlationId,
        string messageVersion);

    /// <summary>
    /// NotNullWhen(true) lets callers use value without a null check after a true result.
    /// </summary>
    bool TryGetValue(Msg message, string headerKey, [NotNullWhen(true)] out string? value);

    int GetMaxSupportedMajorHeaderVersion();

    string ConvertHeadersToText(MsgHeader messageHeader);
}
