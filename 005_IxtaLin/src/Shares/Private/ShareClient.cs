/*
 * Manages network shares on a device through its disk CGI endpoints: testing, listing, adding,
 * modifying, removing, binding and unbinding. Each operation checks its arguments, gets a query
 * from the request builder and sends it with the CGI client to a fixed path. It then hands the
 * reply text to the matching response parser method. Testing takes two steps: the test CGI returns
 * a job id, then the job client polls that job until it finishes, and the outcome is mapped to a
 * test result.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;

namespace IxtaLin.Shares.Private
{
    internal class ShareClient : IShareClient
    {
        /// <summary>
        /// Interval handed to the job client when polling a share test job. Shorter values mean
        /// more requests to the device while a test runs.
        /// </summary>
        private static readonly TimeSpan TestSharePollingInterval = TimeSpan.FromSeconds(2);
        private readonly ICgiClient cgiClient;
        private readonly IJobClient jobClient;
        private readonly IResponseParser responseParser;
        private readonly IRequestBuilder requestBuilder;

        /// <summary>
        /// All four collaborators are required, so a null one fails here rather than at the first
        /// call.
        /// </summary>
        public ShareClient(ICgiClient cgiClient, IJobClient jobClient, IResponseParser responseParser, IRequestBuilder requestBuilder)
        {
            Parameter.RequiresNotNull(cgiClient, nameof(cgiClient));
            Parameter.RequiresNotNull(jobClient, nameof(jobClient));
            Parameter.RequiresNotNull(responseParser, nameof(responseParser));
            Parameter.RequiresNotNull(requestBuilder, nameof(requestBuilder));

            this.cgiClient = cgiClient;
            this.jobClient = jobClient;
            this.responseParser = responseParser;
            this.requestBuilder = requestBuilder;
        }

        /// <summary>
        /// User name and password are not checked, so they may be null or blank. The result is
        /// known only after the job client reports that the test job has finished.
        /// </summary>
        public async Task<NetworkShareTestResult> TestNetworkStorageAsync(BranenorDevice device, string niceName, string address, string shareName, string userName, string password, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(niceName);
            Parameter.RequiresNotNullOrWhiteSpace(address);
            Parameter.RequiresNotNullOrWhiteSpace(shareName);
            
            const string cgiPath = "telvonex-cgi/disks/networkshare/test.cgi";
            var parameters = requestBuilder.MakeNetworkShareRequest(niceName, address, shareName, userName, password);
            var unparsedResponse = await cgiClient.GetStringAsync(device, cgiPath, parameters, ct);
            // The parser reads only the job id from this reply. The test outcome comes from the
            // finished job.
            var jobId = responseParser.ParseTestNetworkShareCommand(unparsedResponse); 
            return await WaitUntilTestJobIsFinishedAsync(device, jobId, TestSharePollingInterval, ct);
        }

        /// <summary>
        /// This method is not async, so a null device throws at the call itself rather than through
        /// the returned task. The parser runs on the reply text through Then.
        /// </summary>
        public Task<IEnumerable<NetworkShare>> ListNetworkSharesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            const string cgiPath = "telvonex-cgi/disks/networkshare/list.cgi";
            var parameters = requestBuilder.MakeListNetworkSharesRequest();
            return cgiClient
                .GetStringAsync(device, cgiPath, parameters, ct)
                .Then(response => responseParser.ParseListNetworkSharesCommand(response));
        }

        /// <summary>
        /// shareName only has to be non-null, so an empty share name passes, while niceName and
        /// address must not be blank.
        /// </summary>
        public Task<string> AddNetworkShareAsync(BranenorDevice device, string niceName, string address, string shareName, string userName, string password, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(niceName, nameof(niceName));
            Parameter.RequiresNotNullOrWhiteSpace(address, nameof(address));
            Parameter.RequiresNotNull(shareName, nameof(shareName));

            var parameters = requestBuilder.MakeAddNetworkShareRequest(niceName, address, shareName, userName, password);
            const string cgiPath = "telvonex-cgi/disks/networkshare/add.cgi";
            return cgiClient.GetStringAsync(device, cgiPath, parameters, ct).Then(result => responseParser.ParseAddNetworkShareCommand(result));
        }

        /// <summary>
        /// Same checks as add, plus a non-blank shareId, which is also given to the parser with the
        /// reply.
        /// </summary>
        public Task<string> ModifyNetworkShareAsync(BranenorDevice device, string shareId, string niceName, string address, string shareName, string userName, string password, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(shareId, nameof(shareId));
            Parameter.RequiresNotNullOrWhiteSpace(niceName, nameof(niceName));
            Parameter.RequiresNotNullOrWhiteSpace(address, nameof(address));
            Parameter.RequiresNotNull(shareName, nameof(shareName));

            var parameters = requestBuilder.MakeModifyNetworkShareRequest(shareId, niceName, address, shareName, userName, password);
            const string cgiPath = "telvonex-cgi/disks/networkshare/modify.cgi";
            return cgiClient.GetStringAsync(device, cgiPath, parameters, ct).Then(response => responseParser.ParseModifyNetworkShareCommand(response, shareId));
        }

        /// <summary>
        /// The share id goes both to the request builder and to the parser with the reply.
        /// </summary>
        public Task<string> RemoveNetworkShareAsync(BranenorDevice device, string shareId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(shareId, nameof(shareId));
            
            const string cgiPath = "telvonex-cgi/disks/networkshare/remove.cgi";
            var parameters = requestBuilder.MakeRemoveShareRequest(shareId);
            return cgiClient.GetStringAsync(device, cgiPath, parameters, ct).Then(response => responseParser.ParseRemoveNetworkShareCommand(response, shareId));
        }

        public Task<string> BindNetworkShareAsync(BranenorDevice device, string shareId, CancellationToken ct, bool autoMount = false)
        {
            // The log runs before the checks, so a null shareId is logged before the call throws.
            // With autoMount true the message reads "Binding and automounting the network share…",
            // and with false it reads "Binding the network share…".
            Log.Info("Binding {0}the network share with id: {1}", autoMount ? "and automounting " : string.Empty, shareId);
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(shareId, nameof(shareId));

            const string cgiPath = "telvonex-cgi/disks/networkshare/bind.cgi";
            var parameters = requestBuilder.MakeBindNetworkShareRequest(shareId, autoMount);
            return cgiClient.GetStringAsync(device, cgiPath, parameters, ct).Then(response => responseParser.ParseBindNetworkShareCommand(response));
        }

        /// <summary>
        /// Callers get only completion, with no value.
        /// </summary>
        public Task UnbindNetworkShareAsync(BranenorDevice device, string shareId, CancellationToken ct)
        {
            Log.Info("Unbinding the network share with id: {0}", shareId);
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(shareId, nameof(shareId));

            const string cgiPath = "telvonex-cgi/disks/networkshare/unbind.cgi";
            var parameters = requestBuilder.MakeUnbindNetworkShareRequest(shareId);
            return cgiClient.GetStringAsync(device, cgiPath, parameters, ct).Then(response => responseParser.ParseUnbindNetworkShareCommand(response));
        }
        
        private Task<NetworkShareTestResult> WaitUntilTestJobIsFinishedAsync(BranenorDevice device, int jobId, TimeSpan pollInterval, CancellationToken ct)
        {
            return jobClient.WaitUntilJobIsFinishedAsync(device, jobId, pollInterval, ct).Then(
                result => HandleWaitUntilTestJobIsFinishedAsyncResult(result));
        }

        /// <summary>
        /// Only JobStatus.Successful gives Ok. Any other status is mapped from the job's error
        /// code: a code of 740 gives UnableToWrite, and an unlisted code gives UndefinedError.
        /// </summary>
        private static NetworkShareTestResult HandleWaitUntilTestJobIsFinishedAsyncResult(NetworkShareJobResult result)
        {
            return result.JobStatus == JobStatus.Successful
                ? NetworkShareTestResult.Ok
                : ShareTestErrorCodeHelper.GetErrorFromErrorCode(result.ErrorCode);
        }
    }
}
