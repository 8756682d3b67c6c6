/*
 * Delivers reported values to NewProgress subscribers. They run on the SynchronizationContext that
 * was current when the instance was built or, if there was none, directly on the reporting thread.
 * With a context, Report queues each value and keeps at most one posted callback alive at a time.
 * That callback raises the event, takes the next queued value and posts again, so values arrive
 * one at a time in report order. None is a shared instance that drops every value.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Telvonex.Core.Threading
{
    public class Progress<T> : IProgress<T>, IProgressProducer<T>, IProgressNotifier<T>, IPartialResult<T>
    {
        private static readonly IProgress<T> NoneProgressReporter = new NoneProgress<T>();

        private readonly SynchronizationContext context;
        private bool isPosterStarted;
        private readonly Queue<EventArgs<T>> eventQueue = new Queue<EventArgs<T>>();


        public Progress(Action<T> progressHandler = null)
        {
            // Captured once, so a Progress created on a thread without a context always raises
            // events synchronously inside Report.
            context = SynchronizationContext.Current;
            isPosterStarted = false;

            if (progressHandler != null)
            {
                NewProgress += (sender, e) => progressHandler(e.Data);
            }
        }


        public event EventHandler<EventArgs<T>> NewProgress;


        public static IProgress<T> None => NoneProgressReporter;


        public void Report(T progressData)
        {
            var eventArgs = new EventArgs<T>(progressData);

            if (context == null)
            {
                OnNewProgress(eventArgs);
                return;
            }

            EventArgs<T> posterEvent = null;
            lock (eventQueue)
            {
                eventQueue.Enqueue(eventArgs);

                // Only the first report after the queue has drained starts a chain of posts; later
                // reports just wait in the queue behind it.
                if (isPosterStarted == false)
                {
                    isPosterStarted = true;
                    posterEvent = eventQueue.Dequeue();
                }
            }

            if (posterEvent != null)
            {
                // Posted outside the lock, so the context is never called while the lock is held.
                PostEvent(posterEvent);
            }
        }

        protected virtual void OnNewProgress(EventArgs<T> e)
        {
            NewProgress?.Invoke(this, e);
        }

        private void PostEvent(EventArgs<T> eventArgs)
        {
            context.Post(_ =>
            {
                OnNewProgress(eventArgs);

                EventArgs<T> posterEvent = null;
                lock (eventQueue)
                {
                    if (eventQueue.Count > 0)
                    {
                        posterEvent = eventQueue.Dequeue();
                    }
                    else
                    {
                        // Cleared under the same lock that Report checks, so a value queued
                        // concurrently is either taken here or starts a new chain.
                        isPosterStarted = false;
                    }
                }

                if (posterEvent != null)
                {
                    PostEvent(posterEvent);
                }
            }, null);
        }


        private class NoneProgress<TProgress> : IProgress<TProgress>, IProgressProducer<TProgress>, IProgressNotifier<TProgress>, IPartialResult<TProgress>
        {
            /// <summary>
            /// Subscriptions are ignored, so handlers added to None are never kept or called.
            /// </summary>
            public event EventHandler<EventArgs<TProgress>> NewProgress
            {
                add { }
                remove { }
            }

            public void Report(TProgress progressData)
            {
                //This method is intentionally empty. Please see the static property None.
            }
        }
    }
}
