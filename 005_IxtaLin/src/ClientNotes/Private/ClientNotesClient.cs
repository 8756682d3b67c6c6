/*
 * Talks to the device's client notes feature. Each note operation builds its query arguments with
 * the request builder, sends a GET to the matching CGI path through the CGI client, and hands the
 * reply text to the response parser. The parser validates the reply and either extracts a result
 * or throws. SupportsClientNotesAsync instead reads a device parameter through the parameter
 * client. Only the device argument is checked, and group, key and value are passed to the builder
 * as given.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;
using IxtaLin.Param;
using static IxtaLin.ClientNotes.Private.BranenorClientNotesApi;

namespace IxtaLin.ClientNotes.Private
{
    /// <summary>
    /// Stores, reads and deletes notes by group and key through the client notes CGIs.
    /// </summary>
    internal class ClientNotesClient : IClientNotesClient
    {
        /// <summary>
        /// Compared exactly and case-sensitively, so "Yes" or an empty value means unsupported.
        /// </summary>
        private const string PositiveResponse = "yes";

        private readonly IParamClient paramClient;
        private readonly ICgiClient cgiClient;
        private readonly IRequestBuilder requestBuilder;
        private readonly IResponseParser responseParser;

        /// <summary>
        /// No argument is null-checked here. A null dependency surfaces only when an operation uses
        /// it.
        /// </summary>
        public ClientNotesClient(IParamClient paramClient, ICgiClient cgiClient, IRequestBuilder requestBuilder, IResponseParser responseParser)
        {
            this.paramClient = paramClient;
            this.cgiClient = cgiClient;
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
        }

        public async Task<bool> SupportsClientNotesAsync(BranenorDevice device, UserGroup userGroup, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // Read with the caller's user group, so a group without access does not see "yes".
            string clientNotesParameter = Parameters.Properties.API.ClientNotes.ClientNotes;
            var result = await this.paramClient.GetParametersAsync(device, userGroup, new List<string> { clientNotesParameter }, ct);
            return result[clientNotesParameter] == PositiveResponse;
        }

        public async Task StoreNoteAsync(BranenorDevice device, string group, string key, string value, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var response = await this.cgiClient.GetStringAsync(device, SetCgiPath, this.requestBuilder.MakeSetCgiParameters(group, key, value), ct);
            // Has no result. A reply whose status is not OK, or that is not JSON, throws from the
            // parser.
            this.responseParser.ParseAndValidateSetResponse(response);
        }

        /// <summary>
        /// Returns false when the device's reply carries a not-found status. The parser throws for
        /// any other failing status.
        /// </summary>
        public async Task<bool> DeleteNoteAsync(BranenorDevice device, string group, string key, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var response = await this.cgiClient.GetStringAsync(device, DeleteCgiPath, this.requestBuilder.MakeDeleteCgiParameters(group, key), ct);
            // The builder leaves the key out when it is empty, and the parser gives true only for
            // an OK status.
            return this.responseParser.ParseAndValidateDeleteResponse(response);
        }

        public async Task<string> GetValueAsync(BranenorDevice device, string group, string key, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var response = await this.cgiClient.GetStringAsync(device, GetValueCgiPath, this.requestBuilder.MakeGetValueCgiParameters(group, key), ct);
            // Returns the reply's message text after validation, or null if the reply has none.
            return this.responseParser.ParseGetValueResponse(response);
        }

        public async Task<IReadOnlyDictionary<string, string>> GetKeyValuePairsAsync(BranenorDevice device, string group, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var response = await this.cgiClient.GetStringAsync(device, GetKeysCgiPath, this.requestBuilder.MakeGetKeysCgiParameters(group), ct);
            // Returns an empty dictionary when the reply lists no keys. A repeated key keeps its
            // last value.
            return this.responseParser.ParseGetKeysResponse(response);
        }

        public async Task<IReadOnlyList<string>> GetGroupsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // The groups CGI takes no arguments. The builder's empty collection produces a URL
            // without a query.
            var response = await this.cgiClient.GetStringAsync(device, GetGroupsCgiPath, this.requestBuilder.MakeGetGroupsCgiParameters(), ct);
            return this.responseParser.ParseGetGroupsResponse(response);
        }
    }
}
