/*
 * Wraps the device's recording and disk CGI endpoints behind IRecordingClient. Each public method
 * checks its arguments and asks the injected request builder for a query parameter collection. It
 * sends that collection through the CGI client to a fixed path and hands the returned string to
 * the response parser, which either validates it or turns it into result objects. The three
 * collaborators are set once in the constructor and shared by all calls. The class keeps no other
 * state, so calls do not depend on each other's order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;

namespace IxtaLin.Recordings.Private
{
    internal class RecordingClient : IRecordingClient
    {
        private readonly ICgiClient cgiClient;
        private readonly IResponseParser responseParser;
        private readonly IRequestBuilder requestBuilder;

        public RecordingClient(ICgiClient cgiClient, IRequestBuilder requestBuilder, IResponseParser responseParser)
        {
            this.cgiClient = cgiClient;
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
        }

        public async Task StopLocalStorageRecordingAsync(BranenorDevice device, string recordingId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // The list-recording request builder supplies a collection holding just recordingid,
            // and that is the only parameter sent to stop.cgi; delete below does the same for
            // remove.cgi.
            var request = this.requestBuilder.MakeListRecordingRequest(recordingId);

            var stringResponse = await this.cgiClient.GetStringAsync(device, "telvonex-cgi/record/stop.cgi", request, ct).ConfigureAwait(false);

            // Nothing is returned, so whether the device accepted the command is decided by
            // ValidateCommandResponse, and any failure it reports surfaces from this call.
            this.responseParser.ValidateCommandResponse(device, stringResponse);
        }

        public async Task DeleteLocalStorageRecordingAsync(BranenorDevice device, string recordingId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var request = this.requestBuilder.MakeListRecordingRequest(recordingId);

            var stringResponse = await this.cgiClient.GetStringAsync(device, "telvonex-cgi/record/remove.cgi", request, ct).ConfigureAwait(false);

            this.responseParser.ValidateCommandResponse(device, stringResponse);
        }

        public async Task<IReadOnlyList<LocalStorageDisk>> ListLocalStorageDisksAsync(BranenorDevice device, CancellationToken ct)
        {
            // Passing null for the disk list makes the overload below ask for all disks.
            return await ListLocalStorageDisksAsync(device, null, ct);
        }

        public async Task<IReadOnlyList<LocalStorageDisk>> ListLocalStorageDisksAsync(BranenorDevice device, IEnumerable<string> diskIds, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            NameValueCollection request;
            if (diskIds == null)
            {
                request = requestBuilder.MakeDiskIdRequest("all");
            }
            else
            {
                // Joins the ids with commas, so ["A","B","C"] becomes "A,B,C"; an empty sequence
                // makes Aggregate throw InvalidOperationException before any request is sent.
                var diskIdParameter = diskIds.Aggregate((item, next) => item + "," + next);
                request = requestBuilder.MakeDiskIdRequest(diskIdParameter);
            }

            var stringResponse = await cgiClient.GetStringAsync(device, "telvonex-cgi/disks/list.cgi", request, ct).ConfigureAwait(false);

            return responseParser.ParseDisksXml(stringResponse);
        }

        public async Task<IReadOnlyList<LocalStorageRecording>> ListLocalStorageRecordingsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // Local storage recordings are requested with recordingid=all and parsed by
            // ParseRecordingsXml, unlike the BranenorRecording methods below, which use
            // ParseListRecordingsCommand.
            var request = requestBuilder.MakeListRecordingRequest("all");

            var stringResponse = await cgiClient.GetStringAsync(device, "telvonex-cgi/record/list.cgi", request, ct).ConfigureAwait(false);

            return responseParser.ParseRecordingsXml(stringResponse);
        }

        public async Task<IEnumerable<string>> ListAllEventIdsAsync(BranenorDevice device, string diskId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(diskId, nameof(diskId));

            var request = requestBuilder.MakeListAllEventIdsRequest(diskId);
            // The event id listing passes the list-recordings timeout explicitly, as do the other
            // record/list.cgi calls except the local storage one above.
            var recordingList = await cgiClient.GetStringAsync(device, "telvonex-cgi/record/list.cgi", request, ct, HttpTimeoutConfiguration.HttpListRecordingsTimeout);

            return responseParser.ParseListEventIdsCommand(recordingList);
        }

        public async Task<IEnumerable<BranenorRecording>> ListRecordingsAsync(BranenorDevice device, SearchOptions searchOptions, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(searchOptions, nameof(searchOptions));

            var request = requestBuilder.MakeListRecordingsRequest(searchOptions);

            // A timeout supplied by the caller takes precedence; null falls back to the shared
            // list-recordings timeout.
            var recordingList = await this.cgiClient.GetStringAsync(device, "telvonex-cgi/record/list.cgi", request, ct, httpTimeout ?? HttpTimeoutConfiguration.HttpListRecordingsTimeout);

            return responseParser.ParseListRecordingsCommand(recordingList);
        }

        public async Task<BranenorRecording> ListRecordingAsync(BranenorDevice device, string recordingId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var request = this.requestBuilder.MakeListRecordingRequest(recordingId);

            var recordingList = await this.cgiClient.GetStringAsync(device, "telvonex-cgi/record/list.cgi", request, ct, HttpTimeoutConfiguration.HttpListRecordingsTimeout);

            // Only the first parsed recording is returned; when the response holds none,
            // FirstOrDefault yields the default value instead of throwing.
            return this.responseParser.ParseListRecordingsCommand(recordingList).FirstOrDefault();
        }

        public async Task<IEnumerable<BranenorRecording>> ListActiveRecordingsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // The request carries the current UTC time as starttime, so the result depends on the
            // moment of the call.
            var request = this.requestBuilder.MakeListActiveRecordingsRequest();

            var recordingList = await this.cgiClient.GetStringAsync(device, "telvonex-cgi/record/list.cgi", request, ct, HttpTimeoutConfiguration.HttpListRecordingsTimeout);

            return this.responseParser.ParseListRecordingsCommand(recordingList);
        }
    }
}
