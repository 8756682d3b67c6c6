/*
 * Keeps a registry from result ids to local results objects on the side that sends an IResults<T>
 * across a connection. Incoming ResultDto messages are posted into the matching object, and a
 * ResultPostedDto waits until that object reports its posts are done. RegisterResults adds
 * entries, and HandleDataAsync routes the two DTO kinds to their handlers. A cleanup that reruns
 * every 15 seconds drops entries whose results object has been garbage collected. The dictionary
 * itself serves as the lock, and each entry holds its results object only weakly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.ResultsHandling
{
    [SingleInstance]
    internal class ResultsClientSideService : IResultsClientSideService
    {
        private static readonly TimeSpan CleanInterval = TimeSpan.FromSeconds(15);

        private readonly ITimer timer;
        /// <summary>
        /// Creates one log throttler per registration from a message whose {0} receives the running
        /// count.
        /// </summary>
        private readonly Func<string, IResultsLogThrottler> resultsLogThrottlerProvider;
        private readonly Dictionary<ResultId, ClientSideResults> resultItems = new Dictionary<ResultId, ClientSideResults>();


        public ResultsClientSideService(ITimer timer, Func<string, IResultsLogThrottler> resultsLogThrottlerProvider)
        {
            this.timer = timer;
            this.resultsLogThrottlerProvider = resultsLogThrottlerProvider;
            // Runs the first cleanup now; it reschedules itself on every run, so it repeats every
            // CleanInterval.
            this.CleanUnreferencedResults();
        }

        public void RegisterResults<T>(IResults<T> results, ResultId resultsId, RemoteUri remoteUri)
        {
            Log.Debug("Results id: {0}, <= {1}", resultsId, remoteUri);
            lock (this.resultItems)
            {
                // A duplicate id is rejected with an error instead of replacing the existing
                // registration.
                if (this.resultItems.ContainsKey(resultsId))
                {
                    throw RemotingError.Create("result id {0} already registered", resultsId);
                }

                // The doubled braces leave a literal {0} in the interpolated text, for example
                // "Received #{0}, id X <= Y", which the throttler later fills with its counter.
                this.resultItems[resultsId] = new ClientSideResults<T>(results, resultsId, remoteUri,
                    this.resultsLogThrottlerProvider($"Received #{{0}}, id {resultsId} <= {remoteUri}")
                    );
            }
        }

        public bool CanHandle(Type type)
        {
            // IsAssignableFrom also accepts subclasses, so typed ResultDto<T> messages are
            // handled.
            return typeof(ResultDto).IsAssignableFrom(type) || typeof(ResultPostedDto).IsAssignableFrom(type);
        }

        public Task HandleDataAsync(Data data, CallContext context)
        {
            if (data.Object is ResultDto resultDto)
            {
                return this.PostResultAsync(resultDto);
            }
            else if (data.Object is ResultPostedDto resultPostedDto)
            {
                return this.SendWhenPostedAsync(resultPostedDto);
            }

            // Any other object, including null, ends here with an exception.
            throw new NotSupportedException("Data type not supported " + data.Type);
        }


        private Task PostResultAsync(ResultDto resultDto)
        {
            var resultsId = resultDto.Id;

            ClientSideResults clientSideResults;
            lock (this.resultItems)
            {
                // An id that cleanup has already removed is ignored: the message is dropped and a
                // completed task is returned.
                if (!this.resultItems.TryGetValue(resultsId, out clientSideResults))
                {
                    Log.Debug("Result with id {0} no longer registered", resultsId);
                    return TaskEx2.FromIsCompleted();
                }
            }

            // Posting happens after the lock is released, so the dictionary lock is not held while
            // the results object runs.
            return clientSideResults.PostAsync(resultDto);
        }

        private Task SendWhenPostedAsync(ResultPostedDto resultPostedDto)
        {
            var resultsId = resultPostedDto.Id;

            ClientSideResults clientSideResults;
            lock (this.resultItems)
            {
                if (!this.resultItems.TryGetValue(resultsId, out clientSideResults))
                {
                    Log.Debug("Result with id {0} no longer registered", resultsId);
                    return TaskEx2.FromIsCompleted();
                }
            }

            // Returns the local object's WhenPostedAsync task, or a completed task if the object
            // has been collected.
            return clientSideResults.WhenPostedAsync();
        }

        private void CleanUnreferencedResults()
        {
            lock (this.resultItems)
            {
                var unreferencedItems = this.resultItems.Values
                    .Where(item => !item.IsReferenced)
                    .Select(item => item)
                    .ToList();

                foreach (var item in unreferencedItems)
                {
                    Log.Debug("Removing result with id {0}", item.Id);
                    this.resultItems.Remove(item.Id);
                }
            }
            // The next run is scheduled after the lock is released.
            this.timer.TriggerAfter(CleanInterval, () => this.CleanUnreferencedResults());
        }

        /// <summary>
        /// A non-generic base lets one dictionary hold entries of any T.
        /// </summary>
        private abstract class ClientSideResults
        {
            public abstract ResultId Id { get; protected set; }
            public abstract bool IsReferenced { get; }
            public abstract Task PostAsync(ResultDto resultDto);
            public abstract Task WhenPostedAsync();
        }

        private class ClientSideResults<T> : ClientSideResults
        {
            /// <summary>
            /// Held weakly, so registration does not keep the caller's results object alive; once
            /// it is collected, cleanup removes the entry.
            /// </summary>
            private readonly WeakReference weakReference;
            private readonly RemoteUri remoteUri;
            private readonly IResultsLogThrottler resultsLogThrottler;

            public ClientSideResults(IResults<T> results, ResultId resultsId, RemoteUri remoteUri, IResultsLogThrottler resultsLogThrottler)
            {
                this.weakReference = new WeakReference(results);
                this.Id = resultsId;
                this.remoteUri = remoteUri;
                this.resultsLogThrottler = resultsLogThrottler;
            }

            public override ResultId Id { get; protected set; }

            public override bool IsReferenced => this.weakReference.IsAlive;

            public override Task PostAsync(ResultDto resultDto)
            {
                // Every received result is counted, and the throttler decides whether this one is
                // logged.
                this.resultsLogThrottler.Log();

                // The cast expects the incoming DTO's T to match the registered T; a mismatch
                // throws InvalidCastException.
                var typedResultDto = (ResultDto<T>)resultDto;
                // If the target has been collected, the result is silently dropped.
                if (this.weakReference.Target is IResults<T> results)
                {
                    results.Post(typedResultDto.Result);
                }

                return TaskEx2.FromIsCompleted();
            }

            public override Task WhenPostedAsync()
            {
                Log.Debug("Received all postedAsync result id: {0} <= {1}", this.Id, this.remoteUri);
                if (this.weakReference.Target is IResults<T> results)
                {
                    return results.WhenPostedAsync();
                }
                else
                {
                    return TaskEx2.FromIsCompleted();
                }
            }
        }
    }
}
