/*
 * Turns two call operations into JSON CGI posts against a device and converts error replies into
 * exceptions. Each method checks the device, wraps its arguments in a parameter object, posts it
 * using the shared constants, then calls ThrowIfError before reading any data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.CallService.Private
{
    /// <summary>
    /// Posts call service operations to the branenor/call path. sendInParams is false for both
    /// operations.
    /// </summary>
    class CallServiceClient : ICallServiceClient
    {
        /// <summary>
        /// Injected by the provider and shared by both operations; the class keeps no other state.
        /// </summary>
        private readonly IJsonCgiClient jsonCgiClient;

        public CallServiceClient(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }

        public async Task TerminateCallAsync(BranenorDevice device, string callId, CancellationToken ct)
        {
            // Only the device is checked, so a null callId is passed on inside the parameter
            // object.
            Parameter.RequiresNotNull(device);

            var request = new CallServiceTerminateCallParams(callId);
            // The reply data type is object because only the error part of this reply is read.
            var response = await jsonCgiClient.PostOperationAsync<CallServiceTerminateCallParams, object>(
                device,
                CallServiceApi.CgiPath,
                CallServiceApi.ApiVersion,
                CallServiceApi.TerminateCall,
                request,
                ct,
                sendInParams: false);

            ThrowIfError(response, "terminate call");
        }

        public async Task<IReadOnlyList<CallStatus>> GetCallStatusesAsync(BranenorDevice device, string[] callIds, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // A null callIds array is left out of the JSON because of the parameter's
            // NullValueHandling.Ignore.
            var request = new CallServiceGetCallStatusesParams(callIds);
            var response = await jsonCgiClient.PostOperationAsync<CallServiceGetCallStatusesParams, CallStatusContainer>(
                device,
                CallServiceApi.CgiPath,
                CallServiceApi.ApiVersion,
                CallServiceApi.GetCallStatues,
                request,
                ct,
                sendInParams: false);

            ThrowIfError(response, "get call statuses list");

            // A reply without a CallStatus list yields an empty list instead of null.
            return response.Data.CallStatusList ?? new List<CallStatus>();
        }

        /// <summary>
        /// An error reply becomes a BranenorException holding the device's message and code.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> response, string operation)
        {
            if (response.HasError)
            {
                // For operation "terminate call", message "x" and code 5, the text reads: Failed
                // to terminate call due to error: x, Code: 5.
                var errorMessage = string.Format(
                    CultureInfo.InvariantCulture,
                    "Failed to {0} due to error: {1}, Code: {2}",
                    operation,
                    response.Error.Message,
                    response.Error.Code);

                throw new BranenorException(errorMessage, null);
            }
        }
    }
}
