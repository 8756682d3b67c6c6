/*
 * Gives the server side an IResults<T> for one result stream, identified by a ResultId and a local
 * and remote id pair. GetServerSideResults builds a ServerSideResults that owns its own log
 * throttler. WhenPostedAsync waits for the last recorded post task. It then sends a
 * ResultPostedDto for the stream's id to the remote endpoint.
 */
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Serializing.Dtos;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.ResultsHandling
{
    [SingleInstance]
    internal class ResultsServerSideService : IResultsServerSideService
    {
        private readonly IDataClient dataClient;

        private readonly Func<string, IResultsLogThrottler> resultsLogThrottlerProvider;

        public ResultsServerSideService(IDataClient dataClient, Func<string, IResultsLogThrottler> resultsLogThrottlerProvider)
        {
            this.dataClient = dataClient;
            this.resultsLogThrottlerProvider = resultsLogThrottlerProvider;
        }

        public IResults<T> GetServerSideResults<T>(ResultId resultsId, Id localId, Id remoteId)
        {
            Log.Trace("Results id {0} {1}=>{2}", resultsId, localId, remoteId);

            return new ServerSideResults<T>(dataClient, 
                resultsId, 
                localId,
                remoteId, 
                resultsLogThrottlerProvider($"Post #{{0}}, id: {resultsId}, {localId}=>{remoteId}"));
        }

        private class ServerSideResults<T> : IResults<T>
        {
            private readonly IDataClient dataClient;
            private readonly ResultId resultsId;
            private readonly Id localId;
            private readonly Id remoteId;
            private readonly IResultsLogThrottler resultsLogThrottler;

            private readonly RemoteUri remoteEndpoint;
            private readonly object syncRoot = new object();
            /// <summary>
            /// Starts as a completed task, so waiting before any post has been made returns at
            /// once.
            /// </summary>
            private Task lastPostTask = TaskEx2.FromIsCompleted();

            public ServerSideResults(IDataClient dataClient, 
                ResultId resultsId, 
                Id localId,
                Id remoteId,
                IResultsLogThrottler resultsLogThrottler)
            {
                this.dataClient = dataClient;
                this.resultsId = resultsId;
                this.localId = localId;
                this.remoteId = remoteId;
                this.resultsLogThrottler = resultsLogThrottler;
                remoteEndpoint = new RemoteUri(remoteId, null);
            }

            public long TaskChainLength { get; private set; }

            public async Task WhenPostedAsync(CancellationToken ct = default)
            {
                Log.Trace($"Closing results id {resultsId}, {localId}=>{remoteId} ({TaskChainLength} tasks in queue)");

                // A default token takes the plain await; any other token uses WithCancellation,
                // and that same token is then passed to SendAsync.
                if (ct == default)
                    await lastPostTask;
                else
                    await lastPostTask.WithCancellation(ct);

                Log.Trace($"Send all posted, id: {resultsId}, {localId}=>{remoteId}");

                // This is sent only after the awaited post task has completed.
                var data = Telvonex.Remoting.Common.Data.From(new ResultPostedDto(resultsId));
                await dataClient.SendAsync(data, remoteEndpoint, ct);
            }
        }
    }
}
