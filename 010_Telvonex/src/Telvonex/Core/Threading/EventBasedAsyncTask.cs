using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    /// <summary>
    /// This class allow to create async task from event based async operation
    /// </summary>
    /// <remarks>
    /// https://blogs.msdn.microsoft.com/pfxteam/2011/09/28/task-cs-designing-an-event-based-async-method/
    /// Designing an Event-Based Async Method - TAP Wrapper for Event-Based Async Operation
    /// </remarks>
    /// <typeparam name="TResult"></typeparam>
    public class EventBasedAsyncTask<TResult> : TaskCompletionSource<TResult>
    {
        public EventBasedAsyncTask(object state = null)
            : base(state)
        {
        }

        /// <summary>
        /// Events meant for other operations share the handler, so only args whose UserState is
        /// this instance are acted on.
        /// </summary>
        public void CompletedEventHandler(AsyncCompletedEventArgs e,
            Func<TResult> getResult,
            Action unregisterHandler)
        {
            if (e.UserState == this)
            {
                try
                {
                    // The handler is unregistered first, so it cannot run again. If this throws,
                    // the task is already faulted and the Try* calls below have no effect.
                    unregisterHandler?.Invoke();
                }
                catch (Exception exc)
                {
                    this.TrySetException(exc);
                }

                if (e.Cancelled)
                {
                    this.TrySetCanceled();
                }
                else if (e.Error != null)
                {
                    this.TrySetException(e.Error);
                }
                else
                {
                    // If getResult throws, the exception goes to the event raiser and this task
                    // stays incomplete.
                    this.TrySetResult(getResult());
                }
            }
        }
    }
}
