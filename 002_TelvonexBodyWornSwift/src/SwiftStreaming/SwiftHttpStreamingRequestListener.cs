/*
 * Accepts HTTP requests on one URL prefix and hands each one to a caller-supplied handler chosen
 * by HTTP method: GET, POST or PUT. Start configures and starts the HttpListener, then launches a
 * background loop that awaits each incoming context and starts its handling without awaiting it,
 * so requests run concurrently. Each request ends by closing its response, with status 400 for an
 * unsupported method and 500 if handling throws. Dispose cancels the shared token, stops the
 * listener to end the pending accept, waits for the loop and closes everything; Start cannot
 * follow Dispose.
 */
namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.BodyWorn.Swift.SwiftCACore;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;

    /// <summary>
    /// A streaming request listener that uses the HTTP-protocol.
    /// </summary>
    internal class SwiftHttpStreamingRequestListener : ISwiftHttpStreamingRequestListener
    {
        /// <summary>
        /// Values compared with HttpListenerException.ErrorCode: 995 is treated as an accept
        /// interrupted by stopping the listener, and 32 as a port that cannot be bound, which Start
        /// reports as blocked.
        /// </summary>
        private const int ErrorOperationAborted = 995;
        private const int ErrorSharingViolation = 32;

        /// <summary>
        /// The log.
        /// </summary>
        private readonly ILog log = Log.Create();

        /// <summary>
        /// The HTTP listener.
        /// </summary>
        private readonly HttpListener httpListener = new HttpListener();

        /// <summary>
        /// The URL prefix indicating the server's address and port number.
        /// </summary>
        private readonly string urlPrefix;

        /// <summary>
        /// The port number.
        /// </summary>
        private readonly int port;

        /// <summary>
        /// The authentication schemes.
        /// </summary>
        private readonly AuthenticationSchemes authenticationSchemes;

        /// <summary>
        /// The streaming GET action.
        /// </summary>
        private readonly Func<HttpListenerContext, CancellationToken, Task> streamingGetAction;

        /// <summary>
        /// The streaming POST action.
        /// </summary>
        private readonly Func<HttpListenerContext, CancellationToken, Task> streamingPostAction;

        /// <summary>
        /// The streaming PUT action.
        /// </summary>
        private readonly Func<HttpListenerContext, CancellationToken, Task> streamingPutAction;

        /// <summary>
        /// The server startup status sender service.
        /// </summary>
        private readonly ISwiftServerStartupStatusSenderService serverStartupStatusSenderService;

        /// <summary>
        /// The TCP listener cancellation token source.
        /// </summary>
        private readonly CancellationTokenSource tcpListenerCts = new CancellationTokenSource();

        /// <summary>
        /// The task receiving incoming connections.
        /// </summary>
        private Task receiveConnectionsTask;

        /// <summary>
        /// Object disposed notification.
        /// </summary>
        private bool isDisposed = false;

        public SwiftHttpStreamingRequestListener(Uri urlPrefix, AuthenticationSchemes authenticationSchemes, Func<HttpListenerContext, CancellationToken, Task> streamingGetAction, Func<HttpListenerContext, CancellationToken, Task> streamingPostAction, Func<HttpListenerContext, CancellationToken, Task> streamingPutAction, ISwiftServerStartupStatusSenderService serverStartupStatusSenderService)
        {
            log.Warn($"Port: {urlPrefix.Port}.");
            Parameter.RequiresNotNull(urlPrefix);

            this.urlPrefix = urlPrefix.ToString().Replace("0.0.0.0", "+");
            port = urlPrefix.Port;
            this.authenticationSchemes = authenticationSchemes;
            this.streamingGetAction = streamingGetAction;
            this.streamingPostAction = streamingPostAction;
            this.streamingPutAction = streamingPutAction;
            this.serverStartupStatusSenderService = serverStartupStatusSenderService;
        }

        /// <inheritdoc />
        public void Start()
        {
            // Throws ObjectDisposedException once Dispose has run, since the listener and the
            // token source are closed by then.
            ThrowIfDisposed();

            httpListener.AuthenticationSchemes = authenticationSchemes;
            httpListener.Prefixes.Add(urlPrefix);

            log.Info($"Listening to body worn swift requests on {urlPrefix}");
            // Logs the listener's timeout values at debug level before it starts.
            LogTimeoutSettings();

            try
            {
                httpListener.Start();
            }
            catch (HttpListenerException e)
            {
                // Only a sharing violation reports the port as blocked. Every failure, reported or
                // not, is rethrown, and receiveConnectionsTask then stays null.
                if (e.ErrorCode == ErrorSharingViolation)
                {
                    serverStartupStatusSenderService.ReportBlockedPorts(new List<int>() { port });
                }

                throw;
            }

            // The loop starts only after a successful httpListener.Start; its task is kept so
            // DisposeManagedResources can wait for it to end.
            receiveConnectionsTask = ReceiveConnectionsAsync(tcpListenerCts.Token);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the managed and unmanaged resources.
        /// </summary>
        /// <param name="disposing">Dispose objects if true.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the listener is stopped and closed at most
            // once.
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                log.Debug("Disposing");
                DisposeManagedResources();
            }

            isDisposed = true;
        }

        private void LogTimeoutSettings()
        {
            var t = httpListener.TimeoutManager;

            var settings = new Dictionary<string, object>
                           {
                               { "DrainEntityBody", t.DrainEntityBody },
                               { "EntityBody", t.EntityBody },
                               { "HeaderWait", t.HeaderWait },
                               { "IdleConnection", t.IdleConnection },
                               { "MinSendBytesPerSecond", t.MinSendBytesPerSecond },
                               { "RequestQueue", t.RequestQueue },
                           };

            log.Debug($"Timeout settings: {settings.NamedValues()}");
        }

        private async Task ReceiveConnectionsAsync(CancellationToken ct)
        {
            // The token is checked only after each accept returns or is interrupted. Cancellation
            // alone does not wake a pending GetContextAsync, which is why DisposeManagedResources
            // also stops the listener.
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    // When the listener is stopped during this wait, the call throws, and one of
                    // the catches below lets the loop re-check the token.
                    var context = await httpListener.GetContextAsync();

                    #pragma warning disable
                    // The handler task is not awaited, so the loop goes back to accepting while
                    // this request runs, and a slow request does not hold up the next.
                    ReceiveConnectionAsync(context, ct).CrashOnFaulted();
                    #pragma warning restore
                }
                catch (HttpListenerException e) when (e.ErrorCode == ErrorOperationAborted)
                {
                    // Expected when closing the http listener.
                    log.Info("Interrupted get context");
                }
                catch (ObjectDisposedException) when (ct.IsCancellationRequested)
                {
                    // The managed listener (not Windows) ends the pending call this way when stopped.
                    log.Info("Interrupted get context");
                }
            }
        }

        /// <summary>
        /// Logs the request line and client, runs the method's handler and then closes the
        /// response. Closing sends whatever status the handler or ExecuteStreamingActionAsync set,
        /// for example 400 for a DELETE.
        /// </summary>
        private Task ReceiveConnectionAsync(HttpListenerContext context, CancellationToken ct)
        {
            return Log.Context(
                async () =>
                {
                    var r = context.Request;

                    log.Info(
                        "Received HTTP request: {0} {1} {2} from {3}",
                        r.ProtocolVersion,
                        r.HttpMethod,
                        r.Url,
                        r.RemoteEndPoint);

                    try
                    {
                        await ExecuteStreamingActionAsync(context, ct);

                        log.Debug("Close HTTP response");

                        try
                        {
                            // Close can fail when the response was already ended or cancelled.
                            // These two exceptions are only logged, so a finished request is not
                            // turned into a 500.
                            context.Response.Close();
                        }
                        catch (OperationCanceledException)
                        {
                            log.Info("Streaming canceled");
                        }
                        catch (HttpListenerException)
                        {
                            log.Debug("HTTP response is already closed");
                        }
                    }
                    catch (Exception e)
                    {
                        // Reached by any exception from the handler, or by any exception from
                        // Close other than the two caught above; it is logged together with its
                        // inner message.
                        log.Info($"{e.Message}. {e.InnerException?.Message}");

                        // Setting the status fails once the response is disposed; it also has no
                        // effect if headers were already sent. The failure stays with this request;
                        // the response is closed here.
                        try
                        {
                            context.Response.StatusCode = 500;
                            context.Response.Close();
                        }
                        catch (HttpListenerException)
                        {
                            log.Debug("HTTP response is already closed");
                        }
                        catch (ObjectDisposedException)
                        {
                            log.Warn("HTTP response is disposed");
                        }
                    }
                });
        }

        private Task ExecuteStreamingActionAsync(HttpListenerContext context, CancellationToken ct)
        {
            // Matching is by exact, case-sensitive method name. An unknown method, or a known one
            // whose handler is null, falls through to the 400 reply below.
            switch (context.Request.HttpMethod)
            {
                case "GET":
                    if (streamingGetAction != null)
                    {
                        return streamingGetAction.Invoke(context, ct);
                    }
                    break;
                case "POST":
                    if (streamingPostAction != null)
                    {
                        return streamingPostAction.Invoke(context, ct);
                    }
                    break;
                case "PUT":
                    if (streamingPutAction != null)
                    {
                        return streamingPutAction.Invoke(context, ct);
                    }
                    break;
            }

            Log.Info($"Streaming request denied. Invalid HTTP request method: {context.Request.HttpMethod}");

            // 400 = bad request
            context.Response.StatusCode = 400;
            // Only the status is set here; ReceiveConnectionAsync closes the response, which sends
            // the 400.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Disposes managed resources.
        /// </summary>
        private void DisposeManagedResources()
        {
            // Cancel runs before Stop so that when Stop makes the pending GetContextAsync throw,
            // the loop sees the cancelled token and exits instead of accepting again. The
            // ObjectDisposedException filter in the loop also depends on this order.
            tcpListenerCts.Cancel();

            // Skipped when Start never succeeded; in that case receiveConnectionsTask is also null
            // and the wait below does nothing.
            if (httpListener.IsListening)
            {
                httpListener.Stop();
            }

            try
            {
                // Blocks until the accept loop has returned, so the listener is not closed and the
                // token source not disposed while the loop still uses them. This catch handles
                // only an AggregateException wrapping an OperationCanceledException.
                receiveConnectionsTask?.Wait();
            }
            catch (AggregateException e) when (e.InnerException is OperationCanceledException)
            {
                log.Info("Canceled listening to media streaming requests");
            }

            httpListener.Close();
            // Disposed last, after the loop that reads its token has ended.
            tcpListenerCts.Dispose();
        }

        /// <summary>
        /// Throws an <see cref="ObjectDisposedException"/> exception if the object is disposed.
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }
    }
}
