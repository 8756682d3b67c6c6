/*
 * Calls the VMD4 JSON CGI at /local/vmd/control.cgi with API version 1.0, using the injected JSON
 * CGI client for each request. Configuration can be read and written either as the typed
 * Vmd4Configuration or as a JSON string, and visual confirmation can be started and stopped. Every
 * call passes the response's error to ThrowIfError before touching its data, so a device error
 * becomes an exception and Data is read only on success. The class holds no state besides the
 * client.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi.JsonCgi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxtaLin.Vmd.Private
{
    internal class Vmd4Client : IVmd4Client
    {
        private readonly IJsonCgiClient jsonCgiClient;

        public Vmd4Client(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }

        public async Task<Vmd4Configuration> GetConfigurationAsync(BranenorDevice device, CancellationToken ct)
        {
            var result = await jsonCgiClient.PostOperationAsync<Vmd4Configuration>(device, "/local/vmd/control.cgi", "1.0", "getConfiguration", ct);
            ThrowIfError(result.Error);

            return result.Data;
        }

        public async Task SetConfigurationAsync(BranenorDevice device, Vmd4Configuration configuration, CancellationToken ct)
        {
            var result = await jsonCgiClient.PostOperationAsync<Vmd4Configuration, object>(device, "/local/vmd/control.cgi", "1.0", "setConfiguration", configuration, ct);
            ThrowIfError(result.Error);
        }

        public async Task<string> GetPlainConfigurationAsync(BranenorDevice device, CancellationToken ct)
        {
            // Reads the same getConfiguration response untyped, as a JToken, and returns it as
            // compact single-line JSON through Formatting.None.
            var result = await jsonCgiClient.PostOperationAsync<JToken>(device, "/local/vmd/control.cgi", "1.0", "getConfiguration", ct);
            ThrowIfError(result.Error);

            return result.Data.ToString(Formatting.None);
        }

        public async Task SetPlainConfigurationAsync(BranenorDevice device, string configuration, CancellationToken ct)
        {
            // The string is first parsed into a JSON object tree, so the device receives the
            // configuration as a JSON structure rather than as one string value. Malformed text
            // makes JsonConvert throw before any request is sent.
            var result = await jsonCgiClient.PostOperationAsync<object, object>(device, "/local/vmd/control.cgi", "1.0", "setConfiguration", JsonConvert.DeserializeObject(configuration), ct);
            ThrowIfError(result.Error);
        }

        public async Task StartVisualConfirmationAsync(BranenorDevice device, int profileIndex, int[] transformMatrix, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(transformMatrix);
            // The transform must hold exactly nine values, the only length accepted here.
            Parameter.Requires(transformMatrix.Length == 9);
            var parameters = new Parameters.StartVisualConfirmationParameters(profileIndex, transformMatrix);
            var result = await jsonCgiClient.PostOperationAsync<Parameters.StartVisualConfirmationParameters, object>(device, "/local/vmd/control.cgi", "1.0", "startVisualConfirmation", parameters, ct);
            ThrowIfError(result.Error);
        }

        public async Task StopVisualConfirmationAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            var result = await jsonCgiClient.PostOperationAsync<object>(device, "/local/vmd/control.cgi", "1.0", "stopVisualConfirmation", ct);
            ThrowIfError(result.Error);
        }

        /// <summary>
        /// A null error means success. Codes from InvalidArguments through InsufficientMemory,
        /// except ApplicationError, become BranenorProtocolException; any other code, including
        /// ApplicationError and values outside the enum, becomes BranenorException.
        /// </summary>
        private static void ThrowIfError(JsonCgiError error)
        {
            if (error == null) return;
            var code = (Vmd4ErrorCode)error.Code;
            if (code != Vmd4ErrorCode.ApplicationError && (code >= Vmd4ErrorCode.InvalidArguments && code <= Vmd4ErrorCode.InsufficientMemory))
            {
                throw new BranenorProtocolException(GetExceptionMessage(code, error));
            }

            throw new BranenorException(GetExceptionMessage(code, error));
        }

        private static string GetExceptionMessage(Vmd4ErrorCode vmd4ErrorCode, JsonCgiError error)
        {
            // The message holds the enum name (for an undefined code, just its number), the raw
            // code and the device's message. The same wording is used for every operation.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Failed to get configuration due to error: {0}, code: {1}, message: {2}", vmd4ErrorCode.ToString(), error.Code, error.Message);
        }
    }
}
