/*
 * Talks to the RMR endpoint through IJsonClient: GetRmrStatusAsync reads usage status with a GET
 * on the base URI, and ReportAsync pushes usage with a PUT to base/{sessionId}, first creating
 * that session with a POST when needed. The session id is generated here and kept in rmrSessionId
 * between calls, so reports reuse one session until a failure clears it. Every request carries the
 * two headers from GetCommonHeaders. Server errors pass through HandleServerErrorException, which
 * logs known codes or substitutes a TelvonexWebProtocolException when the error body cannot be
 * read; other failures are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;
using Newtonsoft.Json.Linq;

namespace Telvonex.Web.Rmr.Private
{
    [SingleInstance]
    internal class RmrService : IRmrService
    {
        /// <summary>
        /// These are the integer ErrorCode values from a server error body that LogErrorCode
        /// recognises; any other value is parsed but not logged.
        /// </summary>
        private const int ErrorCodeCouldNotCreateCredentials = 3;
        private const int ErrorCodeNoSignalServerAvailable = 4;

        private const string RmrApiKey = "<RMR_API_KEY>";

        private readonly IJsonClient jsonClient;

        private readonly IRmrUriProvider rmrUriProvider;

        /// <summary>
        /// The field is static so that GetCommonHeaders can stay static; each constructed
        /// RmrService overwrites it with its own configuration's user agent.
        /// </summary>
        private static string userAgent;

        /// <summary>
        /// Holds the server-side session id for reports. It is null until the first successful POST
        /// and is reset to null whenever an update fails, which makes the next ReportAsync create a
        /// fresh session.
        /// </summary>
        private string rmrSessionId;

        public RmrService(IJsonClient jsonClient, IWebUserAgentConfiguration webUserAgentConfiguration, IRmrUriProvider rmrUriProvider)
        {
            this.jsonClient = jsonClient;
            this.rmrUriProvider = rmrUriProvider;
            userAgent = webUserAgentConfiguration.GetUserAgent();
        }

        public async Task<RmrResponse> GetRmrStatusAsync(TokenCredentials credentials, CancellationToken ct)
        {
            Log.Debug($"Getting RMR usage status... ");
            var uri = this.rmrUriProvider.GetBaseUri();
            try
            {
                var commonHeaders = GetCommonHeaders();
                // Headers are passed as a separate argument here, whereas the PUT and POST calls
                // embed them in RequestData.
                var response = await jsonClient.GetAsync<RalnonoRemoteAccessSessionResponse>(uri,
                                                                                       credentials, commonHeaders, HttpTimeoutConfiguration.HttpTimeout, ct);
                return ToRmrResponse(response);
            }
            catch (ServerErrorException serverErrorException)
            {
                // If the error body has no parsable ErrorCode, this throws
                // TelvonexWebProtocolException itself, and that replaces the original exception.
                HandleServerErrorException(serverErrorException);
                throw;
            }
            catch (NoContactWebException e)
            {
                Log.Warn($"Request failed: {uri}. {e.Message}");
                throw;
            }
            catch (OperationCanceledException e)
            {
                Log.Warn($"Request failed: {uri}. {e.Message}");
                throw;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // The connection and cancellation branches log only the message, but this
                // catch-all logs the whole exception, stack trace included; IsNotFatal lets fatal
                // exceptions pass uncaught.
                Log.Warn($"Request failed: {uri}. {e}");
                throw;
            }
        }

        public async Task ReportAsync(RmrReport rmrReport, TokenCredentials credentials, CancellationToken ct)
        {
            Log.Debug($"Reporting RMR usage to get RMR status...");
            var uri = this.rmrUriProvider.GetBaseUri();
            // The session is created lazily on the first report or after a reset; a failing POST
            // here is not caught, so it propagates and rmrSessionId stays null.
            if (rmrSessionId == null)
            {
                rmrSessionId = await CreateSessionAsync(rmrReport, credentials, ct);
            }

            try
            {
                await SendUpdateAsync(rmrReport, rmrSessionId, credentials, ct);
                Log.Debug($"Reported RMR usage.");
                return;
            }
            catch (NotFoundException e)
            {
                // A NotFoundException means the server no longer knows the session, so it is
                // cleared and, with no rethrow, control falls through to one retry with a new
                // session.
                rmrSessionId = null;
                Log.Warn($"Request failed: {uri}. {e.Message}");
            }
            catch (TelvonexWebProtocolException e)
            {
                // Any other failure also clears the session and rethrows, so the caller sees the
                // error and the next call starts over with a POST; a ServerErrorException whose
                // body could not be parsed arrives here as a TelvonexWebProtocolException.
                rmrSessionId = null;
                Log.Warn($"Request failed: {uri}. {e.Message}");
                throw;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                rmrSessionId = null;
                Log.Warn($"Request failed: {uri}. {e.Message}");
                throw;
            }

            // Worked case: with no session at the start, one call can send POST, PUT
            // (NotFoundException), POST, PUT, so at most two of each; a failure on the second PUT
            // is rethrown and not retried again.
            rmrSessionId = await CreateSessionAsync(rmrReport, credentials, ct);
            try
            {
                Log.Debug($"Reporting RMR usage 2nd try...");
                await SendUpdateAsync(rmrReport, rmrSessionId, credentials, ct);
                Log.Debug($"Reported RMR usage on 2nd try.");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                rmrSessionId = null;
                Log.Warn($"Request failed: {uri}. {e.Message}");
                throw;
            }
        }

        private async Task SendUpdateAsync(RmrReport rmrReport, string sessionId, TokenCredentials credentials,
                                                        CancellationToken ct)
        {
            var uri = this.rmrUriProvider.GetBaseUri();
            // The update address is built by string concatenation, base + "/" + id, so a base that
            // already ends in a slash would give a double slash before the id.
            var updateUri = new Uri(uri?.ToString() + "/" + sessionId);
            try
            {
                var request = GetUpdateRequest(rmrReport);
                await jsonClient.PutAsync(request, updateUri, credentials, HttpTimeoutConfiguration.HttpTimeout, ct);
            }
            catch (ServerErrorException serverErrorException)
            {
                HandleServerErrorException(serverErrorException);
                throw;
            }
            catch (NotFoundException e)
            {
                Log.Warn($"Request failed: {uri}. {e.Message}");
                throw;
            }
            catch (TelvonexWebProtocolException e)
            {
                Log.Warn($"Request failed: {uri}. {e.Message}");
                throw;
            }
            catch (NoContactWebException e)
            {
                Log.Warn($"Request failed: {uri}. {e.Message}");
                throw;
            }
            catch (OperationCanceledException e)
            {
                Log.Warn($"Request failed: {uri}. {e.Message}");
                throw;
            }
            catch (UnauthorizedException e)
            {
                Log.Warn($"Request failed: {uri}. {e.Message}");
                throw;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Every typed branch above logs the message and rethrows the same exception
                // unchanged; only a ServerErrorException can be replaced, by
                // HandleServerErrorException.
                Log.Warn($"Request failed: {uri}. {e}");
                throw;
            }
        }

        private async Task<string> CreateSessionAsync(RmrReport rmrReport, TokenCredentials credentials, CancellationToken ct)
        {
            var uri = this.rmrUriProvider.GetBaseUri();
            try
            {
                // The client chooses the session id: a new GUID in its default 36-character
                // hyphenated form. It becomes the last segment of the POST address and is returned
                // only once the POST succeeds.
                var guid = Guid.NewGuid();
                var sessionId = guid.ToString();

                var createUri = new Uri(uri?.ToString() + "/" + sessionId);
                // Only RalnonoSessionId and ServerId are sent at creation; the usage counters go
                // in the later PUTs.
                var request = GetCreateSessionRequest(rmrReport.RalnonoSessionId, rmrReport.ServerId);

                await jsonClient.PostAsync(request, createUri, credentials, HttpTimeoutConfiguration.HttpTimeout, ct);
                return sessionId;
            }
            catch (ServerErrorException serverErrorException)
            {
                HandleServerErrorException(serverErrorException);
                throw;
            }
            catch (NoContactWebException e)
            {
                Log.Warn($"Request failed: {uri}, {e.Message}");
                throw;
            }
            catch (UnauthorizedException e)
            {
                Log.Warn($"Request failed: {uri}. {e.Message}");
                throw;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Request failed: {uri}. {e}");
                throw;
            }
        }

        private static RequestData<UpdateRalnonoRemoteAccessRequest> GetUpdateRequest(RmrReport rmrReport)
        {
            // Copies the five RmrReport fields positionally into the PUT body; SecondsStreamed and
            // Bytes stay int on both sides.
            return new RequestData<UpdateRalnonoRemoteAccessRequest>(GetCommonHeaders(),
                                                                new UpdateRalnonoRemoteAccessRequest(rmrReport.RalnonoSessionId,
                                                                                                 rmrReport.ServerId,
                                                                                                 rmrReport.SecondsStreamed,
                                                                                                 rmrReport.Transport,
                                                                                                 rmrReport.Bytes));
        }

        private static RequestData<CreateRalnonoRemoteAccessSessionRequest> GetCreateSessionRequest(string ralnonoSessionId, string serverId)
        {
            return new RequestData<CreateRalnonoRemoteAccessSessionRequest>(GetCommonHeaders(),
                                                                        new CreateRalnonoRemoteAccessSessionRequest(ralnonoSessionId,
                                                                                                                serverId));
        }

        private static RmrResponse ToRmrResponse(RalnonoRemoteAccessSessionResponse response)
        {
            // This is a plain field copy with no checks, so an Error value or a false
            // AllowRelayTraffic reaches the caller untouched.
            return new RmrResponse(
                                  response.TotalRelayBytes,
                                  response.OverageLimit,
                                  response.WarningLimit,
                                  response.TotalRelayBytesStreamed,
                                  response.RelayBytesLeftToStream,
                                  response.RelayBytesOverage,
                                  response.RelayOverageBytesLeftToStream,
                                  response.StreamProfile,
                                  response.ReportInterval,
                                  response.Error,
                                  response.Subscription,
                                  response.AllowRelayTraffic,
                                  response.AllowRelayOverage,
                                  response.SubscriptionText);
        }

        private static List<RequestHeader> GetCommonHeaders()
        {
            // A fresh list is built on every call, so no two requests share or change the same
            // header list; x-apikey carries the constant RmrApiKey.
            var commonHeaders = new List<RequestHeader>()
            {
                new RequestHeader("User-Agent", userAgent),
                new RequestHeader("x-apikey", RmrApiKey),
            };
            return commonHeaders;
        }

        /// <summary>
        /// This is used for logging only. It throws TelvonexWebProtocolException when the body
        /// lacks an integer ErrorCode.
        /// </summary>
        private static void HandleServerErrorException(ServerErrorException serverErrorException)
        {
            // The order matters: the property must be found before its value is parsed, and only a
            // parsed integer reaches LogErrorCode.
            var errorCode = ParseServerExceptionMessageBody(serverErrorException);
            var errorCodeValue = ParseErrorCodeValue(errorCode);
            LogErrorCode(errorCodeValue);
        }

        private static JProperty ParseServerExceptionMessageBody(ServerErrorException serverErrorException)
        {
            try
            {
                // A null body makes JObject.Parse throw ArgumentNullException, caught below; a
                // body that is not a JSON object, such as an array or plain text, throws a reader
                // exception that the general branch catches.
                var messageBody = JObject.Parse(serverErrorException.ErrorMessageBody);
                // Ordinal comparison makes the match case-sensitive, so a body with "errorCode" is
                // treated as having no ErrorCode.
                var errorCodeProperty = messageBody.Property("ErrorCode", StringComparison.Ordinal);
                ValidateErrorCodeProperty(errorCodeProperty);
                return errorCodeProperty;
            }
            catch (ArgumentNullException e)
            {
                Log.Warn($"Failed to deserialize ErrorMessageBody.{e}");
                throw new TelvonexWebProtocolException("Failed to parse the error message from server.");
            }
            catch (Exception e) when (e.IsNotFatal() && !(e is TelvonexWebProtocolException))
            {
                // The filter lets the TelvonexWebProtocolException from ValidateErrorCodeProperty
                // pass through with its own message instead of being wrapped again.
                Log.Warn($"Failed to deserialize ErrorMessageBody.{e}");
                throw new TelvonexWebProtocolException("Failed to parse the error message from server.");
            }
        }

        private static void ValidateErrorCodeProperty(JProperty errorCodeProperty)
        {
            if (errorCodeProperty == null)
            {
                Log.Warn("ErrorCode property is missing from ErrorMessageBody.");
                throw new TelvonexWebProtocolException("ErrorCode property is missing from the error message.");
            }
        }

        private static int ParseErrorCodeValue(JProperty errorCodeProperty)
        {
            // The string cast accepts both a JSON number and a numeric string: {"ErrorCode": 4}
            // and {"ErrorCode": "4"} both yield 4, while "abc" or a JSON null fails TryParse and
            // leads to the throw below.
            if (int.TryParse((string)errorCodeProperty.Value, out var errorCodeValue))
            {
                return errorCodeValue;
            }

            Log.Warn($"Invalid Type of ErrorCode.");
            throw new TelvonexWebProtocolException("Failed to parse the error message from server.");
        }

        private static void LogErrorCode(int value)
        {
            // Only codes 3 and 4 produce a message; any other integer is accepted silently, and
            // the caller then rethrows the original ServerErrorException.
            if (value == ErrorCodeCouldNotCreateCredentials)
            {
                Log.Warn("Credentials could not be created.");
                return;
            }

            if (value == ErrorCodeNoSignalServerAvailable)
            {
                Log.Warn("No Signal server available.");
            }
        }
    }
}
