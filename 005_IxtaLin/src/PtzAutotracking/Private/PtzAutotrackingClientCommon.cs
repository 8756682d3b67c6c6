/*
 * Sends the setAutotrackingTarget JSON-CGI operation at version 1.0 to whatever endpoint path the
 * calling client passes, and turns any returned error into an exception. The device is checked
 * first. The object id is then wrapped in a params object serialized as targetId. The result is
 * discarded once ThrowIfError finds no error, so callers learn of failures only through
 * exceptions.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Cgi.JsonCgi;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace IxtaLin.PtzAutotracking.Private
{
    internal class PtzAutotrackingClientCommon
    {
        private readonly IJsonCgiClient jsonCgiClient;

        public PtzAutotrackingClientCommon(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }

        public async Task SetAutotrackingTargetAsync(BranenorDevice device, int objectId, string url, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var setAutotrackingTargetParams = new PtzAutotrackingSetAutotrackingTargetParams(objectId);

            // The payload type is object because only the error part of the result is inspected.
            var jsonCgiResult = await jsonCgiClient.PostOperationAsync<PtzAutotrackingSetAutotrackingTargetParams, object>(
                device, url, "1.0", "setAutotrackingTarget", setAutotrackingTargetParams, ct);

            ThrowIfError(jsonCgiResult);
        }

        private static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult)
        {
            if (jsonCgiResult.Error == null)
            {
                return;
            }

            // A code with no matching enum member still casts, and its name in the message is then
            // the plain number, for example 42.
            var ptzAutotrackingErrorCode = (PtzAutotrackingErrorCode)jsonCgiResult.Error.Code;
            // Only an invalid object id is reported as a protocol error; all other codes raise the
            // more general BranenorException.
            if (ptzAutotrackingErrorCode == PtzAutotrackingErrorCode.InvalidObjectId)
            {
                throw new BranenorProtocolException(GetExceptionMessage(ptzAutotrackingErrorCode, jsonCgiResult.Error));
            }

            throw new BranenorException(GetExceptionMessage(ptzAutotrackingErrorCode, jsonCgiResult.Error));
        }

        private static string GetExceptionMessage(PtzAutotrackingErrorCode ptzAutotrackingErrorCode, JsonCgiError error)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Failed to perform PTZ Autotracking operation due to error: {0}, code: {1}, message: {2}.",
                ptzAutotrackingErrorCode.ToString(),
                error.Code,
                error.Message);
        }
    }
}
