/*
 * Adds HttpContent read overloads that accept a CancellationToken. The token is checked once,
 * before the read begins, and then the token-less read method is called. Cancellation after that
 * check does not stop the returned task.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace System.Net.Http
{
    internal static class HttpContentExtensions
    {
        public static Task<byte[]> ReadAsByteArrayAsync(this HttpContent content, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            return content.ReadAsByteArrayAsync();
        }

        public static Task<Stream> ReadAsStreamAsync(this HttpContent content, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            return content.ReadAsStreamAsync();
        }

        public static Task<string> ReadAsStringAsync(this HttpContent content, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            return content.ReadAsStringAsync();
        }
    }
}
