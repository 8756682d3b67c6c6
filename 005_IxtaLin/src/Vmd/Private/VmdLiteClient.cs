/*
 * Talks to the lite motion-detection CGI through the injected JSON CGI client, reading and writing
 * its configuration either as VmdLiteConfiguration or as a JSON string, always with API version
 * 1.0. Each method checks its arguments for null, posts one operation, and hands the response
 * error to ThrowIfError before returning any data.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi.JsonCgi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxtaLin.Vmd.Private
{
    /// <summary>
    /// Client for the motion-detection JSON CGI at /telvonex-cgi/vmdlite/control.cgi, with the same
    /// operations and error mapping as the VMD4 client.
    /// </summary>
    internal class VmdLiteClient : IVmdLiteClient
    {
        private readonly IJsonCgiClient jsonCgiClient;

        public VmdLiteClient(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }
        
        public async Task<VmdLiteConfiguration> GetConfigurationAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            
            var result = await jsonCgiClient.PostOperationAsync<VmdLiteConfiguration>(device, "/telvonex-cgi/vmdlite/control.cgi", "1.0", "getConfiguration", ct);
            ThrowIfError(result.Error);

            return result.Data;
        }

        public async Task SetConfigurationAsync(BranenorDevice device, VmdLiteConfiguration configuration, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(configuration);

            var result = await jsonCgiClient.PostOperationAsync<VmdLiteConfiguration, object>(device, "/telvonex-cgi/vmdlite/control.cgi", "1.0", "setConfiguration", configuration, ct);
            ThrowIfError(result.Error);
        }

        public async Task<string> GetPlainConfigurationAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            
            var result = await jsonCgiClient.PostOperationAsync<JToken>(device, "/telvonex-cgi/vmdlite/control.cgi", "1.0", "getConfiguration", ct);
            ThrowIfError(result.Error);

            // Returns the whole response data as compact single-line JSON text.
            return result.Data.ToString(Formatting.None);
        }

        public async Task SetPlainConfigurationAsync(BranenorDevice device, string configuration, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(configuration);

            // Unlike Vmd4Client, the configuration string is passed as the parameters value
            // itself, without first being parsed into a JSON tree.
            var result = await jsonCgiClient.PostOperationAsync<string, object>(device, "/telvonex-cgi/vmdlite/control.cgi", "1.0", "setConfiguration", configuration, ct);
            ThrowIfError(result.Error);
        }
        
        private static void ThrowIfError(JsonCgiError error)
        {
            if (error == null) return;
            // Codes are read with the VMD4 error enum. ApplicationError and codes outside
            // InvalidArguments to InsufficientMemory give BranenorException, and the rest of that
            // range gives BranenorProtocolException.
            var code = (Vmd4ErrorCode)error.Code;
            if (code != Vmd4ErrorCode.ApplicationError && (code >= Vmd4ErrorCode.InvalidArguments && code <= Vmd4ErrorCode.InsufficientMemory))
            {
                throw new BranenorProtocolException(GetExceptionMessage(code, error));
            }

            throw new BranenorException(GetExceptionMessage(code, error));
        }
        
        private static string GetExceptionMessage(Vmd4ErrorCode vmd4ErrorCode, JsonCgiError error)
        {
            // The message carries the enum name, the raw numeric code and the device's message,
            // with the same wording for every operation.
            return string.Format(CultureInfo.InvariantCulture,
                "Failed to get configuration due to error: {0}, code: {1}, message: {2}", vmd4ErrorCode.ToString(), error.Code, error.Message);
        }
    }
}
