/*
 * Polls a device's job page until the job is no longer reported as ongoing, then returns the last
 * parsed result. Each poll fetches the page through the CGI client and passes it to the response
 * parser. A local variable, shared by the loop body and the continuation, carries the final result
 * out.
 */
namespace IxtaLin.Shares.Private
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Threading;
    using IxtaLin.Cgi;

    /// <summary>
    /// A Branenor network share job client
    /// </summary>
    internal class JobClient : IJobClient
    {
        private readonly ICgiClient cgiClient;
        private readonly IResponseParser responseParser;
        private readonly IRequestBuilder requestBuilder;

        public JobClient(ICgiClient cgiClient, IResponseParser responseParser, IRequestBuilder requestBuilder)
        {
            Parameter.RequiresNotNull(cgiClient, "cgiClient");
            Parameter.RequiresNotNull(responseParser, "responseParser");
            Parameter.RequiresNotNull(requestBuilder, "requestBuilder");

            this.cgiClient = cgiClient;
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
        }

        /// <inheritdoc/>
        public Task<NetworkShareJobResult> WaitUntilJobIsFinishedAsync(BranenorDevice device, int jobId, TimeSpan pollInterval, CancellationToken ct)
        {
            // Built once and reused by every poll, since the job id never changes.
            var requestParameters = requestBuilder.MakeGetJobProgressRequest(jobId);

            NetworkShareJobResult jobResult = null;

            // The loop condition is always true, so only the break, an exception from the parser
            // or cancellation ends it.
            return Sequence.WhileAsync(
                () => true,
                async (loop) =>
                {
                    var jobResultPage = await cgiClient.GetStringAsync(device, "telvonex-cgi/disks/networkshare/job.cgi", requestParameters, ct).ConfigureAwait(false);

                    jobResult = responseParser.ParseGetJobProgressCommand(jobResultPage, jobId);

                    // Both success and error finish the wait; the caller reads JobStatus and
                    // ErrorCode to tell them apart.
                    if (jobResult.JobStatus != JobStatus.Ongoing)
                    {
                        await loop.BreakAsync().ConfigureAwait(false);
                    }
                    else
                    {
                        await TaskBuilder.Delay(pollInterval, ct).ConfigureAwait(false);
                    }
                },
                ct).Then(
                () =>
                {
                    return jobResult;
                });
        }
    }
}
