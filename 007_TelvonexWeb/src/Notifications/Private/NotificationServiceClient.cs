/*
 * Posts typed JSON requests to the notification service host and retries once after some failures.
 * The endpoint is the host from the hosts service combined with the given relative path. A
 * ServerErrorException whose JSON body has ErrorCode 3 or 4 is rethrown without a retry. A body
 * that can't be parsed or lacks ErrorCode becomes a protocol exception. Any other code, and any
 * NoContactWebException, leads to one more POST whose errors reach the caller.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using JetBrains.Annotations;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Telvonex.Web.Net;
using Telvonex.Web.WebService;

using static Telvonex.Core.Contracts.Parameter;
using static Telvonex.Core.Logging.Log;

namespace Telvonex.Web.Notifications.Private
{
    [UsedImplicitly]
    internal class NotificationServiceClient : INotificationServiceClient
    {
        private const string ErrorCodeName = "ErrorCode";
        /// <summary>
        /// Codes 3 and 4 mark errors that are not retried: the original exception is thrown
        /// instead.
        /// </summary>
        private const int ErrorCodeCouldNotCreateCredentials = 3;
        private const int ErrorCodeNoSignalServerAvailable = 4;

        private readonly IJsonClient jsonClient;
        private readonly ITelvonexWebServiceHostsService telvonexWebServiceHostsService;

        public NotificationServiceClient(IJsonClient jsonClient, ITelvonexWebServiceHostsService telvonexWebServiceHostsService)
        {
            this.jsonClient = jsonClient;
            this.telvonexWebServiceHostsService = telvonexWebServiceHostsService;
        }

        public async Task<T> PostAsync<TRequest, T>(
            RequestData<TRequest> request,
            Uri resourcePath,
            TimeSpan httpTimeout,
            CancellationToken ct,
            Encoding encoding = null) where TRequest : class
        {
            RequiresNotNull(request);
            RequiresNotNull(request.RequestHeaders);
            RequiresNotNull(resourcePath);

            Uri uri = GetNotificationServiceEndpoint(resourcePath);

            T result;
            try
            {
                result = await jsonClient.PostAsync<TRequest, T>(request, uri, httpTimeout, ct, encoding);
                return result;
            }
            catch (ServerErrorException e)
            {
                // A null result means the error is retryable, so control falls through to the
                // second attempt.
                TelvonexWebException exception = HandleServerErrorException(e);
                if (exception != null)
                {
                    throw exception;
                }
            }
            catch (NoContactWebException x)
            {
                Warn("Request failed: {0}. {1}", uri.AbsolutePath, x.Message);
            }

            Warn("Retrying to connect");
            // This is the only retry. Nothing here is caught, so a second failure reaches the
            // caller.
            result = await jsonClient.PostAsync<TRequest, T>(request, uri, httpTimeout, ct, null);
            return result;
        }

        /// <summary>
        /// Resolves resourcePath against the host that the hosts service returns on each call.
        /// </summary>
        private Uri GetNotificationServiceEndpoint(Uri resourcePath)
            => new Uri(telvonexWebServiceHostsService.GetNotificationServiceHost(), resourcePath);

        [CanBeNull]
        private static TelvonexWebException HandleServerErrorException(ServerErrorException serverErrorException)
        {
            try
            {
                // For example, the body {"ErrorCode":4} returns the ServerErrorException itself,
                // {"ErrorCode":7} returns null so the caller retries, and {"Message":"x"} yields a
                // protocol exception.
                JObject parsedErrorMessage = JObject.Parse(serverErrorException.ErrorMessageBody);
                if (!parsedErrorMessage.TryGetValue(ErrorCodeName, out _))
                {
                    return new TelvonexWebProtocolException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Failed to parse error code: could not get error code from response: {0}",
                            parsedErrorMessage),
                        null);
                }
                var errorCode = (int)parsedErrorMessage[ErrorCodeName];
                if (errorCode == ErrorCodeCouldNotCreateCredentials || errorCode == ErrorCodeNoSignalServerAvailable)
                {
                    return serverErrorException;
                }

                return null;
            }
            catch (JsonException e)
            {
                // A body that isn't valid JSON becomes a protocol exception, so no retry happens.
                return new TelvonexWebProtocolException("Failed to parse error code: {0}", e);
            }
            catch (InvalidCastException e)
            {
                return new TelvonexWebProtocolException(
                    "Failed to parse error code: could not get error code from response: {0}",
                    e);
            }
        }
    }
}
