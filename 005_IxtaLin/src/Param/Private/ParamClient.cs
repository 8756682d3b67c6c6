/*
 * Sends parameter requests to a device over CGI and turns the replies into results. Each public
 * method checks its arguments and asks the request builder for the form fields. It then posts
 * those fields to the same param.cgi path through the CGI client and hands the reply text to the
 * response parser, which returns values or throws on failure. The CGI client is created once in
 * the constructor and shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;

namespace IxtaLin.Param.Private
{
    internal class ParamClient : IParamClient
    {
        #region Constructors

        public ParamClient(Func<Encoding, ICgiClient> cgiClientProvider, IResponseParser responseParser, IRequestBuilder requestBuilder)
        {
            Parameter.RequiresNotNull(cgiClientProvider, nameof(cgiClientProvider));
            Parameter.RequiresNotNull(responseParser, nameof(responseParser));
            Parameter.RequiresNotNull(requestBuilder, nameof(requestBuilder));

            // UTF-8 without a byte order mark is handed to the provider, and the client it returns
            // is reused for every request.
            this.cgiClient = cgiClientProvider(new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));
            this.responseParser = responseParser;
            this.requestBuilder = requestBuilder;
        }

        #endregion Constructors

        #region Fields

        private readonly ICgiClient cgiClient;
        private readonly IResponseParser responseParser;
        private readonly IRequestBuilder requestBuilder;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Requests the full list with no group field; the parser turns each name=value reply line
        /// into an entry.
        /// </summary>
        public async Task<NameValueCollection> GetAllParametersAsync(BranenorDevice device, UserGroup userGroup, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var cgiParameters = requestBuilder.MakeGetAllCgiParameters(userGroup);

            // httpTimeout: default is null for a nullable TimeSpan, the same as leaving the
            // timeout unset.
            var result = await cgiClient.PostStringAsync(device, "telvonex-cgi/admin/param.cgi", cgiParameters, ct, httpTimeout: default).ConfigureAwait(false);

            return responseParser.ParseGetParameterCommand(result);
        }

        /// <summary>
        /// Reads only the named parameters or groups, joined with commas into one group field; this
        /// is the only method here that forwards a caller's HTTP timeout.
        /// </summary>
        public async Task<NameValueCollection> GetParametersAsync(
            BranenorDevice device,
            UserGroup userGroup,
            IList<string> parameters,
            CancellationToken ct,
            TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            // An empty list is rejected here, before any request is built or sent.
            Parameter.Requires(parameters.Any(), "parameters must not be empty");

            var cgiParameters = requestBuilder.MakeGetCgiParameters(parameters, userGroup);

            var result = await cgiClient.PostStringAsync(device, "telvonex-cgi/admin/param.cgi", cgiParameters, ct, httpTimeout).ConfigureAwait(false);

            return responseParser.ParseGetParameterCommand(result);
        }

        /// <summary>
        /// Writes the given name and value pairs in one update request; unlike
        /// TrySetParametersAsync, it treats any failure as an error.
        /// </summary>
        public async Task SetParametersAsync(BranenorDevice device, UserGroup userGroup, NameValueCollection parameters, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            Parameter.Requires(parameters.Count > 0, "parameters must not be empty");

            var cgiParameters = requestBuilder.MakeSetCgiParameters(parameters, userGroup);

            var result = await cgiClient.PostStringAsync(device, "telvonex-cgi/admin/param.cgi", cgiParameters, ct, httpTimeout: default).ConfigureAwait(false);

            // Throws SetParametersException listing the names that failed, or
            // BranenorProtocolException when the reply is not OK and names no failed parameter.
            responseParser.ParseSetParameterCommand(result, parameters);
        }

        /// <summary>
        /// Like SetParametersAsync, except that failed parameters named in the reply are only
        /// logged and the call completes. A reply that is not OK and names no failed parameter
        /// still throws BranenorProtocolException.
        /// </summary>
        public async Task TrySetParametersAsync(
            BranenorDevice device,
            UserGroup userGroup,
            NameValueCollection parameters,
            CancellationToken cancellationToken = default)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            Parameter.Requires(parameters.Count > 0, "parameters must not be empty");

            var cgiParameters = requestBuilder.MakeSetCgiParameters(parameters, userGroup);

            // No timeout argument is passed here, so the CGI client's own default applies.
            var result = await cgiClient.PostStringAsync(device, "telvonex-cgi/admin/param.cgi", cgiParameters, cancellationToken).ConfigureAwait(false);

            responseParser.TryParseSetParameterCommand(result, parameters);
        }

        /// <summary>
        /// Asks the device to create parameters under parentGroup from parameterTemplate, and
        /// returns the trimmed text before OK on the first reply line.
        /// </summary>
        public async Task<string> AddParametersAsync(BranenorDevice device, UserGroup userGroup, string parentGroup,
            string parameterTemplate, NameValueCollection parameters, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(parentGroup, nameof(parentGroup));
            Parameter.RequiresNotNullOrWhiteSpace(parameterTemplate, nameof(parameterTemplate));
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            Parameter.Requires(parameters.Count > 0, "parameters must not be empty");

            var cgiParameters = requestBuilder.MakeAddCgiParameters(parameters, parentGroup, parameterTemplate, userGroup);

            var result = await cgiClient.PostStringAsync(device, "telvonex-cgi/admin/param.cgi", cgiParameters, ct, httpTimeout: default).ConfigureAwait(false);

            return responseParser.ParseValidateAddParameterCommand(result);
        }

        /// <summary>
        /// Removes the named parameters or groups, joined with commas into one group field; any
        /// reply other than OK throws BranenorProtocolException.
        /// </summary>
        public async Task RemoveParametersAsync(BranenorDevice device, UserGroup userGroup, IList<string> parameters, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            Parameter.Requires(parameters.Any(), "parameters must not be empty");

            var cgiParameters = requestBuilder.MakeRemoveCgiParameters(parameters, userGroup);

            var result = await cgiClient.PostStringAsync(device, "telvonex-cgi/admin/param.cgi", cgiParameters, ct, httpTimeout: default).ConfigureAwait(false);

            responseParser.ParseValidateRemoveParameterCommand(result);
        }

        /// <summary>
        /// Fetches definitions in xmlschema list format; a null or blank filter sends no group
        /// field, and the reply is parsed into a ParameterTree.
        /// </summary>
        public async Task<ParameterDefinitions.ParameterTree> GetParameterDefinitionsAsync(BranenorDevice device,
            UserGroup userGroup, string filter, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var cgiParameters = requestBuilder.MakeGetDefinitionsCgiParameters(filter, userGroup);

            var result = await cgiClient.PostStringAsync(device, "telvonex-cgi/admin/param.cgi", cgiParameters, ct, httpTimeout: default).ConfigureAwait(false);

            return responseParser.ParseGetListDefinitionsCommand(result);
        }

        #endregion Methods
    }
}
