/*
 * Blocks threads in WaitForNextSignal until another thread calls Signal, which releases every
 * thread waiting on the current ManualResetEvent and detaches that event, so later waiters must
 * wait for the next Signal. Events are pooled in a dictionary that counts the threads waiting on
 * each one. The last waiter to leave resets its event so it can be reused. PersistentSignal sets a
 * flag that makes every later wait return true at once. All state changes happen under one lock,
 * while Set and WaitOne run outside it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.Private
{
	internal class SignalBarrier : IDisposable
	{
		private readonly ILog log = Log.Create();
		private readonly object syncRoot = new object();
		/// <summary>
		/// Maps each created event to the number of threads currently inside a wait on it; a count
		/// of 0 marks the event free for reuse.
		/// </summary>
		private readonly Dictionary<ManualResetEvent, uint> eventUsageCounter = new Dictionary<ManualResetEvent, uint>();
		/// <summary>
		/// Null means no limit on how many events may be created.
		/// </summary>
		private readonly uint? maxNumberInternalEvents;
		/// <summary>
		/// Event that new waiters join; it is null after a Signal until the next wait picks or
		/// creates one.
		/// </summary>
		private ManualResetEvent currentEvent;
		private bool hasPersistentSignal;
		private bool isDisposed;

		public SignalBarrier(uint? maxNumberInternalEvents = null)
		{
			this.maxNumberInternalEvents = maxNumberInternalEvents;
			this.log.Debug("Constructing");
		}

		public void Signal()
		{
			ThrowIfDisposed();
			ManualResetEvent eventForSet;

			lock (this.syncRoot)
			{
				eventForSet = currentEvent;
				// Clearing this under the lock means threads arriving after this Signal get a
				// different event, so they wait for the next Signal.
				currentEvent = null;
			}

			// Called outside the lock; it does nothing when nobody has waited since the last
			// Signal.
			eventForSet?.Set();
		}

		public void PersistentSignal()
		{
			ThrowIfDisposed();
			lock (this.syncRoot)
			{
				hasPersistentSignal = true;
			}

			Signal();
		}

		public bool WaitForNextSignal(TimeSpan? timeout = null)
		{
			ThrowIfDisposed();
			ManualResetEvent eventForWait;

			lock (this.syncRoot)
			{
				if (hasPersistentSignal)
				{
					// Once a persistent signal is set, waits skip the event pool and its counters
					// entirely.
					return true;
				}

				eventForWait = GetEventForWait();
			}

			// This call blocks the thread
			bool result = timeout.HasValue ? eventForWait.WaitOne(timeout.Value) : eventForWait.WaitOne();

			bool shouldResetEventForWait;
			lock (this.syncRoot)
			{
				// Runs after a timeout as well as after a signal. Example: three threads wait on
				// one event, Signal fires, and the counts go 3→2→1→0; only the third thread resets
				// the event so it is unsignaled when reused.
				eventUsageCounter[eventForWait]--;
				shouldResetEventForWait = eventUsageCounter[eventForWait] == 0;

				if (shouldResetEventForWait)
				{
					eventForWait.Reset();
				}
			}

			return result;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		[SuppressMessage(
			category: "Microsoft.Usage",
			checkId: "CA2213:DisposableFieldsShouldBeDisposed",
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
				DisposeManagedResources();
			}

			this.isDisposed = true;
		}

		private void DisposeManagedResources()
		{
			// Disposes every pooled event, including the one currentEvent points to.
			foreach (ManualResetEvent resetEvent in this.eventUsageCounter.Keys)
			{
				resetEvent.Dispose();
			}
		}

		private void ThrowIfDisposed()
		{
			if (this.isDisposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		private ManualResetEvent GetEventForWait()
		{
			if (currentEvent == null)
			{
				return UpdateCurrentEvent();
			}

			eventUsageCounter[currentEvent]++;
			return currentEvent;
		}

		private ManualResetEvent UpdateCurrentEvent()
		{
			// Reuses the first event with no waiters before creating a new one. Example: with a
			// maximum of 2 and both events still counted, the Requires check below fails instead
			// of creating a third.
			var existingUnusedEvents = eventUsageCounter.Where(pair => pair.Value == 0).ToArray();
			if (existingUnusedEvents.Any())
			{
				var firstUnusedEvent = existingUnusedEvents.First();
				currentEvent = firstUnusedEvent.Key;
				eventUsageCounter[currentEvent] = 1;
				return currentEvent;
			}

			if (this.maxNumberInternalEvents.HasValue)
			{
				Asserter.Requires(
					eventUsageCounter.Count < this.maxNumberInternalEvents.Value,
					"Maximum number of internal event objects reached: {0}", eventUsageCounter.Count);
			}

			currentEvent = new ManualResetEvent(initialState: false);
			eventUsageCounter.Add(currentEvent, 1);

			log.Debug($"Created new ManualResetEvent. Total count: {eventUsageCounter.Count}");

			return currentEvent;
		}
	}
}
