/*
 * Tracks, per cancellation id, the token source behind each proxy token handed out on the
 * receiving side. It cancels that source when an IsCancelledDto with the id arrives, or when the
 * connection the token came from closes or faults. All shared state sits behind one lock.
 * cancellationItems maps ids to weakly held sources, and isCanceledSignals remembers cancellations
 * that arrived before their token was requested. A timer-driven cleanup starts in the constructor
 * and reruns every 15 seconds. It drops items whose source has been collected and expires
 * unclaimed early signals after one to two intervals, that is 15 to 30 seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Cancellation
{
    [SingleInstance]
    internal class ServerSideCancellationService : IServerSideCancellationService
    {
        private static readonly TimeSpan CleanInterval = TimeSpan.FromSeconds(15);

        private readonly ITimer timer;
        private readonly object syncRoot = new object();
        private readonly Dictionary<CancellationId, CancellationItem> cancellationItems = new Dictionary<CancellationId, CancellationItem>();
        /// <summary>
        /// True means the signal arrived since the last cleanup. False means it has survived one
        /// cleanup and will be dropped at the next one.
        /// </summary>
        private readonly Dictionary<CancellationId, bool> isCanceledSignals = new Dictionary<CancellationId, bool>();


        public ServerSideCancellationService(ITimer timer)
        {
            this.timer = timer;
            // Runs the first cleanup immediately, and that run schedules the next one; each run
            // reschedules itself for the life of the instance.
            this.CleanUnreferencedTokensAndScheduleNextCleanup();
        }

        public bool CanHandle(Type type)
        {
            return type == typeof(IsCancelledDto);
        }

        public Task HandleDataAsync(Data data, CallContext context)
        {
            // The id either cancels a token that is already registered or is stored as an early
            // signal.
            var id = data.As<IsCancelledDto>().Id;
            this.SetIsCanceled(id);
            return TaskEx2.FromIsCompleted();
        }

        public CancellationToken GetCancellationTokenProxy(CancellationId id, RemoteUri remoteUri)
        {
            lock (this.syncRoot)
            {
                // If we got an "is cancelled" dto before this token requested, 
                // simply return a canceled token
                if (this.isCanceledSignals.TryGetValue(id, out var _))
                {
                    // The signal is consumed, so a later request with the same id gets a live
                    // token instead of a canceled one.
                    this.isCanceledSignals.Remove(id);
                    return CreateIsCanceledToken();
                }

                // Otherwise create a new cancellation source, 
                // store it with the unique id and return the cancellation token
                var cts = new CancellationTokenSource();
                var item = new CancellationItem(id, remoteUri, cts);

                // Indexer assignment replaces any earlier item with the same id instead of
                // throwing.
                this.cancellationItems[id] = item;
                return cts.Token;
            }
        }

        public void Opened(Uri uri, string connectionId)
        {
            // No need to do anything, if we do get any dtos, it is because
            // the client sent them.
        }

        public void Closed(Uri uri, string connectionId)
        {
            // Built from the connection id alone so it can be compared, with RemoteUri's ==
            // operator, against each item's stored RemoteUri.
            var remoteUri = new RemoteUri(new Id(connectionId), null);

            List<CancellationItem> referencedItems;
            lock (this.syncRoot)
            {
                // Only items whose source is still alive are collected, and ToList takes a copy so
                // SetIsCanceled can remove entries without changing the collection being
                // enumerated.
                referencedItems = this.cancellationItems.Values
                    .Where(i => i.IsReferenced && i.RemoteUri == remoteUri)
                    .ToList();
            }

            // Cancel and remove from this.cancellationItems
            referencedItems.ForEach(i => this.SetIsCanceled(i.Id));
        }

        public void Faulted(Uri uri, string connectionId)
        {
            // A faulted connection is treated exactly like a closed one, and its pending tokens
            // are canceled.
            this.Closed(uri, connectionId);
        }

        private void CleanUnreferencedTokensAndScheduleNextCleanup()
        {
            this.CleanUnreferencedTokens();
            // Schedules itself again, so the next cleanup runs CleanInterval after this one
            // finishes.
            this.timer.TriggerAfter(CleanInterval, this.CleanUnreferencedTokensAndScheduleNextCleanup);
        }

        private void SetIsCanceled(CancellationId id)
        {
            CancellationItem cancellationItem;

            lock (this.syncRoot)
            {
                // A registered token is removed and then canceled. An id with no token yet is
                // recorded as an early signal set to true, so it survives the next cleanup.
                if (this.cancellationItems.TryGetValue(id, out cancellationItem))
                {
                    this.cancellationItems.Remove(id);
                }
                else
                {
                    this.isCanceledSignals[id] = true;
                }
            }

            // Cancellation starts outside the lock, after the item has already left the
            // dictionary.
            cancellationItem?.Cancel();
        }

        private void CleanUnreferencedTokens()
        {
            lock (this.syncRoot)
            {
                // An item whose source has been garbage collected has no token left to cancel, so
                // its entry is removed.
                var unreferencedItems = this.cancellationItems
                    .Where(pair => !pair.Value.IsReferenced)
                    .Select(pair => pair.Value)
                    .ToList();

                foreach (var item in unreferencedItems)
                {
                    this.cancellationItems.Remove(item.Id);
                }

                // Early "is cancelled" signals that no token request has claimed
                // since the previous cleanup are dropped; the remaining ones are
                // marked so they are dropped at the next cleanup unless claimed.
                var expiredSignals = this.isCanceledSignals
                    .Where(pair => !pair.Value)
                    .Select(pair => pair.Key)
                    .ToList();

                foreach (var signalId in expiredSignals)
                {
                    this.isCanceledSignals.Remove(signalId);
                }

                var pendingSignals = this.isCanceledSignals.Keys.ToList();
                foreach (var signalId in pendingSignals)
                {
                    this.isCanceledSignals[signalId] = false;
                }
            }
        }

        /// <summary>
        /// Supplies an already canceled token for ids whose cancellation arrived before the token
        /// was requested.
        /// </summary>
        private static CancellationToken CreateIsCanceledToken()
        {
            var cts = new CancellationTokenSource();
            cts.Cancel();
            return cts.Token;
        }

        private class CancellationItem
        {
            /// <summary>
            /// Holds the source weakly, so this service does not keep it alive on its own; once
            /// nothing holds the token or its source, the item counts as unreferenced and cleanup
            /// removes it.
            /// </summary>
            private readonly WeakReference weakReference;

            public CancellationItem(CancellationId id, RemoteUri remoteUri, CancellationTokenSource cts)
            {
                this.weakReference = new WeakReference(cts);
                this.Id = id;
                this.RemoteUri = remoteUri;
            }

            public CancellationId Id { get; }

            public RemoteUri RemoteUri { get; }

            public bool IsReferenced => this.weakReference.IsAlive;

            public void Cancel()
            {
                try
                {
                    // Target is read once into a local, so the source cannot be collected between
                    // the type check and the cancel.
                    var target = this.weakReference.Target;
                    if (target is CancellationTokenSource cts)
                    {
                        Log.Debug("Setting Canceled {0}", this.Id);
                        // Cancel runs on a thread-pool task, so token callbacks do not run on the
                        // caller's thread; the second log line therefore marks the start of
                        // cancellation, not its end.
                        Task.Run(() =>
                        {
                            cts.Cancel();
                        }).RunningInBackground();
                        Log.Debug("Set to Canceled async {0}", this.Id);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged as warnings and are not rethrown.
                    Log.Warn("Failed to cancel {0}, {1}", this.Id, ex.Message);
                }
            }
        }
    }
}
