/*
 * Lets any number of threads wait for the next signal, which works like a broadcast pulse. All
 * waiters that arrive between two signals share one ManualResetEvent. Signal detaches that event
 * and sets it, so the next waiter gets a different one. Each event carries a count of its waiters
 * and is reset for reuse once its last waiter leaves. PersistentSignal makes every later wait
 * return true at once.
 */
namespace Telvonex.MediaStreaming
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;

    using Telvonex.Core.Logging;

    using static Telvonex.Core.Contracts.Asserter;

    internal class SignalBarrier :
        IDisposable
    {
        /// <summary>
        /// Null means there is no limit on how many events may exist.
        /// </summary>
        public SignalBarrier(uint? maxNumberInternalEvents = null)
        {
            this.maxNumberInternalEvents = maxNumberInternalEvents;

            this.log.Debug("Constructing");
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Signal()
        {
            this.ThrowIfDisposed();

            ManualResetEvent previousEvent;

            lock (this.syncRoot)
            {
                // The event is detached under the lock and set outside it; waiters that arrive
                // after this point get another event and wait for the next signal.
                previousEvent = this.currentEvent;
                this.currentEvent = null;
            }

            // Null when no one has waited since the last signal; the signal is then not
            // remembered.
            previousEvent?.Set();
        }

        public void PersistentSignal()
        {
            this.ThrowIfDisposed();

            lock (this.syncRoot)
            {
                // Never cleared, so every later WaitForNextSignal returns true without waiting.
                this.hasPersistentSignal = true;
            }

            this.Signal();
        }

        public bool WaitForNextSignal(TimeSpan? timeout = null)
        {
            this.ThrowIfDisposed();

            ManualResetEvent manualResetEvent;

            lock (this.syncRoot)
            {
                if (this.hasPersistentSignal)
                {
                    return true;
                }

                manualResetEvent = this.GetEventForWait();
            }

            // WaitOne returns false when the timeout passes without a signal.
            bool waitStatus = timeout.HasValue ? manualResetEvent.WaitOne(timeout.Value) : manualResetEvent.WaitOne();

            bool isUnused;

            lock (this.syncRoot)
            {
                // The count was raised when the event was handed out, so it is at least 1 here.
                this.eventUsageCounter[manualResetEvent] -= 1;

                isUnused = this.eventUsageCounter[manualResetEvent] == 0;

                if (isUnused)
                {
                    // The last waiter resets the event, which makes it free for reuse with a count
                    // of 0.
                    manualResetEvent.Reset();
                }
            }

            return waitStatus;
        }

        [SuppressMessage(
            "Microsoft.Usage",
            "CA2213:DisposableFieldsShouldBeDisposed",
            MessageId = "currentEvent",
            Justification = "currentEvent refers to one of the keys in eventUsageCounter, which are disposed separately.")]
        protected virtual void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                this.log.Debug("Disposing");

                this.DisposeManagedResources();
            }

            this.isDisposed = true;
        }

        private void DisposeManagedResources()
        {
            // Covers every event ever created, including currentEvent.
            foreach (ManualResetEvent manualResetEvent in this.eventUsageCounter.Keys)
            {
                manualResetEvent.Dispose();
            }
        }

        private void ThrowIfDisposed()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }

        /// <summary>
        /// Called with syncRoot held; it counts the caller as one more waiter on the returned
        /// event.
        /// </summary>
        private ManualResetEvent GetEventForWait()
        {
            if (this.currentEvent == null)
            {
                return this.UpdateCurrentEvent();
            }

            this.eventUsageCounter[this.currentEvent] += 1;

            return this.currentEvent;
        }

        private ManualResetEvent UpdateCurrentEvent()
        {
            // A free event is reused before a new one is allocated.
            var freeEvents = this.eventUsageCounter.Where(pair => pair.Value == 0).ToArray();

            if (freeEvents.Any())
            {
                var freeEntry = freeEvents.First();

                this.currentEvent = freeEntry.Key;

                this.eventUsageCounter[this.currentEvent] = 1;

                return this.currentEvent;
            }

            // Example with a limit of 100: when 100 events all have waiters, Requires fails
            // instead of creating a 101st.
            if (this.maxNumberInternalEvents.HasValue)
            {
                Requires(
                    this.eventUsageCounter.Count < this.maxNumberInternalEvents.Value,
                    "Maximum number of internal event objects reached: {0}",
                    this.eventUsageCounter.Count);
            }

            this.currentEvent = new ManualResetEvent(false);
            this.eventUsageCounter.Add(this.currentEvent, 1);

            this.log.Debug($"Created new {nameof(ManualResetEvent)}. Total count: {this.eventUsageCounter.Count}");

            return this.currentEvent;
        }

        private readonly uint? maxNumberInternalEvents;

        private readonly ILog log = Log.Create();

        private readonly object syncRoot = new object();

        /// <summary>
        /// Maps each event ever created to the number of threads now waiting on it.
        /// </summary>
        private readonly Dictionary<ManualResetEvent, uint> eventUsageCounter = new Dictionary<ManualResetEvent, uint>();

        /// <summary>
        /// Null after a Signal until the next wait picks an event.
        /// </summary>
        private ManualResetEvent currentEvent;

        private bool hasPersistentSignal;

        private bool isDisposed;
    }
}
