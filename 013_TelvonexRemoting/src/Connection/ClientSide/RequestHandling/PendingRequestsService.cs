/*
 * Keeps a table of outstanding requests by id so that responses, faults and connection events can
 * reach the caller's task. AddRequestAsync registers an entry and arranges for its removal once
 * the task completes in any way. SetResponse removes an entry and completes it, and closing or
 * faulting a connection fails every request on that pipe. All table access happens under a lock on
 * the dictionary, while completing a request happens outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Protocols;
using Telvonex.Remoting.Connection.Serializing;

namespace Telvonex.Remoting.Connection.ClientSide.RequestHandling
{
    [SingleInstance]
    internal class PendingRequestsService : IPendingRequestsService, IRemoteNotifications, IResponseTypeInformation
    {
        /// <summary>
        /// Keyed by request id; adding an id that is already present replaces the earlier entry.
        /// </summary>
        private readonly Dictionary<Id, IPendingRequest> pendingRequests = new Dictionary<Id, IPendingRequest>();

        public Task<T> AddRequestAsync<T>(PipeId pipeId, Id requestId, CancellationToken ct)
        {
            var pendingRequest = new PendingRequest<T>(pipeId, requestId, ct);

            lock (this.pendingRequests)
            {
                this.pendingRequests[requestId] = pendingRequest;
            }

            RemoveWhenCompleted(pendingRequest, requestId);

            return pendingRequest.Task;
        }

        /// <summary>
        /// Unknown ids are ignored. The entry stays in the table here and is dropped by the
        /// RemoveWhenCompleted continuation once its task faults.
        /// </summary>
        public void SetFaultedRequest(Id requestId, Exception e)
        {
            IPendingRequest pendingRequest;

            lock (pendingRequests)
            {
                pendingRequests.TryGetValue(requestId, out pendingRequest);
            }

            if (pendingRequest != null)
            {
                pendingRequest.SetFaultedRequest(e);
            }
        }

        /// <summary>
        /// Returns null for an unknown id, such as one already answered or cancelled; the out
        /// overload reports the same lookup as a bool.
        /// </summary>
        public Type TryGetResponseType(Id requestId)
        {
            lock (this.pendingRequests)
            {
                if (this.pendingRequests.TryGetValue(requestId, out IPendingRequest request))
                { 
                    return request.ResponseType;
                }
                else
                {
                    return null;
                }
            }
        }

        public bool TryGetResponseType(Id requestId, out Type returnType)
        {
            lock (this.pendingRequests)
            {
                if (this.pendingRequests.TryGetValue(requestId, out IPendingRequest request))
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
        }

        /// <summary>
        /// Because the entry is removed before it is completed, a second response for the same id
        /// finds nothing and is only logged. A missing id, for example one whose task was cancelled
        /// and removed, is logged the same way.
        /// </summary>
        public void SetResponse(Id requestId, object response)
        {
            IPendingRequest request;

            lock (this.pendingRequests)
            {
                if (this.pendingRequests.TryGetValue(requestId, out request))
                {
                    this.pendingRequests.Remove(requestId);
                }
            }

            if (request != null)
            {
                request.SetResponse(response);
            }
            else
            {
                Log.Debug("Received a cancelled response {0}", requestId);
            }
        }

        public void Opened(Uri uri, string connectionId)
        {
        }

        public void Closed(Uri uri, string connectionId)
        {
            var pipeId = new PipeId(connectionId);
            this.ClosePendingRequests(pipeId, null);
        }

        public void Faulted(Uri uri, string connectionId)
        {
            var pipeId = new PipeId(connectionId);

            ClosePendingRequests(pipeId, new ChannelTerminatedException("Communication failed: " + uri));
        }

        /// <summary>
        /// The continuation runs on success, fault or cancellation alike, so a finished request
        /// does not remain in the table.
        /// </summary>
        private void RemoveWhenCompleted<T>(PendingRequest<T> pendingRequest, Id requestId)
        {
            pendingRequest.Task.ContinueWith(t =>
            {
                lock (this.pendingRequests)
                {
                    this.pendingRequests.Remove(requestId);
                }
            })
            .FailOnFaulted();
        }

        /// <summary>
        /// Ids are collected under the lock and faulted afterwards, because SetFaultedRequest takes
        /// the lock again for each id. A null exception, as passed by Closed, becomes a
        /// ChannelTerminatedException naming the pipe, and that one instance is set on every
        /// matching request.
        /// </summary>
        private void ClosePendingRequests(PipeId pipeId, Exception e)
        {
            List<Id> requestIds;
            lock (this.pendingRequests)
            {
                requestIds = pendingRequests
                    .Values.Where(item => item.PipeId == pipeId)
                    .Select(item => item.RequestId)
                    .ToList();
            }

            e = e ?? new ChannelTerminatedException("Channel closed " + pipeId);

            foreach (var requestId in requestIds)
            {
                SetFaultedRequest(requestId, e); 
            } 
        }
    }
}
