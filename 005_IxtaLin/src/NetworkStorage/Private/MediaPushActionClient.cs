/*
 * Implements the push-configuration operations as thin wrappers. Each public method hands its
 * MediaPushActionApi method name, the device, an optional request and the token to one of two
 * CallMethodAsync overloads. Those overloads check for cancellation, post through the shared
 * IJsonCgiClient to the single push path and version, and turn any device error into an exception
 * through ThrowIfError. Only then do they return the result's Data. Operations whose reply carries
 * nothing useful use object as the response type and drop it, and Get operations send no request
 * object.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.NetworkStorage.Private
{
    internal class MediaPushActionClient : IMediaPushActionClient
    {
        /// <summary>
        /// The client's only state; it is injected once and used by every operation.
        /// </summary>
        private readonly IJsonCgiClient jsonCgiClient;

        public MediaPushActionClient(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }

        public async Task<CreateExternalTriggerResponse> CreateExternalTriggerAsync(BranenorDevice device, CreateExternalTriggerRequest request, CancellationToken ct)
        {
            return await this.CallMethodAsync<CreateExternalTriggerRequest, CreateExternalTriggerResponse>
                (MediaPushActionApi.CreateExternalTriggerMethod, device, request, ct);
        }

        /// <summary>
        /// Update, activate, deactivate and delete calls use object as TResponse because only
        /// success or an exception matters; the returned Data is discarded.
        /// </summary>
        public async Task UpdateExternalTriggerAsync(BranenorDevice device, UpdateExternalTriggerRequest request, CancellationToken ct)
        {
            await this.CallMethodAsync<UpdateExternalTriggerRequest, object>
                (MediaPushActionApi.UpdateExternalTriggerMethod, device, request, ct);
        }

        public async Task ActivateExternalTriggerAsync(BranenorDevice device, ActivateExternalTriggerRequest request, CancellationToken ct)
        {
            await this.CallMethodAsync<ActivateExternalTriggerRequest, object>
                (MediaPushActionApi.ActivateExternalTriggerMethod, device, request, ct);
        }

        public async Task DeactivateExternalTriggerAsync(BranenorDevice device, DeactivateExternalTriggerRequest request, CancellationToken ct)
        {
            await this.CallMethodAsync<DeactivateExternalTriggerRequest, object>
                (MediaPushActionApi.DeactivateExternalTriggerMethod, device, request, ct);
        }

        /// <summary>
        /// Get calls use the overload that passes no request object to PostOperationAsync.
        /// </summary>
        public async Task<GetExternalTriggersResponse> GetExternalTriggersAsync(BranenorDevice device, CancellationToken ct)
        {
            return await this.CallMethodAsync<GetExternalTriggersResponse>
                (MediaPushActionApi.GetExternalTriggersMethod, device, ct);
        }

        public async Task DeleteExternalTriggerAsync(BranenorDevice device, DeleteExternalTriggerRequest request, CancellationToken ct)
        {
            await this.CallMethodAsync<DeleteExternalTriggerRequest, object>
                (MediaPushActionApi.DeleteExternalTriggerMethod, device, request, ct);
        }

        public async Task<CreatePushTargetResponse> CreatePushTargetAsync(BranenorDevice device, CreatePushTargetRequest request, CancellationToken ct)
        {
            return await this.CallMethodAsync<CreatePushTargetRequest, CreatePushTargetResponse>
                (MediaPushActionApi.CreatePushTargetMethod, device, request, ct);
        }

        public async Task UpdatePushTargetAsync(BranenorDevice device, UpdatePushTargetRequest request, CancellationToken ct)
        {
            await this.CallMethodAsync<UpdatePushTargetRequest, object>
                (MediaPushActionApi.UpdatePushTargetMethod, device, request, ct);
        }

        public async Task<GetPushTargetsResponse> GetPushTargetsAsync(BranenorDevice device, CancellationToken ct)
        {
            return await this.CallMethodAsync<GetPushTargetsResponse>
                (MediaPushActionApi.GetPushTargetsMethod, device, ct);
        }

        public async Task DeletePushTargetAsync(BranenorDevice device, DeletePushTargetRequest request, CancellationToken ct)
        {
            await this.CallMethodAsync<DeletePushTargetRequest, object>
                (MediaPushActionApi.DeletePushTargetMethod, device, request, ct);
        }

        public async Task<CreatePushActionResponse> CreatePushActionAsync(BranenorDevice device, CreatePushActionRequest request, CancellationToken ct)
        {
            return await this.CallMethodAsync<CreatePushActionRequest, CreatePushActionResponse>
                (MediaPushActionApi.CreatePushActionMethod, device, request, ct);
        }

        public async Task UpdatePushActionAsync(BranenorDevice device, UpdatePushActionRequest request, CancellationToken ct)
        {
            await this.CallMethodAsync<UpdatePushActionRequest, object>
                (MediaPushActionApi.UpdatePushActionMethod, device, request, ct);
        }

        public async Task<GetPushActionsResponse> GetPushActionsAsync(BranenorDevice device, CancellationToken ct)
        {
            return await this.CallMethodAsync<GetPushActionsResponse>
                (MediaPushActionApi.GetPushActionsMethod, device, ct);
        }

        public async Task DeletePushActionAsync(BranenorDevice device, DeletePushActionRequest request, CancellationToken ct)
        {
            await this.CallMethodAsync<DeletePushActionRequest, object>
                (MediaPushActionApi.DeletePushActionMethod, device, request, ct);
        }

        /// <summary>
        /// Shared path for calls without a request body. Cancellation is checked, the post is made
        /// to the fixed push path and version, errors are raised, and then Data is returned.
        /// </summary>
        private async Task<TResponse> CallMethodAsync<TResponse>(string method, BranenorDevice device, CancellationToken ct)
        {
            // Checked before posting, so a token that is already cancelled throws
            // OperationCanceledException and no post is started.
            ct.ThrowIfCancellationRequested();

            var result = await this.jsonCgiClient.PostOperationAsync<TResponse>
                (device, MediaPushActionApi.MediaPushActionCgiPath, MediaPushActionApi.MediaPushActionApiVersion,
                method, ct, true);

            // Runs before Data is read, so a device error reaches the caller as an exception
            // instead of as a returned Data value.
            MediaPushActionClient.ThrowIfError(result);

            return result.Data;
        }

        /// <summary>
        /// Same flow as the overload above, except that the request object is also handed to
        /// PostOperationAsync. Keep the two overloads in step, including the trailing true flag,
        /// when changing either one.
        /// </summary>
        private async Task<TResponse> CallMethodAsync<TRequest, TResponse>(string method, BranenorDevice device, TRequest request, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            var result = await this.jsonCgiClient.PostOperationAsync<TRequest, TResponse>
                (device, MediaPushActionApi.MediaPushActionCgiPath, MediaPushActionApi.MediaPushActionApiVersion,
                method, request, ct, true);

            MediaPushActionClient.ThrowIfError(result);

            return result.Data;
        }

        /// <summary>
        /// Errors a caller can act on, such as bad input, unknown ids or an unsupported version,
        /// become BranenorProtocolException; an internal error or any code not listed becomes the more
        /// general BranenorException.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> result)
        {
            // HasError is compared with == true, so only an explicit true throws; any other value
            // lets the result through to Data.
            if (result.HasError == true)
            {
                // The raw code is cast straight to the enum, so a code with no named member still
                // converts and falls to the default branch. For example, an unlisted code 9999
                // ends as a BranenorException.
                var errorCode = (MediaPushActionErrorCode)result.Error.Code;
                switch (errorCode)
                {
                    case MediaPushActionErrorCode.InvalidContentType:
                    case MediaPushActionErrorCode.InvalidJsonFormat:
                    case MediaPushActionErrorCode.InvalidJsonValue:
                    case MediaPushActionErrorCode.InvalidApiVersion:
                    case MediaPushActionErrorCode.MethodNotFound:
                    case MediaPushActionErrorCode.TriggerIdNotFound:
                    case MediaPushActionErrorCode.TargetIdNotFound:
                    case MediaPushActionErrorCode.ActionIdNotFound:
                    case MediaPushActionErrorCode.EventSubscriptionIdNotFound:
                    case MediaPushActionErrorCode.ActivateTrigger:
                    case MediaPushActionErrorCode.DeactivateTrigger:
                    case MediaPushActionErrorCode.UnsupportedValue:
                        throw new BranenorProtocolException(MediaPushActionClient.GetExceptionMessage(result.Error, errorCode));
                    case MediaPushActionErrorCode.InternalError:
                    default:
                        throw new BranenorException(MediaPushActionClient.GetExceptionMessage(result.Error, errorCode));
                }
            }
        }

        /// <summary>
        /// Formats with the invariant culture so the text does not depend on the machine's locale.
        /// The name part is errorCode.ToString(), which is the number itself when no member
        /// matches. For example, code 9999 gives "Failed to perform operation due to error: 9999,
        /// code: 9999, message " followed by the device's message.
        /// </summary>
        private static string GetExceptionMessage(JsonCgiError error, MediaPushActionErrorCode errorCode)
        {
            return string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                "Failed to perform operation due to error: {0}, code: {1}, message {2}",
                errorCode.ToString(),
                (int)errorCode,
                error.Message);
        }
    }
}
