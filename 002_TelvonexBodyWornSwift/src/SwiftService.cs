/*
 * Serves HTTP requests from body-worn devices through two entry points. AuthenticateRequestAsync
 * passes the parsed request to the callback handler and returns its token, API key and a computed
 * storage URL as response headers. DispatchRequestAsync reduces the HTTP verb, container id, file
 * type, container status and URL object parts to one SwiftDispatchMethod, then calls the matching
 * handler callback or answers directly. Both paths log the request, parse it with
 * SwiftContextParser and write status and body through AddResponseToContextAsync. A non-fatal
 * failure is logged and, unless it came from the listener itself, answered with 500.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.BodyWorn.Swift.SwiftCore;
using Telvonex.BodyWorn.Swift.SwiftInterfaces;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;

namespace Telvonex.BodyWorn.Swift
{
    [SingleInstance]
    public class SwiftService : ISwiftService
    {
        /// <summary>
        /// Path prefix kept in the storage URL handed out at authentication when the request came
        /// through a forwarding host; it is matched ordinally and case-sensitively against the
        /// request path.
        /// </summary>
        private const string GatewayUri = "/ralnono/bodyworn/";

        private readonly SwiftContextParser contextParser;
        private readonly ISwiftCallBackHandler swiftCallBackHandler;

        public SwiftService(ISwiftCallBackHandler swiftCallBackHandler)
        {
            this.swiftCallBackHandler = swiftCallBackHandler;
            // The parser is built here rather than injected, so every request this instance
            // handles uses the same SwiftContextParser object.
            contextParser = new SwiftContextParser();
        }

        /// <summary>
        /// Will dispatch an authentication call through the available api methods
        /// </summary>
        /// <param name="context"></param>
        /// <param name="ct"></param>
        public async Task AuthenticateRequestAsync(HttpListenerContext context, CancellationToken ct)
        {
            // Starts as an empty DTO so both catch blocks can read Message even when parsing or
            // the callback throws before a real response exists.
            ISwiftAuthenticationResponse authResponse = new SwiftAuthenticationResponseDto();
            try
            {
                LogRequestHeaders(context.Request);
                var swiftMetadataDto = contextParser.GetSwiftMetadataDtoFromContextRequest(context.Request);
                // The handler may return null; SetAuthenticationResponseAsync answers that case
                // with 400 and sets no headers.
                authResponse = await swiftCallBackHandler.AuthenticationCallbackAsync(swiftMetadataDto, ct);
                await SetAuthenticationResponseAsync(context, authResponse);
            }
            catch (HttpListenerException e)
            {
                // A listener error is only logged; unlike the general handler below, this path
                // does not try to send a 500.
                HandleResponseException(authResponse.Message, e.Message);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                HandleResponseException(authResponse.Message, e.Message);
                RespondWithServerError(context, authResponse.Message);
            }
        }

        /// <summary>
        /// Will dispatch a request through the available api methods
        /// </summary>
        /// <param name="context"></param>
        /// <param name="ct"></param>
        public async Task DispatchRequestAsync(HttpListenerContext context, CancellationToken ct)
        {
            // Same placeholder role as in AuthenticateRequestAsync: a failure before the callback
            // returns still has a Message to log.
            ISwiftResponseDto response = new SwiftResponseDto();
            try
            {
                LogRequestHeaders(context.Request);
                var swiftMetadataDto = contextParser.GetSwiftMetadataDtoFromContextRequest(context.Request);
                response = await ParseAndDispatchRequestAsync(context, swiftMetadataDto, ct);
                await AddResponseToContextAsync(context, response);
            }
            catch (HttpListenerException e)
            {
                HandleResponseException(response.Message, e.Message);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                HandleResponseException(response.Message, e.Message);
                RespondWithServerError(context, response.Message);
            }
        }

        private void LogRequestHeaders(HttpListenerRequest request)
        {
            var headersAsString = contextParser.ReadRequestHeaders(request);
            Log.Debug($"Body worn dispatcher -> Request: {request.Url}");
            Log.Debug($"Body worn dispatcher -> Headers: {headersAsString}");
        }

        private async Task<ISwiftResponseDto> ParseAndDispatchRequestAsync(HttpListenerContext context, IBodyWornRequestDto swiftMetadataDto, CancellationToken ct)
        {
            // GetApiMethod makes the whole routing decision; this switch only maps its result to a
            // callback or a fixed reply.
            var dispatchMethod = GetApiMethod(context.Request.HttpMethod, swiftMetadataDto.ContainerDto.RecordingContainerId, swiftMetadataDto.ObjectDto.FileType, swiftMetadataDto.ContainerDto.Status, context.Request.RawUrl);

            switch (dispatchMethod)
            {
                case SwiftDispatchMethod.TreeDone:
                    return await swiftCallBackHandler.TreeDoneAsync(swiftMetadataDto, ct);
                case SwiftDispatchMethod.CreateContainer:
                    return await swiftCallBackHandler.AddContainerCallbackAsync(swiftMetadataDto, ct);
                case SwiftDispatchMethod.ImportOrUpdateRecording:
                    return await swiftCallBackHandler.UploadRecordingCallbackAsync(swiftMetadataDto, ct);
                case SwiftDispatchMethod.ImportRecordingEvents:
                    return await swiftCallBackHandler.UploadRecordingEventsAsync(swiftMetadataDto, ct);
                // Plain metadata objects and bookmarks share one callback.
                case SwiftDispatchMethod.ImportOrUpdateObject:
                case SwiftDispatchMethod.ImportOrUpdateBookmarks:
                    return await swiftCallBackHandler.AddMetadataCallbackAsync(swiftMetadataDto, ct);
                case SwiftDispatchMethod.UserManagement:
                    return await swiftCallBackHandler.UserManagementCallbackAsync(swiftMetadataDto, ct);
                case SwiftDispatchMethod.DevicesManagement:
                    return await swiftCallBackHandler.DeviceManagementCallbackAsync(swiftMetadataDto, ct);
                case SwiftDispatchMethod.CapabilitiesManagement:
                    return await GetCapabilitiesResponseAsync(context, swiftMetadataDto, ct);
                case SwiftDispatchMethod.ReadCategories:
                    return await ReadCategoriesResponseAsync(context, swiftMetadataDto, ct);
                case SwiftDispatchMethod.Ignored:
                    // Ignored requests get 200 without any callback, and NotSupported ones get
                    // 400.
                    return new SwiftResponseDto("Request accepted.", HttpStatusCode.OK);
                case SwiftDispatchMethod.NotSupported:
                    return new SwiftResponseDto("Request unsupported.", HttpStatusCode.BadRequest);
                case SwiftDispatchMethod.StoreUploadedRecording:
                    return await swiftCallBackHandler.StoreUploadedRecordingAsync(swiftMetadataDto, ct);
                case SwiftDispatchMethod.StoreCorruptRecording:
                    return await swiftCallBackHandler.StoreCorruptRecordingCallbackAsync(swiftMetadataDto, ct);
                case SwiftDispatchMethod.StoreRalnonoBookmark:
                    return await swiftCallBackHandler.StoreRalnonoBookmarkCallbackAsync(swiftMetadataDto, ct);
                default:
                    // Every value GetApiMethod returns has a case above, so this fires only if a
                    // new dispatch value is added without one; the exception then reaches
                    // DispatchRequestAsync's handlers.
                    throw Asserter.FailException("swiftApiMethod");
            }
        }

        private SwiftDispatchMethod GetApiMethod(string requestHttpMethod, string containerName, SwiftFileType fileType, SwiftContainerStatus containerStatus, string requestRawAddress)
        {
            // Whether the raw URL yields any object parts separates container-level requests from
            // object-level ones in the cases below.
            var metadataQuery = contextParser.GetObjectPartsFromUrl(requestRawAddress).ToList();
            var containsMetadataQueryInUri = metadataQuery.Any();

            // The first matching case wins, so order matters. Calls to Last() are reached only
            // when the list is non-empty: the system GET cases follow the empty-list system case,
            // and every PUT/POST case after the container-level one at 180 runs only with parts
            // present.
            switch (requestHttpMethod)
            {
                // put by request's container name to store (RecordingContainerId)
                case HttpMethod.Put when containerName.StartsWith("RejectedContent",
                    StringComparison.OrdinalIgnoreCase):
                case HttpMethod.Post when containerName.StartsWith("RejectedContent",
                    StringComparison.OrdinalIgnoreCase):
                    return SwiftDispatchMethod.StoreCorruptRecording;
                // Example: GET on "system" with no parts is Ignored; with last part
                // "capabilities.json" it becomes CapabilitiesManagement; any other GET, on any
                // container, falls through to NotSupported.
                case HttpMethod.Get when !containsMetadataQueryInUri &&
                                         containerName.Equals("system", StringComparison.OrdinalIgnoreCase):
                    return SwiftDispatchMethod.Ignored;
                case HttpMethod.Get when containerName.Equals("system", StringComparison.OrdinalIgnoreCase) &&
                                         metadataQuery.Last().Equals("capabilities.json",
                                             StringComparison.OrdinalIgnoreCase):
                    return SwiftDispatchMethod.CapabilitiesManagement;
                case HttpMethod.Get when containerName.Equals("system", StringComparison.OrdinalIgnoreCase) &&
                                         metadataQuery.Last().Equals("categories.json",
                                             StringComparison.OrdinalIgnoreCase):
                    return SwiftDispatchMethod.ReadCategories;
                // Container-level writes to "users" or "devices" are accepted without effect; they
                // must stay above the next case, which would otherwise route them by container
                // status.
                case HttpMethod.Put when !containsMetadataQueryInUri &&
                                         containerName.Equals("users", StringComparison.OrdinalIgnoreCase):
                case HttpMethod.Post when !containsMetadataQueryInUri &&
                                          containerName.Equals("users", StringComparison.OrdinalIgnoreCase):
                case HttpMethod.Put when !containsMetadataQueryInUri &&
                                         containerName.Equals("devices", StringComparison.OrdinalIgnoreCase):
                case HttpMethod.Post when !containsMetadataQueryInUri &&
                                          containerName.Equals("devices", StringComparison.OrdinalIgnoreCase):
                    return SwiftDispatchMethod.Ignored;
                // Any other container-level PUT/POST is routed by container status, e.g. status
                // TreeDone gives TreeDone and an unset status gives CreateContainer.
                case HttpMethod.Put when !containsMetadataQueryInUri:
                case HttpMethod.Post when !containsMetadataQueryInUri:
                    return GetDispatchMethodFromStatus(containerStatus);
                // From here on, PUT/POST requests carry object parts, and names are compared
                // case-insensitively.
                case HttpMethod.Put when containerName.Equals("users", StringComparison.OrdinalIgnoreCase):
                case HttpMethod.Post when containerName.Equals("users", StringComparison.OrdinalIgnoreCase):
                    return SwiftDispatchMethod.UserManagement;
                case HttpMethod.Put when containerName.Equals("devices", StringComparison.OrdinalIgnoreCase):
                case HttpMethod.Post when containerName.Equals("devices", StringComparison.OrdinalIgnoreCase):
                    return SwiftDispatchMethod.DevicesManagement;
                // Only PUT is matched here; a POST whose last part starts with "bookmark" falls
                // through to the file-type checks below.
                case HttpMethod.Put when metadataQuery.Last().StartsWith("bookmark", StringComparison.OrdinalIgnoreCase):
                    return SwiftDispatchMethod.ImportOrUpdateBookmarks;
                // recordings dispatched, even if body worn sends a file with metadata-query
                case HttpMethod.Put when fileType.Equals(SwiftFileType.Recording):
                case HttpMethod.Post when fileType.Equals(SwiftFileType.Recording):
                    return SwiftDispatchMethod.ImportOrUpdateRecording;
                case HttpMethod.Put when metadataQuery.Last()
                                             .Equals("RecordingEvents", StringComparison.OrdinalIgnoreCase):
                case HttpMethod.Post when metadataQuery.Last()
                                              .Equals("RecordingEvents", StringComparison.OrdinalIgnoreCase):
                    return SwiftDispatchMethod.ImportRecordingEvents;
                // no recordings dispatched with metadata-query
                case HttpMethod.Put when !fileType.Equals(SwiftFileType.NaN):
                // Any non-NaN file type that reaches this point is a generic object. As a result,
                // the RalnonoBookmark case below matches only requests whose file type is NaN.
                case HttpMethod.Post when !fileType.Equals(SwiftFileType.NaN):
                    return SwiftDispatchMethod.ImportOrUpdateObject;
                case HttpMethod.Put when metadataQuery.Last().Equals("RalnonoBookmark", StringComparison.OrdinalIgnoreCase):
                case HttpMethod.Post when metadataQuery.Last()
                                              .Equals("RalnonoBookmark", StringComparison.OrdinalIgnoreCase):
                    return SwiftDispatchMethod.StoreRalnonoBookmark;
                // Other verbs such as DELETE or HEAD, and object-level requests matching nothing
                // above, end here.
                default:
                    return SwiftDispatchMethod.NotSupported;
            }
        }

        private async Task SetAuthenticationResponseAsync(HttpListenerContext context, ISwiftAuthenticationResponse response)
        {
            // A null response gets only a 400 status; no body is written and the output stream is
            // not closed here.
            if (response == null)
            {
                Log.Warn("Authentication response is null");
                context.Response.StatusCode = (int)HttpStatusCode.BadRequest;
                return;
            }

            // A missing token gives an empty header value, and a missing ApiKey gives the value
            // "Bearer " with nothing after it.
            context.Response.Headers.Add("X-Auth-Token", response.AuthenticationResponse?.Token ?? "");
            context.Response.AddHeader("Authorization", $"Bearer {response.AuthenticationResponse?.ApiKey}");
            var urlRelative = CreateApiRequestUrl(context, response);
            context.Response.Headers.Add("X-Storage-Url", urlRelative);

            // Headers are added before this call because HttpListenerResponse rejects header
            // changes once the body has been written.
            await AddResponseToContextAsync(context, response);
        }

        private static string CreateApiRequestUrl(HttpListenerContext context, ISwiftAuthenticationResponse response)
        {
            var baseUri = context.Request.Url;

            string url;
            // The search is an exact, case-sensitive match on the header key, and the found index
            // is reused below to read that header's value.
            var index = Array.IndexOf(context.Request.Headers.AllKeys, "X-Forwarded-Host");
            // Both conditions are needed: the forwarded host alone, without the gateway path
            // prefix, still leads to the direct URL form.
            if (index >= 0 && baseUri.AbsolutePath.StartsWith(GatewayUri, StringComparison.Ordinal))
            {
                url = baseUri.Scheme + "://" + context.Request.Headers.Get(index) + GatewayUri +
                      response.AuthenticationResponse?.ApiPath;
            }
            else
            {
                url = string.Format("{0}://{1}:{2}/{3}", baseUri.Scheme, baseUri.IdnHost, baseUri.Port, response.AuthenticationResponse?.ApiPath);
            }

            Log.Debug($"Authentication response {"X-Storage-Url"}: {url}");
            return url;
        }

        private static async Task AddResponseToContextAsync(HttpListenerContext context, ISwiftResponseDto response)
        {
            // The retry header is an optional key/value pair and is added only when the handler
            // supplied one.
            if (response.RetryAfterHeader != null)
            {
                context.Response.AppendHeader(response.RetryAfterHeader.Value.Key, response.RetryAfterHeader.Value.Value);
            }

            // The blocking stream write runs on the thread pool rather than on the caller's
            // thread.
            await Task.Run(() =>
            {

                context.Response.StatusCode = Convert.ToInt32(response.HttpStatusCode);
                // With an empty message only the status is set; the output stream is left open.
                if (string.IsNullOrEmpty(response.Message))
                {
                    return;
                }

                var buffer = System.Text.Encoding.UTF8.GetBytes(response.Message);
                context.Response.ContentType = "text/html";
                // The length has to be set before writing, since headers go out with the first
                // body bytes.
                context.Response.ContentLength64 = buffer.Length;
                context.Response.OutputStream.Write(buffer, 0, buffer.Length);
                // Closing the output stream completes the response, so nothing may be written to
                // it afterwards.
                context.Response.OutputStream.Close();
            });
        }

        private static void HandleResponseException(string responseMessage, string exceptionMessage)
        {
            Log.Warn($"Could not write response {responseMessage} to swift server. Exception: {exceptionMessage}".I());
        }

        /// <summary>
        /// A request that failed with an ordinary exception is answered with 500 and closed, so the
        /// device neither reads it as a success nor waits for it.
        /// </summary>
        private static void RespondWithServerError(HttpListenerContext context, string responseMessage)
        {
            // Setting the status can throw if the response was already sent or closed, for example
            // after AddResponseToContextAsync wrote the body. That failure is only logged, so the
            // error path itself never throws.
            try
            {
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                context.Response.Close();
            }
            catch (Exception closeException) when (closeException.IsNotFatal())
            {
                HandleResponseException(responseMessage, closeException.Message);
            }
        }

        /// <summary>
        /// Container status decides container-level writes: TreeDone and StoreRecording map to
        /// their own methods, while Null and any other status create a container.
        /// </summary>
        private static SwiftDispatchMethod GetDispatchMethodFromStatus(SwiftContainerStatus containerStatus)
        {
            switch (containerStatus)
            {
                case SwiftContainerStatus.TreeDone:
                    return SwiftDispatchMethod.TreeDone;
                case SwiftContainerStatus.StoreRecording:
                    return SwiftDispatchMethod.StoreUploadedRecording;
                case SwiftContainerStatus.Null:
                default:
                    return SwiftDispatchMethod.CreateContainer;
            }
        }

        private async Task<ISwiftResponseDto> GetCapabilitiesResponseAsync(HttpListenerContext context, IBodyWornRequestDto swiftMetadataDto, CancellationToken ct)
        {
            var response = await swiftCallBackHandler.GetCapabilitiesCallbackAsync(swiftMetadataDto, ct);
            // Capabilities and categories replies carry an ETag derived from their message text.
            SetEtag(context, response);
            return response;
        }

        private async Task<ISwiftResponseDto> ReadCategoriesResponseAsync(HttpListenerContext context, IBodyWornRequestDto swiftMetadataDto, CancellationToken ct)
        {
            var response = await swiftCallBackHandler.ReadCategoriesCallbackAsync(swiftMetadataDto, ct);
            SetEtag(context, response);
            return response;
        }

        private static void SetEtag(HttpListenerContext context, ISwiftResponseDto response)
        {
            // Encoding.GetBytes throws on a null message, and DispatchRequestAsync turns that into
            // a 500.
            var hash = ComputeHash(Encoding.UTF8.GetBytes(response.Message));
            context.Response.AddHeader("Etag", hash);
        }

        private static string ComputeHash(byte[] objectAsBytes)
        {
            StringBuilder texthash = new StringBuilder();
            using (MD5 mdjsontext = MD5.Create())
            {
                byte[] hashjsontext = mdjsontext.ComputeHash(objectAsBytes);
                foreach (byte b in hashjsontext)
                    texthash.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            }

            return texthash.ToString();
        }
    }
}
