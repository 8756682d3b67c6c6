/*
 * Runs the create, delete, list and update operations on recording groups against a device. Every
 * method checks its arguments and writes a debug log line. It then passes a CGI path and a
 * parameter collection from RecordingGroupRequestBuilder to cgiClient.GetStringAsync, along with
 * the caller's cancellation token. The raw reply goes to RecordingGroupResponseParser, which
 * either returns a value or throws for an error reply. The client keeps no state besides the
 * injected cgiClient, so calls do not depend on each other's order.
 */
namespace IxtaLin.Recordings.RecordingGroups.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using IxtaLin.Cgi;

    internal class RecordingGroupClient : IRecordingGroupClient
    {
        private readonly ICgiClient cgiClient;

        public RecordingGroupClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        /// <summary>
        /// Returns the id the device reports in the RecordingGroupId attribute of the CreateSuccess
        /// node. The disk id is appended to the request as the last parameter.
        /// </summary>
        public async Task<string> CreateRecordingGroupAsync(
            BranenorDevice device,
            CreateRecordingGroupRequest createRecordingGroupRequest,
            string diskId,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(diskId);

            Log.Debug($"Creating a new recording group on {device}.");

            var response = await cgiClient.GetStringAsync(
                device,
                "telvonex-cgi/record/recording_group/create.cgi",
                RecordingGroupRequestBuilder.GetCreateCgiParameters(createRecordingGroupRequest, diskId),
                ct);

            return RecordingGroupResponseParser.ParseCreateResponse(response);
        }

        public async Task DeleteRecordingGroupAsync(BranenorDevice device, string id, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(id);

            Log.Debug($"Deleting recording group {id} on {device}.");

            // Delete and update expect a GeneralSuccess node in the reply. They return nothing, so
            // a failure only shows up as an exception from the parser.
            var response = await cgiClient.GetStringAsync(
                device,
                "telvonex-cgi/record/recording_group/delete.cgi",
                RecordingGroupRequestBuilder.GetDeleteCgiParameters(id),
                ct);

            RecordingGroupResponseParser.ParseGeneralResponse(response);
        }

        /// <summary>
        /// When recordingGroupId is null or whitespace, no filter parameter is sent. Otherwise only
        /// the group with that id is asked for. The log message chooses its wording with the same
        /// test.
        /// </summary>
        public async Task<IReadOnlyList<RecordingGroup>> ListRecordingGroupsAsync(BranenorDevice device, CancellationToken ct, string? recordingGroupId = null)
        {
            Parameter.RequiresNotNull(device);

            Log.Debug(
                string.IsNullOrWhiteSpace(recordingGroupId)
                ? $"Listing recording groups on {device}."
                : $"Listing recording group on {device} with recordingGroupId {recordingGroupId}.");

            var response = await cgiClient.GetStringAsync(
                device,
                "telvonex-cgi/record/recording_group/list.cgi",
                RecordingGroupRequestBuilder.GetListCgiParameters(recordingGroupId),
                ct);

            return RecordingGroupResponseParser.ParseListResponse(response);
        }

        public async Task UpdateRecordingGroupAsync(BranenorDevice device, UpdateRecordingGroupRequest updateRecordingGroupRequest, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // This reads Id straight from the request object before any other check of that
            // object.
            Parameter.RequiresNotNull(updateRecordingGroupRequest.Id);

            Log.Debug($"Updating recording group {updateRecordingGroupRequest.Id} on {device}.");

            var response = await cgiClient.GetStringAsync(device, "telvonex-cgi/record/recording_group/update.cgi",
                RecordingGroupRequestBuilder.GetUpdateCgiParameters(updateRecordingGroupRequest), ct);

            RecordingGroupResponseParser.ParseGeneralResponse(response);
        }
    }
}
