/*
 * Tracks one outstanding request by its connection id and request id, and exposes a task that
 * finishes when a response or a failure arrives. SetResponse expects the response as a Task<T> and
 * copies that task's outcome into the completion source through TrySetOutcome, while
 * SetFaultedRequest faults the source directly. All completions go through Try methods, so
 * whichever outcome lands first wins and later ones are ignored.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Connections;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.ClientSide.Private.RequestHandling
{
    internal class PendingRequest<T> : IPendingRequest
    {
        private readonly TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();

        public PendingRequest(ConnectionId connectionId, Id requestId, CancellationToken ct)
        {
            this.ConnectionId = connectionId;
            this.RequestId = requestId;
            tcs.TrySetCanceledFrom(ct);

            tcs.Task.IgnoreBackgroundExceptions();
        }

        public Id RequestId { get; private set; }

        public ConnectionId ConnectionId { get; private set; }

        /// <summary>
        /// SetResponse casts its argument to this type, so callers can use it to deserialize the
        /// response into the right shape.
        /// </summary>
        public Type ResponseType { get { return typeof(Task<T>); } }

        public Task<T> Task { get { return tcs.Task; } }



        public void SetResponse(object response)
        {
            // A response that is not a Task<T> throws InvalidCastException here.
            var responseTask = (Task<T>)response;
            TrySetOutcome(tcs, responseTask);
        }

        public void SetFaultedRequest(Exception exception)
        {
            tcs.TrySetException(exception);
        }

        public static void TrySetOutcome(TaskCompletionSource<T> source, Task<T> task)
        {
            task.ContinueWith(t =>
            {
                if (t.IsCanceled)
                    source.TrySetCanceled();
                else if (t.Exception != null)
                    source.TrySetException(t.Exception.Flatten().InnerExceptions);
                else
                    source.TrySetResult(t.Result);
            });
        }
    }
}
