/*
 * Serves remoting calls over HTTP by running two HttpListener instances: one on the given URI that
 * requires Negotiate authentication, and an anonymous one under the "_/" suffix. ListenOn starts
 * both and hands each to a background loop that awaits incoming contexts and processes each on its
 * own task, with a semaphore shared by both loops limiting how many run at once. Processing reads
 * a POST body (GET yields an empty body), maps anonymous URLs back to their logical path, and
 * passes the body, output stream, identity and client endpoint to the injected receiver.
 * Cancelling the token closes both listeners, which ends both loops.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Engine;

using static Telvonex.Core.Logging.Log;

namespace Telvonex.Remoting.Private.Protocols.Http.ServerSide
{
    [SingleInstance]
    class HttpWebServer : IHttpWebServer
    {
        private const int ConcurrentRequestLimit = 1000;
        private static readonly string GetMethod = "GET";
        private static readonly string PostMethod = "POST";
        private static readonly string JsonMimeType = "application/json";

        private readonly IWebRequestReceiver webRequestReceiver;
        /// <summary>
        /// Shared by both listener loops, so the limit of 1000 covers authenticated and anonymous
        /// requests together.
        /// </summary>
        private readonly AsyncSemaphore requestThrottler = new AsyncSemaphore(maxConcurrentRequests: ConcurrentRequestLimit);

        public HttpWebServer(IWebRequestReceiver webRequestReceiver)
            => this.webRequestReceiver = webRequestReceiver;

        public void ListenOn(string serverUri, CancellationToken ct)
        {
            var httpListener = new HttpListener();
            httpListener.AuthenticationSchemes = AuthenticationSchemes.Negotiate;
            httpListener.Prefixes.Add(serverUri);
            httpListener.Start();

            var anonymousServerUri = serverUri + "_/";
            var anonymousHttpListener = new HttpListener();
            anonymousHttpListener.AuthenticationSchemes = AuthenticationSchemes.Anonymous;
            anonymousHttpListener.Prefixes.Add(anonymousServerUri);
            anonymousHttpListener.Start();

            //when ct is cancelled, close webserver so that it won't block waiting for a request
            ct.Register(httpListener.Close);
            // Closing a listener also fires any pending BeginGetContext callback, so
            // TryGetRequestAsync completes with null and the loop can observe the stop.
            ct.Register(anonymousHttpListener.Close);

            // Not awaited; each loop logs its own failures and closes its own listener.
            ListenForRequestsAsync(httpListener, serverUri, ct).RunningInBackground();
            ListenForRequestsAsync(anonymousHttpListener, anonymousServerUri, ct).RunningInBackground();
        }

        async Task ListenForRequestsAsync(HttpListener webServer, string serverUri, CancellationToken ct)
        {
            try
            {
                while (IsRunning(webServer, ct))
                {
                    var httpContext = await TryGetRequestAsync(webServer, ct);
                    // Checked again because the context may arrive while the listener is being
                    // closed.
                    if (httpContext != null && IsRunning(webServer, ct))
                    {
                        // Awaited before processing starts, so with 1000 requests in flight the
                        // loop stops accepting until one finishes; the continuation releases the
                        // slot whether processing succeeds or faults.
                        await requestThrottler.WaitAsync();
                        ProcessRequestAsync(httpContext, ct)
                            .ContinueWith(_ => requestThrottler.Release())
                            .RunningInBackground();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Debug("Server closing {0}", serverUri);
            }
            catch (Exception ex)
            {
                Error("Server error {0}, {1}", serverUri, ex);
            }
            finally
            {
                // Runs on every exit path, so a loop that ends on an error also stops its
                // listener.
                webServer.Close();
            }
        }

        async Task ProcessRequestAsync(HttpListenerContext httpContext, CancellationToken ct)
        {
            try
            {
                var httpResponse = httpContext.Response;
                try
                {
                    byte[] requestData = ReadRequestData(httpContext);
                    await HandleRequestAsync(requestData, httpContext, ct);
                    httpResponse.StatusCode = 200;
                }
                catch (Exception ex)
                {
                    // Any failure, including the NotSupportedException from IsPost or an exception
                    // from the receiver, becomes a 400 carrying the exception message.
                    httpResponse.StatusCode = 400;
                    httpResponse.StatusDescription = ex.Message;
                }
                finally
                {
                    ((IDisposable)httpResponse)?.Dispose();
                }
            }
            catch (HttpListenerException)
            {
                //this might happen when server is closing
                Debug("Http error while disposing, might happen when server is closing");
            }
        }

        private static byte[] ReadRequestData(HttpListenerContext httpContext)
        {
            var httpRequest = httpContext.Request;
            // A GET or a POST with no body yields an empty array; any other method throws from
            // IsPost before the body is read.
            if (!IsPost(httpRequest) || !httpRequest.HasEntityBody)
            {
                return Array.Empty<byte>();
            }
            using (var input = httpRequest.InputStream)
            {
                using (var requestData = new MemoryStream())
                {
                    input.CopyTo(requestData);
                    return requestData.ToArray();
                }
            }
        }

        async Task HandleRequestAsync(byte[] requestData, HttpListenerContext httpContext, CancellationToken ct)
        {
            var httpResponse = httpContext.Response;
            SetResponseType(httpResponse);
            // The output stream stays open: disposing the response in ProcessRequestAsync closes it
            // after the status code is set.
            var responseData = httpResponse.OutputStream;
            // The receiver writes its reply directly into the response stream passed here.
            var request = CreateWebRequest(httpContext, requestData, responseData);
            await webRequestReceiver.ReceiveAsync(request, ct);
        }



        private static void SetResponseType(HttpListenerResponse response)
        {
            response.ContentType = JsonMimeType;
            response.SendChunked = true;
        }

        static WebRequest CreateWebRequest(HttpListenerContext httpContext, byte[] requestData, Stream outputStream)
        {
            Uri logicalUrl = httpContext.Request.Url;
            string method = httpContext.Request.HttpMethod;

            //if its an anounymous URL
            if (logicalUrl.AbsolutePath.StartsWith("/_/"))
            {
                //extract
                var suffix = logicalUrl.AbsolutePath.Substring(2); // the anounymous path starts with "/_"
                // Example: "/_/svc/call" becomes "/svc/call" after Substring(2), so the receiver
                // sees the same logical URL from either listener.
                logicalUrl = new UriBuilder(logicalUrl.Scheme, logicalUrl.Host, logicalUrl.Port, suffix).Uri;
            }
            var identity = GetIdentity(httpContext);
            var clientEndPoint = httpContext.Request.RemoteEndPoint;
            return new WebRequest(logicalUrl, method, identity, requestData, outputStream, clientEndPoint);
        }

        /// <summary>
        /// Returns null when the context carries no user, so the WebRequest can hold a null
        /// identity.
        /// </summary>
        private static IIdentity GetIdentity(HttpListenerContext context)
        {
            if (context.User == null)
            {
                return null;
            }
            return context.User.Identity;
        }

        private static bool IsPost(HttpListenerRequest request)
        {
            if (request.HttpMethod == PostMethod)
            {
                return true;
            }
            if (request.HttpMethod == GetMethod)
            {
                return false;
            }
            // Only POST and GET are accepted; ProcessRequestAsync turns this exception into a 400.
            throw new NotSupportedException("Http method not supported " + request.HttpMethod);
        }

        private static Task<HttpListenerContext> TryGetRequestAsync(HttpListener httpListener, CancellationToken ct)
        {
            var tcs = new TaskCompletionSource<HttpListenerContext>();
            try
            {
                // Adapts the Begin/End pattern to a task; the listener travels as the async state
                // and is read back in the callback.
                httpListener.BeginGetContext(new AsyncCallback(ar =>
                {
                    HttpListener httpListener_ = (HttpListener)ar.AsyncState;
                    // When the listener is closed or cancellation is requested, EndGetContext is
                    // not called and the task resolves to null.
                    if (httpListener_.IsListening && !ct.IsCancellationRequested)
                    {
                        try
                        {
                            HttpListenerContext httpContext = httpListener_.EndGetContext(ar);
                            tcs.TrySetResult(httpContext);
                        }
                        catch (HttpListenerException httpEx)
                        {
                            //This might happen if server doesn't respond to requests for a long time
                            Warn("Http server error {0} ", httpEx.ErrorCode);
                            // A null result makes the loop skip this round and check IsRunning
                            // again rather than stop.
                            tcs.TrySetResult(null);
                        }
                        catch (Exception ex)
                        {
                            // Any other exception faults the task, so the awaiting loop logs it as
                            // a server error and ends.
                            tcs.TrySetException(ex);
                        }
                    }
                    else
                    {
                        tcs.TrySetResult(null);
                    }
                }), httpListener);
            }
            catch (Exception ex)
            {
                // Covers BeginGetContext itself throwing, which is reported through the returned
                // task instead of to the caller.
                tcs.TrySetException(ex);
            }
            return tcs.Task;
        }

        private static bool IsRunning(HttpListener webServer, CancellationToken ct)
            => webServer.IsListening && !ct.IsCancellationRequested;
    }
}
