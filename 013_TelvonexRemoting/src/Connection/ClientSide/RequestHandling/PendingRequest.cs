/*
 * Represents one outstanding request, exposing a task that ends with whichever outcome comes
 * first: the response, a fault, or cancellation of ct. Every completion goes through a Try method,
 * so once an outcome is set, later ones are ignored.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Protocols;

namespace Telvonex.Remoting.Connection.ClientSide.RequestHandling
{
    internal class PendingRequest<T> : IPendingRequest
    {
        private readonly TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();

        public PendingRequest(PipeId pipeId, Id requestId, CancellationToken ct)
        {
            PipeId = pipeId;
            RequestId = requestId;

            tcs.TrySetCanceledFrom(ct);
            tcs.Task.IgnoreBackgroundExceptions();
        }

        public Id RequestId { get; private set; }

        public PipeId PipeId { get; private set; }

        public Type ResponseType => typeof(Task<T>);

        public Task<T> Task => tcs.Task;

        /// <summary>
        /// The response must be a Task&lt;T&gt;, as ResponseType announces; any other object makes
        /// the cast throw InvalidCastException.
        /// </summary>
        public void SetResponse(object response)
        {
            var responseTask = (Task<T>)response;
            TrySetOutcome(tcs, responseTask);
        }

        public void SetFaultedRequest(Exception exception)
        {
            tcs.TrySetException(exception);
        }

        /// <summary>
        /// Copies the task's final state to source once it finishes. Flatten unwraps nested
        /// AggregateExceptions so that source receives the underlying exceptions.
        /// </summary>
        public static void TrySetOutcome(TaskCompletionSource<T> source, Task<T> task)
        {
            task.ContinueWith(t =>
            {
                if (t.IsCanceled)
                {
                    source.TrySetCanceled();
                }
                else if (t.Exception != null)
                {
                    source.TrySetException(t.Exception.Flatten().InnerExceptions);
                }
                else
                {
                    source.TrySetResult(t.Result);
                }
            });
        }
    }
}
