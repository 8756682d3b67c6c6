/*
 * Cancels the completion source's task when the token is cancelled, and disposes that registration
 * once the task finishes in any way.
 */
using System.Threading;
using System.Threading.Tasks;

namespace System.Threading.Tasks
{
    internal static class TaskCompletionSourceExtensions
    {
        public static void TrySetCanceledFrom<T>(this TaskCompletionSource<T> source, CancellationToken ct)
        {
            var ctr = ct.Register(() => source.TrySetCanceled());
            source.Task.ContinueWith(_ => ctr.Dispose());
        }
    }
}
