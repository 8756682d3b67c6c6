/*
 * Times each Autofac component construction. Preparing starts a stopwatch keyed by the
 * registration id, Activating removes that entry and stops it, and a timer passes each entry still
 * running past the timeout to the callback. The timer fires right away and then once per period on
 * thread-pool threads while registrations add and remove entries, so they are kept in a
 * ConcurrentDictionary. A slow construction is reported on each tick until it activates, so the
 * callback can receive the same name several times.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Telvonex.Core.Contracts;
using Autofac.Core;
using Parameter = Telvonex.Core.Contracts.Parameter;

namespace Telvonex.DependencyInjection.Private
{
    internal class ConstructionSubscription : IDisposable
    {
        private readonly ConcurrentDictionary<Guid, ConstructionContainer> constructionContainers;
        private readonly TimeSpan constructionTimeout;
        private readonly Timer timer;
        private readonly ConstructionTimeoutCallback constructionTimeoutCallback;
        private bool isDisposed;

        public ConstructionSubscription(TimeSpan period, TimeSpan constructionTimeout, ConstructionTimeoutCallback constructionTimeoutCallback)
        {
            Parameter.RequiresNotNull(constructionTimeoutCallback);

            constructionContainers = new ConcurrentDictionary<Guid, ConstructionContainer>();
            this.constructionTimeoutCallback = constructionTimeoutCallback;
            this.constructionTimeout = constructionTimeout;
            // A due time of zero starts the first check immediately. The state argument is not
            // read by the callback.
            timer = new Timer(ConstructionTimeoutCallback, constructionContainers, TimeSpan.Zero, period);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal void NotifyPreparing(PreparingEventArgs args)
        {
            var stopwatch = new Stopwatch();
            var constructionContainer = new ConstructionContainer(args.Component.Target.Id, args.Component.Target.Activator.LimitType.FullName, stopwatch);

            stopwatch.Start();

            // Entries are keyed by registration id, so if the same registration is prepared again
            // while an earlier construction is still pending, TryAdd keeps the first entry and the
            // new one goes untimed.
            constructionContainers.TryAdd(args.Component.Target.Id, constructionContainer);
        }

        internal void NotifyActivating<T>(IActivatingEventArgs<T> args)
        {
            // An Activating with no matching entry does nothing.
            if (constructionContainers.TryRemove(args.Component.Target.Id, out var constructionContainer))
            {
                constructionContainer.Stopwatch.Stop();
            }
        }

        private void ConstructionTimeoutCallback(object state)
        {
            foreach (var constructionContainer in constructionContainers.Values)
            {
                // With a 5-second period and a 5-second timeout, a construction that starts just
                // after a tick is first reported after roughly 10 seconds.
                if (constructionContainer.Stopwatch.Elapsed > constructionTimeout && constructionContainer.Stopwatch.IsRunning)
                {
                    NotifyConstructionTimeout(constructionContainer.Name, constructionContainer.Stopwatch.Elapsed);
                }
            };
        }

        private void NotifyConstructionTimeout(string name, TimeSpan elapsedTime)
        {
            constructionTimeoutCallback(name, elapsedTime);
        }

        private void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Only the timer is released; entries still pending stay in the dictionary.
                    timer.Dispose();
                }
            }

            isDisposed = true;
        }
    }
}
