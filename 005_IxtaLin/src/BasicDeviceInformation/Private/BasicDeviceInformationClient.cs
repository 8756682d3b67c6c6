namespace IxtaLin.BasicDeviceInformation.Private
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.Cgi.JsonCgi;
    using static IxtaLin.BasicDeviceInformation.Private.BasicDeviceInformationApi;

    /// <summary>
    /// The basic device information client.
    /// </summary>
    internal class BasicDeviceInformationClient : IBasicDeviceInformationClient
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed. Suppression is OK here.")]
        private readonly IJsonCgiClient jsonCgiClient;

        /// <summary>
        /// Parser that turns deserialized CGI data into the public result types.
        /// </summary>
        private readonly IResponseParser responseParser;

        /// <summary>
        /// Initializes a new instance of the <see
        /// cref="BasicDeviceInformationClient"/> class.
        /// </summary>
        /// <param name="jsonCgiClient">
        /// The JSON CGI client.
        /// </param>
        /// <param name="responseParser">
        /// The request parser.
        /// </param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed. Suppression is OK here.")]
        public BasicDeviceInformationClient(IJsonCgiClient jsonCgiClient, IResponseParser responseParser)
        {
            Parameter.RequiresNotNull(jsonCgiClient, nameof(jsonCgiClient));
            // The null check reports the name "requestParser" even though the parameter is named
            // responseParser.
            Parameter.RequiresNotNull(responseParser, "requestParser");

            this.jsonCgiClient = jsonCgiClient;
            this.responseParser = responseParser;
        }

        /// <summary>
        /// Asynchronously gets all properties.
        /// </summary>
        /// <param name="device">
        /// The device on which to operate.
        /// </param>
        /// <param name="ct">
        /// A cancellation token that can be used for cancelling the
        /// command.
        /// </param>
        /// <returns>
        /// A task object for managing the operation and retrieving the
        /// result.
        /// </returns>
        public async Task<BasicDeviceInformationProperties> GetAllPropertiesAsync(
                BranenorDevice device,
                CancellationToken ct)
        {
            // The device is the only argument checked; the cancellation token is passed straight
            // to the JSON CGI client.
            Parameter.RequiresNotNull(device, nameof(device));

            var response = await this.jsonCgiClient.PostOperationAsync<BasicDeviceInformationPropertiesContainer>(
                    device,
                    CgiPath,
                    ApiVersion,
                    GetAllPropertiesMethod,
                    ct).ConfigureAwait(false);

            // A device error is turned into an exception before parsing, so the parser only ever
            // sees successful responses.
            ThrowIfError(response);

            // The parser may return null when the response carries no data.
            return this.responseParser.ParseGetAllPropertiesCommand(response.Data);
        }

        /// <summary>
        /// Asynchronously gets (some) properties.
        /// </summary>
        /// <param name="device">
        /// The device on which to operate.
        /// </param>
        /// <param name="properties">
        /// The properties that are about to be retrieved.
        /// </param>
        /// <param name="ct">
        /// A cancellation token that can be used for cancelling the
        /// command.
        /// </param>
        /// <returns>
        /// A task object for managing the operation and retrieving the
        /// result.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1110:OpeningParenthesisMustBeOnDeclarationLine", Justification = "Reviewed. Suppression is OK here.")]
        public async Task<NameValueCollection> GetPropertiesAsync(
                BranenorDevice device,
                IReadOnlyList<BasicDeviceInformationPropertyType> properties,
                CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(properties, nameof(properties));

            // Enum values are turned into device key strings up front, so an undefined enum value
            // throws here before any request is sent.
            BasicDeviceInformationGetPropertiesParams parameters = new BasicDeviceInformationGetPropertiesParams(properties.Select(o => o.ToValue()).ToList());

            var response = await this.jsonCgiClient.PostOperationAsync<BasicDeviceInformationGetPropertiesParams, BasicDeviceInformationPropertiesContainer>(
                    device,
                    CgiPath,
                    ApiVersion,
                    GetPropertiesMethod,
                    parameters,
                    ct).ConfigureAwait(false);

            // A device error is turned into an exception before parsing, so the parser only ever
            // sees successful responses.
            ThrowIfError(response);

            // The same key strings that were sent are used to filter the reply, so only requested
            // properties come back.
            return this.responseParser.ParseGetPropertiesCommand(
                response.Data,
                parameters.Properties);
        }

        /// <summary>
        /// Asynchronously gets supported API versions.
        /// </summary>
        /// <param name="device">
        /// The device on which to operate.
        /// </param>
        /// <param name="ct">
        /// A cancellation token that can be used for cancelling the
        /// command.
        /// </param>
        /// <returns>
        /// A task object for managing the operation and retrieving the
        /// result.
        /// </returns>
        public async Task<IReadOnlyList<string>> GetSupportedApiVersionsAsync(
                BranenorDevice device,
                CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var response = await this.jsonCgiClient.PostOperationAsync<BasicDeviceInformationSupportedApiVersions>(
                    device,
                    CgiPath,
                    ApiVersion,
                    GetSupportedVersionsMethod,
                    ct).ConfigureAwait(false);

            // A device error is turned into an exception before parsing, so the parser only ever
            // sees successful responses.
            ThrowIfError(response);

            return this.responseParser.ParseGetSupportedApiVersionsCommand(response.Data);
        }

        /// <summary>
        /// Returns normally when the result has no error; otherwise it always throws.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult)
        {
            if (!jsonCgiResult.HasError)
            {
                return;
            }

            // An unknown numeric code throws here, before the switch runs, so the default branch
            // below is reached only by InternalError.
            var errorCode = BasicDeviceInformationErrorCodeExtensions.ToErrorCode(jsonCgiResult.Error.Code);

            switch (errorCode)
            {
                // Codes 1000, 2001 to 2004, 4000 and 4002 are request or protocol problems and
                // raise the protocol exception type.
                case BasicDeviceInformationErrorCode.InvalidParameterValue:
                case BasicDeviceInformationErrorCode.AccessForbidden:
                case BasicDeviceInformationErrorCode.HttpRequestTypeNotSupported:
                case BasicDeviceInformationErrorCode.ApiVersionNotSupported:
                case BasicDeviceInformationErrorCode.MethodNotSupported:
                case BasicDeviceInformationErrorCode.InvalidJsonFormat:
                case BasicDeviceInformationErrorCode.RequiredParameterMissingOrInvalid:
                    throw new BranenorProtocolException(GetExceptionMessage(errorCode, jsonCgiResult.Error));
                // Code 8000, a device internal error, raises the general exception type.
                case BasicDeviceInformationErrorCode.InternalError:
                default:
                    throw new BranenorException(GetExceptionMessage(errorCode, jsonCgiResult.Error));
            }
        }

        private static string GetExceptionMessage(BasicDeviceInformationErrorCode errorCode, JsonCgiError error)
        {
            // Both of the first two placeholders print the enum name, because formatting an enum
            // value also uses its name.
            return string.Format(
                CultureInfo.InvariantCulture,
                "Failed to get basic device information due to error: {0}, Code: {1}, Error: {2}",
                errorCode.ToString(),
                errorCode,
                error.Message);
        }
    }
}
