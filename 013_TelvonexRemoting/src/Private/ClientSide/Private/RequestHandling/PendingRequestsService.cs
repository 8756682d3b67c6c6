/*
 * Tracks requests that are waiting for a response, keyed by request id in one dictionary that is
 * guarded by locking the dictionary itself. AddRequestAsync registers a request and returns its
 * task. Incoming responses or faults look the request up by id and complete it. Closed or faulted
 * connections fault every request that still belongs to them. Entries are removed when a response
 * arrives, and in any case by a continuation once the task finishes.
 */
using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Private.Connections;
using System.Linq;
using System.ServiceModel;

namespace Telvonex.Remoting.Private.ClientSide.Private.RequestHandling
{
    [SingleInstance]
    class PendingRequestsService : IPendingRequestsService, IRemoteNotifications
    {
        readonly Dictionary<Id, IPendingRequest> pendingRequests
                    = new Dictionary<Id, IPendingRequest>();

        public Task<T> AddRequestAsync<T>(ConnectionId connectionId, Id requestId, CancellationToken ct)
        {
            var request = new PendingRequest<T>(connectionId, requestId, ct);

            // Adding a request with an id that is already present replaces the earlier entry.
            lock (pendingRequests)
                pendingRequests[requestId] = request;

            // The continuation removes the entry however the task ends, which covers faults and
            // cancellations that never reach SetResponse.
            RemoveWhenCompleted(request, requestId);
            return request.Task;
        }

        public void SetFaultedRequest(Id requestId, Exception e)
        {
            IPendingRequest request;

            lock (pendingRequests)
                pendingRequests.TryGetValue(requestId, out request);

            // The request is completed outside the lock, so code reacting to its completion does
            // not run while the dictionary is locked. The entry stays until the completion
            // continuation removes it.
            if (request != null)
                request.SetFaultedRequest(e);
        }

        /// <summary>
        /// Reports the ResponseType of a request that is still registered. It returns false once
        /// the request has been removed or if it was never added.
        /// </summary>
        public bool TryGetResponseType(Id requestId, out Type returnType)
        {
            lock (pendingRequests)
                if (pendingRequests.TryGetValue(requestId, out var request))
                {
                    returnType = request.ResponseType;
                    return true;
                }
                else
                {
                    returnType = null;
                    return false;
                }
        }

        public void SetResponse(Id requestId, object response)
        {
            IPendingRequest request;

            // The entry is removed before the response is set, so a second response with the same
            // id finds nothing.
            lock (pendingRequests)
                if (pendingRequests.TryGetValue(requestId, out request))
                    pendingRequests.Remove(requestId);

            if (request != null)
                request.SetResponse(response);
            else
                Log.Debug("Received a cancelled response {0}", requestId);
        }

        public void Opened(Uri uri, string connectionId)
        {
            // Do nothing;
        }

        public void Closed(Uri uri, string connectionId)
        {
            var cId = new ConnectionId(connectionId);
            // A null exception makes ClosePendingRequests fall back to a "Channel closed" error.
            ClosePendingRequests(cId, null);
        }

        public void Faulted(Uri uri, string connectionId)
        {
            var cId = new ConnectionId(connectionId);
            ClosePendingRequests(cId, 
                new ChannelTerminatedException("Communication failed: " + uri));
        }

        private void RemoveWhenCompleted<T>(PendingRequest<T> pendingRequest, Id requestId)
            => pendingRequest.Task.ContinueWith(t =>
            {
                lock (pendingRequests)
                    pendingRequests.Remove(requestId);
            }).FailOnFaulted();

        private void ClosePendingRequests(ConnectionId connectionId, Exception e)
        {
            List<Id> reqIds;

            // The ids are copied under the lock and faulted afterwards, because SetFaultedRequest
            // takes the same lock for each id.
            lock (pendingRequests)
                reqIds = pendingRequests.Values
                            .Where(item => item.ConnectionId == connectionId)
                            .Select(item => item.RequestId)
                            .ToList();

            // Every affected request receives this same exception instance.
            e = e ?? new ChannelTerminatedException("Channel closed " + connectionId);

            foreach (var id in reqIds)
                SetFaultedRequest(id, e);
        }
    }
}
