/*
 * Builds and reads the NATS message headers that carry instance id, correlation id, message id and
 * version data between services. Requests get all five standard keys, while replies always carry
 * instance id, correlation id, header version and a status code, and add status message, message
 * id and version only when they are given. A separate reply shape for header version 1 leaves out
 * the header-version key. Reading treats a missing or blank value as absent, and a text form of a
 * header is produced for logging.
 */
using System.Globalization;
using System.Text;

using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

using NATS.Client;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages.Headers;

#pragma warning disable CA1812 // Microsoft.Extensions.DependencyInjection registators make this type to apear as not used
internal class MessageHeaderFactory : IMessageHeaderFactory
{
    public static string ApplicationInstanceIdHeaderKey => "applicationInstanceId";
    public static string CorrelationIdHeaderKey => "correlationId";
    public static string MessageVersionHeaderKey => "messageVersion";
    public static string MessageIdHeaderKey => "messageId";
    public static string HeaderVersionHeaderKey => "headerVersion";
    public static string StatusCodeHeaderKey => "statusCode";
    public static string StatusMessageHeaderKey => "statusMessage";
    /// <summary>
    /// The standard Guid format specifier "N", which gives 32 hex digits with no hyphens.
    /// </summary>
    public static string CorrelationIdGuidFormat => "N";

    /// <summary>
    /// Every argument is stored as given, so null or empty values end up in the header unchanged.
    /// </summary>
    public MsgHeader CreateHeader(string applicationInstanceId, string messageVersion, string messageId, string headerVersion, string correlationId)
    {
        return new MsgHeader
        {
            { ApplicationInstanceIdHeaderKey, applicationInstanceId },
            { CorrelationIdHeaderKey, correlationId },
            { MessageVersionHeaderKey, messageVersion },
            { MessageIdHeaderKey, messageId },
            { HeaderVersionHeaderKey, headerVersion },
        };
    }

    /// <summary>
    /// The status code is written with the invariant culture, so 404 always becomes "404" whatever
    /// the current culture is.
    /// </summary>
    public MsgHeader CreateReplyHeader(string applicationInstanceId, string headerVersion, string correlationId, int statusCode, string? statusMessage = null, string? messageId = null, string? messageVersion = null)
    {
        var header = new MsgHeader
        {
            { ApplicationInstanceIdHeaderKey, applicationInstanceId },
            { CorrelationIdHeaderKey, correlationId },
            { HeaderVersionHeaderKey, headerVersion },
            { StatusCodeHeaderKey, statusCode.ToString(CultureInfo.InvariantCulture) },
        };

        // Optional entries are added only when a value is supplied, so a reply without a status
        // message carries no statusMessage key at all.
        if (statusMessage != null)
        {
            header[StatusMessageHeaderKey] = statusMessage;
        }

        if (messageId != null)
        {
            header[MessageIdHeaderKey] = messageId;
        }

        if (messageVersion != null)
        {
            header[MessageVersionHeaderKey] = messageVersion;
        }

        return header;
    }

    public MsgHeader CreateReplyHeaderForV1(string applicationInstanceId, string correlationId, string messageVersion)
    {
        // V1 should not have the headerVersion header,
        // and even if it had, the old recipients would ignore it,
        // because it did not know of its existance at the time of writing.
        return new MsgHeader
        {
            { ApplicationInstanceIdHeaderKey, applicationInstanceId },
            { CorrelationIdHeaderKey, correlationId },
            { MessageVersionHeaderKey, messageVersion },
        };
    }

    /// <summary>
    /// Returns the major part of header version 2, the newest header layout this factory produces.
    /// </summary>
    public int GetMaxSupportedMajorHeaderVersion()
    {
        return HeaderVersions.V2.Major;
    }

    /// <summary>
    /// On every false result the out value stays null, so callers can rely on it only when true is
    /// returned.
    /// </summary>
    public bool TryGetValue(Msg message, string headerKey, out string? value)
    {
        value = null;

        if (!message.HasHeaders)
        {
            return false;
        }

        var rawValue = message.Header[headerKey];
        // Whitespace-only values are treated the same as a missing key.
        if (string.IsNullOrWhiteSpace(rawValue))
        {
            return false;
        }

        value = rawValue;
        return true;
    }

    /// <summary>
    /// Produces a single-line description meant for logs rather than a form that is parsed back.
    /// </summary>
    public string ConvertHeadersToText(MsgHeader? messageHeader)
    {
        if (messageHeader == null)
        {
            return "missing header";
        }

        var stringBuilder = new StringBuilder();
        // For the keys a and b with values 1 and 2 this builds "a=1, b=2, ", and the trailing
        // separator is removed below.
        foreach (string key in messageHeader)
        {
            stringBuilder.Append($"{key}={messageHeader[key]}")
                .Append(", ");
        }

        // With no keys the builder stays empty, so nothing is removed and an empty string is
        // returned.
        if (stringBuilder.Length >= 2)
        {
            stringBuilder.Remove(stringBuilder.Length - 2, 2);
        }

        return stringBuilder.ToString();
    }
}
