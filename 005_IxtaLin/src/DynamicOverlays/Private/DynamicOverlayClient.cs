/*
 * Client for the device's dynamic overlay CGI: each method posts one named operation (list, remove
 * or addText) through the JSON CGI client to the same path with API version 1.0 and then inspects
 * the result's error. Errors become BranenorException through ThrowIfError, except that a remove
 * failing with code 302 returns false instead. No state is held besides the injected client and
 * fixed strings.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Cgi.JsonCgi;
using IxtaLin.DynamicOverlays.Parameters;
using IxtaLin.DynamicOverlays.Responses;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.DynamicOverlays.Private
{
    internal class DynamicOverlayClient : IDynamicOverlayClient
    {
        /// <summary>
        /// Error code from remove that RemoveAsync treats as a non-fatal outcome.
        /// </summary>
        private const Int32 InvalidIdError = 302;
        private readonly IJsonCgiClient jsonCgiClient;
        private readonly String cgiPath = "telvonex-cgi/dynamicoverlay/dynamicoverlay.cgi";
        private readonly String apiVersion = "1.0";
        
        public DynamicOverlayClient(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }
        
        public async Task<Overlays> GetAllAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // The list operation takes no arguments, so an empty dictionary is sent as its
            // parameters.
            var parameters = new Dictionary<String, String>();
            JsonCgiResult<Overlays> response = await this.jsonCgiClient.PostOperationAsync<Dictionary<String, String>, Overlays>(
                device, this.cgiPath, this.apiVersion, "list", parameters, ct, true);

            ThrowIfError(response);

            return response.Data;
        }

        public async Task<Boolean> RemoveAsync(Int32 id, BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var parameters = new RemoveParameters(id);

            JsonCgiResult<Object> response = await this.jsonCgiClient.PostOperationAsync<RemoveParameters, Object>(
                device, this.cgiPath, this.apiVersion, "remove", parameters, ct, true);

            // Success returns true; an error reply with code 302 returns false; any other error
            // throws with the sent id in the message.
            if (!response.HasError)
            {
                return true;
            }

            Boolean wasOverlaysAlreadyDeleted = response.Error.Code == InvalidIdError;

            if (!wasOverlaysAlreadyDeleted)
            {
                // ThrowIfError is reached only with an error present, so this always throws.
                ThrowIfError(response, parameters);
            }

            return false;
        }

        public async Task<Int32> AddTextAsync(TextParameters parameters, BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            JsonCgiResult<AddTextData> response = await this.jsonCgiClient.PostOperationAsync<TextParameters, AddTextData>(
                device, this.cgiPath, this.apiVersion, "addText", parameters, ct, true);

            ThrowIfError(response, parameters);

            // Data is read only after ThrowIfError returned, i.e. when the result reported no
            // error; the value is the identity the device assigned.
            return response.Data.Id;
        }

        /// <summary>
        /// Turns a CGI error into BranenorException. The code, message, serialized details and
        /// optionally the sent parameters are put in the message for diagnosis.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult, Object parameters = null)
        {
            if (!jsonCgiResult.HasError)
            {
                return;
            }

            // Parameters are serialized with Newtonsoft, so the message shows the same keys sent
            // to the device; with none, the text after Operation parameters is empty.
            String serializedParameters = parameters is null ? String.Empty : JsonConvert.SerializeObject(parameters);
            String serializedDetails = JsonConvert.SerializeObject(jsonCgiResult.Error.Details);

            throw new BranenorException(
                $"Operation failed. Error code {jsonCgiResult.Error.Code}. " +
                $"Error message {jsonCgiResult.Error.Message}. " +
                $"Error details {serializedDetails}. Operation parameters {serializedParameters}", null);
        }
    }
}
