/*
 * Polls the disk job endpoint until a job reports completion or stops advancing. The progress
 * query is built once through the request builder. The CGI client then fetches each reply and
 * hands it to the response parser, which throws on malformed or error replies; those exceptions
 * end the wait. An optional callback receives each new progress value.
 */
namespace IxtaLin.Disks.Private
{
    using System;
    using System.Collections.Specialized;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.Cgi;

    internal class JobClient : IJobClient
    {
        private readonly ICgiClient cgiClient;
        private readonly IResponseParser responseParser;
        private readonly IRequestBuilder requestBuilder;

        public JobClient(ICgiClient cgiClient, IResponseParser responseParser, IRequestBuilder requestBuilder)
        {
            this.cgiClient = cgiClient;
            this.responseParser = responseParser;
            this.requestBuilder = requestBuilder;
        }

        public async Task WaitUntilJobIsFinishedAsync(
            BranenorDevice device,
            string action,
            string diskId,
            int jobId,
            TimeSpan pollInterval,
            int maxNumberOfAllowedPollingWithoutProgress,
            CancellationToken ct,
            Action<int> currentProgressAction = null)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(action, nameof(action));
            Parameter.RequiresNotNullOrWhiteSpace(diskId, nameof(diskId));

            NameValueCollection requestParameters = this.requestBuilder.MakeGetJobProgressRequestParameters(diskId, jobId);

            // Counts consecutive polls with unchanged progress; the baseline starts at 0, so a job
            // that keeps reporting 0 counts as stalled from the first poll.
            int noProgressCounter = 0;
            int latestProgress = 0;

            while (true)
            {
                string rawProgressResponse = await this.cgiClient
                    .GetStringAsync(device, "telvonex-cgi/disks/job.cgi", requestParameters, ct);

                int progress = this.responseParser.ParseGetJobProgressResponse(rawProgressResponse, action, diskId, jobId);
                // Example with a limit of 3 and replies 10, 10, 10, 10: the first reply differs
                // from the baseline, so the counter resets and the callback gets 10; the counter
                // then goes 1, 2, 3 and the fourth poll throws.
                if (latestProgress == progress)
                {
                    ++noProgressCounter;
                }
                else
                {
                    noProgressCounter = 0;
                    latestProgress = progress;
                    currentProgressAction?.Invoke(latestProgress);
                }

                // The stall check runs before the completion check, so a limit of 0 or less throws
                // on the first poll even when that reply already reports 100.
                if (noProgressCounter >= maxNumberOfAllowedPollingWithoutProgress)
                {
                    throw new NoProgressException($"The job stopped making progress");
                }

                if (progress >= 100)
                {
                    break;
                }

                // The delay honours the token, so cancellation between polls ends the loop with
                // the delay's cancellation exception.
                await Task.Delay(pollInterval, ct);
            }
        }
    }
}
