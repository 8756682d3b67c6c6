/*
 * Reads the device's OAK string and its supported OAK API versions through the JSON CGI client.
 * Both calls post a method name with API version 1.0 to the same oak.cgi path. The reply is
 * deserialized into a small container type. Any error in the result is turned into a
 * BranenorOakErrorCodeException before the payload is read.
 */
namespace IxtaLin.Oak.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using IxtaLin.Cgi.JsonCgi;

    internal class OakClient : IOakClient
    {
        /// <summary>The Branenor API CGI interface for clients to use.</summary>
        private readonly IJsonCgiClient jsonCgiClient;

        /// <summary>Initializes a new instance of the <see cref="OakClient"/> class.</summary>
        /// <param name="jsonCgiClient">The Branenor API CGI client to use.</param>
        public OakClient(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }

        /// <inheritdoc />
        public async Task<string> GetOakAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Parameter.RequiresNotNull(branenorDevice, nameof(branenorDevice));

            // The type argument picks the shape the JSON reply is deserialized into; here it reads
            // the "oak" field.
            var result = await this.jsonCgiClient.PostOperationAsync<OakContainer>(branenorDevice, OakApi.CgiPath, OakApi.ApiVersion, OakApi.GetOakMethod, ct);
            // Must run before Data is read, because an error result is not expected to carry a
            // usable payload.
            ThrowIfError(result);
            return result.Data.Oak;
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<string>> GetSupportedVersionsAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Parameter.RequiresNotNull(branenorDevice, nameof(branenorDevice));

            var result = await this.jsonCgiClient.PostOperationAsync<SupportedVersionsResponse>(
                             branenorDevice,
                             OakApi.CgiPath,
                             OakApi.ApiVersion,
                             OakApi.GetSupportedVersionsMethod,
                             ct);

            ThrowIfError(result);
            // Returns the list as deserialized from the "apiVersions" field, without copying it.
            return result.Data.SupportedApiVersions;
        }

        /// <summary>
        /// Maps an error in a JSON CGI result to a typed exception. A result without an error
        /// passes through silently.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult)
        {
            if (jsonCgiResult.HasError)
            {
                var errorCode = jsonCgiResult.Error.Code;
                // Only a code that matches a defined OakErrorCode member keeps its numeric meaning
                // and the device's message.
                if (OakErrorCode.IsDefined(typeof(OakErrorCode), errorCode))
                {
                    throw new BranenorOakErrorCodeException((OakErrorCode)errorCode, jsonCgiResult.Error.Message);
                }

                // An unrecognised code becomes Unknown, and the device's message is not passed on.
                throw new BranenorOakErrorCodeException(OakErrorCode.Unknown);
            }
        }
    }
}
