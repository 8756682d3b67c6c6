/*
 * Turns incoming cancellation ids into local tokens and cancels those tokens when the peer
 * signals. A signal can arrive before its token is requested, so an unmatched signal is parked and
 * consumed by the next request for that id. Closing or faulting a connection cancels the live
 * tokens tied to it. A timer sweep drops items whose source has been collected. All map access
 * happens under syncRoot.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Serializing.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Cancellation
{
    [SingleInstance]
    internal class ServerSideCancellationService : IServerSideCancellationService, IDataHandler, IRemoteNotifications
    {
        private readonly ITimer timer;
        private static readonly TimeSpan CleanInterval = TimeSpan.FromSeconds(15);

        private readonly object syncRoot = new object();
        /// <summary>
        /// Live tokens by id; each entry keeps only a weak reference to its source.
        /// </summary>
        private readonly Dictionary<CancellationId, CancellationItem> cancellationItems = new Dictionary<CancellationId, CancellationItem>();
        /// <summary>
        /// Signals that arrived for ids not yet requested; only the key matters, and the stored
        /// value is always true.
        /// </summary>
        private readonly Dictionary<CancellationId, bool> isCanceledSignals = new Dictionary<CancellationId, bool>();

        public ServerSideCancellationService(ITimer timer)
        {
            this.timer = timer;
            // The first sweep runs immediately in the constructor, and each sweep schedules the
            // next.
            CleanUnreferencedTokensAndScheduleNextCleanup();
        }

        public bool CanHandle(Type type)
        {
            return type == typeof(IsCancelledDto);
        }

        public Task HandleDataAsync(Telvonex.Remoting.Common.Data data, CallContext context)
        {
            var dto = data.As<IsCancelledDto>();
            var id = dto.Id;
            SetIsCanceled(id);

            return TaskEx2.FromIsCompleted();
        }

        public CancellationToken GetCancellationTokenProxy(CancellationId id, RemoteUri remoteUri)
        {
            lock(syncRoot)
            {
                // A signal already arrived for this id, so it is consumed and an already-canceled
                // token is returned instead of a new source.
                if (isCanceledSignals.TryGetValue(id, out _))
                {
                    isCanceledSignals.Remove(id);
                    return CreateIsCanceledToken();
                }

                var cts = new CancellationTokenSource();
                var item = new CancellationItem(id, remoteUri, cts);
                cancellationItems[id] = item;

                return cts.Token;
            }
        }

        public void Opened(Uri uri, string connectionId)
        {
            
        }

        public void Closed(Uri uri, string connectionId)
        {
            var remoteUri = new RemoteUri(new Id(connectionId), null);
            List<CancellationItem> itemsToBeDeleted;
            lock (syncRoot)
            {
                // Only items whose source is still alive and that belong to this connection are
                // chosen; they are canceled after the lock is released.
                itemsToBeDeleted = cancellationItems.Values
                    .Where(i => i.IsReferenced && i.RemoteUri == remoteUri)
                    .ToList();
            }

            itemsToBeDeleted.ForEach(i => SetIsCanceled(i.Id));
        }

        public void Faulted(Uri uri, string connectionId)
        {
            Closed(uri, connectionId);
        }

        private void CleanUnreferencedTokensAndScheduleNextCleanup()
        {
            CleanUnreferencedTokens();
            timer.TriggerAfter(CleanInterval, CleanUnreferencedTokensAndScheduleNextCleanup);
        }

        private void SetIsCanceled(CancellationId id)
        {
            CancellationItem item = null;
            lock (syncRoot)
            {
                // A known id is removed and then canceled. An unknown id is parked so that a later
                // GetCancellationTokenProxy returns a canceled token.
                if (cancellationItems.TryGetValue(id, out item))
                {
                    cancellationItems.Remove(id);
                }
                else
                {
                    isCanceledSignals[id] = true;
                }
            }

            item?.Cancel();
        }

        private void CleanUnreferencedTokens()
        {
            lock (syncRoot)
            {
                // Items whose source has been collected can no longer be canceled, so they are
                // dropped.
                var itemsToBeDeleted = cancellationItems
                    .Where(pair => !pair.Value.IsReferenced)
                    .Select(pair => pair.Value)
                    .ToList();

                foreach (var item in itemsToBeDeleted)
                {
                    cancellationItems.Remove(item.Id);
                }
            }
        }

        private static CancellationToken CreateIsCanceledToken()
        {
            var cts = new CancellationTokenSource();
            // Used when the signal came before the request, so the receiving code sees
            // cancellation at once.
            cts.Cancel();

            return cts.Token;
        }

        private class CancellationItem
        {
            /// <summary>
            /// Held weakly so the map does not keep a source alive; the token handed out refers to
            /// its source, so the item stays referenced while that token is reachable.
            /// </summary>
            private readonly WeakReference weakReference;

            public CancellationItem(CancellationId id, RemoteUri remoteUri, CancellationTokenSource cts)
            {
                weakReference = new WeakReference(cts);
                Id = id;
                RemoteUri = remoteUri;
            }

            public CancellationId Id { get; }

            public RemoteUri RemoteUri { get; }

            public bool IsReferenced => weakReference.IsAlive;

            public void Cancel()
            {
                try
                {
                    var target = weakReference.Target;
                    if (target is CancellationTokenSource cts)
                    {
                        Log.Debug("Setting Canceled {0}", Id);
                        
                        // Cancel runs on the thread pool, so token callbacks do not run on the
                        // caller's thread; a fault there goes to CrashOnFaulted rather than this
                        // catch.
                        Task.Run(() => cts.Cancel()).CrashOnFaulted();

                        Log.Debug("Set to Canceled async {0}", Id);
                    }
                }
                catch (Exception e)
                {
                    Log.Warn("Failed to cancel {0}, {1}", Id, e.Message);
                }
            }
        }
    }
}
