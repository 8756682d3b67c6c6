/*
 * Builds the receiving side's IResults<T> proxy. Each Post sends a ResultDto carrying the item
 * back to the original sender. WhenPostedAsync waits for earlier posts and then sends a
 * ResultPostedDto. Posts are chained onto the previous post's task under a lock, so they go out
 * one at a time in call order, and Post returns without waiting. Once a post faults or is
 * canceled, every later post in the chain passes that failure on instead of sending.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.ResultsHandling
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
            Log.Debug("Results id {0} {1}=>{2}", resultsId, localId, remoteId);
            return new ServerSideResults<T>(this.dataClient, resultsId, localId, remoteId, 
                this.resultsLogThrottlerProvider($"Post #{{0}}, id: {resultsId}, {localId}=>{remoteId}"));
        }

        private class ServerSideResults<T> : IResults<T>
        {
            private readonly IDataClient dataClient;
            private readonly ResultId resultsId;
            private readonly Id localId;
            private readonly Id remoteId;
            private readonly IResultsLogThrottler resultsLogThrottler;
            /// <summary>
            /// Posts are addressed by the remote id alone.
            /// </summary>
            private readonly RemoteUri remoteEndpoint;

            private readonly object syncRoot = new object();
            /// <summary>
            /// Tail of the post chain; it starts completed, so the first Post sends immediately.
            /// </summary>
            private Task lastPostTask = TaskEx2.FromIsCompleted();

            public ServerSideResults(IDataClient dataClient, ResultId resultsId, Id localId, Id remoteId, IResultsLogThrottler resultsLogThrottler)
            {
                this.dataClient = dataClient;
                this.resultsId = resultsId;
                this.localId = localId;
                this.remoteId = remoteId;
                this.resultsLogThrottler = resultsLogThrottler;
                this.remoteEndpoint = new RemoteUri(remoteId, null);
            }

            public long TaskChainLength { get; private set; }

            public void Post(T result)
            {
                lock (this.syncRoot)
                {
                    // ContinueWith runs after the previous post whatever its outcome, which is why
                    // the fault check below is needed.
                    var task = this.lastPostTask.ContinueWith(previousPostTask =>
                    {
                        if (previousPostTask.Exception != null || previousPostTask.IsCanceled)
                        {
                            // Returning the failed task makes Unwrap carry the same fault or
                            // cancellation forward to the next link.
                            return previousPostTask;
                        }

                        this.resultsLogThrottler.Log();
                        
                        // Dto with data should be serialized and sent in one go
                        var dataDto = Data.From(new ResultDto<T>(this.resultsId, result));
                        return this.dataClient.PostAsync(dataDto, this.remoteEndpoint, CancellationToken.None);
                    })
                    .Unwrap();

                    // Faults still reach WhenPostedAsync, which awaits the tail of the chain.
                    task.IgnoreBackgroundExceptions();

                    // Set under the lock, so the next Post chains onto this one.
                    this.lastPostTask = task;
                }
            }

            public async Task WhenPostedAsync(CancellationToken ct = default)
            {
                // Awaits the tail as read at this moment, so posts made after this call are not
                // waited for; with a token, the wait can end early on cancellation.
                if (ct == default)
                {
                    await this.lastPostTask;
                }
                else
                {
                    await this.lastPostTask.WithCancellation(ct);
                }

                Log.Debug("Send all posted, id: {0}, {1}=>{2}", this.resultsId, this.localId, this.remoteId);
                var dataDto = Data.From(new ResultPostedDto(this.resultsId));
                // Sent only when every earlier post succeeded; if one failed, the await above
                // throws and this line is skipped.
                await this.dataClient.SendAsync(dataDto, this.remoteEndpoint, ct);
            }
        }
    }
}
