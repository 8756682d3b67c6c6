/*
 * Talks to a device's feature CGI through four injected collaborators: an API-version client, a
 * CGI client, a request builder and a response parser, all held read-only with no other state.
 * Fetching features first asks whether CurrentApiVersion is supported, then POSTs a JSON
 * getAllFeatures request to the fixed CGI path and hands the reply text to the parser. Triggering
 * a feature splits its RequestUrl into a path and query, sends GET or POST as RequestType says,
 * and parses the reply only when the feature expects one. Both methods catch every exception
 * inside their try blocks, returning null or a FeatureResponse with IsResponse false.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.ApiVersion;
using IxtaLin.Cgi;
using static IxtaLin.DeviceFeatureControl.BranenorDeviceFeatureApi;

namespace IxtaLin.DeviceFeatureControl.Private
{
    internal class DeviceFeatureClient : IDeviceFeatureClient
    {
        private readonly ICgiClient cgiClient;
        private readonly IApiVersionClient apiVersionClient;

        private readonly IRequestBuilder requestBuilder;
        private readonly IResponseParser responseParser;

        public DeviceFeatureClient(ICgiClient cgiClient, IApiVersionClient apiVersionClient,
            IRequestBuilder requestBuilder, IResponseParser responseParser)
        {
            this.cgiClient = cgiClient;
            this.apiVersionClient = apiVersionClient;
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
        }

        /// <summary>
        /// Returns null, not an empty list, both when the version is unsupported and on any
        /// failure, so callers must check for null.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We just want to quietly return null (error retrieving device feature)")]
        public async Task<IList<FeatureGroup>> GetDeviceFeaturesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            try
            {
                // Only the null check uses this result; the request below is still built with
                // CurrentApiVersion.
                var currentVersion =
                    await apiVersionClient.GetLatestSupportedApiVersionAsync(device, CurrentApiVersion, DeviceFeatureCgiPath,
                        ct);

                if (currentVersion == null)
                {
                    string message = string.Format(CultureInfo.InvariantCulture, "Supported version [{0}] not supported on device!", CurrentApiVersion);
                    Log.Warn(message, memberName: nameof(GetDeviceFeaturesAsync));
                    return null;
                }

                var request = requestBuilder.BuildFeaturesRequest(CurrentApiVersion);
                // The feature list is fetched by POSTing the JSON body with an empty query
                // collection.
                var response = await cgiClient.PostStringAsync(device, DeviceFeatureCgiPath, DeviceFeatureContentType,
                    new NameValueCollection(), request, ct);

                Log.Debug($"Features response: {response}", memberName: nameof(GetDeviceFeaturesAsync));
                return responseParser.ParseFeaturesResponse(response);
            }
            catch (Exception exception)
            {
                // Cancellation through ct also lands in this catch, so it gives null instead of an
                // OperationCanceledException.
                Log.Warn($"Failed to get features for device [{device.Address}]. {exception.Message}", memberName: nameof(GetDeviceFeaturesAsync));
                // A 404 from the device adds an info log entry; null is returned either way.
                IsCgiNotFound(exception as BranenorProtocolException);
                return null;
            }
        }

        /// <summary>
        /// Errors inside the try are not rethrown: a failed call and a feature that expects no
        /// reply both give IsResponse false, so that flag alone cannot tell success from failure.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We just want to quietly return an empty Response if any error, since we do not know anything about the error")]
        public async Task<FeatureResponse> TriggerDeviceFeatureAsync(BranenorDevice device, Feature feature, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(feature);

            try
            {
                Log.Debug($"feature.requestUrl: {feature.RequestUrl}",
                    memberName: nameof(TriggerDeviceFeatureAsync));
                // Failures while building the request, such as a null RequestUrl, are caught below
                // like network errors.
                var featureRequest = requestBuilder.BuildFeatureTriggerRequest(feature);
                
                Log.Debug($"Cgi path: {featureRequest.CgiPath}", memberName: nameof(TriggerDeviceFeatureAsync));
                if (feature.Response)
                {
                    string responseString = null;
                    // RequestType is compared exactly, so "get" or any other text matches neither
                    // branch; then no request is sent and responseString stays null when it is
                    // passed to the parser.
                    if (feature.RequestType == DeviceFeatureConstants.RequestType.GetRequest)
                    {
                        var stringResponse = await cgiClient.GetStringAsync(device, featureRequest.CgiPath,
                            featureRequest.Parameters, ct);
                        responseString = stringResponse;
                    }
                    else if (feature.RequestType == DeviceFeatureConstants.RequestType.PostRequest)
                    {
                        var stringResponse = await cgiClient.PostStringAsync(device, featureRequest.CgiPath,
                            featureRequest.Parameters, ct);
                        responseString = stringResponse;
                    }
                    return responseParser.ParseDeviceFeatureResponse(responseString);
                }
                
                // No response
                if (feature.RequestType == DeviceFeatureConstants.RequestType.GetRequest)
                {
                    // The reply is awaited so that failures still reach the catch, but its text is
                    // dropped.
                    await cgiClient.GetStringAsync(device, featureRequest.CgiPath, featureRequest.Parameters, ct);
                }
                else if (feature.RequestType == DeviceFeatureConstants.RequestType.PostRequest)
                {
                    await cgiClient.PostStringAsync(device, featureRequest.CgiPath, featureRequest.Parameters, ct);
                }

                // Reaching here means the call succeeded or no branch matched RequestType; the
                // caller sees both cases the same way.
                return new FeatureResponse
                {
                    IsResponse = false,
                };
            }
            catch (Exception exception)
            {
                Log.Warn($"Error triggering feature [{feature.Name}] " +
                         $"on  [{device.Address}]. {exception.Message}", memberName: nameof(TriggerDeviceFeatureAsync));
            }
            return new FeatureResponse
            {
                IsResponse = false,
            };

        }

        /// <summary>
        /// Reports whether a failure was an HTTP 404, meaning the device has no such CGI; a null
        /// argument gives false.
        /// </summary>
        private static bool IsCgiNotFound(BranenorProtocolException exception)
        {
            // Only a BranenorProtocolException wrapping a WebException with an HTTP response can
            // match; anything else gives false.
            var httpWebResponse = (exception?.InnerException as WebException)?.Response as HttpWebResponse;
            if (httpWebResponse?.StatusCode == HttpStatusCode.NotFound)
            {
                Log.Info("feature cgi did not exist", memberName: nameof(IsCgiNotFound));
                return true;
            }
            return false;
        }
    }
}
