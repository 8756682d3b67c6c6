/*
 * Performs HTTP POST, GET and open-stream calls against a RemoteUri through WebClient. Each public
 * method turns the RemoteUri into a request Uri with ToUri, runs a WebClient operation through
 * CallAsync with the caller's token, and maps any WebException that escapes into a WCF-style
 * exception with ToException. CreateWebClient ties the token to WebClient.CancelAsync and releases
 * that link once the given result task ends.
 */
namespace Telvonex.Remoting.Private.Protocols.Http.ClientSide
{
    using System;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Security;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Remoting.Common;
    using Telvonex.Remoting.Private.Common;

    internal partial class HttpWebClient : IHttpWebClient
    {
        static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(15);
        
        readonly ITimer timer;

        public HttpWebClient(ITimer timer)
        {
            this.timer = timer;
        }

        public async Task<byte[]> PostAsync(RemoteUri remoteUri, byte[] data, CancellationToken ct)
        {
            try
            {
                var uri = ToUri(remoteUri);
                return await CallAsync(client => client.UploadDataTaskAsync(uri, data), remoteUri, ct);
            }
            catch (WebException e)
            {
                throw ToException(remoteUri, e);
            }
        }
        
        public async Task<byte[]> GetAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            try
            {
                var uri = ToUri(remoteUri);
                return await CallAsync(client => client.DownloadDataTaskAsync(uri), remoteUri, ct);
            }
            catch (WebException e)
            {
                throw ToException(remoteUri, e);
            }

        }

        public async Task<HttpStreamHandle> OpenStreamAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            try
            {
                var uri = ToUri(remoteUri);
                // The handle keeps the WebClient together with the opened stream, so the client
                // stays reachable while the stream is read.
                return await CallAsync(async client => new HttpStreamHandle(client, await client.OpenReadTaskAsync(uri)), remoteUri, ct);
            }
            catch (WebException e)
            {
                throw ToException(remoteUri, e);
            }
        }
        
        static WebClient CreateWebClient(RemoteUri remoteUri, Task resultTask, CancellationToken ct)
        {
            var webClient = new WebClient {Credentials = remoteUri.Credential};
            // Cancelling the token aborts the client's pending async operation.
            var registration = ct.Register(webClient.CancelAsync);

            // When the result task ends, the token registration is released; if that task faulted,
            // CancelAsync also aborts any request still in flight.
            resultTask.ContinueWith(t =>
            {
                registration.Dispose();

                if (t.Exception != null)
                {
                    webClient.CancelAsync();
                }
            }).FailOnFaulted();

            return webClient;
        }

        static Uri ToUri(RemoteUri remoteUri)
        {
            // Without a credential, the path gets a "_" prefix, so a URI path of /svc becomes
            // /_/svc on the same scheme, host and port; with a credential, the RemoteUri is used
            // as given.
            return remoteUri.Credential == null
                       ? new UriBuilder(remoteUri.Scheme, remoteUri.Host, remoteUri.Port, "_" + remoteUri.AbsolutePath).Uri
                       : remoteUri;
        }

        static Exception ToException(RemoteUri remoteUri, WebException e)
        {
            // The message includes the WebException status and the URI, and it is shared by every
            // mapped exception below.
            var s = string.Format("Failed with {0}, {1}", e.Status, remoteUri);

            // Connection and DNS failures, and later HTTP 503, all become
            // EndpointNotFoundException.
            if (e.Status == WebExceptionStatus.ConnectFailure || e.Status == WebExceptionStatus.NameResolutionFailure)
            {
                return new EndpointNotFoundException(s, e);
            }
            if (e.Status == WebExceptionStatus.Timeout)
            {
                return ToTimeoutException(remoteUri, e);
            }
            // HTTP error codes are inspected only when a response exists; other codes such as 404
            // fall through to the final CommunicationException.
            if (e.Status == WebExceptionStatus.ProtocolError && e.Response != null)
            {
                var response = (HttpWebResponse)e.Response;
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // A 401 becomes an access-denied exception that carries the message but no
                    // inner exception.
                    return new SecurityAccessDeniedException(s);
                }
                if (response.StatusCode == HttpStatusCode.ServiceUnavailable)
                {
                    return new EndpointNotFoundException(s, e);
                }
            }
            if(e.Status == WebExceptionStatus.RequestCanceled)
            {
                return new OperationCanceledException(s, e);
            }
            if (e.Status == WebExceptionStatus.ReceiveFailure)
            {
                return new ChannelTerminatedException(s, e);
            }

            return new CommunicationException(s, e);
        }

        static Exception ToTimeoutException(RemoteUri remoteUri, Exception e)
        {
            var s = "Timeout " + remoteUri;
            // A timeout is reported as endpoint-not-found with a TimeoutException inside it, so
            // handlers for an unreachable endpoint also catch timeouts.
            return new EndpointNotFoundException(s, new TimeoutException(s, e));
        }
    }
}
