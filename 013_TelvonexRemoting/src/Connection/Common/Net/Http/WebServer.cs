/*
 * Runs a pair of HttpListener instances for each URI passed to ListenOn: one requires
 * authentication on the URI itself, and one is anonymous on the URI with "_/" appended. Each
 * listener gets its own background accept loop. The loop waits for a context, takes a slot from a
 * throttle shared by every listener of this single instance, and starts ProcessRequestAsync
 * without awaiting it. Processing reads the headers, the caller identity and the POST body, wraps
 * them in a WebRequest for the lazily resolved receiver, and picks the status code before the
 * response is disposed. Cancelling the token closes both listeners and ends both loops.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Plugins;
using Telvonex.Core.Threading;

namespace Telvonex.Remoting.Connection.Common.Net.Http
{
    [SingleInstance]
    internal class WebServer : IWebServer
    {
        /// <summary>
        /// At most this many requests, counted across all listeners of this instance, are processed
        /// at once. Once the limit is reached, a loop holding an accepted request waits for a slot
        /// and accepts nothing new meanwhile.
        /// </summary>
        private const int ConcurrentRequestLimit = 1000;
        private static readonly string GetMethod = "GET";
        private static readonly string PostMethod = "POST";
        private static readonly string JsonMimeType = "application/json";

        private readonly IRemotingIdentityProvider defaultIdentityProvider;
        /// <summary>
        /// The receiver is resolved on the first request rather than at construction.
        /// </summary>
        private readonly Lazy<IWebRequestReceiver> webRequestReceiver;
        private readonly IHttpHeaderReceiver httpHeaderReceiver;
        private readonly AsyncSemaphore requestThrottler = new AsyncSemaphore(ConcurrentRequestLimit);

        public WebServer(IRemotingIdentityProvider defaultIdentityProvider, Lazy<IWebRequestReceiver> webRequestReceiver, IHttpHeaderReceiver httpHeaderReceiver)
        {
            this.defaultIdentityProvider = defaultIdentityProvider;
            this.webRequestReceiver = webRequestReceiver;
            this.httpHeaderReceiver = httpHeaderReceiver;
        }

        public void ListenOn(string serverUri, ServiceOptions serviceOptions, CancellationToken ct)
        {
            var authenticatedWebServer = new HttpListener();
            // Write failures on the response stream, such as a client disconnecting, do not throw.
            authenticatedWebServer.IgnoreWriteExceptions = true;
            // Schemes given explicitly in the options win. Otherwise HTTPS URIs also allow Basic,
            // while plain HTTP gets Negotiate alone.
            if (serviceOptions.AuthenticationSchemes != AuthenticationSchemes.None)
            {
                authenticatedWebServer.AuthenticationSchemes = serviceOptions.AuthenticationSchemes;
            }
            else if (serverUri.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
            {
                Log.Debug($"Uri: '{serverUri}', HTTPS is using Basic and Negotiate");
                authenticatedWebServer.AuthenticationSchemes = AuthenticationSchemes.Negotiate | AuthenticationSchemes.Basic;
            }
            else
            {
                Log.Debug($"Uri: '{serverUri}', HTTP is using Negotiate");
                authenticatedWebServer.AuthenticationSchemes = AuthenticationSchemes.Negotiate;
            }
            authenticatedWebServer.Prefixes.Add(serverUri);
            authenticatedWebServer.Start();


            // HttpListener prefixes end with a slash, so appending "_/" gives a sub-path. For
            // example, a prefix ending in "/app/" becomes one ending in "/app/_/", and requests
            // under it are served without authentication.
            var anonymousUri = serverUri + "_/";
            var anonymousWebServer = new HttpListener();
            anonymousWebServer.IgnoreWriteExceptions = true;
            anonymousWebServer.AuthenticationSchemes = AuthenticationSchemes.Anonymous;
            anonymousWebServer.Prefixes.Add(anonymousUri);
            anonymousWebServer.Start();

            Log.Debug($"Uri: '{anonymousUri}', Anonymous");

            // Closing a listener from the token makes IsListening false and completes any pending
            // BeginGetContext, which lets both loops leave their while condition.
            ct.Register(() => authenticatedWebServer.Close());
            ct.Register(() => anonymousWebServer.Close());
            var authenticatedWebService = new WebService(authenticatedWebServer, serviceOptions);
            var anonymousWebService = new WebService(anonymousWebServer, serviceOptions);
            ListenForRequestsAsync(authenticatedWebService, serverUri, ct).RunningInBackground();
            ListenForRequestsAsync(anonymousWebService, anonymousUri, ct).RunningInBackground();
        }

        private async Task ListenForRequestsAsync(WebService webService, string serverUri, CancellationToken ct)
        {
            var webServer = webService.WebServer;
            var serviceOptions = webService.ServiceOptions;

            try
            {
                while (IsRunning(webServer, ct))
                {
                    var context = await TryGetRequestAsync(webServer, ct);

                    // Running state is checked again after the wait, so a context returned during
                    // shutdown is not dispatched.
                    if (context != null && IsRunning(webServer, ct))
                    {
                        await requestThrottler.WaitAsync();

                        // The continuation runs however the processing task ends, so a failing
                        // request still returns its throttle slot.
                        ProcessRequestAsync(context, serviceOptions, ct)
                            .ContinueWith(_ => requestThrottler.Release()).RunningInBackground();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Server closing {0}", serverUri);
            }
            catch (Exception e)
            {
                Log.Error("Server error {0}, {1}", serverUri, e);
            }
            finally
            {
                // Each loop closes only its own listener on exit, including after an unexpected
                // error. The other listener of the pair keeps running until the token is
                // cancelled.
                webServer.Close();
            }
        }

        private async Task ProcessRequestAsync(HttpListenerContext httpContext, ServiceOptions serviceOptions, CancellationToken ct)
        {
            try
            {
                // Disposing the response sends the status code set inside this block, so the code
                // must be chosen before the block ends.
                using (var response = httpContext.Response)
                {
                    try
                    {
                        // An exception from header handling, identity lookup, body reading or the
                        // receiver becomes a status code. InvalidCredentialException gives 401 and
                        // anything else gives 400, with the exception type name as the status
                        // description.
                        httpHeaderReceiver.ReceiveHeaders(httpContext.Request.Headers);
                        var identity = await TryGetIdentity(httpContext, serviceOptions);
                        var requestData = ReadRequestData(httpContext);

                        await HandleRequestAsync(requestData, identity, httpContext, serviceOptions, ct);

                        // OK is set only after the receiver has finished without throwing.
                        response.StatusCode = (int)HttpStatusCode.OK;
                    }
                    catch (InvalidCredentialException e)
                    {
                        Log.Warn("Credential error {0}, {1}", e.GetType(), e.Message);
                        response.StatusCode = (int)HttpStatusCode.Unauthorized;
                        response.StatusDescription = e.GetType().FullName;
                    }
                    catch (Exception e)
                    {
                        response.StatusCode = (int)HttpStatusCode.BadRequest;
                        response.StatusDescription = e.GetType().FullName;
                        Log.Debug("Bad request server error {0} {1}", e.GetType().FullName, e.Message);
                    }
                }
            }
            catch (HttpListenerException)
            {
                Log.Debug("Http error while disposing, might happen when server is closing");
            }
            catch (Exception e)
            {
                Log.Error("Http server error {0}", e);
            }
        }

        private Task<IIdentity> TryGetIdentity(HttpListenerContext httpContext, ServiceOptions serviceOptions)
        {
            // A provider given in the options takes precedence. The default provider is
            // synchronous, and its result is wrapped in a completed task.
            if (serviceOptions.IdentityProvider == null)
            {
                return Task.FromResult(defaultIdentityProvider.TryGetIdentity(httpContext));
            }
            else
            {
                return serviceOptions.IdentityProvider(httpContext);
            }
        }

        private static byte[] ReadRequestData(HttpListenerContext httpContext)
        {
            var request = httpContext.Request;
            // GET requests and POST requests without a body give an empty array. Any other method
            // throws from IsPost, which ProcessRequestAsync reports as 400.
            if (!IsPost(request) || !request.HasEntityBody)
            {
                return new byte[0];
            }
            else
            {
                // The whole body is buffered in memory before the receiver runs.
                using(var input = request.InputStream)
                using (var memoryStream = new MemoryStream())
                {
                    input.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }
        }

        private async Task HandleRequestAsync(byte[] requestData, IIdentity identity, HttpListenerContext httpContext, ServiceOptions serviceOptions, CancellationToken ct)
        {
            var httpResponse = httpContext.Response;
            // The content type is set before the receiver can start writing the body.
            SetResponseType(httpResponse);

            var webRequest = CreateWebRequest(identity, httpContext, requestData, httpResponse, serviceOptions);
            await webRequestReceiver.Value.ReceiveAsync(webRequest, ct);
        }

        private static void SetResponseType(HttpListenerResponse response)
        {
            response.ContentType = JsonMimeType;
        }

        private static WebRequest CreateWebRequest(IIdentity identity, HttpListenerContext httpContext, byte[] requestData, HttpListenerResponse response, ServiceOptions serviceOptions)
        {
            var uri = httpContext.Request.Url;
            var httpMethod = httpContext.Request.HttpMethod;

            // Requests under the anonymous prefix at the root carry a leading "/_/". Substring(2)
            // keeps the slash, so "/_/status" becomes "/status", the same path the authenticated
            // listener would report. Other paths pass through unchanged.
            if (uri.AbsolutePath.StartsWith("/_/", StringComparison.InvariantCulture))
            {
                var noUnderScore = uri.AbsolutePath.Substring(2);
                uri = new UriBuilder(uri.Scheme, uri.Host, uri.Port, noUnderScore, uri.Query).Uri;
            }

            var remoteEndpoint = httpContext.Request.RemoteEndPoint;
            var webRequest = new WebRequest(uri, httpMethod, identity, requestData, response, remoteEndpoint, serviceOptions);
            return webRequest;
        }

        private static bool IsPost(HttpListenerRequest request)
        {
            // Method names are compared with ordinal, case-sensitive string equality.
            if (request.HttpMethod == PostMethod)
            {
                return true;
            }

            if (request.HttpMethod == GetMethod)
            {
                return false;
            }

            throw new NotSupportedException("Http method not supported " + request.HttpMethod);
        }

        private static Task<HttpListenerContext> TryGetRequestAsync(HttpListener httpListener, CancellationToken ct)
        {
            // Bridges the Begin/End pattern to a task. A null result means no request: the
            // listener stopped, the token was cancelled, or EndGetContext raised
            // HttpListenerException. Other exceptions fault the task, which ends the caller's loop
            // through its general catch.
            var tcs = new TaskCompletionSource<HttpListenerContext>();
            try
            {
                httpListener.BeginGetContext(ar =>
                {
                    var httpListenerAr = (HttpListener)ar.AsyncState;

                    if (httpListenerAr.IsListening && !ct.IsCancellationRequested)
                    {
                        try
                        {
                            var context = httpListenerAr.EndGetContext(ar);
                            tcs.TrySetResult(context);
                        }
                        catch (HttpListenerException e)
                        {
                            Log.Warn("Http server error {0} ", e.ErrorCode);
                            tcs.TrySetResult(null);
                        }
                        catch (Exception e)
                        {
                            tcs.TrySetException(e);
                        }
                    }
                    else
                    {
                        tcs.TrySetResult(null);
                    }
                }, httpListener);
            }
            catch (Exception e)
            {
                tcs.TrySetException(e);
            }

            return tcs.Task;
        }

        private static bool IsRunning(HttpListener webServer, CancellationToken ct)
        {
            return webServer.IsListening && !ct.IsCancellationRequested;
        }
    }
}
