/*
 * Adds typed properties for common request fields on top of HttpHeaders. Each getter returns the
 * first value with that name. Each setter removes every field with that name, in any case, then
 * appends the new value last; setting null only removes.
 */
namespace Telvonex.MediaStreaming.Protocols.Http;

public class HttpRequestHeaders : HttpHeaders
{
    public string? Accept { get => GetValue("Accept"); set => SetValue("Accept", value); }

    public string? ContentLength { get => GetValue(HttpMessage.ContentLengthHeaderName); set => SetValue(HttpMessage.ContentLengthHeaderName, value); }

    public string? ContentType { get => GetValue("Content-Type"); set => SetValue("Content-Type", value); }

    public string? Expires { get => GetValue("Expires"); set => SetValue("Expires", value); }

    public string? Authorization { get => GetValue("Authorization"); set => SetValue("Authorization", value); }

    public string? CacheControl { get => GetValue("Cache-Control"); set => SetValue("Cache-Control", value); }

    public string? Connection { get => GetValue("Connection"); set => SetValue("Connection", value); }

    public string? Host { get => GetValue("Host"); set => SetValue("Host", value); }

    public string? Pragma { get => GetValue("Pragma"); set => SetValue("Pragma", value); }

    public string? UserAgent { get => GetValue("User-Agent"); set => SetValue("User-Agent", value); }

    /// <summary>
    /// Standard values for the Connection and Cache-Control fields, to pass to the setters above.
    /// </summary>
    public static class ConnectionHeader
    {
        public const string KeepAlive = "keep-alive";
        public const string Close = "close";
    }

    public static class CacheControlHeader
    {
        public const string NoCache = "no-cache";
    }
}
