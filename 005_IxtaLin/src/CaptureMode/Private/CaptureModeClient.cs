/*
 * Fetches the capture modes a device offers through a UTF-8 JSON CGI client and maps error codes
 * to two exception types. GetCaptureModesAsync posts one request with sendInParams true, checks
 * for an error, then flattens every response element's items into one list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.CaptureMode.Private
{
    internal class CaptureModeClient : ICaptureModeClient
    {
        private readonly IJsonCgiClient jsonCgiClient;

        public CaptureModeClient(Func<Encoding, IJsonCgiClient> jsonCgiClientProvider)
        {
            // The provider is called once here, fixing UTF-8 for every later request from this
            // instance.
            this.jsonCgiClient = jsonCgiClientProvider(Encoding.UTF8);
        }

        public async Task<IReadOnlyList<CaptureModeItem>> GetCaptureModesAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Parameter.RequiresNotNull(branenorDevice);

            // The same version and method appear both in this body object and as separate
            // arguments to PostOperationAsync, so change both together.
            var captureModeRequest = new CaptureModeRequest("1.0", string.Empty, "getCaptureModes");

            var result = await this.jsonCgiClient.PostOperationAsync<CaptureModeRequest, IEnumerable<GetCaptureModesResponse>>(
                branenorDevice,
                "/telvonex-cgi/capturemode.cgi",
                "1.0",
                "getCaptureModes",
                captureModeRequest,
                ct,
                sendInParams: true);

            ThrowIfError(result);

            // SelectMany joins the items of every reply element in order; for example, two
            // elements with 2 and 3 modes give a list of 5.
            return new List<CaptureModeItem>(result.Data.SelectMany(d => d.CaptureModeItems));
        }

        /// <summary>
        /// Returns quietly when there is no error. The four internal and allocation codes raise
        /// BranenorProtocolException; every other code, including values outside the enum, raises
        /// BranenorException.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult)
        {
            if (!jsonCgiResult.HasError)
            {
                return;
            }

            var errorCode = (CaptureModeErrorCodes)jsonCgiResult.Error.Code;
            switch (errorCode)
            {
                case CaptureModeErrorCodes.ResourceAllocationFailed:
                case CaptureModeErrorCodes.InternalErrorWhileGettingConfiguredCaptureMode:
                case CaptureModeErrorCodes.InternalErrorWhileGettingAvailableCaptureModes:
                case CaptureModeErrorCodes.InternalError:
                    throw new BranenorProtocolException(GetExceptionMessage(errorCode, jsonCgiResult.Error), null);
                default:
                    throw new BranenorException(GetExceptionMessage(errorCode, jsonCgiResult.Error), null);
            }
        }

        private static string GetExceptionMessage(CaptureModeErrorCodes captureModeErrorCode, JsonCgiError error)
        {
            // The message shows the enum name and the raw number; a code with no enum member
            // prints as digits in both places.
            return string.Format(CultureInfo.InvariantCulture, "Failed to get capture modes due to error: {0}, code: {1}, message: {2}.", captureModeErrorCode, error.Code, error.Message);
        }
    }
}
