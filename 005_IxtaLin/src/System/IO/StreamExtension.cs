/*
 * Supplies Stream extensions: a cancellable copy with a fixed 81920-byte buffer, and a
 * task-returning dispose that completes synchronously.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
 
namespace System.IO
{
    [ExcludeFromCodeCoverage]
    internal static class StreamExtension
    {
        public static async Task CopyToAsync(this Stream stream, Stream destinationStream, CancellationToken ct)
        {
            await stream.CopyToAsync(destinationStream, 81920, ct).ConfigureAwait(false);
        }

        public static Task DisposeAsync(this Stream stream)
        {
            // A null stream throws NullReferenceException with the parameter name as its message,
            // not ArgumentNullException.
            if (stream is null)
            {
                throw new NullReferenceException(nameof(stream));
            }

            stream.Dispose();

            return Task.CompletedTask;
        }
    }
}
